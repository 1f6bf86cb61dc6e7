// Requests on the game socket: an id and values packed by a format string (b byte, h short, i int, l long, f float, s/w string with 8/16-bit length, a bytes).
using System;
using LTNet;
using RalmeBex;

namespace AlnoLor
{
    public class FmRequest
    {
        public static void Send(uint protocolId)
        {
            Send(protocolId, string.Empty);
        }

        public static void Send(uint protocolId, string format, params object[] values)
        {
            NetworkManager.Connector.Send(protocolId, Pack(format, values));
        }

        // Sends once online (connecting first if needed) behind the waiting tip; finish runs when the answer waitCode
        // (any answer for -1) reaches the tip, timeout when none comes in time.
        public static void SendWithReconnect(uint protocolId, int waitCode, Action<int> finish, Action timeout = null, string format = "", params object[] values)
        {
            FamilyNetTip.Open();
            FamilyNetTip tip = FamilyNetTip.instance;
            if (tip != null)
            {
                tip.finishCallback = code =>
                {
                    if (waitCode != -1 && code != waitCode)
                    {
                        return;
                    }
                    FamilyNetTip.Close();
                    if (finish != null)
                    {
                        finish(code);
                    }
                };
                tip.timeoutCallback = timeout ?? (() => FamilyNetTip.ShowTip(true, LanguageConfManager.Instance.GetLanguageStrByKey("GNotice15")));
            }
            if (SocketManager.IsOnline())
            {
                Send(protocolId, format, values);
                return;
            }
            SocketManager.Instance.TrySend(result =>
            {
                if (result == string.Empty)
                {
                    Send(protocolId, format, values);
                }
                else
                {
                    FamilyNetTip.ShowTip(true, result);
                }
            });
        }

        public static byte[] Pack(string format, object[] values)
        {
            DataStream writer = new DataStream();
            for (int i = 0; format != null && i < format.Length; i++)
            {
                object v = values[i];
                switch (format[i])
                {
                    case 'b': writer.WriteByte((byte)Convert.ToInt32(v)); break;
                    case 'h': writer.WriteInt16((short)Convert.ToInt32(v)); break;
                    case 'i': writer.WriteInt32(Convert.ToInt32(v)); break;
                    case 'l': writer.WriteInt64(v is ulong ? (long)(ulong)v : Convert.ToInt64(v)); break;
                    case 'f': writer.WriteFloat(Convert.ToSingle(v)); break;
                    case 's': writer.WriteString8(Convert.ToString(v)); break;
                    case 'w': writer.WriteString16(Convert.ToString(v)); break;
                    case 'a': writer.WriteBytes(v as byte[]); break;
                    default: throw new ArgumentException("FmRequest: unknown format '" + format[i] + "'");
                }
            }
            return writer.ToArray();
        }
    }
}
