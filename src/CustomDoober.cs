/*
 * Animates one reward pickup in the HUD and grants the resource it carries. CreateCustomDoober
 * places a world marker, adds a panel child under MarketHud that follows it, and attaches the
 * concrete subclass T. Start then runs init, which loads the sprite, books the amount into the
 * "doobers" holding inventory or straight into "currency", adds particles and starts the launch
 * tween. The launch hands over to collect, which flies the sprite along a curve, grants the amount
 * on arrival and destroys the object when the sequence ends. Subclasses adjust this through the
 * protected virtual hooks.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

/// <summary>
/// The self-referencing constraint lets CreateCustomDoober return the concrete subclass. Static
/// fields exist once per closed type, so all doobers of the same T share FinishCallback and
/// _dooberTarget.
/// </summary>
public class CustomDoober<T> : MonoBehaviour where T : CustomDoober<T> {

    /// <summary>
    /// 资源类型 金币 钻石 积分 能量等等
    /// </summary>
    public string resourceType = "coin";

    /// <summary>
    /// 资源数量
    /// </summary>
    public int amount = 10;

    /// <summary>
    /// 总计可随机出现的doober数量
    /// </summary>
    public int dooberAmount = 0;

    /// <summary>
    /// 当前doober序号（0开始）
    /// </summary>
    public int index = 0;

    [SerializeField]
    protected UISprite _sprite;

    /// <summary>
    /// 动画结束 发放奖励
    /// </summary>
    public bool grantImmediately = false;

    /// <summary>
    /// 可能为sv中的bucks doober anim等等
    /// </summary>
    public object[] param;

    /// <summary>
    /// Stored inventory item object.
    /// </summary>
    private SVInventory _dooberInventory = null;

    /// <summary>
    /// Fit the sprite to the configured doober size.
    /// </summary>
    public bool enableDooberSize = true;

    /// <summary>
    /// Custom size of the spawned doober.
    /// </summary>
    public Vector3 customSize = Vector3.zero;

    /// <summary>
    /// Time taken to reach the HUD from the launched position in seconds.
    /// </summary>
    public float collectionTime = 0.7f;

    /// <summary>
    /// HUD animation complete callback.
    /// </summary>
    public static System.Action FinishCallback;

    /// <summary>
    /// Colour of the effect text.
    /// </summary>
    public Color textColor = new Color(1, 1, 1);

    /// <summary>
    /// 停顿时间
    /// </summary>
    public float pauseTime = 0;

    /// <summary>
    /// Time taken in seconds for the doobers to show on screen, after the launch animation phase.
    /// </summary>
	public float flyTime = 0.5f;

    /// <summary>
    /// Doober fly position. (Just below the HUD)
    /// </summary>
    public Vector3 flyPos = new Vector3(0.6f, -0.1f, -1);

    /// <summary>
    /// HUD position doobers should be flown towards.
    /// </summary>
    public Vector3 desPos = Vector3.zero;

    /// <summary>
    /// Set only by getDesPos when a HUD readout anchor is found. It enables the HUD completion
    /// event and limits the flying text to the resource types listed in getDescText.
    /// </summary>
    private bool _destinationIsHUD;

    /// <summary>
    /// How much the sprite should grow during launch.
    /// </summary>
    public float maxScaleDivisor = 1.5f;

    /// <summary>
    /// The name of the doober sprite.
    /// </summary>
    public string spriteName;

    /// <summary>
    /// Turn off sparkles for special dobbers
    /// </summary>
    public bool showParticle = true;

    /// <summary>
    /// Turn off description for special dobbers
    /// </summary>
    public bool showDesc = true;

    /// <summary>
    /// Easing type of the collecting animation.
    /// </summary>
    protected EaseType collectEase = EaseType.EaseInOutQuad;

    void Start() {
        init();
    }
    private void init() {
        preInit();
        // Overwrites the static target shared by all doobers of this T. getDesPos reads it later,
        // when collect runs.
        _dooberTarget = SVDooberTarget.GetDooberTargetForItem(resourceType);
        string spriteName = string.Empty;
        spriteName = this.getSpriteNameByResouce();
        UIAtlas _atlas = SVUIManager.Instance.GetAtlasForSpriteName(spriteName, null);

        // Without an atlas the sprite cannot be drawn, so the object is destroyed before any
        // inventory is touched.
        if (_atlas == null) {
            this.remove();
            return;
        }

        _sprite = NGUITools.AddSprite(gameObject, _atlas, spriteName);
        _sprite.MakePixelPerfect();

        // Scales the longer side to DooberSize and keeps the aspect ratio: a 40 by 20 sprite with
        // DooberSize 50 becomes 50 by 25. CreateCustomDoober turns enableDooberSize off, so
        // objects made there keep the pixel-perfect size unless customSize is set.
        if (enableDooberSize && customSize == Vector3.zero) {
            float longSiede = SVUIManager.Instance.DooberSize;
            Vector3 size = _sprite.cachedTransform.localScale;

            if (size.x > size.y) {
                size.y = size.y * longSiede / size.x;
                size.x = longSiede;
            }
            else {
                size.x = size.x * longSiede / size.y;
                size.y = longSiede;
            }

            _sprite.cachedTransform.localScale = size;
        }
        else if (customSize != Vector3.zero) {
            _sprite.cachedTransform.localScale = customSize;
        }
        this.addInventory();
        this.addParticle();
        this.playFlyAni();
    }

    private static GameObject _dooberTarget = null;
    private void addParticle() {
        if (!showParticle) return;

        SVParticleEffectManager _particle = SVParticleEffectManager.Instance;
        GameObject _prefab = _particle.GetPrefab("Doober_Sparkle_01");

        if (_prefab != null) {
            // Both effects are parented to the sprite, so they follow its tweens and go away with
            // it. A missing prefab just skips that effect.
            Transform _tf = (Instantiate(_prefab) as GameObject).transform;
            _tf.parent = _sprite.transform;
            _tf.localPosition = _sprite.transform.localPosition;
            _tf.localRotation = Quaternion.identity;
        }

        _prefab = _particle.GetPrefab("Doober_Godrays");

        if (_prefab != null) {
            Transform _tf = (Instantiate(_prefab) as GameObject).transform;
            _tf.parent = _sprite.transform;
            _tf.localPosition = Vector3.zero;
            _tf.localRotation = Quaternion.identity;
            _tf.localScale = Vector3.one;
        }
    }

    protected virtual void playFlyAni() {
        // A zero flyPos skips the launch phase and goes straight to collect.
        if (flyPos == Vector3.zero) {
            this.collect();
            return;
        }

        setFlyPos();

        GetComponent<SVUIFollowTarget>().enabled = false;
        Sequence _seq = new Sequence(new SequenceParms()
            .OnComplete(collect)
        );

        var array = new Vector3[1] { flyPos };

        // The launch first pops the sprite to maxScaleDivisor times its size in 0.1 s, then curves
        // it to flyPos. The move takes flyTime times max(0.75, 1 - index*0.05), so index 2 takes
        // 0.5*0.9 = 0.45 s, and index 5 or higher is floored at 0.375 s.
        _seq.Append(HOTween.To(_sprite.cachedTransform, 0.1f,
            new TweenParms().Prop("localScale", this._sprite.cachedTransform.localScale * maxScaleDivisor)
                .Ease(EaseType.EaseOutQuad)
            ));

        _seq.Append(HOTween.To(_sprite.cachedTransform, flyTime * Mathf.Max(0.75f, 1 - index * 0.05f),
            new TweenParms().Prop("position", new PlugVector3Path(array, PathType.Curved))
                .Ease(EaseType.EaseOutBack)
                ));
        _seq.Play();
    }

    protected virtual void setFlyPos() {
        // Uses the configured flyPos.x as the spacing and replaces it with this doober's slot. It
        // is called once per object, because a second call would take the replaced value as the
        // spacing.
        flyPos.x = getPosXInList(index, dooberAmount, flyPos.x);
    }

    protected void collect() {
        GetComponent<SVUIFollowTarget>().enabled = false;

        if (desPos == Vector3.zero) {
            desPos = this.getDesPos();
        }

        Vector3 _endScale = new Vector3(32, 32, 32);
        Sequence _seq = new Sequence(new SequenceParms()
        .OnComplete(OnCollectAnimationComplete)
        );

        Vector3 startPos = _sprite.cachedTransform.position;
        // The curve's middle point lies between the corners (desPos.x, start y) and (start x,
        // desPos.y). It is weighted by rate = min(0.45, 0.25 + index*0.025), so index 0 uses 0.25
        // and index 8 and above use 0.45, and consecutive doobers take different curves.
        Vector3 oneWayPos = new Vector3(desPos.x, startPos.y, startPos.z);
        Vector3 secondWayPos = new Vector3(startPos.x, desPos.y, startPos.z);
        float rate = Mathf.Min(0.45f, 0.25f + index * 0.025f);

        desPos.z = startPos.z;
        var _arr = new Vector3[2] { Vector3.Lerp(oneWayPos, secondWayPos, rate), desPos };
        // With a pause, the travel waits pauseTime seconds. If no launch phase ran, the size pop
        // is inserted at time 0 so it plays during the wait.
        if (pauseTime > 0)
        {
            _seq.AppendInterval(pauseTime);
            if (flyPos == Vector3.zero)
            {
                _seq.Insert(0, HOTween.To(_sprite.cachedTransform, 0.1f,
                new TweenParms().Prop("localScale", this._sprite.cachedTransform.localScale * maxScaleDivisor)
                    .Ease(EaseType.EaseOutQuad)
                ));
            }
        }
        // Travels the two-point curve while growing to 38.4, which is the 32 end scale times 1.2.
        // On arrival it grants the reward through OnReachHudReadout, and its duration uses the
        // same index factor as the launch.
        _seq.Append(HOTween.To(_sprite.cachedTransform, collectionTime * Mathf.Max(0.75f, 1 - index * 0.05f),
            new TweenParms().Prop("position", new PlugVector3Path(_arr, PathType.Curved))
                .Prop("localScale", _endScale * 1.2f)
                .Ease(collectEase)
                .OnComplete(OnReachHudReadout)
            ));

        _seq.Append(HOTween.To(_sprite.cachedTransform, 0.3f,
            new TweenParms().Prop("localScale", _endScale)
            )
            );

        // The fade starts at the unscaled collectionTime plus pauseTime, which is never before
        // arrival because the scaled travel is at most collectionTime. With pause 1,
        // collectionTime 0.7 and index 0, it starts at 1.7 s and runs alongside the 0.3 s shrink.
        _seq.Insert(collectionTime + pauseTime,
            HOTween.To(_sprite, 0.3f,
            new TweenParms().Prop("alpha", 0)
            )
            );

        _seq.Play();

        // The text and the collected event are raised when the travel starts, while the amount
        // itself is granted only on arrival.
        this.addDesc(_sprite.transform.position);

        SVDoober.RaiseDooberCollected(this.resourceType);
    }
    private void addDesc(Vector3 position) {
        if (!showDesc) return;

        string _desc = string.Empty;
        _desc = getDescText();

        if (!string.IsNullOrEmpty(_desc) && (SVFlyOffTextManager.Instance != null)) {
            // The text appears at the launch point when a launch ran, otherwise at the sprite's
            // current position. CreateCustomDoober gives textColor zero alpha.
            SVFlyOffTextManager.Instance.SpawnText(_desc, flyPos == Vector3.zero ? position : flyPos, 1.5f, textColor, false, false, MarketHud.Instance.GetComponent<Camera>(), false);
        }
    }
    private void remove() {
        Destroy(this.gameObject);
    }
    /// <summary>
    /// 根据排序顺序 单个屏幕宽度 动态调整doober坐标以便在屏幕正中间整齐的排列
    /// </summary>
    /// <param name="index"></param>
    /// <param name="amount"></param>
    /// <param name="width"></param>
    /// <returns></returns>
    private float getPosXInList(int index, int amount, float width) {
        // A negative index or an amount of zero or less puts the doober at x = 0.
        if (index < 0 || amount <= 0) return 0;

        // The integer division centers the row. For amount 3 and width 0.6 the offset is 0.6,
        // giving x = -0.6, 0, 0.6. For amount 4 it is 0.6 + 0.3 = 0.9, giving -0.9, -0.3, 0.3,
        // 0.9.
        float offset = (amount - 1) / 2 * width + ((amount - 1) % 2 * width / 2);
        float res = index * width - offset;
        return res;
    }

    /// <summary>
    /// 看不到摧毁 回调
    /// </summary>
    private void OnCollectAnimationComplete() {
        // Runs when the whole sequence ends, after the fade has reached zero alpha.
        if (_destinationIsHUD) {
            SVDoober.RaiseDooberToHUDTweenComplete(this.resourceType);
        }
        remove();
    }
    /// <summary>
    /// 飞到HUD 时 增加资源
    /// </summary>
    private void OnReachHudReadout() {
        this.addInventoryOnFinish();

        // FinishCallback is static, so it fires for every arriving doober of this T, not once per
        // batch.
        if (FinishCallback != null) {
            FinishCallback();
        }
    }

    /// <summary>
    /// 一个资源创建前需要处理的
    /// </summary>
    protected virtual void preInit() {
    }

    /// <summary>
    /// doober到达终点后 增加对应资源
    /// </summary>
    protected virtual void addInventoryOnFinish() {
        // With grantImmediately the amount was already added in addInventory. Otherwise it moves
        // now: it is added to currency, then removed from the holding inventory if that inventory
        // was found.
        if (!grantImmediately) {
            //货币
            SVPlayer.Instance.GetInventory("currency").Add(resourceType, amount, "dooberAnimFinished", false);
            //额外掉落
            if (_dooberInventory != null) {
                this._dooberInventory.Remove(this.resourceType, this.amount, "dooberAnimFinished");
            }
        }
    }

    /// <summary>
    /// 获取终点坐标
    /// </summary>
    /// <returns></returns>
    protected virtual Vector3 getDesPos() {
        Vector3 desPos = Vector3.zero;
        SVHudResourceDisplay _display = SVUIManager.Instance.CurrentHud.GetHudDisplayForResourceName(resourceType);

        // A HUD readout with an anchor wins and marks the destination as HUD. A readout without an
        // anchor leaves zero and falls to the corner fallback. Only when no readout exists is the
        // world target projected from the main camera into the HUD camera through viewport
        // coordinates.
        if (_display != null) {
            if (_display.DooberAnchor != null) {
                _destinationIsHUD = true;
                desPos = _display.DooberAnchor.transform.position;
            }
        }
        else {
            if (_dooberTarget != null) {
                desPos = Camera.main.WorldToViewportPoint(_dooberTarget.transform.position);
                desPos = SVUIManager.Instance.HudCamera.ViewportToWorldPoint(desPos);
            }
        }

        if (desPos == Vector3.zero) {
            // Fallback is the top-left corner of the HUD camera's view at its near clip plane.
            desPos = SVUIManager.Instance.HudCamera.ViewportToWorldPoint(new Vector3(0,1, SVUIManager.Instance.HudCamera.nearClipPlane));
        }

        return desPos;
    }

    /// <summary>
    /// 获取渐近曲线的文字（飞到终点后显示的资源数量和名称）
    /// </summary>
    /// <returns></returns>
    protected virtual string getDescText() {
        string _resultStr = string.Empty;

        // Text is built for non-HUD destinations, for the listed resource types and in visit mode.
        // Otherwise it stays empty and addDesc shows nothing.
        if (!this._destinationIsHUD
            || resourceType == "xp"
            || resourceType == "Event_Points"
            || resourceType == "coin"
            || resourceType == "key"
            || resourceType == "fishingscore"
            || SVGameManager.VisitMode
            || resourceType.Equals("Stamp_Rare_01")
            || resourceType.Equals("Stamp_Uncommon_01")
            || resourceType.Equals("Stamp_Common_01")
            ) {
            object[] pars = new object[] 
            { 
                "count", amount 
                , "thing", 
                CYRINO.Dravalin.ZLocalization.ZLoc.TK("Item", resourceType + "_name", string.Empty, amount)
            };

            _resultStr = CYRINO.Dravalin.ZLocalization.ZLoc.T2("App", amount >= 0 ? "doober_positive" : "doober_negative", pars);

            // Removes only the first occurrence of that character from the localized text, if it
            // is present.
            for (int i = 0; i < _resultStr.Length; i++)
            {
                if (_resultStr[i].ToString() == "个")
                {
                    _resultStr = _resultStr.Remove(i, 1);
                    break;
                }
            }
        }

        return _resultStr;
    }

    /// <summary>
    /// 增加资源
    /// </summary>
    protected virtual void addInventory() {
        //货币
        if (grantImmediately) {
            // Immediate grants go straight to currency. Otherwise the amount is parked in the
            // doobers inventory until addInventoryOnFinish moves it.
            SVPlayer.Instance.GetInventory("currency").Add(this.resourceType, this.amount, "dooberImmediate", false);
        }
        else {
            _dooberInventory = SVPlayer.Instance.GetInventory("doobers");

            if (this._dooberInventory != null) {
                this._dooberInventory.Add(this.resourceType, this.amount, "dooberNormal", false);
            }
        }
    }

    /// <summary>
    /// 按资源名称获取到实际图片名
    /// </summary>
    /// <returns></returns>
    protected virtual string getSpriteNameByResouce() {
        string _spriteName = string.Empty;

        var _cfgInventoryItem = SVProtoDatabase.GetDataByTypeAndId<ProtoInventoryItem>(this.resourceType);
        // For an unknown resource id the object is destroyed and an empty name is returned to
        // init.
        if (_cfgInventoryItem == null) {
            remove();
            return string.Empty;
        }

        _spriteName = _cfgInventoryItem.icon;
        return _spriteName;
    }

    /// <summary>
    /// 创建一个doober
    /// </summary>
    /// <param name="resourceName">资源名称</param>
    /// <param name="amount">资源数量</param>
    /// <param name="position">初始位置</param>
    /// <param name="uiOffset">飞出的偏移坐标</param>
    /// <param name="grantImmediate">立即授予(到达终点后)</param>
    /// <param name="dooberAmount">共几个doober</param>
    /// <param name="index">doober序号</param>
    /// <param name="param"></param>
    /// <returns></returns>
    public static T CreateCustomDoober(string resourceName, int amount, Vector3 position, float uiOffset = 0, bool grantImmediate = false, int dooberAmount = 1, int index = 0, object[] param = null) {
        // The marker carries the spawn position and is the follow target of the UI object built
        // below.
        GameObject mkr = SVEntitiesManager.CreateGameObject(position);
        mkr.transform.localPosition = Vector3.zero;
        mkr.transform.localRotation = Quaternion.identity;
        mkr.transform.localScale = Vector3.one;
        mkr.transform.position = position;
        mkr.name = "DooberMarker";

        GameObject go = NGUITools.AddChild(MarketHud.Instance.gameObject);
        go.AddComponent<UIPanel>();
        go.name = "Doober_" + resourceName + "_" + amount;

        BoxCollider _col = SVPhysicsHelper.AddCollider<BoxCollider>(go, true);
        _col.size = new Vector3(30, 30, 0);

        SVUIFollowTarget followTarget = go.AddComponent<SVUIFollowTarget>();
        followTarget.Target = mkr.transform;
        followTarget.UIOffset = uiOffset;
        followTarget.CullingEnabled = false;

        // Start for the new component runs later, not inside AddComponent, so the fields set below
        // are in place before init reads them.
        var doober = go.AddComponent<T>();
        doober.resourceType = resourceName;
        doober.amount = amount;
        doober.dooberAmount = dooberAmount;
        doober.index = index;
        doober.grantImmediately = grantImmediate;
        doober.param = param;
        // These values override the field defaults: a one-second pause before travel, a zero-alpha
        // text colour and no DooberSize fitting.
        doober.pauseTime = 1f;
        doober.textColor = new Color(1, 1, 1, 0);
        doober.enableDooberSize = false;
        return doober;
    }
}
