// Gives its object the scale meant for the device: the tablet scale on tablets, its own scale elsewhere.
using UnityEngine;

public class PlatformSpecificUIResize : MonoBehaviour
{
    public Vector3 TabletScale = Vector3.one;

    private Vector3 _ownScale;
    private bool _known;

    void OnEnable()
    {
        if (!_known)
        {
            _ownScale = transform.localScale;
            _known = true;
        }
        transform.localScale = SVUIHelper.IsTablet ? TabletScale : _ownScale;
    }

    void OnDisable()
    {
        if (_known)
        {
            transform.localScale = _ownScale;
        }
    }
}
