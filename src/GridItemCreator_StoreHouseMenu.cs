// The storehouse's goods menu: the goods of the chosen kind (all kinds when the kind is negative).
using System.Collections.Generic;

public class GridItemCreator_StoreHouseMenu : GridItemCreator<StoreHousePanelCell_Menu, MarketGoodConf>
{
    private int _kind = -1;

    public void UpdateParam(int kind)
    {
        _kind = kind;
    }

    protected override IEnumerator<MarketGoodConf> createIenumerator()
    {
        List<MarketGoodConf> goods = _kind < 0 ? MarketConfManager.instance.markeGoods : MarketConfManager.instance.GetGoodsDatasByKind(_kind);
        // The goods that buyers take from shelves (categoryRate > 0), not a friend's market's treasure chests.
        foreach (MarketGoodConf good in goods.FindAll(v => v.categoryRate > 0))
        {
            yield return good;
        }
    }
}
