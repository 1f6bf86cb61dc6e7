using System.Collections.Generic;
using UnityEngine;

// The handbook of farm items (TuJian): pages (tabs) of entries, opened at the page of an item.
public class TuJianDialog : MonoBehaviour
{
    // every entry, filled from the config by IAPManager_New
    public static List<TuJianItem> TuJianItems = new List<TuJianItem>();

    public GameObject Grid;
    public GameObject CardPrefab;

    private int curTab = -1;
    private string markedItem;

    void Start()
    {
        if (curTab < 0)
        {
            ShowTab(FirstTab());
        }
    }

    // Opens the page of the item and points at it.
    public void Setup(string itemId)
    {
        TuJianItem item = TuJianItems.Find(v => v.id == itemId);
        markedItem = itemId;
        ShowTab(item != null ? item.tab : FirstTab());
    }

    // The order board's help: the handbook from its first page.
    public void SetupFromOrderboard(MerchantMangerComponent merchant)
    {
        markedItem = null;
        ShowTab(FirstTab());
    }

    static int FirstTab()
    {
        int tab = int.MaxValue;
        foreach (TuJianItem item in TuJianItems)
        {
            tab = Mathf.Min(tab, item.tab);
        }
        return tab == int.MaxValue ? 0 : tab;
    }

    public void ShowTab(int tab)
    {
        curTab = tab;
        if (Grid == null || CardPrefab == null)
        {
            return;
        }
        for (int i = Grid.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(Grid.transform.GetChild(i).gameObject);
        }
        List<TuJianItem> page = TuJianItems.FindAll(v => v.tab == tab);
        page.Sort((a, b) => a.sorting.CompareTo(b.sorting));
        foreach (TuJianItem item in page)
        {
            TuJianCard card = NGUITools.AddChild(Grid, CardPrefab).GetComponent<TuJianCard>();
            if (card != null)
            {
                card.Setup(item, item.id == markedItem);
            }
        }
        UIGrid grid = Grid.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }
}
