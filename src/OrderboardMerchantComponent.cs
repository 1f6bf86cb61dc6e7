// The order board's merchant; items of the first-production table get bigger orders (their multiple).
using System.Collections.Generic;

public class OrderboardMerchantComponent : MerchantMangerComponent
{
    private static Dictionary<string, int> _firstProduction;

    public static Dictionary<string, int> FirstProductionList
    {
        get
        {
            if (_firstProduction == null || _firstProduction.Count == 0)
            {
                _firstProduction = new Dictionary<string, int>();
                foreach (ProtoFirstProduction entry in SVProtoDatabase.GetDataByType<ProtoFirstProduction>().Values)
                {
                    if (!string.IsNullOrEmpty(entry.productionId))
                    {
                        _firstProduction[entry.productionId] = System.Math.Max(1, (int)entry.multiple);
                    }
                }
            }
            return _firstProduction;
        }
    }

    // The board holds as many orders as its merchant data offers (maxOffers), each for another item.
    public override void RefreshOffers()
    {
        if (_merchantData == null)
        {
            return;
        }
        bool changed = false;
        while (_merchantOffers.Count < _merchantData.maxOffers)
        {
            ProtoMerchantOffer offer = GetNewOffer();
            if (offer == null)
            {
                break;
            }
            offer.index = _merchantOffers.Count;
            _merchantOffers.Add(offer);
            changed = true;
        }
        if (changed)
        {
            UpdateOfferData();
        }
    }

    // An order asks for some of an item not yet on the board.
    protected override bool ValidateOffer(ProtoMerchantOffer offer)
    {
        return offer.amount > 0 && !_merchantOffers.Exists(o => o.id == offer.id);
    }
}
