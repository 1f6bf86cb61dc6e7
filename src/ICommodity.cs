// A good that a buyer carries in its basket (MarketNpcBuyer.allGoods).
public interface ICommodity
{
}
