// The formatted label of the NGUI extensions: the game's UILabel_Formated (text shown through TextFormat).
namespace NGUIExt
{
    public class UILabel_Formated : global::UILabel_Formated
    {
    }
}
