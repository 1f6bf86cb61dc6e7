using System;
using System.Collections.Generic;
using LTNet;

// The system messages with awards that the game socket sends (module 674, answer to request 657784):
// keeps them and tells the message badges.
public static class AwardNetAssist
{
    public const uint AwardListModule = 674;

    public static event Action<List<MessageAwardInfo>> ReceiveAwardMessage;

    public static List<MessageAwardInfo> Messages = new List<MessageAwardInfo>();

    public static int MsgNums
    {
        get { return Messages.Count; }
    }

    // Reads the award list: a count, then each message.
    public static bool HandleModule(uint msgCode, DataStream reader)
    {
        if (msgCode != AwardListModule)
        {
            return false;
        }
        List<MessageAwardInfo> list = new List<MessageAwardInfo>();
        int count = reader.ReadUInt16();
        for (int i = 0; i < count; i++)
        {
            MessageAwardInfo info = new MessageAwardInfo();
            info.Deserialize(reader);
            list.Add(info);
        }
        Messages = list;
        if (ReceiveAwardMessage != null)
        {
            ReceiveAwardMessage(list);
        }
        return true;
    }
}
