/*
 * Shows one reward icon and its count; "coin" and "YJ_A" map to fixed sprites, other names are
 * passed through.
 */
using UnityEngine;

public class MsgItemGrid : MonoBehaviour {
	public UISprite icon;
	public UILabel count;

	public void Init(string _icon, int _count)
	{
		if (_icon == "coin") {
			icon.SetSprite ("coin1");
		} else if (_icon == "YJ_A") {
			icon.SetSprite ("kejidian");
		} else {
			icon.SetSprite(_icon, false, true, false, null);
		}
		count.text = _count.ToString ();
	}
}
