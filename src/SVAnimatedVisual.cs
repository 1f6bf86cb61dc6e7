// A world visual made from a named prefab, placed under this object and playing its animation.
using UnityEngine;

public class SVAnimatedVisual : MonoBehaviour
{
    public GameObject Visual { get; private set; }

    public void SetVisual(string visualName)
    {
        if (Visual != null)
        {
            Destroy(Visual);
            Visual = null;
        }
        GameObject prefab = SVAssetManager.Load<GameObject>(visualName);
        if (prefab == null)
        {
            return;
        }
        Visual = (GameObject)Instantiate(prefab);
        Visual.transform.parent = transform;
        Visual.transform.localPosition = prefab.transform.localPosition;
        Visual.transform.localRotation = prefab.transform.localRotation;
        Visual.transform.localScale = prefab.transform.localScale;
        Animation anim = Visual.GetComponentInChildren<Animation>();
        if (anim != null)
        {
            anim.Play();
        }
    }
}
