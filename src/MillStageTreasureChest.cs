/*
 * Asks for a save, spawns the daily treasure chest from a fixed loot table at the given spot, and
 * wires the caller's callback to the chest's opened event.
 */
using System;
using UnityEngine;

public class MillStageTreasureChest
{
  public static TreasureChestController SpawnTreasureChest(Vector3 spawnLocation, Action treasureChestOpenCallback)
  {
    SVGameManager.RequestSaveUserBlob();
    string curLootTable = "DailyTreasureChest_loot";
    TreasureChestController chestController = LootTableManager.Instance.SpawnTreasureChestAt(curLootTable, spawnLocation, spawnLocation, 0);
    if (chestController != null)
    {
      // The callback must be non-null because its Invoke is bound here. If spawning returns null,
      // nothing is subscribed and null is returned.
      chestController.TreasureChestOpened += new Action(treasureChestOpenCallback.Invoke);
      chestController.WaitTime = -1f;
      chestController.GetComponent<SVTouchDelegate>().visitEnabled = true;
    }
    return chestController;
  }
}
