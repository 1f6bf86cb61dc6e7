using System;
using System.Collections.Generic;

namespace HTTP
{
    // Headers of an economy-service answer, by name (case-insensitive); Get gives the first value or null.
    public class LTEconomyHeaders
    {
        private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        public void Add(string name, string value)
        {
            List<string> list;
            if (!values.TryGetValue(name, out list))
            {
                values[name] = list = new List<string>();
            }
            list.Add(value);
        }

        public string Get(string name)
        {
            List<string> list;
            return name != null && values.TryGetValue(name, out list) && list.Count > 0 ? list[0] : null;
        }
    }
}
