// A save blob kept on the device that can be checked and read at once.
public interface ISVLocalBlobStorageImmediate
{
    bool IsValid();
    bool ReadContentsFromLocalStorageImmediate(bool useBackup);
    string Contents { get; }
}
