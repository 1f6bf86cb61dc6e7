using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;


public class SocketManager : MonoBehaviour
{
	public const int CON_FREE = -2;
	public const int CON_CONNECTING = -1;
	public const int CON_SUCCESS = 0;
	public const int CON_FAIL_QUICK_REG = 1;
	public const int CON_FAIL_WEB_LOGIN = 2;
	public const int CON_FAIL_GATE = 3;
	public const int CON_FAIL_LOGIN = 4;
	public const int CON_SUCCESS_LOGIN = 5;

    static SocketManager instance;
	static string ESB_SERVER_ADDR { get { return GameServerAddress.Socket; } }
    static string ESB_SERVER_ADDR_ABROAD { get { return GameServerAddress.Socket; } }			
	
	public int ConnectResult
	{
		get { return this.connectResult; }
	}
		
	private int connectResult = CON_FREE;
	
	private Action<int> connectCB;
	
	const float HEART_BEAT_TIME = 30;
	static int heartBeatCount = 0;
	
	public const int SOCKET_OFFLINE = 0;
	public const int SOCKET_CONNECTING = 1;
	public const int SOCKET_ONLINE = 2;
	public const int SOCKET_ERROR = 3;
	
	public static int socketState = SOCKET_OFFLINE;
	public bool gameDidLoad = false;
	public static bool Game_Enter_Server_Response = false;
	public static bool Game_Verification = false;
	
	Queue<FmMessage> fmMessages = new Queue<FmMessage>();
	
	float heartBeatTime = HEART_BEAT_TIME;
	
	private bool applicationPause = false; 
	
	public static SocketManager Instance
	{
		get
		{
			return instance;
		}
	}
	
	public void OnApplicationPause(bool pause)
	{
		applicationPause = pause;
		if (StorePanel.Instance != null)
			return;
		
	    if(pause)
	    {						
			Disconnect();																	
		}
		else
		{	
			Instance.TrySend((result) =>
			{
			});	
		}
	}

	public static bool IsOnline()
	{
        bool isOnline = socketState == SOCKET_ONLINE;
        //断线的问题可能有点隐蔽 这样做可以避免连接状态跳过wifi重新连接,而已经切换为3g,网路连接已经中断 的问题
        if (isOnline && AlnoLor.NetworkManager.Connector.IsConnected() == false)
        {
            AlnoLor.NetworkManager.Connector.Disconnect();
            Instance.connectResult = CON_FREE;
            socketState = SOCKET_OFFLINE;
            LtLog.Info("net", "socket connection is broken");
            return false;
        }
        return isOnline;
	}
	
	void Awake()
	{
		instance = this;
	}
	
	public void Start()
	{
        if (GameCenter.NeedOpenNetModule)
        {
            StartTryConnect();
        }
	}

    public void StartTryConnect()
    {
        if (GameCenter.NeedOpenNetModule)
            StartCoroutine(StartConnect());
    }

	public IEnumerator StartConnect()
	{
		while(true)
		{
            //这里特殊处理。国内渠道是在等najhsk初始化完成，因为内购需要，现在内购移到新功能套餐礼包中，所以不用这么做。国外渠道以google为主，根据不同渠道管理，如果需要初始化完成的则自行修改
		    #if UNITY_ANDROID
			if(GoogleSymble.isGoogle)
			{
				if(GameCenter.Instance.IsInitAPITing)//等待初始化API
				{
					yield return null;
				}
				else
				{
					break;
				}
			}
			else
			#endif
			if(GameCenter.Instance.IsInitAPITing || !PaymentSDK.getInstance.IsCreated || NearByManager.Instance == null || !NearByManager.Instance.initComplete)//等待初始化API
			{
				yield return null;
			}
			else
			{
				break;
			}
		}

		//如果joyid > 300000000表示已经换过账号了
		if(GameCenter.Instance.joyId < 300000000)
		{
			yield return null;
		}

		//已经有uid了，连接一下服务器（不重复创建NetworkManager.Connector对象
		LtLog.Info("socket", "SocketManager Start: joyId=" + GameCenter.Instance.joyId);
		if(GameCenter.Instance.joyId > 0)
		{
            //增加网络状态判断
			if ( PaymentSDK.getInstance.IsNetworkOpen())
			    Connect();
		}

        SVEngineNotifications.GameDidLoad += GameDidLoad;
	}
	
