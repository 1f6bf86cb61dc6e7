/*
 * Creates a collectible coin icon under its GameObject and can fly it along a parabola from a
 * start point to where it rests. It then replays a bounce clip at random intervals until it is
 * collected. Start builds the icon child, its Animation and a collider, then picks the fly path or
 * the breathing path from playFly, so SetFly must run before Start. Collect removes the coin's id
 * from JueseDataManager's GrooveCoinList, which also sets the length of the breathing delay, and
 * spawns a reward doober. Static Load and Save methods turn coins into keyed dictionaries for
 * saving and back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class GrooveCoin : MonoBehaviour
{
    /// <summary>
    /// Key of this coin in GrooveCoinList and in the saved dictionary; Collect gives a reward only
    /// while this key is still in the list.
    /// </summary>
    [HideInInspector]
    public string id;

    /// <summary>
    /// Saved position behind the pos property; only pos or Load set it, and moving the transform
    /// does not update it.
    /// </summary>
    private float posX;
    private float posY;
    private float posZ;

    private GameObject spriteParent;
    /// <summary>
    /// Set by SetFly and read once in init to choose the fly animation over the breathing loop.
    /// </summary>
    private bool playFly = false;
    /// <summary>
    /// Flight start in world space; its z is forced to this object's own z so the flight stays in
    /// the coin's depth plane.
    /// </summary>
    private Vector3 initPos = Vector3.zero;
    /// <summary>
    /// Flight end, taken from the icon's world position before the icon is moved to the start.
    /// </summary>
    private Vector3 desPos = Vector3.zero;

    private Vector3 desScale = Vector3.zero;

    /// <summary>
    /// Apex height of the flight parabola: initPos.y plus the dialog's flyOffsetY.
    /// </summary>
    private float topY;
    private int direction;
    /// <summary>
    /// Horizontal distance per unit of speed and time, set to a fiftieth of the span, so every
    /// flight takes 50 / flySpeed seconds whatever its length.
    /// </summary>
    private float disObset;

    /// <summary>
    /// True only from startFly until arrival; updateFly does nothing while it is false.
    /// </summary>
    private bool fly = false;
    private Animation animation;

    private string itemName = "coin";

    void Start()
    {
        init();
    }

    void Update()
    {
        updateFly();
    }

    public void SetFly(Vector3 initPos)
    {
        this.initPos = new Vector3(initPos.x, initPos.y, gameObject.transform.position.z);
        playFly = true;
    }

    void init()
    {
        // The visible icon sits on a child so it can be moved and scaled during the flight while
        // the root and its collider stay where they are.
        spriteParent = NGUITools.AddChild(gameObject);
        spriteParent.name = "icon";
        spriteParent.transform.localRotation = Quaternion.identity;
        spriteParent.transform.localScale = Vector3.one;
        spriteParent.transform.localPosition = Vector3.zero;

        animation = spriteParent.AddComponent<Animation>();
        // The clip is registered as goldAni, the name every later Play call uses.
        AnimationClip clip = Resources.Load("AniClip_Mine_old/ani_gold02", typeof(AnimationClip)) as AnimationClip;
        animation.AddClip(clip, "goldAni");
        

        ProtoInventoryItem protoItem = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(itemName);
        UIAtlas atlas = SVUIManager.Instance.GetAtlasForSpriteName(protoItem.icon);
        UISprite spr = NGUITools.AddSprite(spriteParent, atlas, protoItem.icon);
        spr.MakePixelPerfect();
        // The 100 by 100 collider is on the root, so clicks and drags hit the resting position
        // even while the icon is still flying.
        BoxCollider boxCol = SVPhysicsHelper.AddCollider<BoxCollider>(gameObject, false);
        boxCol.size = new Vector3(100, 100, 0);
        if (playFly)
        {
            playFlyAni();
        }
        else
        {
            playBreathAni();
        }
    }

    private void playFlyAni()
    {
        // The icon's current world position becomes the landing point before the icon is moved to
        // the start with zero scale.
        desPos = spriteParent.transform.position;
        desScale = spriteParent.transform.localScale;
        spriteParent.transform.position = initPos;
        spriteParent.transform.localScale = Vector3.zero;

        SequenceParms sequenceParms = new SequenceParms();
        sequenceParms.OnComplete(startFly);
        Sequence sequence = new Sequence(sequenceParms);
        // Grows the icon from zero to its original scale over one second with an elastic ease; the
        // sequence's OnComplete then calls startFly.
        sequence.Append(HOTween.To(spriteParent.transform, 1f, new TweenParms().Prop("localScale", desScale).Ease(EaseType.EaseInOutElastic)));
        sequence.Play();
    }

    private void startFly()
    {
        topY = initPos.y + JueseUpDialog.instance.flyOffsetY;
        direction = initPos.x < desPos.x ? 1 : -1;
        // Nudging the end x keeps the span above zero, so disObset is positive and getDisY never
        // divides by a zero width.
        if (initPos.x == desPos.x)
        {
            desPos.x += 0.1f;
        }
        disObset = Math.Abs(initPos.x - desPos.x) / 50;
        fly = true;
    }

    #region

    private void updateFly()
    {
        if (!fly)
        {
            return;
        }

        // Each frame moves x by direction * disObset * deltaTime * flySpeed and gets y from the
        // parabola. For example, a span of 5 with flySpeed 10 gives disObset 0.1 and one unit per
        // second, so the landing takes 5 seconds.
        float posX = spriteParent.transform.position.x + direction * disObset * Time.deltaTime * JueseUpDialog.instance.flySpeed;
        float posY = getDisY(posX);
        float posZ = spriteParent.transform.position.z;
        spriteParent.transform.position = new Vector3(posX, posY, posZ);

        // Arrival is checked on x alone, so a step that overshoots is snapped back to desPos
        // before the landing clip and the breathing loop start.
        if ((direction > 0 && posX >= desPos.x) || (direction < 0 && posX <= desPos.x))
        {
            fly = false;
            spriteParent.transform.position = desPos;
            animation.Play("goldAni");
            playBreathAni();
        }
    }

    private void playBreathAni()
    {
        StartCoroutine(bearth());
    }

    IEnumerator bearth()
    {
        while (true)
        {
            // Waits a random 4 to 8 + 4 * coin count seconds between plays; with three coins in
            // the list that is 4 to 20 seconds. The loop runs until Collect calls
            // StopAllCoroutines or the object is destroyed.
            yield return new WaitForSeconds(UnityEngine.Random.Range(4f, 8f + JueseDataManager.instance.GrooveCoinList.Count * 4));
            animation.Play("goldAni");
        }
    }

    public void Collect(bool destroy = true)
    {
        // Because of the id check, a second Collect on the same coin gives no reward, but it still
        // stops the loop and hides or destroys the coin.
        if (JueseDataManager.instance.GrooveCoinList.ContainsKey(id))
        {
            JueseDataManager.instance.GrooveCoinList.Remove(id);
            DooberReward(gameObject.transform.position, itemName, 1);
        }
        StopAllCoroutines();

        if (destroy)
        {
            Destroy(gameObject);
        }
        else
        {
            // Hiding only the icon child leaves this object and its collider in place.
            spriteParent.SetActive(false);
        }
    }

    void OnClick()
    {
        // A pending OpenBuyRoleDialog call is pushed back to five seconds from now; if none is
        // pending, none is scheduled.
        if (JueseUpDialog.instance.IsInvoking("OpenBuyRoleDialog"))
        {
            JueseUpDialog.instance.CancelInvoke("OpenBuyRoleDialog");
            JueseUpDialog.instance.Invoke("OpenBuyRoleDialog", 5);
        }
        Collect();
    }

    void OnDrag(Vector2 delta)
    {
        if (JueseUpDialog.instance.IsInvoking("OpenBuyRoleDialog"))
        {
            JueseUpDialog.instance.CancelInvoke("OpenBuyRoleDialog");
            JueseUpDialog.instance.Invoke("OpenBuyRoleDialog", 5);
        }
        // A drag collects any coin the pointer passes over whose collider object is named
        // grooveCoin. The coin being dragged is only hidden, so this component keeps getting the
        // drag.
        if (UICamera.lastHit.collider.name.Equals("grooveCoin"))
        {
            GrooveCoin coin = UICamera.lastHit.collider.gameObject.GetComponent<GrooveCoin>();
            if (coin != null)
            {
                coin.Collect(!coin.id.Equals(id));
            }
        }
    }

    void DooberReward(Vector3 loc, string item, int amount, int doorAmount = 1, int index = 0)
    {
        // The doober gets a one-second pause, fully transparent text, no particles and its size
        // option turned off.
        GameObject g = SVUIManager.Instance.CreateMyDoober(item, amount, loc, 0, false, doorAmount, index);
        MyDoober d = g.GetComponent<MyDoober>();
        d.transform.position = loc;
        d.pauseTime = 1;
        d.textColor = new Color(1, 1, 1, 0);
        d.enableDooberSize = false;
        d.maxScaleDivisor = 1;
        d.showParticle = false;
    }

    /// <summary>
    /// Setting stores the value for saving and applies it as localPosition; getting returns the
    /// stored value, not the transform's.
    /// </summary>
    public Vector3 pos
    {
        set
        {
            posX = value.x;
            posY = value.y;
            posZ = value.z;

            gameObject.transform.localPosition = value;
        }
        get
        {
            return new Vector3(posX, posY, posZ);
        }
    }
    #endregion

    #region FlyFuntion

    /// <summary>
    /// Returns y at disX on a parabola through initPos and desPos whose vertex height is topY.
    /// delta is the ratio of the horizontal distances from each endpoint to the vertex, and halfX
    /// takes the root that lies strictly between the endpoints if there is one. Example: init
    /// (0,0), des (4,0) and topY 2 give delta 1; the first root divides by zero and fails the test,
    /// so halfX is 2, a is -0.5 and y at x 1 is 1.5.
    /// </summary>
    private float getDisY(float disX)
    {
        double halfX = 0;
        double delta = Math.Sqrt((initPos.y - topY) / (desPos.y - topY));
        double xRoot1 = (initPos.x - delta * desPos.x) / (1 - delta);
        if ((xRoot1 - initPos.x) * (xRoot1 - desPos.x) < 0)
        {
            halfX = xRoot1;
        }
        else
        {
            halfX = (initPos.x + delta * desPos.x) / (1 + delta);
        }

        // a is the curvature that makes the curve pass through initPos; it is negative when topY
        // is above initPos.
        double a = (initPos.y - topY) / Math.Pow(initPos.x - halfX, 2);
        float disY = (float)(a * Math.Pow(disX - halfX, 2) + topY);
        return disY;
    }

    #endregion

    #region save Bag

    /// <summary>
    /// Builds a coin from a saved dictionary, using defaults for missing keys; any exception while
    /// reading gives null instead of a coin.
    /// </summary>
    public static GrooveCoin Load(Dictionary<string, object> dict)
    {
        GrooveCoin coin = new GrooveCoin();
        try
        {
            coin.id = LTUtil.GetOrDefault(dict, "id", string.Empty);
            coin.posX = LTUtil.GetOrDefault(dict, "posX", 0);
            coin.posY = LTUtil.GetOrDefault(dict, "posY", 0);
            coin.posZ = LTUtil.GetOrDefault(dict, "posZ", 0);
        }
        catch
        {
            coin = null;
        }

        return coin;
    }

    public BlobSaveDictionary Save()
    {
        BlobSaveDictionary dc = new BlobSaveDictionary();
        dc.Add("id", id);
        dc.Add("posX", posX);
        dc.Add("posY", posY);
        dc.Add("posZ", posZ);

        return dc;
    }

    /// <summary>
    /// Null input gives null, not an empty dictionary. Each input value is one coin's saved
    /// dictionary, stored again under its id; two entries with the same id make Dictionary.Add
    /// throw.
    /// </summary>
    public static Dictionary<string, GrooveCoin> LoadList(System.Object input)
    {
        if (input == null)
        {
            return null;
        }
        Dictionary<string, GrooveCoin> dic = new Dictionary<string, GrooveCoin>();
        Dictionary<string, System.Object> dict = input as Dictionary<string, System.Object>;
        foreach (System.Object one in dict.Values)
        {
            Dictionary<string, System.Object> inputDict = one as Dictionary<string, System.Object>;
            GrooveCoin coin = GrooveCoin.Load(inputDict);

            dic.Add(coin.id, coin);
        }

        return dic;
    }

    /// <summary>
    /// Writes the shape LoadList reads: each coin's Save dictionary under that coin's id.
    /// </summary>
    public static BlobSaveDictionary SaveList(Dictionary<string, GrooveCoin> grooveCoinList)
    {
        BlobSaveDictionary blob = new BlobSaveDictionary();
        foreach (GrooveCoin coin in grooveCoinList.Values)
        {
            blob.Add(coin.id, coin.Save());
        }

        return blob;
    }

    #endregion
}
