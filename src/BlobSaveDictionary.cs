// A component's saved values by name, as put into the user blob.
using System.Collections;
using System.Collections.Generic;

public class BlobSaveDictionary : Dictionary<string, object>
{
    public BlobSaveDictionary()
    {
    }

    // Takes every entry of a dictionary's enumerator, keyed by the entry's key as text.
    public BlobSaveDictionary(IDictionaryEnumerator entries, bool copy = false)
    {
        while (entries != null && entries.MoveNext())
        {
            this[entries.Key.ToString()] = entries.Value;
        }
    }
}
