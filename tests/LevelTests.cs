public class LevelTests : Scene
{
    // Xp gained past the next level's requirement raises the level once, and the progress the game reports shows it.
    [Fact]
    public void XpPastTheNextLevelsRequirementRaisesTheLevel()
    {
        Spawn<GameProtoDatabase>();
        var shim = Spawn<GameToEngineShim>();
        int raised = 0;
        LevelUpHandler counted = (manager, previous) => raised++;
        SVLevelManager.LevelUp += counted;
        try
        {
            InventoryHelper.Currency.Add("xp", 29);
            Assert.Equal(1, SVLevelManager.CurLevel);
            InventoryHelper.Currency.Add("xp", 1);
            Assert.Equal(2, SVLevelManager.CurLevel);
            Assert.Equal(1, raised);
            Assert.Equal(2, shim.GetBlobProgressDetailsToSave()["level"]);
        }
        finally { SVLevelManager.LevelUp -= counted; }
    }
}
