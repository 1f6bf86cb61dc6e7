// Runs a coroutine and tells whether it has finished.
using System.Collections;
using UnityEngine;

public class CoroutineWrapper
{
    public Coroutine coroutine;

    public bool Finished { get; private set; }

    public IEnumerator WrappedCoroutine(IEnumerator inner)
    {
        while (inner != null && inner.MoveNext())
        {
            yield return inner.Current;
        }
        Finished = true;
    }
}
