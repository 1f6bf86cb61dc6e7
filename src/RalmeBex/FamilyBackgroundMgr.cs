using System;
using System.Collections;
using UnityEngine;

namespace RalmeBex
{
    // A kept object that runs the family code's coroutines and delayed calls, whatever dialog is open.
    public class FamilyBackgroundMgr : LTComm.UnitySingleton<FamilyBackgroundMgr>
    {
        // Calls callback after time seconds.
        public static void WaitTime(float time, Action callback)
        {
            Instance.StartCoroutine(Wait(time, callback));
        }

        private static IEnumerator Wait(float time, Action callback)
        {
            yield return new WaitForSeconds(time);
            if (callback != null)
            {
                callback();
            }
        }
    }
}
