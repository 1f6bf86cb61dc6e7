// The storehouse's stocking slots: one cell per slot the storehouse has.
using System.Collections.Generic;

public class GridItemCreator_StoreHouseStock : GridItemCreator<StoreHousePanelCell_Stock, int>
{
    protected override IEnumerator<int> createIenumerator()
    {
        for (int slot = 0; slot < StoreHouseManager.StockCount; slot++)
        {
            yield return slot;
        }
    }
}
