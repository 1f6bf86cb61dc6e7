// The game socket connection: connects the bound NetSocket, logs in, and hands each received frame to its Response on the main thread.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LTNet;
using UnityEngine;

namespace AlnoLor.NetworkManager
{
    public static class Connector
    {
        private static NetSocket socket;
        private static readonly List<Action<object>> connectCallbacks = new List<Action<object>>();
        private static readonly MessageHandler dispatch = Dispatch;

        // Connect on a worker thread instead of blocking the caller.
        public static bool UsingAsync = false;

        public static void BindSocket(NetSocket s)
        {
            Disconnect();
            socket = s;
        }

        public static void UnRegisterAllConnectCallback()
        {
            connectCallbacks.Clear();
        }

        // Connects the bound socket; each registered callback gets null on success or the error text.
        public static void Connect(Action<object> callback)
        {
            if (callback != null)
            {
                connectCallbacks.Add(callback);
            }
            NetSocket s = socket;
            if (UsingAsync)
            {
                Task.Run(() => Open(s));
            }
            else
            {
                Open(s);
            }
        }

        // Frames and notices of a socket that is no longer the bound one (an older connection) are dropped.
        private static void Open(NetSocket s)
        {
            string error = null;
            try
            {
                s.Connect(frame => EngineLoop.Post(() => OnFrame(s, frame)),
                          reason => EngineLoop.Post(() => OnClosed(s, reason)));
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            if (UsingAsync)
            {
                EngineLoop.Post(() => OnOpened(s, error));
            }
            else
            {
                OnOpened(s, error);
            }
        }

        private static void OnOpened(NetSocket s, string error)
        {
            if (s != socket)
            {
                return;
            }
            if (error == null)
            {
                SendLogin();
            }
            foreach (Action<object> cb in connectCallbacks.ToArray())
            {
                cb(error);
            }
        }

        private static void SendLogin()
        {
            LoginMsg login = new LoginMsg();
            login.name = GameRegister.getPlayerName();
            login.level = LTComm.Singleton<SuperMarketMgr>.Instance.curPriseLevel;
            login.srcIcon = PlayerPrefs.GetInt(GameRegister.PLAYERKEY_ICON_ID, 14).ToString();
            DataStream writer = new DataStream();
            writer.WriteUInt64(SocialNet.UserID);
            login.Serialize(writer);
            Send((uint)FmTransCode.Login_Req, writer.ToArray());
        }

        private static void OnFrame(NetSocket s, byte[] frame)
        {
            if (s == socket)
            {
                dispatch(new Message(frame));
            }
        }

        private static void OnClosed(NetSocket s, string reason)
        {
            if (s == socket)
            {
                LtLog.Info("net", "socket closed: " + reason);
            }
        }

        private static void Dispatch(Message msg)
        {
            Response response = ProtoManager.Instance.TryDeserialize(msg.Protocol, 0, msg.Body);
            if (response is LoginResponse)
            {
                SocketManager.Instance.SetConnectResult(response.Result == 0 ? SocketManager.CON_SUCCESS_LOGIN : SocketManager.CON_FAIL_LOGIN);
            }
            else if (response is ServerRedirResponse)
            {
                ServerRedirResponse redir = (ServerRedirResponse)response;
                BindSocket(new NetSocket(redir.GetRedirHost(), redir.GetRedirPort()));
                Connect(null);
            }
        }

        public static bool IsConnected()
        {
            return socket != null && socket.Connected;
        }

        public static void Disconnect()
        {
            if (socket != null)
            {
                socket.Close();
                socket = null;
            }
        }

        // Sends one request: module id, request id, then the payload. False when not connected.
        public static bool Send(uint protocolId, byte[] payload)
        {
            if (!IsConnected())
            {
                LtLog.Info("net", "not connected, request " + protocolId + " dropped");
                return false;
            }
            DataStream writer = new DataStream();
            writer.WriteUInt32(RequestStless.sModId);
            writer.WriteUInt32(protocolId);
            writer.WriteRaw(payload);
            try
            {
                socket.Send(writer.ToArray());
                return true;
            }
            catch (Exception e)
            {
                LtLog.Info("net", "send failed: " + e.Message);
                Disconnect();
                return false;
            }
        }
    }
}
