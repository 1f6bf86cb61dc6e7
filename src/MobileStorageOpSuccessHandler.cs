using System.Collections.Generic;

// Answer of a mobile-storage operation: the players it touched and the blob data it returned.
public delegate void MobileStorageOpSuccessHandler(List<string> targetZids, Dictionary<string, object> blobData);
