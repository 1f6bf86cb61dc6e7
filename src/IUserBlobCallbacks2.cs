// A component whose state is saved into the user blob and restored from it.
public interface IUserBlobCallbacks2 : IUserBlobCallbacksBase
{
    BlobSaveDictionary GetBlobDataToSave();
}