	public void GameDidLoad()
	{
		gameDidLoad = true;
        SVEngineNotifications.GameDidLoad -= GameDidLoad;
	}

	public void Disconnect()
	{
		socketState = SOCKET_OFFLINE;
		connectResult = CON_FREE;
		AlnoLor.NetworkManager.Connector.Disconnect();
	}
	
	public void Connect()
	{
        if (!GameCenter.NeedOpenNetModule)
        {
            return;
        }
		//脉脉模式，重置状态并重连
		socketState = SOCKET_CONNECTING;
		LtLog.Info("net", "SocketManager To Connect");
		Connect((result) =>
		{
			LtLog.Info("net", "SocketManager Connect: result=" + result);
			if (result != CON_SUCCESS)
			{
				AlnoLor.NetworkManager.Connector.Disconnect();
				
				connectResult = CON_FREE;
				
				socketState = SOCKET_OFFLINE;
				return;
			}
			PlayerPrefs.SetString("LtAddressKey", SocialNet.UserID.ToString());
			PlayerPrefs.Save ();
			heartBeatCount = 0;

			#if UNITY_IPHONE || UNITY_ANDROID
			long webRegistUid = 0;
			string idstr = PlayerPrefs.GetString("WebRegistId", string.Empty);
			#endif
			
			socketState = SOCKET_ONLINE;

            //放在线时进行一次获取招财猫树数据
            if (MoneyTreeManager.Instance != null)
                MoneyTreeManager.Instance.AfterOnlineGetTreeState();

            FriendSystemManager.UpdateInviteDatas();
            EmployeeNetAssist.UpdateMsgAwardInfoDatas();
            ParkSystemManager.UpdateCarDatas();
            
			return;
		});
	}
	
	public void Connect(Action<int> cb)
	{
        if (!GameCenter.NeedOpenNetModule)
        {
            return;
        }

		if(this.connectResult != CON_FREE)
		{
			return;
		}

		this.connectResult = CON_CONNECTING;
		this.connectCB = cb;
        string[] addr = null;
        if(ServerManager.getCurrentSelectedServer() == ServerManager.ChooseServer.模拟便利店_调试服 || ServerManager.getCurrentSelectedServer() == ServerManager.ChooseServer.自动选择)
        {
		    addr = ESB_SERVER_ADDR.Split (':');
        }
        else if (GoogleSymble.isGoogle ||GameCenter.iOSAboard)
        {
            addr = ESB_SERVER_ADDR_ABROAD.Split(':');
        }
        else
        {
            addr = ESB_SERVER_ADDR.Split (':');
        }

		AlnoLor.NetworkManager.Connector.BindSocket(new LTNet.NetSocket(addr[0], int.Parse(addr[1])));
		AlnoLor.NetworkManager.Connector.UsingAsync = true;
		AlnoLor.NetworkManager.Connector.UnRegisterAllConnectCallback();
		AlnoLor.NetworkManager.Connector.Connect((res) =>
		{
			string strRes = res as string;
            if (AlnoLor.NetworkManager.Connector.IsConnected())
            {
                LtLog.Info("net", "Connection successfully");
            }
            else
            {
                Instance.SetConnectResult(CON_FAIL_GATE);
                LtLog.Info("net", "Connection failed: " + strRes);
            }
            return;
		});
	}
	
	void Update()
	{
		HeartBeat ();
	}
	
