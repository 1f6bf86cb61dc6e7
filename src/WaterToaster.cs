// Shows the water supply moving towards its new amount.
public class WaterToaster : StorageToasterBase
{
    public float startValue;
    public float targetValue;

    private void Start()
    {
        SetValues(startValue, targetValue);
    }

    public void UpdateTargetValue(float target)
    {
        targetValue = target;
        SetTarget(target);
    }
}
