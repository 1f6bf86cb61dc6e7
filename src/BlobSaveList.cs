// A list of saved values as put into the user blob.
using System.Collections;
using System.Collections.Generic;

public class BlobSaveList : List<object>
{
    public BlobSaveList()
    {
    }

    // Takes every value the enumerator gives; boxed values are kept as they are.
    public BlobSaveList(IEnumerator values, bool copy = false)
    {
        while (values != null && values.MoveNext())
        {
            Add(values.Current);
        }
    }
}
