/*
 * A clickable UI gift icon that pulses every frame and, once clicked outside visit mode, registers
 * its shelf with SuperMarket and starts fading out. When the fade reaches zero, it activates the
 * shelf, plays the upgrade particle effect on the UI layer and deactivates itself.
 */
using UnityEngine;
using LTComm;

public class MarketConstructLiwu : MonoBehaviour {
	public MarketShelf constructHuojia;
	private bool Isclick;
	private Vector3 InitialLocalscale;

	private bool IsExtrusion = true;
	private Vector3 ChangeLocalscale = Vector3.zero;
	public float MaxScaleRate = 1.15f;
	public float MinScaleRate = 0.85f;
	public float PerframeChangeScale = 1f;
	
	void Awake()
	{
		InitialLocalscale = transform.localScale;
	}
	
	
	void Update () {
		TweenTransformScale ();
	}
	
	/// <summary>
	/// Each frame, squashes x and stretches y by a fixed step, reversing when x crosses the initial
	/// width times MinScaleRate or MaxScaleRate, each truncated to an integer.
	/// </summary>
	void TweenTransformScale()
	{
		if (IsExtrusion) {
			ChangeLocalscale.x = transform.localScale.x - PerframeChangeScale;
			ChangeLocalscale.y = transform.localScale.y + PerframeChangeScale;
			
			transform.localScale = ChangeLocalscale;
			if (transform.localScale.x <= (int)(InitialLocalscale.x * MinScaleRate)) {
				IsExtrusion = false;
			}
		} else {
			ChangeLocalscale.x = transform.localScale.x + PerframeChangeScale;
			ChangeLocalscale.y = transform.localScale.y - PerframeChangeScale;
			
			transform.localScale = ChangeLocalscale;	
			if (transform.localScale.x >= (int)(InitialLocalscale.x * MaxScaleRate)) {
				IsExtrusion = true;
			}
			
		}
		//解锁过程中
		if(Isclick)
		{
			UISprite temp = transform.GetComponent<UISprite>();
			// At 10 alpha per second, a fully opaque sprite vanishes in about 0.1 seconds.
			temp.alpha -= 10*Time.deltaTime;
			if(transform.GetComponent<UISprite>().alpha<=0)
			{
				constructHuojia.gameObject.SetActive(true);
				GameObject g=SVParticleEffectManager.Instance.Play(constructHuojia.shanXingPos, MarketHud.Instance.upgradeSpeedEffect, Vector3.zero);
				g.layer = LayerMask.NameToLayer("UI");
				g.transform.localPosition = new Vector3(0,0,-1000);
				transform.GetComponent<UISprite>().alpha=0;
				Isclick = false;
				gameObject.SetActive(false);
			}
		}
	}
	
	public void Onclickliwu()
	{
		if(MarketHud.isVisitMode)
		{
			return;
		}
		transform.localScale = InitialLocalscale;
		SuperMarket.Instance.shelfList.Add(constructHuojia);
		Isclick = true;
	}
}
