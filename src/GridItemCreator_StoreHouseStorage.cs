// The storehouse's stored goods: those of the chosen kind (all when the kind is negative).
using System.Collections.Generic;

public class GridItemCreator_StoreHouseStorage : GridItemCreator<StoreHousePanelCell_Storage, StoreHouseManager.StoreHouseGoods>
{
    private int _kind = -1;

    public void UpdateParam(int kind)
    {
        _kind = kind;
    }

    protected override IEnumerator<StoreHouseManager.StoreHouseGoods> createIenumerator()
    {
        foreach (StoreHouseManager.StoreHouseGoods goods in StoreHouseManager.StoreHouseStorageList)
        {
            MarketGoodConf conf = goods.GetGoods();
            if (_kind < 0 || (conf != null && conf.kind == _kind))
            {
                yield return goods;
            }
        }
    }
}
