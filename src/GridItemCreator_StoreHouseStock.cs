// The storehouse's stocking slots: one cell per slot the player has unlocked.
using System.Collections.Generic;

public class GridItemCreator_StoreHouseStock : GridItemCreator<StoreHousePanelCell_Stock, int>
{
    protected override IEnumerator<int> createIenumerator()
    {
        for (int slot = 0; slot < StoreHouseManager.StockUnlockCount; slot++)
        {
            yield return slot;
        }
    }
}
