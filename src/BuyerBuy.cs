/*
 * Holds a buyer at a shelf for a fixed two-second purchase and then picks the next state. Enter
 * settles the outcome once. In the buyer's own market it checks that the wanted good matches the
 * shelf's current good and that the shelf can sell, shows a matching bubble, and on success takes
 * the good through BuyGoods; outside the own market the purchase always fails. Process counts the
 * timer down, and Exit sends the buyer to BuyerPay on success or BuyerPayEnd on failure.
 */
using UnityEngine;

public class BuyerBuy : IBuyerState
{
    protected MarketNpcBuyer buyerentity;

    public bool canStateChange { get; set; }

    public BuyState state
    {
        get
        {
            return BuyState.BuyerBuy;
        }
    }

    public string npcBuyAnim = "idle_char";
    /// <summary>
    /// 购买动作持续时间（固定）
    /// </summary>
    public float time = 2f;

    public bool StateChange(ICharacter buyer, float stateLast)
    {
        return this.canStateChange;
    }

    public virtual void Enter(ICharacter buyer)
    {
        buyerentity = (MarketNpcBuyer)buyer;
        buyerentity.Anim.CrossFade(npcBuyAnim);
        buyerentity.Anim[npcBuyAnim].wrapMode = WrapMode.Loop;
        buyerentity.Anim[npcBuyAnim].speed = buyerentity.animSpeed;

        if (buyerentity.InMarket_Self)
        {
            // A mismatch between the wanted good and the shelf's current good is a failed
            // purchase. BuyerUnrestock picks which bubble is shown, and the same two outcomes
            // repeat below when the shelf cannot sell.
            if (buyerentity.targetBuy.id != buyerentity.targetShelf.shelfOffer.cur_goodId)
            {
                buyerentity.buySuccess = false;
                if (!buyerentity.BuyerUnrestock)
                {
                    buyerentity.ShowBubble(NpcBubbleType.Buyer, NpcBubbleKey.FewGoods, true,
                        string.Empty, false);
                }

                else
                {
                    buyerentity.ShowBubble(NpcBubbleType.Buyer, NpcBubbleKey.NoGoods, true,
                        string.Empty, false, 100);
                }

            }
            else if (buyerentity.targetShelf.CanSell())
            {
                buyerentity.ShowBubble(NpcBubbleType.Buyer, NpcBubbleKey.ExistGoods, true,
                   buyerentity.targetBuy.IconForCurrentLanguage(), false);
                buyerentity.buySuccess = true;
                BuyGoods();
            }
            else
            {
                buyerentity.buySuccess = false;
                if (!buyerentity.BuyerUnrestock)
                {
                    buyerentity.ShowBubble(NpcBubbleType.Buyer, NpcBubbleKey.FewGoods, true,
                        string.Empty, false);
                }

                else
                {
                    buyerentity.ShowBubble(NpcBubbleType.Buyer, NpcBubbleKey.NoGoods, true,
                        string.Empty, false, 100);
                }

            }
        }
        else
        {
            buyerentity.buySuccess = false;
        }

        //根据摆放处选择购买外观
        if (buyerentity.targetShelf.shelfOffer.kind <= 2)
        {
            buyerentity.AvatarParent.transform.localRotation = Quaternion.Euler(0, 315, 0);
        }
        else
        {
            buyerentity.AvatarParent.transform.localRotation = Quaternion.Euler(0, 45, 0);
        }
    }

    /// <summary>
    /// 购买商品
    /// </summary>
    protected virtual void BuyGoods()
    {
        // Asks the shelf to change its buy amount by -1 for this buyer; subclasses may override
        // it.
        this.buyerentity.targetShelf.RefreshGoodsBuyAmount(buyerentity, -1);
    }

    public void Process(ICharacter buyer)
    {
        if (time >= 0)
        {
            time -= Time.fixedDeltaTime;
        }
        else
        {
            Exit(buyer);
        }
    }

    public virtual void Exit(ICharacter buyer)
    {
        // buySuccess was fixed in Enter. The next state's Enter runs at once, so the handoff
        // finishes inside this call.
        if (buyerentity.buySuccess)
        {
            buyerentity.cur_State = new BuyerPay();
        }
        else
        {
            buyerentity.cur_State = new BuyerPayEnd();
        }
        buyerentity.cur_State.Enter(buyer);
    }

    private void Rotate()
    {
    }


}
