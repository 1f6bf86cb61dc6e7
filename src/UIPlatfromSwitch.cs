/*
 * On Awake, activates the iOS list and deactivates the GP list when running on iPhone, and does
 * the reverse on every other platform.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPlatfromSwitch : MonoBehaviour {

    public List<GameObject> GP;
    public List<GameObject> iOS = new List<GameObject>();
    void Awake()
    {
        bool isIOS = Application.platform == RuntimePlatform.IPhonePlayer;
        foreach (GameObject item in iOS)
        {
            item.SetActive(isIOS);
        }

        foreach (GameObject item in GP)
        {
            item.SetActive(!isIOS);
        }
    }
}
