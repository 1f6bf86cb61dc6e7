/*
 * Passes wallet animation events on to the buyer that owns the wallet, and reports where the
 * wallet sprite is in the world.
 */
using UnityEngine;
using LTComm;

public class MarketNpcWallet : MonoBehaviour
{
	public Animation Anim;
	public MarketNpcBuyer belongNpc;
    public UISprite walletSprite;

	// Use this for initialization
	void Start ()
	{
		// Uses the Animation on this GameObject when none was assigned in the Inspector.
		if (Anim == null)
		{
			Anim = this.GetComponent<Animation>();
		}
	}

	// Animation Event
	public void PlayWalletOpenAnim()
	{
        belongNpc.PlayCollectCoinAnim();
	}

	// Animation Event
	public void PlayWalletCloseAnim()
	{
        belongNpc.PlayCollectEnergy_PriseAnim();

	}

    public Vector3 GetPosition()
    {
        return walletSprite.transform.position;
    }

}
