using System.Collections.Generic;

// A game-data entry that the market sells.
public interface IProtoMarketItem
{
    string buildItem { get; set; }
    int buildAmount { get; set; }
    ProtoExpression buyableExpression { get; set; }
    string groupName { get; set; }
    int groupLimit { get; set; }
    bool isGranted { get; set; }
    int levelUnlock { get; set; }
    ProtoExpression limitedTimeExpression { get; set; }
    string marketIcon { get; set; }
    int maxInstances { get; set; }
    KeyValuePair<string, int>[] purchaseCosts { get; set; }
    bool showInMarket { get; set; }
}
