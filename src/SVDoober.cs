// A doober: a reward icon that pops out, flies to its counter on the HUD and, on arriving, adds its amount to the player's currency.
using System;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class SVDoober : MonoBehaviour
{
    public static event Action<string> DooberCollected;
    public static event Action<string> DooberDropped;
    public static event Action<string> DooberToHUDTweenComplete;

    public static void RaiseDooberCollected(string itemName) { if (DooberCollected != null) DooberCollected(itemName); }
    public static void RaiseDooberDropped(string itemName) { if (DooberDropped != null) DooberDropped(itemName); }
    public static void RaiseDooberToHUDTweenComplete(string itemName) { if (DooberToHUDTweenComplete != null) DooberToHUDTweenComplete(itemName); }

    public string resourceType = "coin";
    public int amount;
    public int dooberAmount = 1;
    public int index;
    // Granted as the doober appears rather than when it arrives.
    public bool grantImmediately;
    // Whether the doober adds its amount at all (some only show a reward granted elsewhere).
    public bool addInventory = true;
    public float PauseTime;
    public bool EnableDooberSize = true;
    // Hop out onto the map before flying to the HUD.
    public bool DisperseOnMap = true;
    public string DefaultPaticleName = "Doober_Sparkle_01";
    public Color TextColor = Color.white;
    public SystemLanguage sysLanguage = SystemLanguage.Chinese;
    // Flies to the super market HUD's counters.
    public bool inMarketHud;
    // Bought in the store: flies from the store panel.
    public bool inStoreBuy;
    public float collectionTime = 0.7f;
    // The hop onto the map, and how much the icon grows as it pops out.
    public float flyTime = 0.3f;
    public float maxScaleDivisor = 1.5f;
    public bool showParticle = true;
    // Seconds the arrival text stays.
    public float textTime = 1.5f;
    // Where to fly, as a viewport point of the HUD camera (zero: the resource's HUD counter).
    public Vector3 desPos = Vector3.zero;
    // Icon and arrival text in place of the item's own.
    public string spriteNames;
    public string customDesc;
    // Runs when the doober reaches the HUD.
    public Action reachOutAction;

    protected UISprite _sprite;
    private bool _granted;
    private bool _arrived;

    public void Setup(string resourceName, int amount, int dooberAmount, int index, bool grantImmediately)
    {
        this.resourceType = resourceName;
        this.amount = amount;
        this.dooberAmount = dooberAmount;
        this.index = index;
        this.grantImmediately = grantImmediately;
    }

    protected virtual void Start()
    {
        if (addInventory)
        {
            if (grantImmediately)
            {
                Grant("dooberImmediate");
            }
            else
            {
                SVInventory pending = SVPlayer.Instance.GetInventory("doobers");
                if (pending != null)
                {
                    pending.Add(resourceType, amount, "dooberNormal", false);
                }
            }
        }
        MakeSprite();
        RaiseDooberDropped(resourceType);
        StartCoroutine(Fly());
    }

    protected virtual string IconName()
    {
        if (!string.IsNullOrEmpty(spriteNames))
        {
            return spriteNames;
        }
        ProtoInventoryItem proto = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(resourceType);
        return proto != null ? proto.icon : resourceType;
    }

    protected virtual UIAtlas IconAtlas(string icon)
    {
        return SVUIManager.Instance.GetAtlasForSpriteName(icon);
    }

    private void MakeSprite()
    {
        string icon = IconName();
        _sprite = NGUITools.AddSprite(gameObject, IconAtlas(icon), icon);
        _sprite.MakePixelPerfect();
        if (EnableDooberSize)
        {
            float size = SVUIManager.Instance.DooberSize;
            Vector3 scale = _sprite.cachedTransform.localScale;
            float longSide = Mathf.Max(scale.x, scale.y, 0.0001f);
            _sprite.cachedTransform.localScale = new Vector3(scale.x * size / longSide, scale.y * size / longSide, 1f);
        }
        GameObject particle = showParticle ? SVParticleEffectManager.Instance.GetPrefab(DefaultPaticleName) : null;
        if (particle != null)
        {
            SVParticleEffectManager.Instance.Play(_sprite.transform, particle, Vector3.zero);
        }
    }

    private IEnumerator Fly()
    {
        Vector3 scale = _sprite.cachedTransform.localScale;
        _sprite.cachedTransform.localScale = scale * maxScaleDivisor;
        HOTween.To(_sprite.cachedTransform, 0.1f, new TweenParms().Prop("localScale", scale).Ease(EaseType.EaseOutQuad));
        if (DisperseOnMap)
        {
            Vector3 hop = transform.position + new Vector3((index - (dooberAmount - 1) * 0.5f) * 0.1f, 0.1f, 0f);
            HOTween.To(transform, flyTime, new TweenParms().Prop("position", hop).Ease(EaseType.EaseOutQuad));
            yield return new WaitForSeconds(flyTime);
        }
        float wait = PauseTime + index * 0.05f;
        if (wait > 0f)
        {
            yield return new WaitForSeconds(wait);
        }
        SVUIFollowTarget follow = GetComponent<SVUIFollowTarget>();
        if (follow != null)
        {
            follow.enabled = false;
        }
        Vector3 destination = Destination();
        destination.z = transform.position.z;
        HOTween.To(transform, collectionTime, new TweenParms().Prop("position", destination).Ease(EaseType.EaseInOutQuad).OnComplete(Arrive));
    }

    // The counter of this resource on the HUD, else the world object collecting it, else the HUD's top left corner.
    protected virtual Vector3 Destination()
    {
        if (desPos != Vector3.zero)
        {
            return SVUIManager.Instance.HudCamera.ViewportToWorldPoint(desPos);
        }
        SVHud hud = inMarketHud && SVUIManager.Instance.CurrentMarketHud != null ? SVUIManager.Instance.CurrentMarketHud : SVUIManager.Instance.CurrentHud;
        SVHudResourceDisplay display = hud != null ? hud.GetHudDisplayForResourceName(resourceType) : null;
        if (display != null)
        {
            return (display.DooberAnchor != null ? display.DooberAnchor : display.gameObject).transform.position;
        }
        Camera hudCam = SVUIManager.Instance.HudCamera;
        GameObject target = SVDooberTarget.GetDooberTargetForItem(resourceType);
        if (target != null && Camera.main != null)
        {
            return hudCam.ViewportToWorldPoint(Camera.main.WorldToViewportPoint(target.transform.position));
        }
        return hudCam.ViewportToWorldPoint(new Vector3(0f, 1f, 0f));
    }

    private void Grant(string reason)
    {
        if (_granted)
        {
            return;
        }
        _granted = true;
        SVPlayer.Instance.GetInventory("currency").Add(resourceType, amount, reason, false);
    }

    // Reached the HUD: the amount moves from the pending doobers to the currency.
    public void Arrive()
    {
        if (_arrived)
        {
            return;
        }
        _arrived = true;
        if (addInventory && !grantImmediately)
        {
            SVInventory pending = SVPlayer.Instance.GetInventory("doobers");
            if (pending != null)
            {
                pending.Remove(resourceType, amount, "dooberAnimFinished");
            }
            Grant("dooberAnimFinished");
        }
        RaiseDooberToHUDTweenComplete(resourceType);
        if (reachOutAction != null)
        {
            reachOutAction();
        }
        OnArrived();
        string desc = Description();
        if (!string.IsNullOrEmpty(desc) && TextColor.a > 0f)
        {
            SVFlyOffTextManager.Instance.SpawnText(desc, transform.position, textTime, TextColor, true);
        }
        RaiseDooberCollected(resourceType);
        Destroy(gameObject);
    }

    protected virtual void OnArrived()
    {
    }

    protected virtual string Description()
    {
        if (!string.IsNullOrEmpty(customDesc))
        {
            return customDesc;
        }
        return CYRINO.Dravalin.ZLocalization.ZLoc.T2("App", amount >= 0 ? "doober_positive" : "doober_negative", "count", amount, "thing", CYRINO.Dravalin.ZLocalization.ZLoc.T("Item", resourceType + "_name"));
    }

    void OnDestroy()
    {
        // gone before arriving (scene change): the amount is not lost
        if (!_arrived && addInventory && !grantImmediately && SVPlayer.Instance != null)
        {
            _arrived = true;
            SVInventory pending = SVPlayer.Instance.GetInventory("doobers");
            if (pending != null)
            {
                pending.Remove(resourceType, amount, "dooberAnimFinished");
            }
            Grant("dooberAnimFinished");
        }
    }
}
