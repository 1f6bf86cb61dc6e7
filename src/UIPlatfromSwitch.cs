using UnityEngine;
using System.Collections.Generic;

public class UIPlatfromSwitch : MonoBehaviour {

    public List<GameObject> GP;
    public List<GameObject> iOS = new List<GameObject>();
    void Awake()
    {
        foreach (GameObject item in iOS)
        {
            item.SetActive(false);
        }

        foreach (GameObject item in GP)
        {
            item.SetActive(true);
        }
    }
}
