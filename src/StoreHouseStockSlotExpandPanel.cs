/*
 * Popup for unlocking a stock slot that closes itself when a slot-unlock event fires; it
 * subscribes in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;


/// <summary>
/// 扩充格子弹窗
/// </summary>
public class StoreHouseStockSlotExpandPanel : MonoBehaviour
{
    public void Awake()
    {
        StoreHouseManager.OnStoreHouseStockSlotUnlock += StoreHouseManager_OnStoreHouseStockSlotUnlock;
    }

    public void OnClose()
    {
        SVUIManager.Instance.CloseDialog(gameObject);
    }

    public void OnDestroy()
    {
        StoreHouseManager.OnStoreHouseStockSlotUnlock -= StoreHouseManager_OnStoreHouseStockSlotUnlock;
    }

    private void StoreHouseManager_OnStoreHouseStockSlotUnlock(int obj)
    {
        OnClose();
    }
}
