/*
 * Shows one line of tutorial speech. Start removes any arrow and hides the HUD when the current
 * one is a market HUD. It then opens MarketFTUENotifDialog with the Quest package, the param1 key
 * and the param2 character, and completes at once.
 */
using UnityEngine;

public class MarketSpeechBubbleAction : SVProtoActionController {

    public string locKey;
    public string characterName;
    public string additionInfo;
    public float x;
    public float y;
    public float z;
    public MarketSpeechBubbleAction(SVProtoAction data) : base(data) { 
        locKey = data.param1;
        characterName = data.param2;
        // The name "net" is replaced by the name of the player's saved icon, using id 14 when none
        // is saved.
        if (characterName == "net")
        {
            int iconId = PlayerPrefs.GetInt("LtIconId", 14); 
            Icon iconUser = IconManager.getIconById(iconId);
            characterName = iconUser.iconname;
        }
        
        additionInfo = data.param3;
        // Coordinates are parsed only when param3 is "coords". int.Parse accepts whole numbers
        // only, which are then stored as floats.
        if(additionInfo == "coords") {
        x = int.Parse(data.param4);
        y = int.Parse(data.param5);
        z = int.Parse(data.param6);
        }
    }

    public override void Start()
    {
        BouncyArrow.RemoveArrow();

        if (SVUIManager.Instance.CurrentHud.name.StartsWith("Market_HUD")) {
            GameProtoActions.ToggleHUD(false);
        }
        
        MarketFTUENotifDialog.ShowDialog("Quest", locKey,characterName);
        _isComplete = true;
    }
}
