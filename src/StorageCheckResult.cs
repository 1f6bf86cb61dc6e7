// Whether items fit in storage: what overflows by item and by how much in total.
using System.Collections.Generic;

public class StorageCheckResult
{
    public bool success = true;
    public Dictionary<string, int> itemOverflow = new Dictionary<string, int>();
    public int totalOverflow;
}
