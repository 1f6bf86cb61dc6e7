using UnityEngine;

// A pick window (the small menu that opens on a tapped object); while shown it is the manager's current window.
public class PickWindow : MonoBehaviour
{
    private void OnEnable()
    {
        PickWindowManager.Instance.SetCurrent(this);
    }

    private void OnDisable()
    {
        PickWindowManager.Instance.ClearCurrent(this);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
