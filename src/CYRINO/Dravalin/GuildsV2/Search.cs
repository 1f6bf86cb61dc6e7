using System.Collections.Generic;
using System.Linq;
using CYRINO.Dravalin.GuildsModelV2;

namespace CYRINO.Dravalin.GuildsV2
{
    // Finds guilds by name ("*" with prefix match: any), filtered by string values and numeric ranges, sorted.
    public static class Search
    {
        public static void SearchByGuildName(string name, bool namePrefixMatch, List<string> attributes, int? offset, int? limit,
            Dictionary<string, string> customStrings, Dictionary<string, CustomRange> customRanges, List<SortCriteria> sortCriteria,
            Dictionary<string, object> customSearch, Callback<SearchResultSet<GuildDataModel>> cb)
        {
            Dictionary<string, object> args = new Dictionary<string, object>
            {
                { "name", name ?? string.Empty },
                { "namePrefixMatch", namePrefixMatch },
                { "offset", offset ?? 0 },
                { "limit", limit ?? 20 },
            };
            if (attributes != null)
            {
                args["attributes"] = attributes;
            }
            if (customStrings != null)
            {
                args["customStrings"] = customStrings.ToDictionary(kv => kv.Key, kv => (object)kv.Value);
            }
            if (customRanges != null)
            {
                args["customRanges"] = customRanges.ToDictionary(kv => kv.Key,
                    kv => (object)new Dictionary<string, object> { { "min", kv.Value.Min }, { "max", kv.Value.Max } });
            }
            if (sortCriteria != null)
            {
                args["sortCriteria"] = sortCriteria.Select(s => (object)new Dictionary<string, object> { { "key", s.Key }, { "ascending", s.Ascending } }).ToList();
            }
            if (customSearch != null)
            {
                args["customSearch"] = customSearch;
            }
            GuildsService.Call("search", args, d =>
            {
                SearchResultSet<GuildDataModel> set = new SearchResultSet<GuildDataModel>();
                List<Dictionary<string, object>> items = GuildsService.Dict(d).GetList("resultSet");
                if (items != null)
                {
                    set.ResultSet.AddRange(items.Where(i => i != null).Select(GuildDataModel.FromDict));
                }
                return set;
            }, cb);
        }
    }
}
