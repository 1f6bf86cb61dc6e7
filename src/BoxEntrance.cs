/*
 * Runs a tap-to-open box. Start shows the closed box with particles and collects the store
 * currencies whose id is 1, 5 or 3. OpenClick plays the open animation and then loops idle, calls
 * openCallback straight away and stops the particles. Half a second later it opens a purchase
 * dialog for one entry picked at random from that list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class BoxEntrance : MonoBehaviour {

	public static BoxEntrance Instance;

	public GameObject boxOpen;
	public GameObject boxClose;
	public GameObject boxParticleEffect;

	public Animation boxAnim;
	List<StoreCurrency> listStoreCurrency;

	public System.Action openCallback;

	// Use this for initialization
	void Start () {
		Instance = this;
		boxClose.SetActive (true);
		boxOpen.SetActive (false);
		playBoxParticleEffect (true);
		InitStoreCurrency ();
	}

	public void setUp(System.Action openCallback)
	{
		this.openCallback = openCallback;
	}

	void InitStoreCurrency()
	{
		listStoreCurrency = new List<StoreCurrency> ();
		foreach (StoreCurrency sc in IAPManager_New.Instance.StoreCurrencyList) 
		{ 
			if (sc.id.Equals (1) || sc.id.Equals (5) || sc.id.Equals (3)) 
			{
				listStoreCurrency.Add (sc);
			}
		}
	}

	public void OpenClick()
	{
		StartCoroutine (openBoxDelay ());
		StartCoroutine (openBoxEffect ());

		if (openCallback != null) 
		{
			openCallback ();
		}
		playBoxParticleEffect (false);
	}

	IEnumerator openBoxDelay()
	{	
		yield return new WaitForSeconds(0.5f);
		// Random.Range with ints excludes the upper bound, so with three entries the index is 0, 1
		// or 2.
		int _rand = Random.Range (0,listStoreCurrency.Count);

		StoreCurrency sc = listStoreCurrency [_rand];

		// The month-card dialog replaces the gift dialog only when all four GameCenter checks
		// hold, including the price range check.
		if (GameCenter.Instance.IsCMCC() && !GameCenter.Instance.MonthCardMobileBuyed && GameCenter.Instance.IsShowCMMonthlyGift && GameCenter.Instance.InCMPriceRange(sc.price)) 
		{
			IAPManager_New.Instance.OpenMonthCardMobileDialog(Uimanager.LayerType.Windows,47,MonthCardCMType.LiBao, sc);
		} 
		else 
		{
			IAPManager_New.Instance.OpenGiftDialog (listStoreCurrency [_rand].giftid, 70);
		}

	}

	IEnumerator openBoxEffect()
	{
		yield return StartCoroutine (BoxAnim ("open",WrapMode.Once));

		int _rand = Random.Range (0,listStoreCurrency.Count);

		yield return StartCoroutine(BoxAnim("idle_new",WrapMode.Loop));

	}

	public void playBoxParticleEffect(bool play)
	{
		if (play) 
		{
			boxParticleEffect.GetComponent<ParticleSystem> ().Play (true);
		}
		else
		{
			boxParticleEffect.GetComponent<ParticleSystem> ().Stop (true);
		}
	}

	void OnDestroy()
	{
		Instance = null;
	}

	/// <summary>
	/// Yields until the clip stops. With WrapMode.Loop the clip keeps playing, so the idle call
	/// does not finish.
	/// </summary>
	IEnumerator BoxAnim(string animname,WrapMode wrapmode)
	{
		boxAnim [animname].wrapMode = wrapmode;
		boxAnim.Play (animname);
		while (boxAnim.IsPlaying(animname)) 
		{ 
			yield return null;
		}
	}
}
