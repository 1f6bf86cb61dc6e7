// The economy's game configuration sent by the economy service: the flags that change how purchases are handled.
using System.Collections.Generic;

namespace Economy
{
    public class GameConfigData
    {
        public Dictionary<string, object> Values = new Dictionary<string, object>();

        public GameConfigData()
        {
        }

        public GameConfigData(Dictionary<string, object> values)
        {
            if (values != null)
            {
                Values = values;
            }
        }

        // Whether a purchase whose transaction id was seen before is to be treated as a duplicate (and ignored).
        public bool DuplicateCreateIap()
        {
            object value;
            return Values.TryGetValue("duplicateCreateIap", out value) && value != null && System.Convert.ToBoolean(value);
        }
    }
}
