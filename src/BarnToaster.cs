// Shows the barn filling up as items come in.
public class BarnToaster : StorageToasterBase
{
    public void Setup(int startValue, int targetValue)
    {
        SetValues(startValue, targetValue);
    }

    public void UpdateTweenValue(int startValue, int targetValue)
    {
        SetTarget(targetValue);
    }
}
