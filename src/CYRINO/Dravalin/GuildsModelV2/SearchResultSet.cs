using System.Collections.Generic;

namespace CYRINO.Dravalin.GuildsModelV2
{
    // One page of search results.
    public class SearchResultSet<T>
    {
        public List<T> ResultSet = new List<T>();
    }
}
