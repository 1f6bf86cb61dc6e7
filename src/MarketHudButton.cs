/*
 * Cross-fades the assigned Animation into one fixed clip and sets that clip to loop; nothing
 * happens when no Animation is assigned.
 */
using UnityEngine;

public class MarketHudButton : MonoBehaviour
{
    public Animation animIcon;
    public GameObject redPoint;
    private string animName = "generic_tap_react_02";
    public void PlayIconAnim()
    {
        if (animIcon != null)
        {
            animIcon.CrossFade(animName);
            animIcon[animName].wrapMode = WrapMode.Loop;
        }
      
    }
}
