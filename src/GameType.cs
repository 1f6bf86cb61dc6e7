// Mini games of the game centre; the value is the game's type in its config (0 none).
public enum GameType
{
    NONE = 0,
    TAONIU = 1,
    FANPAI = 2,
    DUOBAO = 3,
    ZHUANPAN = 4,
}
