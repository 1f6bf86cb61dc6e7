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
}
