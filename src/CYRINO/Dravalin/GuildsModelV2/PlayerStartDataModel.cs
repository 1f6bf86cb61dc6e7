namespace CYRINO.Dravalin.GuildsModelV2
{
    // The answer to starting the player's guild session: the guild they are in, in full.
    public class PlayerStartDataModel
    {
        public FullGuildDataModel FullGuild;
    }
}
