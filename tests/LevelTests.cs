using System.Text.RegularExpressions;
using UnityEngine;

public class LevelTests : Scene
{
    // Xp gained past the next level's requirement raises the level once, and the progress that the save reports shows it.
    [Fact]
    public void XpPastTheNextLevelsRequirementRaisesTheLevel()
    {
        var server = Boot();
        int raised = 0;
        LevelUpHandler counted = (manager, previous) => raised++;
        SVLevelManager.LevelUp += counted;
        try
        {
            Assert.Equal(1, SVLevelManager.CurLevel);
            InventoryHelper.Currency.Add("xp", 29 - InventoryHelper.Currency.GetCount("xp"));
            Assert.Equal(1, SVLevelManager.CurLevel);
            InventoryHelper.Currency.Add("xp", 1);
            Assert.Equal(2, SVLevelManager.CurLevel);
            Assert.Equal(1, raised);
            SVGameManager.Instance.SaveUserBlob(true);
            var io = new SVBlobIO(SVGameManager.UserBlobName, true);
            io.ReadContentsFromLocalStorageImmediate(false);
            Assert.Matches("\"details\":\\{[^}]*\"level\":2", io.Contents);
        }
        finally
        {
            SVLevelManager.LevelUp -= counted;
            server.Stop();
        }
    }
}
