using UnityEngine;

// Install-attribution tracker: counts paid amounts for attribution; here it keeps the total and logs each payment.
public class LTInstalltracker
{
    public static readonly LTInstalltracker Singleton = new LTInstalltracker();

    public float TotalPaid { get; private set; }

    public void TrackPaymentEventForAmount(float amount)
    {
        TotalPaid += amount;
        Debug.Log("LTInstalltracker: payment " + amount + " (total " + TotalPaid + ")");
    }
}
