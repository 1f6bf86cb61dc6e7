// Titles of the market missions whose progress other parts of the game report.
public enum TitlesType
{
    热卖,
}
