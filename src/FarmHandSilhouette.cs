// The outline showing where a dragged farm hand goes; dogs get their own outline.
using UnityEngine;

public class FarmHandSilhouette : MonoBehaviour
{
    public GameObject PersonShape;
    public GameObject DogShape;

    private bool _isDog;

    public bool isDog
    {
        get { return _isDog; }
        set
        {
            _isDog = value;
            if (PersonShape != null)
            {
                PersonShape.SetActive(!value);
            }
            if (DogShape != null)
            {
                DogShape.SetActive(value);
            }
        }
    }
}
