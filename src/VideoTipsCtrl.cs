/*
 * Each time it is enabled, shows every object in GoogleObj on Google builds and hides them
 * otherwise. A null or empty array is skipped.
 */
using UnityEngine;

public class VideoTipsCtrl : MonoBehaviour {
    public GameObject[] GoogleObj;

    void OnEnable()
    {
        if (GoogleSymble.isGoogle)
        {
            setGoogleObjVisual(true);
        }else
        {
            setGoogleObjVisual(false);
        }

    }

    void setGoogleObjVisual(bool visual)
    {
        if (GoogleObj != null && GoogleObj.Length > 0)
        {
            for (int i = 0; i < GoogleObj.Length; i++)
            {
                GoogleObj[i].SetActive(visual);
            }
        }
    }
}
