/*
 * Shows a rank reward and, on collect, spawns a flying reward for each bonus item from the screen
 * centre. The bonus count decides the layout: 8, 5 and 2 use MyDoober rewards through
 * DooberReward, 1 uses an SVDoober through CollectAward, and other counts spawn nothing. It then
 * runs onOk, which RankAwardList sets to drop the claimed message, and closes itself.
 */
using System;
using UnityEngine;
using RalmeBex;

public class RankAwardPanle : MonoBehaviour
{
    public UILabel numlabel;
	public GameObject tip1;
	public GameObject tip2;
    public GameObject tip3;
    public GameObject tip4;
	public Action onOk;
	public RankBonusConf conf;
	public RankType _type;
	public int _rank;
	
	void Start()
	{
	}
    

	public void OnCollect(GameObject go)
	{
        
        Vector3 objPos;
        int yoffset = 0;// default 0, if doober's ammount not 1, add 1

        // With 8 items, the first three form a group of 3 and the rest a group of 5. j is the
        // index within the group: i = 3 restarts at j = 0, and i = 7 gives j = 4.
        if (conf.bonus.Count == 8)
        {
            int j = 0;
            for (int i = 0; i < conf.bonus.Count; i++)
            {
                Currency.Item item = conf.bonus[i];
                // Viewport 0.5, 0.5 is the screen centre at the near clip plane; z is then set to
                // -2.
                objPos = UICamera.mainCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, UICamera.mainCamera.nearClipPlane));
                int amount = 5;
                if (i <= 2)
                {
                    amount = 3;
                }
                var doober = DooberReward(new Vector3(objPos.x, objPos.y, -2), item.key, item.amount,amount,j);
                // The first group flies to a higher target point than the second.
                doober.flyPos = i <= 2 ? new Vector3(0.6f, 0.2f, -1): new Vector3(0.6f, -0.3f, -1);

               

                j++;
                if (i == 2)
                {
                    j = 0;
                }
            }
        }
        else if (conf.bonus.Count == 5)
        {
            for (int i = 0; i < conf.bonus.Count; i++)
            {
                Currency.Item item = conf.bonus[i];
                objPos = UICamera.mainCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, UICamera.mainCamera.nearClipPlane));
                // For 5 and 2 items, each flight gets the total count and its place in order, from
                // 0 to Count - 1.
                var doober = DooberReward(new Vector3(objPos.x, objPos.y, -2), item.key, item.amount, conf.bonus.Count,yoffset);

                yoffset++;
            }
        }
        else if (conf.bonus.Count == 2)
        {
            for (int i = 0; i < conf.bonus.Count; i++)
            {
                Currency.Item item = conf.bonus[i];
                objPos = UICamera.mainCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, UICamera.mainCamera.nearClipPlane));
                var doober = DooberReward(new Vector3(objPos.x, objPos.y, -2), item.key, item.amount, conf.bonus.Count,yoffset);

                yoffset++;
            }
        }
        else if (conf.bonus.Count == 1)
        {
            for (int i = 0; i < conf.bonus.Count; i++)
            {
                Currency.Item item = conf.bonus[i];
                objPos = UICamera.mainCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, UICamera.mainCamera.nearClipPlane));
                // A single item uses the resource doober path instead.
                var doober = CollectAward(new Vector3(objPos.x, objPos.y, -2), item.key, item.amount, conf.bonus.Count,yoffset);
         
                yoffset++;
            }
        }

        // onOk and the close run for any count, even one that spawned nothing.
        if (onOk != null)
		{
			onOk();
		}

		SVUIManager.Instance.CloseDialog(gameObject);
	}

	void OnDestroy()
	{
		// Cleared so a destroyed panel keeps no reference to the list's action.
		onOk = null;
	}
    protected MyDoober DooberReward(Vector3 loc, string item, int amount,int doorAmount = 1,int index = 0)
    {
        GameObject go = SVUIManager.Instance.CreateMyDoober(item, amount, loc, 0f, false, doorAmount,index);
        MyDoober doober = go.GetComponent<MyDoober>();

        // Configured to add the item to inventory on pickup rather than at once, with a one second
        // pause.
        doober.inMarketHud = true;
        doober.grantImmediately = false; // Save for when they pick up the gift
        doober.addInventory = true;
        doober.transform.position = new Vector3(loc.x, loc.y, -4f);
        doober.pauseTime = 1f;
        doober.enableDooberSize = false;

        doober.sysLanguage = LanguageMgr.Instance.CurLanguageType;
        return doober;
    }

    private SVDoober CollectAward(Vector3 pos, string item, int count, int doorAmount = 1,int index = 0)
    {
        // Created at the origin, then moved to pos with z set to -2.
        SVDoober doober = SVUIManager.Instance.CreateDooberForResource(item, count, Vector3.zero, 0, index, true).GetComponent<SVDoober>();

        doober.inStoreBuy = true;
        doober.inMarketHud = true;
        doober.transform.position = new Vector3(pos.x, pos.y, -2);
        doober.PauseTime = 1f;
        doober.DisperseOnMap = false;
        doober.EnableDooberSize = true;
        doober.DefaultPaticleName = "Doober_Sparkle_01";
        doober.sysLanguage = LanguageMgr.Instance.CurLanguageType;
        return doober;
    }

}
