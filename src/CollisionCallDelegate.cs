using UnityEngine;

// Calls OnActivateMethod when something enters its trigger.
public class CollisionCallDelegate : MonoBehaviour
{
    public delegate void OnActivate(CollisionCallDelegate dispatchingComponent);

    public OnActivate OnActivateMethod;

    private void OnTriggerEnter(Collider other)
    {
        Activate();
    }

    private void Activate()
    {
        if (OnActivateMethod != null)
        {
            OnActivateMethod(this);
        }
    }
}
