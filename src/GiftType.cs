// Gift packages of the store; the value is the gift's currency id.
public enum GiftType
{
    ShouChong = 1,
    Chaozhi = 2,
    Supremacy = 3,
    Storage = 4,
    MonthCard = 5,
    Special_award = 6,
    First_prize = 7,
    Second_prize = 8,
    XinShou = 9,
    MonthCardMobile = 10,
    NewYear = 11,
    MonthCardBigPay = 12,
    RoleSuperValu = 13,
    MonthCard2 = 14,
    GongxianLibao = 15,
}
