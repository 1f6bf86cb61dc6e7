// Gives the player's progress figures that are saved beside the user blob.
using System.Collections.Generic;

public interface IUserBlobProgressCallbacks
{
    Dictionary<string, object> GetBlobProgressDetailsToSave();
    int GetBlobProgressToSave();
    int GetBlobSubProgressToSave();
}
