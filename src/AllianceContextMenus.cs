/*
 * Adds alliance-related items to a shared SVContextMenu, where each Add method appends one item
 * whose Clicked handler usually hands a work delegate to CommonAsyncProcess. That routine opens a
 * multifunction dialog asking Yes/No, or skips straight to waiting when no confirmation key is
 * given. It then shows a waiting state, runs the delegate, and when the delegate reports success
 * or failure it shows the matching result text or closes. Captured arguments and, in most items,
 * AllianceManager.CurrentAlliance feed the delegates. MakeCSReport is the static step the report
 * items use to send reports through DapiClientV2.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CYRINO.Dravalin;
using CYRINO.Dravalin.ZLocalization;

///
/// A set of context menu options relating to alliance functions. Use these to add them
/// to SVContextMenu instances.
///
public class AllianceContextMenus
{
	/// <summary>
	/// Every Add method appends to this menu; it is set once by the constructor.
	/// </summary>
	public SVContextMenu ContextMenu { get; private set; }

	public AllianceContextMenus( SVContextMenu contextMenu )
	{
		ContextMenu = contextMenu;
	}

	public void AddBlockPlayerButton( SVConversationInfo conversation, SVConversationMessage message )
	{
		// The conversation call receives callWhenDone directly, so its own result decides whether
		// the success or failure text is shown.
		ContextMenu.AddItem( "icon-lock", "AllianceAR_BlockPlayer" ).Clicked += delegate( SVContextMenuItem param )
		{
			CommonAsyncProcess(
				"AllianceAR_BlockPlayer", "AllianceAR_BlockPlayer_AreYouSure",
				"AllianceAR_BlockingPlayer", "AllianceAR_Success_BlockedPlayer", "AllianceAR_Failure",
				null, delegate( Action<bool> callWhenDone )
			{
				// Fired with Yes action.
				conversation.HideMessagesByTheSender( message.FromZid, callWhenDone );
			} );
		};
	}

	/// <summary>
	/// Adds a context button which will open an alliance creation dialog.
	/// </summary>
	public void AddCreateAllianceButton()
	{
		ContextMenu.AddItem( "cm_create", "AlliancesTieIn_CreateAlliance" ).Clicked += delegate( SVContextMenuItem a )
		{
			// No confirmation or waiting step here; the manager dialog opens at once on its Create
			// panel.
			SVUIManager.Instance.OpenCustomDialog<AllianceV2ManagerDialog>().InitiallyDisplayedPanel = AllianceV2ManagerDialog.PanelType.Create;
		};
	}

	public void AddEjectPlayerButton( string playerId, string playerName, Action callback )
	{
		// AllianceManager.CurrentAlliance will be set if you're in an alliance.
		AllianceInfo alliance = AllianceManager.CurrentAlliance;
		if ( alliance == null )
			return;
		Dictionary<string,object> locReplacements = new Dictionary<string, object>();
		// This replacement goes to the confirmation dialog, so the localized text can include the
		// player's name.
		locReplacements[ "playerName" ] = playerName;
		ContextMenu.AddItem( "cm_eject", "AllianceMemberTile_EjectMember" ).Clicked += delegate( SVContextMenuItem param )
		{
			CommonAsyncProcess(
				"AllianceMemberTile_EjectMember", "AllianceManager_AreYouSure_Eject",
				"AllianceMemberTile_EjectingMember", "AllianceAR_Success", "AllianceAR_Failure",
				locReplacements, delegate( Action<bool> callWhenDone )
			{
				// Fired with Yes action.
				alliance.KickMember( playerId, playerName, delegate( CYRINO.Dravalin.GuildsV2.CallbackArgs cba )
				{
					// Only a Result of OK counts as success; the caller's callback then runs
					// whatever the outcome, after the dialog has been updated.
					callWhenDone( cba.Result == CYRINO.Dravalin.GuildsV2.Result.OK );

					if ( callback != null )
					{
						callback();
					}
				} );
			} );
		};
	}

	public void AddPromotePlayerButton( string playerId, string playerName, Action callback )
	{
		// AllianceManager.CurrentAlliance will be set if you're in an alliance.
		AllianceInfo alliance = AllianceManager.CurrentAlliance;
		// As with eject, the alliance is captured now and no item is added outside an alliance;
		// PromoteMember takes only the id.
		if ( alliance == null )
			return;
		Dictionary<string,object> locReplacements = new Dictionary<string, object>();
		locReplacements[ "playerName" ] = playerName;
		ContextMenu.AddItem( "cm_promote", "AllianceMemberTile_PromoteMember" ).Clicked += delegate( SVContextMenuItem param )
		{
			CommonAsyncProcess(
				"AllianceMemberTile_PromoteMember", "AllianceManager_AreYouSure_Promote",
				"AllianceMemberTile_PromotingMember", "AllianceAR_Success", "AllianceAR_Failure",
				locReplacements, delegate( Action<bool> callWhenDone )
			{
				// Fired with Yes action.
				alliance.PromoteMember( playerId, delegate( CYRINO.Dravalin.GuildsV2.CallbackArgs cba )
				{
					callWhenDone( cba.Result == CYRINO.Dravalin.GuildsV2.Result.OK );

					if ( callback != null )
					{
						callback();
					}
				} );
			} );
		};
	}

	public void AddInviteToAllianceButton( Friend friend )
	{
		Dictionary<string,object> locReplacements = new Dictionary<string, object>();
		locReplacements[ "playerName" ] = friend.Name;
		ContextMenu.AddItem( "cm_invite", "AlliancesTieIn_SendAllianceInvite" ).Clicked += delegate( SVContextMenuItem  param )
		{
			CommonAsyncProcess(
				"AlliancesTieIn_SendAllianceInvite", "AlliancesTieIn_SendAllianceInvite_AreYouSure",
				"AlliancesTieIn_SendAllianceInvite_PleaseWait", "AlliancesTieIn_SendAllianceInvite_Success", "AlliancesTieIn_SendAllianceInvite_Failure",
				locReplacements, delegate( Action<bool> callWhenDone )
			{
				// Fired with Yes action.
				string appUrlToEncode = string.Empty;
				appUrlToEncode = "AndroidMarketURL";
				// The URL is looked up in the runtime values under the key set just above; if it
				// is missing or empty the process fails before any request or invite is sent.
				string appUrl = LTUtil.GetOrDefault( ( Dictionary<string, object> )SVZRuntime.Values, appUrlToEncode, string.Empty );
				if ((string.IsNullOrEmpty( appUrl )))
				{
					callWhenDone(false);
					return;
				}
				
				// Second stage, shared by both branches below: it reads CurrentAlliance when it
				// runs, not when the item was added, and counts a null error message as success.
				Action<List<string>> invite = ( List<string> requestResult ) =>
				{
					AllianceInfo allianceInfo = AllianceManager.CurrentAlliance;
					if ( allianceInfo != null )
					{
						AllianceInviteManager.SendInvite( friend.DecoratedUserId, new AllianceInviteManager.Invite( allianceInfo ), delegate( string errorMessage )
						{
							callWhenDone( errorMessage == null );
						} );
					}
					else
					{
						callWhenDone( false );
					}
				};
				
				// Do we want a FB request?
				if ( friend.SnId == Convert.ToString( ( int )ZDKSNID.FACEBOOK ) )
				{
					// custom message for sending the request to facebook
					string customMessage = LTConstants.gameTitle + " " + appUrl;
					
					// send the request and finish up in the callback
					LTMiSocial.SendRequestToFriendsWithSnuids(
						new List<string>() { friend.UserId },
						ZDKSNID.FACEBOOK,
						ZLoc.T2( "Dialogs", "MFS_FB_Alliance_Invite_Title" ), /* title for the FB request dialog */
						customMessage,
						null,
						invite,
						delegate
						{
							// For Facebook friends a Facebook request carrying the game title and
							// app URL goes out first, and the alliance invite is sent only through
							// its success callback; a failed request reports false and sends no
							// invite.
							callWhenDone( false );
						}
					);
				}
				else
				{
					// Friends on any other network get the alliance invite directly.
					invite( null );
				}
			} );
		};
	}

	public void AddLanguageButton( string loc, string lang, Action<string,string> callback, bool current )
	{
		// The checkbox icon reflects whether this language is current, and the label key is built
		// from loc, so loc "fr" gives "Alliance_Language_fr"; clicking skips the dialog flow and
		// just calls back.
		ContextMenu.AddItem( ( current ? "btnCheckbx-active-001" : "btnCheckbx-idle-001" ), ( "Alliance_Language_" + loc ), 0.9f ).Clicked += delegate( SVContextMenuItem param )
		{
			if ( callback != null )
				callback( loc, lang );
		};
	}

	public void AddReportAllianceMottoButton( string guildId, string allianceMotto )
	{
		ContextMenu.AddItem( "icn-badge-info", "AllianceAR_ReportAllianceMotto" ).Clicked += delegate( SVContextMenuItem param )
		{
			// The reported id is "0", so the guild id and motto travel only in the reason text.
			CommonAsyncProcess(
				"AllianceAR_ReportAllianceMotto", "AllianceAR_ReportAllianceMotto_AreYouSure",
				"AllianceAR_SendingReport", "AllianceAR_Success", "AllianceAR_Failure",
				null, delegate( Action<bool> callWhenDone )
			{
				// Fired with Yes action.
				MakeCSReport( "0", "guilds", string.Format( "Guild ID {0} has an offensive motto: {1}", guildId, allianceMotto ), callWhenDone );
			} );
		};
	}

	public void AddReportAllianceNameButton( string guildId, string allianceName )
	{
		ContextMenu.AddItem( "icn-badge-info", "AllianceAR_ReportAllianceName" ).Clicked += delegate( SVContextMenuItem param )
		{
			// Same as the motto report, with the alliance name in the reason text.
			CommonAsyncProcess(
				"AllianceAR_ReportAllianceName", "AllianceAR_ReportAllianceName_AreYouSure",
				"AllianceAR_SendingReport", "AllianceAR_Success", "AllianceAR_Failure",
				null, delegate( Action<bool> callWhenDone )
			{
				// Fired with Yes action.
				MakeCSReport( "0", "guilds", string.Format( "Guild ID {0} has an offensive name: {1}", guildId, allianceName ), callWhenDone );
			} );
		};
	}

	public void AddReportMessageButton( SVConversationInfo conversation, SVConversationMessage message )
	{
		ContextMenu.AddItem( "icn-badge-info", "AllianceAR_ReportMessage" ).Clicked += delegate( SVContextMenuItem param )
		{
			// The report goes through the conversation rather than MakeCSReport, with a fixed
			// reason string.
			CommonAsyncProcess(
				"AllianceAR_ReportMessage", "AllianceAR_ReportMessage_AreYouSure",
				"AllianceAR_SendingReport", "AllianceAR_Success", "AllianceAR_Failure",
				null, delegate( Action<bool> callWhenDone )
			{
				// Fired with Yes action.
				conversation.ReportMessage( message, "The message is offensive.", callWhenDone );
			} );
		};
	}

	public void AddReportPlayerNameButton( string playerId )
	{
		ContextMenu.AddItem( "icn-badge-info", "AllianceAR_ReportPlayerName" ).Clicked += delegate( SVContextMenuItem param )
		{
			// Unlike the guild reports, the player's id is passed as the reported id.
			CommonAsyncProcess(
				"AllianceAR_ReportPlayerName", "AllianceAR_ReportPlayerName_AreYouSure",
				"AllianceAR_SendingReport", "AllianceAR_Success", "AllianceAR_Failure",
				null, delegate( Action<bool> callWhenDone )
			{
				// Fired with Yes action.
				MakeCSReport( playerId, "guilds", "The player's name is offensive.", callWhenDone );
			} );
		};
	}

	public void AddUnblockPlayerButton( SVConversationInfo conversation, string playerId )
	{
		// Reverses the block item: messages from playerId in this conversation are shown again.
		ContextMenu.AddItem( "icon-unlock", "AllianceAR_UnblockPlayer" ).Clicked += delegate( SVContextMenuItem param )
		{
			CommonAsyncProcess(
				"AllianceAR_UnblockPlayer", "AllianceAR_UnblockPlayer_AreYouSure",
				"AllianceAR_UnblockingPlayer", "AllianceAR_Success", "AllianceAR_Failure",
				null, delegate( Action<bool> callWhenDone )
			{
				// Fired with Yes action.
				conversation.UnhideMessagesByTheSender( playerId, callWhenDone );
			} );
		};
	}

	///
	/// Adds a context button that closes all dialogs and opens the alliance manager,
	/// or the "Alliances are locked" dialog.
	///
	public void AddUnlockAlliancesButton()
	{
		ContextMenu.AddItem( "icon-unlock", "AlliancesTieIn_UnlockAlliances" ).Clicked += delegate( SVContextMenuItem a )
		{
			// get rid of all dialogs just to be safe. we must do this so that the full dialog isn't hidden behind this one
			SVUIManager.Instance.CloseAllDialogs( false );
			AllianceManager.OpenManagerOrLockedDialog( false, null );
		};
	}

	public void AddViewAllianceButton( string guildId )
	{
		// A null or empty guild id adds no item.
		if ( !string.IsNullOrEmpty( guildId ) )
		{
			ContextMenu.AddItem( "cm_view", "AlliancesTieIn_ViewAlliance" ).Clicked += delegate( SVContextMenuItem param )
			{
				// A null confirmation key skips Yes/No, and a null success key makes the dialog
				// close on success instead of showing an OK step.
				CommonAsyncProcess(
					"AlliancesTieIn_ViewAlliance", null,
					"AlliancesTieIn_ViewAlliance_PleaseWait", null, "AlliancesTieIn_ViewAlliance_Failure",
					null, delegate( Action<bool> callWhenDone )
				{
					AllianceInfo.GetInfoFromServer( guildId, delegate( AllianceInfoFetchResult args )
					{
						// Show alliance manager dialog, with alliance in more info panel.
						bool success = args.Result.Result == CYRINO.Dravalin.GuildsV2.Result.OK;
						// Called before opening the manager, so the waiting dialog is closed first
						// when there is no success text.
						callWhenDone( success );
						if ( success )
						{
							AllianceV2ManagerDialog dlg = SVUIManager.Instance.OpenCustomDialog<AllianceV2ManagerDialog>();
							dlg.InitiallyDisplayedPanel = AllianceV2ManagerDialog.PanelType.MoreInfo;
							dlg.InitiallyDisplayedAlliance = args.AllianceInfo;
						}
					} );
				} );
			};
		}
	}

	/// <summary>
	/// locBodyAreYouSure selects whether a Yes/No step comes first; yesAction must eventually call
	/// its Action&lt;bool&gt; or the dialog stays in its waiting state.
	/// </summary>
	private void CommonAsyncProcess( string locTitle, string locBodyAreYouSure, string locBodyPleaseWait, string locBodySuccess, string locBodyFailure, Dictionary<string, object> locReplacements, Action<System.Action<bool>> yesAction )
	{
		// Start a "are you sure" dialog.
		SVGenericMultifunctionDialog mfd = null;
		if ( locBodyAreYouSure != null )
		{
			// Button order matters: index 0 (Yes) moves on to the waiting step and index 1 (No)
			// closes.
			string[] yn = new string[] { "Yes", "No" };
			mfd = SVGenericMultifunctionDialog.OpenLocalized( locTitle, locBodyAreYouSure, yn );
			if ( locReplacements != null )
			{
				mfd.SetLocReplacements( locReplacements );
			}
			mfd.SetButtonCallbacks( new Action[]
			{
				delegate
				{
					// The same dialog instance is reused for waiting and result, not replaced.
					CommonAsyncProcess_ShowPleaseWait( mfd, locTitle, locBodyPleaseWait, locBodySuccess, locBodyFailure, yesAction );
				},
				delegate
				{
					mfd.Close();
				}
			} );
		}
		else
		{
			// Skip straight to the please-wait.
			mfd = SVGenericMultifunctionDialog.OpenLocalized( locTitle, locBodyPleaseWait );
			if ( locReplacements != null )
			{
				mfd.SetLocReplacements( locReplacements );
			}
			CommonAsyncProcess_ShowPleaseWait( mfd, locTitle, locBodyPleaseWait, locBodySuccess, locBodyFailure, yesAction );
		}
		// In the confirmation branch index 1 is No, so the hardware back button cancels like
		// pressing No.
		mfd.HardwareBackButtonIndex = 1;
	}
	private void CommonAsyncProcess_ShowPleaseWait( SVGenericMultifunctionDialog mfd, string locTitle, string locBodyPleaseWait, string locBodySuccess, string locBodyFailure, Action<System.Action<bool>> yesAction )
	{
		// Resets the text because the dialog may still be showing the confirmation body.
		mfd.SetLocKeys( locTitle, locBodyPleaseWait );
		mfd.SwitchToWaiting();
		yesAction( delegate( bool success )
		{
			if ( mfd != null )
			{
				// A null key for the outcome closes the dialog instead of showing a result.
				string locBodyResult = ( success ? locBodySuccess : locBodyFailure );
				if ( locBodyResult != null )
				{
					mfd.SetLocKeys( locTitle, locBodyResult, "OK" );
					// The result step has a single OK button, which only closes the dialog.
					mfd.SetButtonCallbacks( new Action[] { delegate
					{
						mfd.Close();
					} } );
					mfd.SwitchToReady();
				}
				else
				{
					mfd.Close();
				}
			}
		} );
	}

	///
	/// Makes a report to CS about something.
	///
	public static void MakeCSReport( string reportedZid, string service, string reason, System.Action<bool> callWhenDone )
	{
		// Do we even have a zid?
		if ( DapiClientV2.Singleton == null ||
				DapiClientV2.Singleton.CurrentSessionObject == null )
		{
			// Without a client or session there is no reporter id, so failure is reported without
			// a network call.
			callWhenDone( false );
			return;
		}

		// Do the operation and wait on the result.
		Dictionary<string,object> args = new Dictionary<string, object>();
		List<int> catArg = new List<int>();
		// The category list always holds the single code 0.
		catArg.Add( 0 );
		// The reporter is the current session's Zid, taken when the report is made.
		args[ "reporterZid" ] = DapiClientV2.Singleton.CurrentSessionObject.Zid.ToString();
		args[ "reportedZid" ] = reportedZid;
		args[ "service" ] = service;
		args[ "categoryCodes" ] = catArg;
		args[ "reason" ] = reason;
		DapiClientV2.Singleton.CallImmediate( "CSReport.create", args, delegate( DapiResponse response )
		{
			// Any response without the error flag counts as success, whatever its content.
			callWhenDone( !response.Error );
		} );
	}
}