	void HeartBeat()
	{
		if (applicationPause)
			return;
		
		if (!IsOnline())
		{			
			if(socketState != SOCKET_CONNECTING)
			{
				Disconnect();
                if (PaymentSDK.getInstance.IsNetworkOpen())
                {
                    try
                    {
                        Instance.TrySend((result) =>
                        {
                        });
                    }
                    catch (System.Exception)
                    {
                        CoroutineHelper.StartYieldWaitSecondsCallback(5f, () => { socketState = SOCKET_OFFLINE; });
                    }
                    
                }
			}
			
			return;
		}
		
		heartBeatTime -= Time.deltaTime;
		if (heartBeatTime <= 0)
		{
			heartBeatTime = HEART_BEAT_TIME;
			AlnoLor.FmRequest.Send((uint)FmTransCode.HeartBeatReq);
			heartBeatCount++;
			
			LtLog.Info("HeartBeat");
		
			if (heartBeatCount > 3)
			{
				Disconnect();
				Instance.TrySend((result) =>
				{
				});
			}
		}
	}
	
	public static void HeartBeatResp()
	{
		LtLog.Info("HeartBeatResp");
		heartBeatCount = 0;
	}

	IEnumerator LoginGameLogicServerTimeOut()
	{
		yield return new WaitForSeconds(HEART_BEAT_TIME);
		if (connectResult == CON_SUCCESS_LOGIN)
		{
			if (connectCB != null)
			{
				connectCB(CON_FAIL_LOGIN);
			}
			connectResult = CON_FREE;
			AlnoLor.NetworkManager.Connector.Disconnect();
		}
	}
	
	public void SetConnectResult(int result)
	{
		if (connectResult == CON_FREE)
		{
			AlnoLor.NetworkManager.Connector.Disconnect();
			return;
		}
		
		if (connectResult == result)
		{
			return;
		}
		
		if (result == CON_SUCCESS_LOGIN)
		{
			connectResult = result;
			AlnoLor.FmRequest.Send((uint)FmTransCode.Game_Enter_Server_Req, "wb", 
								  Application.systemLanguage.ToString(), PlayerPrefs.GetInt("LTServerRegister", 0));
			StartCoroutine(LoginGameLogicServerTimeOut());
		}
		else
		{
			connectResult = result;
			if (connectCB != null)
			{
				connectCB(connectResult);
			}
			if (connectResult == CON_SUCCESS)
			{
				PlayerPrefs.SetInt("LTServerRegister", 0);
				PlayerPrefs.Save ();
				LtLog.Info("net", "socket connect to game logic server success");
			}
			else
			{		
				AlnoLor.NetworkManager.Connector.Disconnect();
				LtLog.Info("net", "socket connect to game logic server failed, result=" + connectResult);
			}
		}
	}
	
	public void Receive(ulong srcId, ulong dstId, byte type, string content)
	{
		FmMessage msg = new FmMessage(srcId, dstId, type, content);
		if (msg.type == (byte)FmMessage.MSG_TYPE.M2U)
		{
			ChatMsg chat = ChatMsg.Parse(msg.content);
			if (chat != null)
			{
				ChatManager.Instance.AddChat(chat);
			}
		}
		else
		{
			NotifyManager.Instance.Add(msg);
		}
	}
	
	public FmMessage PopFmMessage()
	{
		if (fmMessages.Count <= 0)
		{
			return null;
		}
		return fmMessages.Dequeue();
	}

	void TryOpenWifiSetting()
	{
		SVGenericDialog.Open(string.Empty, "该功能需要联网，是否打开网络？", "确定", 
		                     ()=>{
            GameCenter.Instance.ShowWifiSettingPage();
		}, null);
	}
	
