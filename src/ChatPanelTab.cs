using UnityEngine;
using CYRINO.Dravalin.ZLocalization;

/// <summary>
/// A special Tab for the ChatPanelDialog that swaps out its children
/// based on what the player's alliance status is.
/// </summary>
[RequireComponent(typeof(SVTab))]
public class ChatPanelTab : GameSettingsTab
{
	//The target GameObject to spawn if the player is not in an Alliance.
	public GameObject targetPrefabNoClub;
	
	//The target GameObject to spawn if the player does not have mi_social and unity_social loaded (settings menu option disabled preventing them from unlocking the chat panel)
	public GameObject targetPrefabLocked;

    public AllianceChatAlertBadge ChatAlertBadge;

	//Used for the special Awake functionality.
	private bool isLocked = true;
	
	//Mostly lifted from BaseTab.Awake()
	private void Awake()
	{
		allTabs = transform.parent.GetComponentsInChildren<GameSettingsTab>();
		tab = GetComponent<SVTab>();
		
		if(target == null && targetPrefab != null)
		{
			// The locked prefab is used when alliances are locked or no social channels exist.
			// isLocked stays true so Update can swap it later.
			if(targetPrefabLocked != null && (!AllianceManager.IsUnlocked || !CYRINO.Dravalin.LTMiSocial.AnyChannels()))
			{
				target = NGUITools.AddChild(targetPrefabParent, targetPrefabLocked);
			}
			else
			{
				//Figure out which prefab to instantiate.
				if(AllianceManager.IsUnlocked && AllianceManager.CurrentAlliance == null)
				{
					isLocked = false;
					target = NGUITools.AddChild(targetPrefabParent, targetPrefabNoClub);
				}
				else
				{
					isLocked = false;
					target = NGUITools.AddChild(targetPrefabParent, targetPrefab);
				}
			}
		}
	}

    public override void SetStatus(bool status) 
    {
        base.SetStatus(status);
        if (ChatAlertBadge != null) {
            // The badge listens while this tab is inactive or no channels exist.
            ChatAlertBadge.ListenForChatChanges(!status || !CYRINO.Dravalin.LTMiSocial.AnyChannels());
        }
    }
	
	//Switch the target GameObject once the lock is alerted.
	public void Update()
	{
		// Swaps at most once. This happens only while this tab is active and the locked target is
		// showing. The old children are deactivated, not destroyed.
		if(AllianceManager.IsUnlocked && isLocked && CYRINO.Dravalin.LTMiSocial.AnyChannels() && target.activeSelf && tab.IsActive)
		{
			isLocked = false;
			NGUITools.SetActiveChildren(targetPrefabParent, false);
			
			if(AllianceManager.CurrentAlliance != null)
			{
                if (ChatAlertBadge != null) {
                    // With the alliance chat now shown, the badge stops listening.
                    ChatAlertBadge.ListenForChatChanges(false);
                }
				target = NGUITools.AddChild(targetPrefabParent, targetPrefab);
			}
			else
			{
				target = NGUITools.AddChild(targetPrefabParent, targetPrefabNoClub);
			}
		}
	}
}
