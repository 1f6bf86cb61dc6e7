/*
 * Builds a grid of emoji buttons from the market emoji config and slides the panel between two
 * positions with one shared TweenPosition. Play slides it in, and the mask shows once it arrives.
 * Clicking an emoji sends it through the chat dialog and calls OnClickMask, which slides the panel
 * back out and hides the mask.
 */
using UnityEngine;
using RalmeBex;
public class EmoticonPanel : MonoBehaviour {
	public GameObject prefab;
	public UIGrid grid;
	public TweenPosition tweenPos;
    [CNName("隐藏位置", false)]
	public Vector3 from;
    [CNName("出现位置", false)]
	public Vector3 to;
	public GameObject mask;
    [CNName("移动时间", false)]
    public float duration = 0.5f;
	void Awake(){
		foreach (MarketChatEmojConf conf in MarketConfManager.instance.marketChatEmojList) {
			EmoticonItem Item=NGUITools.AddChild(grid.gameObject,prefab).GetComponent<EmoticonItem>();
			Item.emoji=conf.namePrefix;
			Item.input=NewChatDialog.instance. msgInput;
			// The raw emoji code goes into the chat input before OnSend, so the message that is
			// sent is exactly that code.
			Item.click=()=>{
				Item.input.text=Item.emoji;
				NewChatDialog.instance.OnSend();
				OnClickMask();
			};
            // The sprite animation prefix is the code without braces, so "{smile}" animates
            // sprites named with "smile".
            string namePrefix = conf.namePrefix.Replace("{", string.Empty).Replace("}", string.Empty);
            Item.spriteAnimation.namePrefix = namePrefix;
		}
		prefab.SetActive(false);
		grid.Reposition();
	}
	public void Play(){
        if (tweenPos == null)
        {
            tweenPos = GetComponent<TweenPosition>();
        }

		tweenPos.enabled = true;
        // Begin is followed by explicit from and to values, so the tween always runs from the
        // hidden position to the shown one.
        TweenPosition.Begin(this.gameObject, duration, to);
		tweenPos.from = from;
		tweenPos.to = to;
		tweenPos.Play ();
		// The handler clears itself, so it fires only for this slide.
		tweenPos.onFinished = (t) => {
            mask.SetActive(true);
			tweenPos.enabled = false;
			tweenPos.onFinished = null;
		};
	}
	private void OnClickMask(){
		tweenPos.enabled = true;
        TweenPosition.Begin(this.gameObject, duration, from);
		tweenPos.from = to;
		tweenPos.to = from;
		tweenPos.onFinished = (t) => {
			tweenPos.enabled = false;
			mask.SetActive (false);
			tweenPos.onFinished = null;
		};
		tweenPos.Play ();
	}
}
