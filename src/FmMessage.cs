using System;

// Token: 0x02000014 RID: 20
public class FmMessage
{
    // Token: 0x060000C2 RID: 194 RVA: 0x0001460E File Offset: 0x00012A0E
    public FmMessage()
    {
    }

    // Token: 0x060000C3 RID: 195 RVA: 0x00014621 File Offset: 0x00012A21
    public FmMessage(ulong srcId, ulong dstId, byte type, string content)
    {
        this.srcId = srcId;
        this.dstId = dstId;
        this.type = type;
        this.content = content;
    }

    // Token: 0x04000175 RID: 373
    public const int MSG_TYPE_FRIEND = 1;

    // Token: 0x04000176 RID: 374
    public const int MSG_TYPE_CHAT = 2;

    // Token: 0x04000177 RID: 375
    public const int MSG_TYPE_MONEY_TREE = 3;

    // Token: 0x04000178 RID: 376
    public const int MSG_TYPE_SYSTEM_REWARD = 4;

    // Token: 0x04000179 RID: 377
    public const int MSG_TYPE_FAMILY_APPLY = 5;

    // Token: 0x0400017A RID: 378
    public const int MSG_TYPE_FAMILY_INVITE = 6;

    // Token: 0x0400017B RID: 379
    public const int MSG_TYPE_FAMILY_SELFEXIT = 7;

    // Token: 0x0400017C RID: 380
    public const int MSG_TYPE_FAMILY_FORCEEXIT = 8;

    // Token: 0x0400017D RID: 381
    public const int MSG_TYPE_FAMILY_PROMOTION = 9;

    // Token: 0x0400017E RID: 382
    public const int MSG_TYPE_FAMILY_DEMOTION = 10;

    // Token: 0x0400017F RID: 383
    public static byte MSG_TYPE_RANK = 11;

    // Token: 0x04000180 RID: 384
    public static byte MSG_TYPE_FAMILY_INVITE_RESULT = 12;

    // Names the notice pages use for the types above, and the types only they know.
    public const int MSG_TYPE_ADD_FRIEND_INVITE = MSG_TYPE_FRIEND;
    /// <summary>
    /// Aliases share their source's value, so one switch cannot list both. For example,
    /// MSG_TYPE_TASK equals MSG_TYPE_FAMILY_INVITE, 6.
    /// </summary>
    public const int MSG_TYPE_TREE_BEGGER = MSG_TYPE_MONEY_TREE;
    public const int MSG_TYPE_SYSTEM = MSG_TYPE_SYSTEM_REWARD;
    public const int MSG_SYSTEM = MSG_TYPE_SYSTEM;
    public const int MSG_TYPE_FAMILY_IKILL = MSG_TYPE_FAMILY_SELFEXIT;
    public const int MSG_TYPE_FAMILY_KILLED = MSG_TYPE_FAMILY_FORCEEXIT;
    public const int MSG_TYPE_FAMILY_KILLED_PROMTE = MSG_TYPE_FAMILY_PROMOTION;
    public const int MSG_TYPE_FAMILY_KILLED_DE_PROMTE = MSG_TYPE_FAMILY_DEMOTION;
    public const int MSG_TYPE_TASK = MSG_TYPE_FAMILY_INVITE;
    /// <summary>
    /// New types continue after 12, the highest value above.
    /// </summary>
    public const int MSG_TYPE_FAMILY = 13;
    public const int MSG_TYPE_NOTIFY = 14;
    public const int MSG_TYPE_TEST = 15;
    /// <summary>
    /// M2U has value 2, the same as MSG_TYPE_CHAT.
    /// </summary>
    public enum MSG_TYPE { M2U = MSG_TYPE_CHAT }

    // Token: 0x04000181 RID: 385
    public const string SPLIT_CH = "#";

    // Token: 0x04000182 RID: 386
    public const string CONTENT_SPLIT_CH = "|";

    // Token: 0x04000183 RID: 387
    public ulong srcId = 0UL;

    // Token: 0x04000184 RID: 388
    public ulong dstId = 0UL;

    // Token: 0x04000185 RID: 389
    public byte type = 0;

    // Token: 0x04000186 RID: 390
    public string content;

    // Token: 0x04000187 RID: 391
    public ulong msgState = 0UL;

    // Token: 0x060000C4 RID: 196 RVA: 0x00014378 File Offset: 0x00012778
    public string ToString()
    {
        // Joins fields with #. srcId 5, dstId 7, type 2 and content hi give 5#7#2#hi, which Parse
        // reads back.
        return string.Concat(new object[]
        {
            this.srcId,
            "#",
            this.dstId,
            "#",
            this.type,
            "#",
            this.content
        });
    }

    // Token: 0x060000C5 RID: 197 RVA: 0x00014414 File Offset: 0x00012814
    public static FmMessage Parse(string str)
    {
        // Splits on the first character of "#". Fewer than four parts gives null.
        string[] array = str.Split("#"[0]);
        if (array.Length < 4)
        {
            return null;
        }
        int num = 0;
        FmMessage fmMessage = new FmMessage();
        // Any field that fails to parse returns null, never a partial message. The type must fit 0
        // to 255.
        if (!ulong.TryParse(array[num++], out fmMessage.srcId))
        {
            return null;
        }
        if (!ulong.TryParse(array[num++], out fmMessage.dstId))
        {
            return null;
        }
        if (!byte.TryParse(array[num++], out fmMessage.type))
        {
            return null;
        }
        // Only the fourth part is kept, so content holding # is cut at its first #, and extra
        // parts are ignored.
        fmMessage.content = array[num++];
        return fmMessage;
    }
}
