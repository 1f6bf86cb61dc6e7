/*
 * Grid cell for one stored good, showing its name, count, icon, restock time and its total sell
 * and reward prices. Setup fills the fields and subscribes to the storage-count event; every
 * firing refreshes the cell whichever good changed, and OnDestroy unsubscribes. The delete button
 * opens the stock panel's count selector and subtracts the chosen amount. CompareTo sorts by a
 * per-kind weight, then by sell price.
 */
using System;
using UnityEngine;

public class StoreHousePanelCell_Storage : GridItemCreatorCellBase<StoreHouseManager.StoreHouseGoods>, IComparable<StoreHousePanelCell_Storage>
{
    public UILabel NameText;
    public UILabel CountText;
    public UISprite Sp;


    [Tooltip("需要的时间")]
    public UILabel retockTime;
    [Tooltip("折扣价")]
    public UILabel lblRewardPrise;
    [Tooltip("总价格")]
    public UILabel sellTotalPrice;

    /// <summary>
    /// Sort weight indexed by good kind 0 to 5; kind 3 (weight 1) sorts before kind 4 (weight 2),
    /// and kind 5 (weight 5) sorts last.
    /// </summary>
    private int[] power = new int[] { 0, 4, 3, 1, 2, 5 };

    public override void GridItemCellSetUp(StoreHouseManager.StoreHouseGoods storage)
    {
        base.GridItemCellSetUp(storage);
        UpdateMessage();
        // The handler ignores its arguments, so a count change on any good refreshes this cell.
        StoreHouseManager.OnStoreHouseStorageCountChange += OnStoreHouseStorageCountChange;
    }

    private void UpdateMessage()
    {
        MarketGoodConf goodsConf = m_param.GetGoods();
        NameText.text = goodsConf.NameForCureentLanguage();
        gameObject.name = gameObject.name + goodsConf.icon;
        CountText.text = "(" + m_param.GoodsCount.ToString() + ")";
        Sp.spriteName = goodsConf.IconForCurrentLanguage();

        int retockskilllv = MarketSkillManager.Instance.GetRate(SkillEffectType.JinhuoShijian);//获取折扣数


        //重新订购需要的时间
        retockTime.text = SVTime.SecondsAsFormattedStringNew(Convert.ToInt32(((goodsConf.timeConsuming))), GameCenter.Instance.GameLanguage);
        //总价
        sellTotalPrice.text = (m_param.GoodsCount * goodsConf.sellPrice).ToString();
        // Totals are count times the per-unit price: 3 units with a sell price of 20 show 60.
        lblRewardPrise.text = (m_param.GoodsCount * goodsConf.rewardPrise).ToString();

    }

    public void OnDestroy()
    {
        StoreHouseManager.OnStoreHouseStorageCountChange -= OnStoreHouseStorageCountChange;
    }

    private void OnStoreHouseStorageCountChange(StoreHouseManager.StoreHouseGoods obj, int delta)
    {
        UpdateMessage();
    }

    public void OnClickDelectCountSelector()
    {
        var selector = StoreHouseStockPanel.instance.CountSelector;
        selector.ShowCountSelector(count =>
        {
            // The chosen amount is removed by adding its negative to the stored count; the
            // selector is capped at the current count.
            m_param.AddCount(-count);

        }, selector.transform.parent.InverseTransformPoint(this.transform.position),
        m_param.GoodsCount,
        m_param.GetGoods().NameForCureentLanguage());

    }

    public int CompareTo(StoreHousePanelCell_Storage other)
    {
        // Different kinds are ordered by their weight in power.
        if (m_param.GetGoods().kind != other.m_param.GetGoods().kind)
            return power[m_param.GetGoods().kind] - power[other.m_param.GetGoods().kind];
        // Within one kind, cheaper goods sort first.
        return m_param.GetGoods().sellPrice - other.m_param.GetGoods().sellPrice;
    }
}
