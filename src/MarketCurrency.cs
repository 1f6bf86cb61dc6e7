// An item id and an amount, as set on a prefab (e.g. EmployeeManager.BoothUnlockCost).
[System.Serializable]
public class MarketCurrency
{
    public string key;
    public int amount;
}
