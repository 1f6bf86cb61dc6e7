// The state a buyer is in; saved as int in MarketNpcBuyerUnit (a missing value reads as 1, Null).
public enum BuyState
{
    Null = 1,
    BuyerGotoBuy,
    BuyerBuy,
    BuyerPay,
    BuyerPayQueue,
    BuyerPayEnd,
    BuyerGotoShop,
    BuyerShop,
    BuyerShopEnd,
    BuyerWander,
    BuyerStroll,
}
