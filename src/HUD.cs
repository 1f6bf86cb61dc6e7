// The farm's main HUD: its buttons and the visited friend's card.
using UnityEngine;

public class HUD : MonoBehaviour
{
    public GameObject stealHelpPrefab;
    public GameObject stealInfoPrefab;
    public GameObject btnBackHome;
    public GameObject rankBtn;
    public GameObject loginBtn360;
    public GameObject loginBtnAnzhi;
    public Animation signBtnAnim;

    // The visited friend's card.
    public FriendCell friendCell;
    public UILabel speedSeedVisit;
    public GameObject vip;
    public new UILabel name;
    public UILabel level;
    public UILabel vipLevel;
    public UISprite touxiang;
    public UITexture customTouxiang;

    // The home button (btnBackHome) of a visit: the visited friend's farm is left for the player's own.
    void OnBackHome()
    {
        SVGameStateManager.Instance.PopGameState(VisitState.Instance);
    }

    // The HUD element of that name in the current HUD (searched among all its children).
    public static GameObject getHUDElementByName(string elementName)
    {
        SVHud hud = SVUIManager.Instance.CurrentHud;
        if (hud == null)
        {
            return GameObject.Find(elementName);
        }
        foreach (Transform t in hud.GetComponentsInChildren<Transform>(true))
        {
            if (t.name == elementName)
            {
                return t.gameObject;
            }
        }
        return null;
    }
}
