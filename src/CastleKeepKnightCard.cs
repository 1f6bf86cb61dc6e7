/*
 * Displays one hero as a card in the castle keep dialog. Setup stores the hero and the parent
 * dialog and fills in the title. Start begins loading the owner's picture, and Update maps the
 * hero's state each frame onto one of three visual groups with a live timer. The button handlers
 * either destroy an expired hero and refresh the dialog, or close the dialog and move the camera
 * to the hero. A loaded picture raises a shared texture reference count, and OnDestroy gives it
 * back. Setup must run before Start, because Start reads the hero without a null check.
 */
using System;
using System.Collections;
using UnityEngine;
using CYRINO.Dravalin.ZLocalization;

public class CastleKeepKnightCard : MonoBehaviour
{
	private CastleKeepDialog _dialog;
	public UILabel titleLabel;
	public GameObject friendIconContainer;
	public GameObject defaultFriendIconContainer;
	public GameObject[] buttons;
	public GameObject busyGroup;
	public UILabel busyTimerLabel;
	public UILabel busyInProgressLabel;
	public GameObject dormantGroup;
	public UILabel dormantTimerLabel;
	public GameObject expiredGroup;

	/// <summary>
	/// Assigned by Setup; Update skips all of its work while this is null.
	/// </summary>
	private HeroBehavior _hero;
	
	/// <summary>
	/// Last state applied to the groups. It starts at None, which Update never computes, so the
	/// first Update that has a hero always calls SetState.
	/// </summary>
	private State _currentState;
	
	private HeroManager _heroManager;
	
	/// <summary>
	/// Becomes true only after setOwnerPic raises the shared texture reference count, so OnDestroy
	/// lowers it once for this card and only if it was raised.
	/// </summary>
	private bool cleanUpSocialPicRef;
	
	private enum State
	{
		None,
		Dormant,
		Busy,
		Expired,
	}
	
	void Awake()
	{
		_heroManager = HeroManager.Instance;
	}
	
    void OnClearExpiredClick()
	{
		// Removes the hero and saves, then asks the parent dialog to rebuild its alliance
		// contents.
		_heroManager.DestroyHero(_hero.UniqueId);
		SVGameManager.RequestSaveUserBlob();
		_dialog.ShowAllianceContents();
	}

	void OnDestroy()
	{
		if (cleanUpSocialPicRef)
		{
			SVSocialPictureCache.Handle.TextureRefCount--;
		}
	}
	
	void OnGoToHeroClick()
	{
		//First close the castle dialog.
		SVUIManager.Instance.CloseDialog(_dialog.gameObject, false, false);

		// Without an RTS controller on the main camera, the camera move is skipped, but the dialog
		// has already been closed.
		SVRtsCameraController rtsCameraController = Camera.main.GetComponent<SVRtsCameraController>();
		if (rtsCameraController != null)
		{
			//The the position of the hero (or the ruin that they're at).
			Vector3 focusPos = _hero.transform.position;
			if (_hero.IsExploring)
			{
				RuinBehavior ruin = _heroManager.GetRuin(_hero.LocationId);
				if (ruin != null)
				{
					focusPos = ruin.transform.position;
				}
			}

			//Focus on that position.
			rtsCameraController.FocusAtLocation(focusPos, 0f, 1f, true);
		}
	}


    /// <summary>
    /// Coroutine that waits for the cache's load callback by yielding one frame at a time. It then
    /// adds a 75x75 texture widget under the friend icon container and hides the default icon. An
    /// empty URL, a null handle or a null texture leaves the card unchanged.
    /// </summary>
    IEnumerator setOwnerPic(String playerPicUrl)
    {
        if (!String.IsNullOrEmpty(playerPicUrl))
        {
            // load the player picture and display it in the window
            SVSocialPictureCache.Handle imageHandle = SVSocialPictureCache.Handle.GetHandle(playerPicUrl);
            if (imageHandle != null)
            {
                bool loadDone = false;
                imageHandle.LoadTexture(() => { loadDone = true; });
                while (loadDone == false)
                {
                    yield return null;
                }
                if (imageHandle.Texture != null)
                {
                    UITexture ut = NGUITools.AddWidget<UITexture>(friendIconContainer);
                    ut.material = new Material(Shader.Find("Unlit/Transparent Colored"));
                    ut.material.mainTexture = imageHandle.Texture;
                    ut.transform.localScale = new Vector3(75f, 75f, 1);
                    SVSocialPictureCache.Handle.TextureRefCount++;
                    cleanUpSocialPicRef = true;

                    if (defaultFriendIconContainer != null)
                    {
                        defaultFriendIconContainer.SetActive(false);
                    }
                }
            }
        }
    }
	
