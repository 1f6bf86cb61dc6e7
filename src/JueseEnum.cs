// The farm's characters (juese) and their skins. The value is the pet id of the character in PetManager,
// the MateAddition id (0 Qiang, 3 bear Da, 6 bear Er) and Role.type of the role skins.
public enum JueseEnum
{
    // Logger Vick (Guangtouqiang) and his skins
    GTQ1 = 0,
    GTQ2 = 1,
    GTQ3 = 2,
    kk = 0,
    meme = 1,
    gtq = 2,
    // Bear Da (Xiong Da) and his skins
    bearDa1 = 3,
    bearDa2 = 4,
    bearDa3 = 5,
    xiong_da = 3,
    ydx = 3,
    db = 4,
    jx = 5,
    // Bear Er (Xiong Er) and his skins
    bearEr1 = 6,
    bearEr2 = 7,
    bearEr3 = 8,
    xiong_er = 6,
    day = 6,
    ymd = 7,
    hy = 8,
}
