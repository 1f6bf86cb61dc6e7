// A farm scene's progress bar; all the live ones can be listed.
using System.Collections.Generic;
using UnityEngine;

public class FarmSceneProgressBar : MonoBehaviour
{
    private static readonly List<FarmSceneProgressBar> _instances = new List<FarmSceneProgressBar>();

    public UISlider Slider;

    public static FarmSceneProgressBar[] Instances
    {
        get { return _instances.ToArray(); }
    }

    private void OnEnable()
    {
        _instances.Add(this);
    }

    private void OnDisable()
    {
        _instances.Remove(this);
    }
}
