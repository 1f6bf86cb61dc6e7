// Ids of the game socket: the protocol byte that starts each received frame, and the message codes by name (for logs).
public class NetProtocols
{
    // Protocol byte of a received frame.
    public const byte LOGIN_PROTOCOL = 1;
    public const byte LITE_PROTOCOL = 2;
    public const byte REDIR_PROTOCOL = 3;
    // Sub-messages inside a LiteResponse UI module, read through ProtoManager.
    public const byte MESSAGE_PROTOCOL = 4;

    // Message codes.
    public static uint WORLD_CHAT_ENTER = 656903u;
    public static uint WORLD_CHAT_SEND = 656904u;
    // "lbw": receiver id, FmMessage type, content; arrives as UI module 47 (kept until the receiver is online).
    public static uint PRIVATE_MESSAGE = 656905u;
    public static uint MARKET_PRISE = 657196u;
    public static uint STAT_CURRENCY = 657201u;
    public static uint UPLOAD_RECORD = 657202u;
    public static uint LOAD_RECORD = 657203u;
    public static uint MARKET_RENAME = 657210u;
    // Families: create (a FamilyCreationRequestMsg), join ("i" family id), leave.
    public static uint FAMILY_CREATE = 657409u;
    public static uint FAMILY_JOIN = 657410u;
    public static uint FAMILY_LEAVE = 657411u;
    // The families to join (module 820), the player's family with its members (821), its chat ("w" a ChatMsg; lines come
    // as module 822), grabbing its last red packet (823).
    public static uint FAMILY_LIST = 657412u;
    public static uint FAMILY_INFO = 657413u;
    public static uint FAMILY_CHAT_ENTER = 657414u;
    public static uint FAMILY_CHAT_SEND = 657415u;
    public static uint FAMILY_REDPACK_RUSH = 657416u;
    // The family's tasks of the day (module 824: the family's and the player's submissions of each task); a submission ("i"
    // task id) is answered with its task id (825) and the tasks again.
    public static uint FAMILY_TASK = 657417u;
    public static uint FAMILY_TASK_SUBMIT = 657419u;
    public static uint RANK_LIST = 657418u;
    public static uint SERVER_TIME = 657430u;
    public static uint FRIEND_LIST = 657665u;
    public static uint FRIEND_RECOMMEND = 657666u;
    public static uint FRIEND_INVITE = 657667u;
    public static uint FRIEND_INVITE_LIST = 657668u;
    public static uint FRIEND_INVITE_HANDLE = 657669u;
    public static uint FRIEND_FIND = 657670u;
    public static uint FRIEND_VISIT = 657671u;
    public static uint FRIEND_DELETE = 657672u;
    public static uint CARPORT_EXPAND = 657744u;
    public static uint PARK_LIST = 657745u;
    public static uint CAR_LIST = 657746u;
    public static uint CAR_PARK = 657747u;
    public static uint CAR_TAKE_BACK = 657748u;
    public static uint CAR_BUY = 657749u;
    public static uint CAR_SELL = 657750u;
    public static uint PARK_COLLECT = 657751u;
    public static uint PARK_UPGRADE = 657752u;
    public static uint PARK_UNLOCK = 657753u;
    public static uint EMPLOYEE_INFO = 657777u;
    public static uint EMPLOYEE_HIRE = 657778u;
    public static uint EMPLOYEE_COMPLETE = 657779u;
    public static uint SHOP_UPGRADE = 657780u;
    public static uint EMPLOYEE_UNCOMPLETE = 657783u;
    public static uint AWARD_LIST = 657784u;
    public static uint AWARD_GET = 657785u;
    public static uint STATISTICS = 723350u;
    public static uint PAY_ORDER = 723351u;
    public static uint LOGIN = 1704448u;
    public static uint VERIFICATION = 1704449u;
    public static uint CHANNEL = 1704453u;
    public static uint ENTER_SERVER = 1704454u;
    public static uint ENTER_SERVER_RESP = 1704455u;
    public static uint USER_INFO = 1704457u;
    public static uint HEART_BEAT = 268763155u;
    public static uint HEART_BEAT_RESP = 268763156u;
}
