/*
 * Singleton MonoBehaviour that owns the player's own money tree, a visited player's tree and the
 * separate qiang tree, and ticks them every frame. Awake loads the level and companion-bonus
 * tables from two XML assets. It then starts a coroutine that fetches the player's tree from the
 * server and falls back to the saved PlayerPrefs string or a fresh default. ParseTreeJson reads
 * the config table, so the XML must be loaded before any response is parsed. The moneyTree view
 * must be assigned before OtherState is set or ReturnHome is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LTUnityPlugin;
using UnityEngine;

public class MoneyTreeManager : MonoBehaviour
{
  private MoneyTreeState myState;
  private MoneyTreeState otherState;
  private QiangTreeState qiangState;
  private Dictionary<int, MoneyTreeConfig> configs = new Dictionary<int, MoneyTreeConfig>();
  /// <summary>
  /// Companion bonuses keyed by mate id, then by level, filled by LoadXmlData.
  /// </summary>
  private Dictionary<int, Dictionary<int, MateAddition>> additon = new Dictionary<int, Dictionary<int, MateAddition>>();
  public TextAsset xmlPath;
  public TextAsset xmlPathMate;
  private MoneyTreeScript moneyTree;
  private float timestamp;
  public bool hasGotStateConnectDone;
  
  public static MoneyTreeManager Instance
  {
    get{
      return instance;
    }
  }
  
  private void Awake()
  {
    // Instance is set first because ParseTreeJson and CreateEmptyState reach the tables through
    // it.
    instance = this;
    this.LoadXmlData();
    this.StartCoroutine(LoadMoneyTreeState());
  }

  private void Start()
  {
    this.timestamp = Time.realtimeSinceStartup;
  }

  /// <summary>
  /// Uses realtimeSinceStartup, so growth keeps counting when timeScale is zero. The visited tree
  /// is ticked only when its uid is nonzero.
  /// </summary>
  private void Update()
  {
    float now = Time.realtimeSinceStartup;
    float subTime = (now - this.timestamp);
    this.timestamp = now;
    this.DoState(this.myState, subTime);
    this.DoState(this.qiangState, subTime);
    if ((this.otherState!=null) && (this.otherState.uid > 0u))
    {
      this.DoState(this.otherState, subTime);
    }
  }
  
  void OnApplicationPause(bool pause)
  {
  }
  public MoneyTreeState MyState
  {
    get
    {
      if (this.myState == null)
      {
        this.CreateEmptyState();
      }

      return this.myState;
    }

    set
    {
      this.myState = value;
    }
  }

  public MoneyTreeScript MoneyTree
  {
    set
    {
      this.moneyTree = value;
    }
  }

  public MoneyTreeState OtherState
  {
    get
    {
      return this.otherState;
    }

    // Setting a visited tree also displays it at once, so moneyTree must already be set.
    set
    {
      this.otherState = value;
      this.moneyTree.Setup(this.otherState);
    }
  }

  public QiangTreeState QiangState
  {
    get
    {
      return this.qiangState;
    }

    set
    {
      this.qiangState = value;
    }
  }

  public void ReturnHome()
  {
    this.moneyTree.Setup(this.myState);
  }
  
  

  /// <summary>
  /// Returns null when the response has no "tree" object; otherwise it fills st, or a new state
  /// when st is null. Server time is in milliseconds, so 90000 becomes 90 seconds. The stolen
  /// amount is output minus left, so 500 and 420 give 80. An unknown level gets an all-zero config,
  /// so baseProduct becomes 0.
  /// </summary>
  public static MoneyTreeState ParseTreeJson(SimpleMyJson.JsonNodeObject json, MoneyTreeState st = null)
  {
    if (!json.ContainsKey("tree"))
    {
      return null;
    }
    SimpleMyJson.JsonNodeObject jsonTree = ((json["tree"]) as SimpleMyJson.JsonNodeObject);
    int tLevel = jsonTree["level"].AsInt();
    MoneyTreeState state = st;
    if ((state == null))
    {
      state = new MoneyTreeState();
    }
    
    MoneyTreeConfig config = MoneyTreeManager.Instance.GetConfig(tLevel);
    state.uid = ((ulong)(jsonTree["joyId"].AsDouble()));
    state.level = tLevel;
    state.growingSeconds = (jsonTree["time"].AsInt() / 1000);
    
    state.baseProduct = config.baseProduct;
    
    state.product = jsonTree["output"].AsInt();
    state.stealCount = jsonTree["stealCount"].AsInt();
    state.defenceCount = jsonTree["defCount"].AsInt();
    state.stealFailProduct = jsonTree["plus"].AsInt();
    state.stealProduct = (state.product - jsonTree["left"].AsInt());
    // SetState also saves, but only when the uid is the player's own.
    state.SetState(jsonTree["status"].AsInt());
    if (jsonTree.ContainsKey("guangLevel"))
    {
      state.guangLevel = jsonTree["guangLevel"].AsInt();
    }
    
    // Only a growing tree keeps its countdown; every other status zeroes it.
    if ((state.state != 1))
    {
      state.growingSeconds = 0f;
    }
    

    return state;
  }

  /// <summary>
  /// The callback runs once per response. It gets the parsed state on success with status 1 and a
  /// matching uid. It gets null on a transport error, a bad status, a missing tree or a different
  /// uid.
  /// </summary>
  public void RequestTreeState(ulong uid, Action<MoneyTreeState> call)
  {
    MoneyTreeState state = null;
    Framework.ANetManager.HttpGet(SocialNet.WEB_URL,(www =>
    {
      if (www.error == null)
      {
        SimpleMyJson.JsonNodeObject j = SimpleMyJson.Parse(www.text) as SimpleMyJson.JsonNodeObject;
        LtLog.Info("net", "RequestTreeState uid=" + uid + " resp=" + www.text);
        if ((j != null) && (j["status"].AsInt() == 1))
        {
          state = ParseTreeJson(j, null);
          if ((state != null) && (state.uid != uid))
          {
            call(null);
          }
          else
          {
            call(state);
          }
        }
        else
        {
          call(null);
        }
      }
      else
      {
        call(null);
        LtLog.Info("net", "get uid=" + uid + " money tree state error: " + www.error);
      }
    }),new object[]{ "logic", "TreeStatus", "id", uid });
  }

  public void TryRequestTreeState(ulong uid, Action<MoneyTreeState> call)
  {
    // An empty string from TrySendWeb lets the HTTP request go ahead; any other reply ends in
    // call(null) without a request.
    SocketManager.Instance.TrySendWeb((json =>
    {
      if (json == string.Empty)
      {
        this.RequestTreeState(uid, call);
      }
      else
      {
        call(null);
      }
    }));
  }

  public void CreateEmptyState()
  {
    // When the firstMoneyTree flag is 1, the player gets a seed at their current level. Otherwise
    // a mature level-5 tree is built whose product includes the bear bonus, truncated to int:
    // baseProduct 100 with a bonus of 0.25 gives 125.
    if(PlayerPrefs.GetInt("firstMoneyTree", 0) == 1)
    {
      this.myState = new MoneyTreeState();
      this.myState.uid = SocialNet.UserID;
      this.myState.level = SVLevelManager.Instance.Level;
      this.myState.guangLevel = JueseDataManager.instance.GetJuese(JueseEnum.GTQ1).level;
      this.myState.state = 0;
      this.myState.SaveToLocal();
    }
    else
    {
      this.myState = new MoneyTreeState();
      this.myState.uid = SocialNet.UserID;
      this.myState.level = 5;
      this.myState.guangLevel = JueseDataManager.instance.GetJuese(JueseEnum.GTQ1).level;
      this.myState.state = 2;
      // 产币
      int moodValue = PlayerPrefs.GetInt("emotionValueBearda", 80);
      int lv = JueseDataManager.instance.GetJuese(JueseEnum.bearDa1).level;
      int lvGTQ = JueseDataManager.instance.GetJuese(JueseEnum.GTQ1).level;
      MoneyTreeConfig config = MoneyTreeManager.Instance.GetConfig(this.myState.level);
      float percent1 = MoneyTreeManager.Instance.GetMateAddition(MateAddition.MA_BEAR_DA, lv, moodValue);
      this.myState.baseProduct = config.baseProduct;
      this.myState.product = (int)(this.myState.baseProduct * (1 + percent1));
      this.myState.guangLevel = lvGTQ;
      this.myState.canSteal = true;
    }  
  }

  public void AfterOnlineGetTreeState()
  {
    // The flag is set before gameDidLoad is checked, so only the first call can ever send the
    // request.
    if (!this.hasGotStateConnectDone)
    {
      this.hasGotStateConnectDone = true;
      if (SocketManager.Instance.gameDidLoad)
      {
        this.RequestTreeState(SocialNet.UserID, (state =>
        {
          if (state!=null)
          {
            this.myState = state;
            // In visit mode the view shows another player's tree, so the state is stored but not
            // displayed.
            if (!SVGameManager.VisitMode)
            {
              this.moneyTree.Setup(state);
            }
          }

        }));
      }
    }

  }

  /// <summary>
  /// savedStr is read before the request because a null result deletes that key inside the
  /// callback; this copy still lets the fallback parse it. The loop yields one frame at a time
  /// until the callback sets ret.
  /// </summary>
  IEnumerator LoadMoneyTreeState()
  {
    int ret = 0;
    string savedStr = PlayerPrefs.GetString(MoneyTreeState.PREF_KEY, string.Empty);
    RequestTreeState(SocialNet.UserID, (state =>
    {
      ret = 1;
      myState = state;
      if (myState == null)
      {
        PlayerPrefs.DeleteKey(MoneyTreeState.PREF_KEY);
      }
    }));
    while (ret == 0)
    {
      yield return null;
    }

    // The fallback order is server state, then the saved string, then CreateEmptyState.
    if (myState == null)
    {
      myState = new MoneyTreeState();
      if (!myState.Parse(savedStr, SocialNet.UserID))
      {
        this.CreateEmptyState();
      }
    }

    if (qiangState == null)
    {
      string str = PlayerPrefs.GetString(MoneyTreeState.PREF_KEY_QIANG, string.Empty);
      qiangState = new QiangTreeState();
      // Without a usable saved string, the qiang tree starts mature and is saved at once.
      // Otherwise the time elapsed since the "mticks" value written by SaveAll is applied.
      if (!qiangState.Parse(str, 0))
      {
        qiangState.uid = 0;
        qiangState.level = QiangTreeState.TREE_LEVEL;
        qiangState.guangLevel = QiangTreeState.QIANG_LEVEL;
        qiangState.InitMature();
        qiangState.SaveToLocal();
      }
      else
      {
        long ticks = 0;
        if (long.TryParse(PlayerPrefs.GetString("mticks","0"), out ticks))
        {
          // DateTime ticks are 100 ns, so a gap of 1,500,000,000 ticks is 150000 ms, which is 150
          // seconds.
          long msP = (DateTime.Now.Ticks - ticks)/10000;
          float secondP = msP / 1000f;
          qiangState.CalcOnLoad(secondP);
        }
      }
    }
  }

  /// <summary>
  /// Counts a growing tree down and makes it mature at zero, clamping overshoot to 0. For the qiang
  /// tree, a mature tree with a pending delay set by Stole is harvested and reseeded once that
  /// delay runs out.
  /// </summary>
  private void DoState(MoneyTreeState state, float dt)
  {
    if (state == null)
    {
      return;
    }

    if ((state.state == MoneyTreeState.MT_STATE_GROWING))
    {
      state.growingSeconds = (state.growingSeconds - dt);
      if ((state.growingSeconds <= 0f))
      {
        state.growingSeconds = 0f;
        state.SetState(MoneyTreeState.MT_STATE_MATURE);
      }

    }
    else if((state.state == MoneyTreeState.MT_STATE_MATURE))
    {

      if (state is QiangTreeState)
      {
        QiangTreeState qiangTreeState = (QiangTreeState) state;
        if(qiangTreeState.delayHarvetSeconds > 0)
        {
          qiangTreeState.delayHarvetSeconds -= Time.deltaTime;
          if (qiangTreeState.delayHarvetSeconds <= 0)
          {
            qiangTreeState.Harvest();
            qiangTreeState.Seed();
          }
        }

      }
      

    }

  }
  
  /// <summary>
  /// Dictionary.Add throws on a repeated level in the tree file or a repeated id/level pair in the
  /// companion file. Both TextAssets must be assigned because this runs in Awake.
  /// </summary>
  public void LoadXmlData()
  {
    XMLParser xmlParser = new XMLParser();
    XMLNode xmlNode = xmlParser.Parse(xmlPath.text);

    XMLNodeList nodes = xmlNode.GetNodeList("Trees>0>Tree");
    for(int i = 0; i <  nodes.Count;i++)
    {
      XMLNode configNode =  (nodes[i] as XMLNode);
      MoneyTreeConfig config = MoneyTreeConfig.Load(configNode);
      this.configs.Add(config.lv, config);
    }
		
    xmlNode = xmlParser.Parse(xmlPathMate.text);
    nodes = xmlNode.GetNodeList("RolePluss>0>RolePlus");
    for(int i = 0; i <  nodes.Count;i++)
    {
      XMLNode configNode =  (nodes[i] as XMLNode);
      MateAddition mAddition = MateAddition.Load(configNode);
      if (!this.additon.ContainsKey(mAddition.id))
      {
        this.additon.Add(mAddition.id, new Dictionary<int, MateAddition>());
      }
			
      this.additon[mAddition.id].Add(mAddition.lv, mAddition);
    }
  }

  /// <summary>
  /// An unknown level yields a new config with every value zero rather than null.
  /// </summary>
  public MoneyTreeConfig GetConfig(int lv)
  {
    if (this.configs.ContainsKey(lv))
    {
      return this.configs[lv];
    }

    return new MoneyTreeConfig();
  }

  /// <summary>
  /// Row percents are in thousandths, so a GetPercent result of 250 returns 0.25. A known mate with
  /// an unknown level returns 0.
  /// </summary>
  public float GetMateAddition(int mate, int lv, int mood = 50)
  {
    int moodValue = mood;
    Dictionary<int, MateAddition> mateDic = null;
    this.additon.TryGetValue(mate, out mateDic);
    
    if (mateDic.ContainsKey(lv))
    {
      return (mateDic[lv].GetPercent(moodValue) / 1000f);
    }

    return 0f;
  }

  /// <summary>
  /// An unknown level returns float.MaxValue, an effectively endless growing time.
  /// </summary>
  public float GetGrowingSeconds(int lv)
  {
    if (this.configs.ContainsKey(lv))
    {
      return this.configs[lv].growSeconds;
    }

    return float.MaxValue;
  }

  public MateAddition GetCurMate(JueseEnum juese)
  {
    int lv = 0;
    lv = PetManager.GetPetById((int)juese).Level;
    return GetMate(juese, lv);
  }

  /// <summary>
  /// Returns null when either the mate id or the level has no row.
  /// </summary>
  public MateAddition GetMate(JueseEnum juese, int lv)
  {
    Dictionary<int, MateAddition> mateDic = null;
    this.additon.TryGetValue((int)juese, out mateDic);
    MateAddition mate = null;
    if (mateDic != null)
    {
      mateDic.TryGetValue(lv, out mate);
    }

    return mate;
  }
	public int MaxLevel
	{
		get
		{
		    return 30;
		}
	}
  /// <summary>
  /// Stores the current time as "mticks" for the qiang tree's offline catch-up on the next load,
  /// then saves both states.
  /// </summary>
  public void SaveAll()
  {
    PlayerPrefs.SetString("mticks", DateTime.Now.Ticks.ToString());
    if (this.myState!=null)
    {
      this.myState.SaveToLocal();
    }
		
    if (this.qiangState!=null)
    {
      this.qiangState.SaveToLocal();
    }
  }

  public bool CanStealQiang()
  {
    if ((this.qiangState!=null) && (this.qiangState.canSteal))
    {
      return true;
    }

    return false;
  }
  
  static MoneyTreeManager instance = null;
}
