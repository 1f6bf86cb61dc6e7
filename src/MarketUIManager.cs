/*
 * Gives scene-wide static access, set in Awake, for opening a car introduction popup that scales
 * in and a shared tips box.
 */
using UnityEngine;
using Holoville.HOTween;

public class MarketUIManager : MonoBehaviour
{
	public static MarketUIManager Instance;
	public GameObject CarIntroducePrefab;
    public SVDialog tipsBoxDialog;

	private void Awake()
	{
		Instance = this;	
	}
	
	public void OpenCarnIntroduceDialog(CarConf conf, GameObject parent, TweenDir dir)
	{
		GameObject go = NGUITools.AddChild(parent, CarIntroducePrefab);
		// The popup starts at 1% scale and two tweens both grow it to full size over 0.1 s.
		go.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
		go.GetComponent<MarketCarIntroducePanel>().SetUp(conf, dir);
		
		HOTween.To(go.transform, 0.1f, "localScale", Vector3.one);
		MarketTools.TweenScale(go, Vector3.one, 0.1f);
	}

	public void OpenTipBox(string title, string content, bool common = true)
	{
		if(FTUEManager.IsOnRails()) return;
		// Opens the tips dialog only when no instance exists, then fills whichever instance
		// TipsBox.intance holds. Nothing opens during an on-rails tutorial.
		if(TipsBox.intance == null)
		{
			TipsBox dlg = SVUIManager.Instance.OpenDialog(tipsBoxDialog).GetComponent<TipsBox>();
		}
		TipsBox.intance.SetUp(title, content, common);
	}
}
