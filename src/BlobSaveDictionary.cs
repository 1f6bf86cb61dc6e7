// A component's saved values by name, as put into the user blob.
using System.Collections.Generic;

public class BlobSaveDictionary : Dictionary<string, object>
{
}
