/*
 * Makes the castle keep tappable. A tap, or a click on the achievement pick, raises a static event
 * and sets a flag, and the next Update consumes that flag to try to open the keep. Update also
 * spawns the pick while an achievement is collectable and achievements are enabled, and removes it
 * otherwise. The instance that woke most recently is exposed as the current castle.
 */
using UnityEngine;

public class CastleKeepTap : SVTouchBehavior 
{
	public delegate void CastleKeepTapHandler(CastleKeepTap castleKeepTapComponent);

	/// <summary>
	/// Static, so listeners need no reference to the castle; CastleKeepTapTapped skips the call
	/// when there are no subscribers.
	/// </summary>
	public static event CastleKeepTapHandler OnCastleKeepTap;
	
	public bool OpenCastleKeep = false;

    public string onTapSoundId;

	public Transform[] heroSlots;
	
	public float AchievementYOffset = 30.0f;
    public float PickScalePhone = 1.2f;

	private static GameObject _currentCastle;

	public static GameObject CurrentCastle
	{
		get { return _currentCastle; }
	}
	
	private SVGuitarPick _pick = null;

    public float validTime = 5f;
		
	private void Awake()
	{
		// Each instance overwrites this on wake, so the last one to wake is the one returned.
		_currentCastle = gameObject;
	}

	public static void CastleKeepTapTapped(CastleKeepTap castleKeepTapComponent)
	{
		if (OnCastleKeepTap != null)
		{
			OnCastleKeepTap(castleKeepTapComponent);
		}
	}

	void OnDestroy()
	{
		// Undoes the subscription made in Start, so the static notification stops calling into a
		// destroyed castle.
		SVGameNotifications.HeroRosterUpdate -= OnHeroRosterUpdate;
	}

	void OnHeroRosterUpdate()
	{
		ResetKnightPositions();
	}

	public override bool OnTouch(SVGestureEvent gesture)
	{
		if (gesture is SVTapEvent)
		{
			CastleKeepTapTapped(this);
			OpenCastleKeep = true;
			// Taps are consumed here; any other gesture type returns false.
			return true;
		}
		return false;
	}

	public void ResetKnightPositions()
	{
	}

	
    // Use this for initialization
	private void Start () 
	{
		ResetKnightPositions();
		
		SVGameNotifications.HeroRosterUpdate += OnHeroRosterUpdate;
	}
	
    // Update is called once per frame
	private void Update ()
	{
		string first = SVAchievementManager.FirstCollectable();
		bool showPick = false;
		showPick |= (first != null);
		
		if(showPick && CastleKeepDialog.AchievementsEnabled)
		{
			// The pick is spawned once and cached, so the ClickHandler below is attached only when
			// the pick is spawned, not on every frame.
			if (_pick == null)
			{
				_pick = SVGuitarPickManager.Instance.SpawnPick(transform, AchievementYOffset, "icn-achvmnt-001");

                if (_pick != null)
                {
                    if (!SVUIHelper.IsTablet)
                    {
                        Vector3 pickScale = _pick.Icon.transform.localScale;
                        // On phones the icon is scaled up in x and y only. With the default 1.2,
                        // an icon at scale 10 becomes 12.
                        pickScale.x *= PickScalePhone;
                        pickScale.y *= PickScalePhone;
                        _pick.Icon.transform.localScale = pickScale;
                    }
                    
                    _pick.HidePick = false;
					_pick.ClickHandler += delegate { CastleKeepTapTapped(this); OpenCastleKeep = true; };
                }
			}
		}
		else
		{
			if (_pick != null)
			{
				_pick.Remove();
				_pick = null;
			}
		}
		
		if (OpenCastleKeep)
		{
			// The flag is cleared before the checks, so a tap made while dialogs are queued, or
			// below level 5, is dropped rather than retried.
			OpenCastleKeep = false;


            if (!DialogManager.Instance.AnyQueuedDialogs())
            {
                if (castleKeepDialog != null)
                {
                    // Players below level 5 get an info toaster instead of entering.
                    if (SVLevelManager.Instance.Level < 5)
                    {
                        ToasterHelper.ShowInfoToaster("5级解锁家族功能");
                    }
                    else
                    {
                        
                        TryEnterFamily();
                    }
                }
            }
		}
	}
	public SVDialog castleKeepDialog;
	public SVDialog familymainDialog;


    private void TryEnterFamily()
    {


    }

}
