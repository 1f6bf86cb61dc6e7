// Game moments at which the Facebook group invitation may be shown.
public enum FacebookGroupPage
{
    Market_Levelup,
}
