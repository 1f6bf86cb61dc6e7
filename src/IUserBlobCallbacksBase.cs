// A component whose state is restored from the user blob.
using System.Collections.Generic;

public interface IUserBlobCallbacksBase
{
    void RestoreFromBlobData(Dictionary<string, object> membersAndValues);
}
