using System.Collections.Generic;
using CYRINO.Dravalin.GuildsV2;
using CYRINO.Dravalin.GuildsModelV2;

// Answer of an alliance search: the call's outcome, and the alliances found (null when it failed).
public delegate void GetAllianceListCallback(CallbackArgs<SearchResultSet<GuildDataModel>> result, List<AllianceInfo> alliances);
