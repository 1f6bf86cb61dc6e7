/*
 * Static price tables, plus mappings from game items to pay point ids. Pay ids start at 1:
 * getPayPointPrice subtracts one, then sends ids of 101 and above to BigpayPointPrice and the rest
 * to payPointPrice. Anything outside the tables is priced at 0. Prices are in hundredths of the
 * currency unit, because PaymentUnityManager divides them by 100. PaymentSDK's charge methods read
 * payPointStatus in the same 1-based way.
 */
using UnityEngine;
using CYRINO.Dravalin;

public class PayConstant
{
    /// <summary>
    /// Purchase prompts indexed by pay id, with entry 0 and two others left empty. Entry 1 quotes 5
    /// 元, which matches getPayPointPrice(1) returning 500.
    /// </summary>
    public static string[] PAY_DESC = {"","是否花费5元购买夏威夷形象？",
                                           "是否花费8元购买飞行员形象？",
                                           "是否花费15元购买熊猫人形象？",
                                           "是否花费20元购买魔法师形象？",
                                           "金币不足，是否花费6元购买快速建造？",
                                           "道具不足,是否花费4元购买铲除杂物？",
                                           "",
                                           "",
                                           "是否花费12元购买2400金币？",
                                           "是否花费6元购买60现金？",
                                           "是否花费12元购买120现金？",
                                           "是否花费28元购买280现金？",
                                           "是否花费0.1元购买首充礼包？",
                                           "是否花费12元购买超值礼包？",
                                           "是否花费25元购买至尊礼包？",
                                           "是否花费10元购买仓库礼包？",
                                           "是否花费28元购买特等奖礼包？",
                                           "是否花费6元购买一等奖礼包？",
                                           "是否花费2元购买二等奖礼包？"};
    public static int[] GetPayByRole(Icon icon)
    {
        // Role ids wrap every six. For icon.id 3, (3-1)%6 gives payId 2, which getPayPointPrice
        // turns into index 1 and a price of 800. Returns {payId, price}.
        int iD = (icon.id - 1) % 6;
        int payId = iD;
        int price = getPayPointPrice(payId);
        return new int[]{payId,price};
    }

    public static int[] GetPayByPet(Pet pet)
    {
        // Pet ids wrap every fifteen. For pet.id 17, payId is 1 and the price is 500.
        int id = (pet.id - 1) % 15;
        int payId = id;
        int price = getPayPointPrice(payId);
        return new int[] { payId, price };
    }


    /// <summary>
    /// Several gifts share a pay id: Chaozhi and RoleSuperValu both give 17, and Special_award and
    /// GongxianLibao both give 23. An unlisted gift gives 0, which getPayPointPrice prices at 0.
    /// </summary>
    public static int GetPayIdByGift(Currency currency)
    {
        switch ((GiftType)currency.id)
        {
            case GiftType.ShouChong:
                return 16;
            case GiftType.Chaozhi:
                return 17;
            case GiftType.Supremacy:
                return 18;
            case GiftType.Storage:
                return 19;
            case GiftType.XinShou:
                return 31;
            case GiftType.MonthCard:
                return 20;
			case GiftType.MonthCardBigPay:
				return 108;
			case GiftType.NewYear:
				return 107;
			case GiftType.Special_award:
				return 23;
            case GiftType.First_prize:
                return 22;
            case GiftType.Second_prize:
                return 21;
            case GiftType.RoleSuperValu:
                return 17;
            case GiftType.MonthCard2:
                return 200;
            case GiftType.GongxianLibao:
                return 23;
            case GiftType.MonthCardMobile:
                return 201;
            default: 
                return 0;
        }
    }

    /// <summary>
    /// Holds 31 prices, indexed by pay id minus one.
    /// </summary>
    private static int[] payPointPrice = {500,800,1500,2000,600,400,300,1200,200,600,
                                        2800,1200,600,1200,2800,10,1200,2500,1000,3000,
                                        600,1200,2500,2800,1200,2800,1200,2800,1200,1200,1};
    /// <summary>
    /// Holds 12 prices for pay ids 101 to 112.
    /// </summary>
    private static int[] BigpayPointPrice = {600,1200,2800,5000,19800,1200,9800,3000,1200,2500,1000,1200};
    /// <summary>
    /// One flag per ordinary pay id, the same length as payPointPrice. The charge methods forward
    /// it to the Java donewCharge call.
    /// </summary>
    public static bool[] payPointStatus = { false,false,false,false,true,false,false,false,false,false,
                                        false,true,true,true,true,false,false,false,false,false,
                                        false,false,false,false,false,false,false,false,false,false,false};

    public static int getPayPointPrice(int payid)
    {
        // Worked cases: id 1 gives index 0 and 500. Id 105 gives 104, then 4 in the big table, and
        // 19800. Id 100 gives 99, which is past the 31 ordinary prices, so the result is 0.
        payid -= 1;
        if (payid >= 100)
        {
            payid -= 100;
            if (payid < 0 || payid > BigpayPointPrice.Length - 1)
            {
                return 0;
            }
            else
            {
                return BigpayPointPrice[payid];
            }
        }
        else
        {
            if (payid < 0 || payid > payPointPrice.Length - 1)
            {
                return 0;
            }
            else
            {
                return payPointPrice[payid];
            }
        }
    }


    /// <summary>
    /// 获取当前购买项目的价格
    /// </summary>
    /// <returns></returns>
    public static int GetCurPayPrice()
    {
        // Pay id 200 has a fixed price of 1000. Ids above 100 index the big table at id minus 101,
        // so 108 gives 3000. Other ids use payPointPrice at id minus one. Nothing checks the range
        // here, so curPayId must name a table entry.
        int price = 0;
        if (PaymentSDK.getInstance.curPayId == 200)
        {
            price = 1000;
        }
        else if (PaymentSDK.getInstance.curPayId > 100)
        {
            price = BigpayPointPrice[PaymentSDK.getInstance.curPayId - 101];
        }
        else price = payPointPrice[PaymentSDK.getInstance.curPayId - 1];
        return price;
    }
}
