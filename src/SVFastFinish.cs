// Prices finishing a timed thing at once: the full cost scaled by the share of time left.
using UnityEngine;

public class SVFastFinish : MonoBehaviour
{
    public static int GetFastFinishCost(long secondsLeft, long totalSeconds, int fullCost)
    {
        if (secondsLeft <= 0)
        {
            return 0;
        }
        if (totalSeconds <= 0 || secondsLeft >= totalSeconds)
        {
            return Mathf.Max(1, fullCost);
        }
        return Mathf.Max(1, Mathf.CeilToInt(fullCost * (float)secondsLeft / totalSeconds));
    }
}
