/*
 * Handles taps on walking avatars outside visit mode: any WalkFriend is notified, then the
 * object's name picks the dialog, with "me" opening player info or else registration, and "friend"
 * opening player info.
 */
using UnityEngine;

public class FriendTouch : SVTouchBehavior
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

    public override bool OnTouch(SVGestureEvent gesture)
    {
        if (!SVGameManager.VisitMode && gesture != null && gesture is SVTapEvent) {
            WalkFriend walk = gameObject.GetComponent<WalkFriend>();
            if(walk != null){
                walk.setTouch();
            }
            string goName = gameObject.name;
            if (goName.Equals("me")) {
                if (!IconManager.Instance.OpenReplaceDialog((int)DialogType.PlayerInformatiomDialog)){
                   IconManager.Instance.OpenRegisterDialog((int)DialogType.RegisterDialog, false);
                }
            } else if(goName.Equals("friend")) {
                IconManager.Instance.OpenReplaceDialog((int)DialogType.PlayerInformatiomDialog);
            }

        }
        // Returns false in every case, whether or not a dialog was opened.
        return false;
    }
}
