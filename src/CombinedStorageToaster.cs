// Shows a farm storage (barn or silo) filling up as items come in.
public class CombinedStorageToaster : StorageToasterBase
{
    public FarmStorageType StorageType;

    public void Setup(FarmStorageType type, int startValue, int targetValue)
    {
        StorageType = type;
        SetValues(startValue, targetValue);
    }

    public void UpdateTweenValue(FarmStorageType type, int startValue, int targetValue)
    {
        if (type != StorageType)
        {
            StorageType = type;
            SetValues(startValue, targetValue);
            return;
        }
        SetTarget(targetValue);
    }
}
