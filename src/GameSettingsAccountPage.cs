/*
 * Drives an account panel for logging in to or creating an account on a social network. Mode comes
 * from how the panel is wired, and setting Network updates the title and the visibility of the
 * create button. The connect button sends the user to Login or Create. Both call
 * SocialManager.Connect and close the panel only when the callback reports success. Button
 * handlers are attached in Awake and detached in OnDestroy.
 */
using System;

using CYRINO.Dravalin;

using UnityEngine;

public class GameSettingsAccountPage : MonoBehaviour
{
	// PUBLIC API ///////////////////////////////////////////////////////////////

	#region PublicAPI

	public enum LoginCreateMode
	{
		None,
		Login,
		Create
	}

	public enum NetworkType
	{
		None,
		Facebook,
		WithFriendsNetwork
	}

	public event Action<GameSettingsAccountPage> Closed;
	public event Action CreateAccountRequested;

	#endregion

	// EDITOR FIELDS ////////////////////////////////////////////////////////////

	#region Instance Data (Serialized)

	public SVLocLabel TitleLabel;
	public LabelledTextBox UserName;
	public LabelledTextBox Email;
	public LabelledTextBox Password;
	public LabelledTextBox PasswordAgain;
	public SVButtonCallDelegate ConnectButton;
	public SVButtonCallDelegate CancelButton;
	public SVButtonCallDelegate CreateButton;
	
	#endregion

	// INSTANCE FIELDS //////////////////////////////////////////////////////////

	#region Instance Data

	private NetworkType _network;

	#endregion

	// PROPERTIES ///////////////////////////////////////////////////////////////

	#region Properties

	public LoginCreateMode Mode
	{
		// Mode depends on inspector wiring rather than user choice: a panel with UserName assigned
		// always creates, and one without it always logs in.
		get { return UserName != null ? LoginCreateMode.Create : LoginCreateMode.Login; }
	}

	public NetworkType Network
	{
		get { return _network; }
		set
		{
			_network = value;

			// None matches no case, so the title keeps its previous text.
			switch (_network)
			{
				case NetworkType.Facebook:
					TitleLabel.Localize("network", "Facebook");
					break;
				case NetworkType.WithFriendsNetwork:
					TitleLabel.Localize("network", "With Friends Network");
					break;
			}

			if (CreateButton != null)
			{
				// The create button stays visible for None and WithFriendsNetwork.
				CreateButton.gameObject.SetActive(_network != NetworkType.Facebook);
			}
		}
	}

	#endregion // Properties

	// CALLBACKS ////////////////////////////////////////////////////////////////

	#region Callbacks

	private void Awake()
	{
		// ConnectButton and CancelButton have no null check here or in OnDestroy, so both must be
		// assigned.
		ConnectButton.Clicked += ConnectButton_Clicked;
		CancelButton.Clicked += CancelButton_Clicked;
		if (CreateButton != null)
			CreateButton.Clicked += CreateButton_Clicked;
	}

	private void CancelButton_Clicked(SVButtonCallDelegate dispatchingComponent)
	{
		Close();
	}

	private void Close()
	{
		// The panel is deactivated before Closed is raised, so handlers already see it inactive.
		gameObject.SetActive(false);

		if (Closed != null)
			Closed(this);
	}

	private void ConnectButton_Clicked(SVButtonCallDelegate dispatchingComponent)
	{
		switch (Mode)
		{
			case LoginCreateMode.Login:
				Login();
				break;
			case LoginCreateMode.Create:
				Create();
				break;
		}
	}

	private void Create()
	{
		// On a mismatch the dialog opens, no connection is attempted, and the panel stays open.
		if (Password.Text != PasswordAgain.Text)
		{
			SVGenericDialog.OpenLocalized("Error", "Account_PasswordMismatch", "OK");
		}
		else
		{
			SocialManager.Instance.Connect(ZDKSNID.WithFriendsNetwork, (success) => { if (success) Close(); });
		}
	}

	private void CreateButton_Clicked(SVButtonCallDelegate dispatchingComponent)
	{
		// The panel only raises the request and does not close itself; listeners decide what
		// happens next.
		if (CreateAccountRequested != null)
			CreateAccountRequested();
	}

	private void Login()
	{
		// When offline the user gets a toaster and nothing else happens.
		if (!SVNetStatus.IsOnline())
		{
			ToasterHelper.ShowMDSToaster(5f);
			return;
		}

		var email = Email.Text;
		var password = Password.Text;
		var m = SocialManager.Instance;
		var net = Network;
		// For NetworkType.None no connection is attempted.
		switch (net)
		{
			case NetworkType.Facebook:
				m.Connect(ZDKSNID.Facebook, (success) => { if (success) { Close(); } });
				break;
			case NetworkType.WithFriendsNetwork:
				m.Connect(ZDKSNID.WithFriendsNetwork, (success) => { if (success) { Close(); } });
				break;
		}
	}

	#endregion // Callbacks

	// MONOBEHAVIOUR OVERRIDES //////////////////////////////////////////////////

	#region MonoBehaviour Overrides

	private void OnDestroy()
	{
		ConnectButton.Clicked -= ConnectButton_Clicked;
		CancelButton.Clicked -= CancelButton_Clicked;
		if (CreateButton != null)
			CreateButton.Clicked -= CreateButton_Clicked;
	}

	#endregion
}