	public IEnumerator TryConnect(Action<string> call)
	{
		bool netOpen = PaymentSDK.getInstance.IsNetworkOpen();
		if(!netOpen)
		{
			call(LanguageConfManager.Instance.GetLanguageStrByKey("TryOpenNet"));
            TryOpenWifiSetting();
			yield break;
		}
		else
		{
			if(GameCenter.Instance.joyId <= 0)
			{
				GameCenter.Instance.InitAPIT();
			}
			
			while(GameCenter.Instance.IsInitAPITing)
			{
				yield return null;
			}
			
			if(!GameCenter.Instance.IsJoyIdTokenValide())
			{
				GameCenter.Instance.GetUid();
			}
			
			if(!GameCenter.Instance.IsJoyIdTokenValide())
			{
				call(LanguageConfManager.Instance.GetLanguageStrByKey("GNotice15"));
				yield break;
			}
			
			Connect();
			
			while(socketState == SocketManager.SOCKET_CONNECTING)
			{
				yield return null;
			}
			
			if(socketState == SocketManager.SOCKET_OFFLINE || socketState == SocketManager.SOCKET_ERROR)
			{
				call(LanguageConfManager.Instance.GetLanguageStrByKey("GNotice15"));
			}
			else
			{
				call(string.Empty);
			}
		}

	}


    public void TrySendWeb(Action<string> call)
    {
        bool netOpen = PaymentSDK.getInstance.IsNetworkOpen();
        if (!netOpen)
        {
            call("请打开网络后重试");
            TryOpenWifiSetting();
            return;
        }

        if (GameCenter.Instance.IsInitAPITing)
        {
            call(LanguageConfManager.Instance.GetLanguageStrByKey("Connecting_Server"));
            return;
        }

        if (GameCenter.Instance.IsWebRegisted())
        {
            call(string.Empty);
        }
        else
        {
            GameCenter.Instance.WebRegist(() =>
            {
                if (GameCenter.Instance.IsWebRegisted())
                {
                    call(string.Empty);
                }
                else
                {
                    call(LanguageConfManager.Instance.GetLanguageStrByKey("Connecting_Server"));
                }
            });
        }
    }

	void TrySendOnRegist(Action<string> call)
	{
		//在网络连接的时候被中段了
		if(socketState == SocketManager.SOCKET_ERROR)
		{
			socketState = SocketManager.SOCKET_OFFLINE;
			call(LanguageConfManager.Instance.GetLanguageStrByKey("GNotice15"));
			return;
		}

		if(GameCenter.Instance.IsInitAPITing || socketState == SocketManager.SOCKET_CONNECTING)
		{
			call(LanguageConfManager.Instance.GetLanguageStrByKey("Connecting_Server"));
			return;
		}
		
		if(IsOnline())
		{
			call(string.Empty);
			return;
		}
		StartCoroutine(TryConnect(call));
	}
	
	public void TrySend(Action<string> call)
	{
		if(GameCenter.Instance.IsWebRegisted())
		{
			TrySendOnRegist(call);
		}
		else
		{
			GameCenter.Instance.WebRegist(()=>{
				if(GameCenter.Instance.IsWebRegisted())
				{
					TrySendOnRegist(call);
				}
				else
				{
					call(LanguageConfManager.Instance.GetLanguageStrByKey("GNotice15"));
				}
			});
		}
	}
}//end class

public class TestChatBroadcastMsg : LTNet.IData
{
	public TestChatBroadcastMsg() {}

    public void Serialize(LTNet.DataStream writer)
    {
		writer.WriteSInt32(4);
		writer.WriteSInt32(5);
		writer.WriteString16("6");
    }

    //反序列化（收消息）
    public void Deserialize(LTNet.DataStream reader)
    {
		int msgId = reader.ReadInt32();
		int count = reader.ReadInt32();
		string chatStr = reader.ReadString16();
    }


}

public class TestChatMsg : LTNet.IData
{
	public TestChatMsg() {}

    public void Serialize(LTNet.DataStream writer)
    {
		writer.WriteSInt32(1);
		writer.WriteSInt32(2);
		writer.WriteString16("3");

    }

    //反序列化（收消息）
    public void Deserialize(LTNet.DataStream reader)
    {
		int msgId = reader.ReadInt32();
		int count = reader.ReadInt32();
		string chatStr = reader.ReadString16();
    }
}
