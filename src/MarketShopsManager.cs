/*
 * Holds the scene's MarketShopControl list and tracks whether the server time has arrived. Awake
 * registers it as Instance or VisitInstance depending on visit mode. Outside visit mode, Start
 * subscribes to the server-time reply and sends the request; the reply sets gotServerTime, which
 * shops wait on. Pausing clears the flag. Lookups by shop id return the shop's GameObject, or null
 * when none matches.
 */
using UnityEngine;
using System.Collections.Generic;
using AlnoLor;

public class MarketShopsManager : MonoBehaviour
{
    public static MarketShopsManager Instance;

    /// <summary>
    /// 访问他人主界面(暂用)
    /// </summary>
    public static MarketShopsManager VisitInstance;

    public MarketShopControl[] MarketShops;
    public bool gotServerTime = false;

    private void Awake()
    {
        if (!MarketHud.isVisitMode)
        {
            Instance = this;
        }
        else
        {
            VisitInstance = this;
        }
    }

    void Start ()
	{
        //初始化时 访问者镜头聚焦需要等待商铺数据加载
		if(MarketHud.isVisitMode && MarketVisitOthersManager.Instance.FocusArea == VisitFocusArea.Shops)
		{
            //商铺数据初始化后 镜头进行聚焦
            MarketVisitOthersManager.Instance.CameraFocusArea(gameObject, 1f, lockTarget: false, oldCameraSize: 2f, targetCameraSize: 1.1f);
        }
		if (!MarketHud.isVisitMode) {
			SVGameNotifications.GetServerTime += GetServerTime;
			FmRequest.Send (657430u);
		}
	}

	public void OnApplicationPause (bool pause)
	{
		if (pause) {
			// Pausing clears the flag, so the shops' CheckServerTime waits on it again.
			gotServerTime = false;
		}
	}

	void GetServerTime (long serverTime)
	{
		gotServerTime = true;
	}
	//获取所有的商铺
	public List<MarketShopControl> GetMarketShops ()
	{
		List<MarketShopControl> shops = new List<MarketShopControl> ();
        
		if (MarketShops != null && MarketShops.Length > 0) {
			for (int i = 0; i < MarketShops.Length; i++) {
				shops.Add (MarketShops [i]);
			}
		}
		return shops;
	}
	
	public GameObject GetMarketShop (int shopId)
	{
		GameObject shopGO = null;
		if (MarketShops != null && MarketShops.Length > 0) {
			for (int i = 0; i < MarketShops.Length; i++) {
				// The first shop with a matching ShopID wins; with no match the result is null.
				if (MarketShops [i].ShopID.Equals (shopId)) {
					shopGO = MarketShops [i].gameObject;
					break;
				}
			}
		}
		return shopGO;
	}
}
