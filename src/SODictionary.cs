using System;
using System.Collections.Generic;

// A dictionary with string keys compared ordinally.
public class SODictionary<T> : Dictionary<string, T>
{
    public SODictionary() : base(StringComparer.Ordinal)
    {
    }

    // Enumerated as string/object pairs, as its callers read it.
    public new IEnumerator<KeyValuePair<string, object>> GetEnumerator()
    {
        foreach (KeyValuePair<string, T> kv in (Dictionary<string, T>)this)
        {
            yield return new KeyValuePair<string, object>(kv.Key, kv.Value);
        }
    }
}