	/// <summary>
	/// Shows exactly one of the three groups for Busy, Dormant or Expired; None hides all three.
	/// </summary>
	private void SetState(State state)
	{
		_currentState = state;
		
		busyGroup.SetActive(state == State.Busy);
		dormantGroup.SetActive(state == State.Dormant);
		expiredGroup.SetActive(state == State.Expired);
	}
		
	/// <summary>
	/// Must be called before Start. When scrollHitZone is given, every button gets a component that
	/// forwards its press and drag events to that object.
	/// </summary>
	public void Setup(HeroBehavior heroBehavior, CastleKeepDialog parentDialog, GameObject scrollHitZone)
	{
		_dialog = parentDialog;
		_hero = heroBehavior;

		// Set the name of the card
		if(_hero.IsFreeKnight)
		{
			titleLabel.text = ZLoc.T("Dialogs", "Knights_FreeKnightName");
		}
		else
		{
			// Heroes that are not free knights get a localized title with the owner's name filled
			// in for the "user" key; a null PlayerName uses the unknown-knight text instead.
			titleLabel.text = ZLoc.T2("Dialogs", "Knights_UsersKnight", new object[] {"user", 
				ZLoc.TN(heroBehavior.PlayerName == null ? ZLoc.T("Dialogs", "Knights_UnknownKnight") : heroBehavior.PlayerName, "common")});
		}
		
        if(scrollHitZone != null) 
        {
            foreach (GameObject b in buttons) 
            {
                UIForwardEvents fwEv = b.AddComponent<UIForwardEvents>();
                fwEv.onPress = true;
                fwEv.onDrag = true;
                fwEv.target = scrollHitZone.gameObject;
            }
        }
	}
	
	// Use this for initialization
	void Start () 
    {
        // Only a non-null picture URL starts the loader, and setOwnerPic also ignores an empty
        // one.
        if (_hero.PlayerPic != null)
        {
            StartCoroutine(setOwnerPic(_hero.PlayerPic));
        }

        if (defaultFriendIconContainer != null)
        {
            defaultFriendIconContainer.SetActive(true);
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (_hero != null)
        {
            // Figure out the state of the knight
            State state = State.None;
            // EXPIRED and SAD both show the expired group, BUSY shows the busy group, and every
            // other hero state counts as dormant.
            switch (_hero.CurrentState)
            {
                case HeroState.BUSY:
                    state = State.Busy;
                    break;
                case HeroState.EXPIRED:
                    state = State.Expired;
                    break;
                case HeroState.SAD:
                    state = State.Expired;
                    break;
                default:
                    state = State.Dormant;
                    break;
            }

            if (_currentState != state)
            {
                SetState(state);
            }
			
			switch (_currentState)
			{
				case State.Dormant:
					// Dormant countdown to the hero's expiration time; the cast to int drops the
					// fractional seconds.
					dormantTimerLabel.text = SVTime.SecondsAsFormattedString((int)SVTime.SecondsUntil(_hero.ExpirationTime));
					break;
				
				case State.Busy:
					
					// If no ruin is found for a busy hero, the busy labels keep whatever they
					// showed before.
					RuinBehavior heroRuin = _heroManager.GetRuin(_hero.LocationId);
					if (heroRuin != null)
					{
						// While the ruin has exploration time left, the in-progress label and the
						// remaining time are shown; at zero or below, the timer label shows the
						// returned text and the in-progress label is hidden.
						bool isExploring = heroRuin.SecondsRemainingForExploration > 0;
						
						if (busyInProgressLabel != null)
						{
							busyInProgressLabel.gameObject.SetActive(isExploring);
						}
						
						if (isExploring)
						{
							busyTimerLabel.text = heroRuin.GetTimeRemainingString();
						}
						else
						{
							busyTimerLabel.text = ZLoc.T("Dialogs", "CastleKeepCard_Returned");
						}
					}
					break;
			}
        }
	}
}
