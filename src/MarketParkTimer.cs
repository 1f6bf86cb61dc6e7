/*
 * Counts whole seconds in parkTimes once ParkTimer starts, stopping when the count reaches the
 * given maximum.
 */
using System.Collections;
using UnityEngine;

public class MarketParkTimer : MonoBehaviour
{
    protected int parkTimes;

    protected bool isUpdate;

    /// <summary>
    /// parkTimes is never reset here, so a second call continues from the current count, and
    /// overlapping calls run coroutines that each add to it.
    /// </summary>
    public void ParkTimer(int parkTimeMax)
    {
        base.StartCoroutine(timeDelay(parkTimeMax));
        this.isUpdate = true;
    }

    private IEnumerator timeDelay(int parkTimeMax)
    {
        // With a max of 3, the count goes to 1, 2 and 3 at one-second steps, then the coroutine
        // ends.
        while (this.parkTimes < parkTimeMax)
        {
            yield return new WaitForSeconds(1f);
            this.parkTimes++;
        }
    }
}
