/*
 * Face-picker dialog with twelve slots, each locked or unlocked by a PlayerPrefs flag under
 * "suo"+index. The scene object with that name is shown while the slot is locked, and the matching
 * jiages entry is shown once it is unlocked. SelectBigFaceItem children report clicks and
 * long-press drags here. A long press previews a face above it. A click closes the dialog and
 * passes the index to the callback set by Setup, and that callback's result tells the item whether
 * to charge keys.
 */
using UnityEngine;
using System;

public class SelectBigFace : MonoBehaviour {
    /// <summary>
    /// Faces at this index and above get no drag preview.
    /// </summary>
    public const int ENTER_SHOW_START_INDEX = 9;

    private Func<int, bool> selectCall;

    public UISprite preview;
    private int currentIndex;
    public GameObject[] jiages;

	// Use this for initialization
	void Start()
    {
        // Slots 1 and 9 become unlocked the first time this runs.
        if (PlayerPrefs.GetInt("suo1", 0) == 0)
        {
            PlayerPrefs.SetInt("suo1", 1);
        }

		if (PlayerPrefs.GetInt("suo9", 0) == 0)
		{
			PlayerPrefs.SetInt("suo9", 1);
		}

        // Expects scene objects named suo1 to suo12 and at least 12 jiages entries. Slot i maps to
        // jiages[i-1].
        for (int i = 1; i <= 12; ++i)
        {
            string key = "suo" + i;
            bool isUnlock = PlayerPrefs.GetInt(key, 0) == 1;
            GameObject.Find(key).SetActive(!isUnlock);
            jiages[i - 1].SetActive(isUnlock);
        }
	}

    public void Unlock(int index)
    {
        // Saves the unlock and toggles the same two objects as Start, so the change shows at once.
        string key = "suo" + index;
        PlayerPrefs.SetInt(key, 1);
        GameObject.Find(key).SetActive(false);
        jiages[index - 1].SetActive(true);
    }
    
    public void Setup(Func<int, bool> call)
    {
        selectCall = call;       
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public bool ItemClicked(int index)
    {
        return OnFace(index);
    }

    public void ItemDraged(int index)
    {
        // Ignored for indices 9 and up, and unless a long press is in progress. Repeated calls for
        // the current index do nothing. Index 0 hides the preview.
        if (index >= ENTER_SHOW_START_INDEX || !SelectBigFaceItem.longPress)
            return;

        if (currentIndex == index)
            return;
        
        currentIndex = index;

        if (index == 0)
        {
            preview.gameObject.SetActive(false);
        }
        else
        {
            GameObject faceGo = GameObject.Find("face" + index);
            if (faceGo != null)
            {
                preview.gameObject.SetActive(true);
                Vector3 pos = faceGo.transform.localPosition;
                // Places the preview 112 units above the face, at z -5.
                preview.transform.localPosition = new Vector3(pos.x, pos.y + 112, -5);
            }
        }     
    }

    private void OnFace1()
    {
        OnFace(1);
    }

    private void OnFace2()
    {
        OnFace(2);
    }

    private void OnFace3()
    {
        OnFace(3);
    }

    private void OnFace4()
    {
        OnFace(4);
    }

    private void OnFace5()
    {
        OnFace(5);
    }

    private void OnFace6()
    {
        OnFace(6);
    }

    private void OnFace7()
    {
        OnFace(7);
    }

    private void OnFace8()
    {
        OnFace(8);
    }

    private void OnFace9()
    {
        OnFace(9);
    }

    private void OnFace10()
    {
        OnFace(10);
    }

    private void OnFace11()
    {
        OnFace(11);
    }

    private void OnFace12()
    {
        OnFace(12);
    }

    private void OnFace13()
    {
        OnFace(13);
    }

    private void OnFace14()
    {
        OnFace(14);
    }

    private void OnFace15()
    {
        OnFace(15);
    }
    
    private void OnClose()
    {
        SVUIManager.Instance.CloseDialog(gameObject);
    }

    private bool OnFace(int index)
    {
        // Closes the dialog first, then calls back. The returned bool is what ItemClicked hands
        // back to the item.
        OnClose();
        if (selectCall != null)
            return selectCall(index);

        return false;
    }

    private void OnFace1Press()
    {
    }

	void OnPress (bool isPressed)
	{
        LtLog.Info("SelectBigFace " + isPressed.ToString());
    }

	void OnDrag (Vector2 delta)
	{
        LtLog.Info("OnDrag ");
	}
}
