using UnityEngine;

public class DialogTests : Scene
{
    // The friends dialog opened and closed through the UI manager, as the HUD's friends button does.
    [Fact]
    public void FriendsDialogOpensAndClosesThroughTheUIManager()
    {
        var prefab = new GameObject("FriendMainDialog");
        prefab.SetActive(false);
        prefab.AddComponent<SVDialog>();
        Placeholders.Fill(prefab.AddComponent<FriendMainDialog>());
        Spawn<SVUIManager>();

        var dialog = SVUIManager.Instance.OpenDialog(prefab.GetComponent<SVDialog>());
        EngineLoop.Run(2);
        Assert.Same(dialog.GetComponent<FriendMainDialog>(), FriendMainDialog.Instance);
        Assert.True(SVUIManager.Instance.AnyOpenDialogs());
        Assert.True(MarketHUDTweenManager.Instance.beenTweenOut);

        SVUIManager.Instance.CloseDialog(dialog);
        EngineLoop.Run(2);
        Assert.Null(FriendMainDialog.Instance);
        Assert.False(SVUIManager.Instance.AnyOpenDialogs());
        Assert.False(MarketHUDTweenManager.Instance.beenTweenOut);
    }
}
