using System;
using UnityEngine;

// One character (pet) of the level-up dialog's list: its icon, name, whether it is locked or chosen;
// a click shows it in the dialog.
public class PetUpItem : MonoBehaviour
{
    public UIForwardEvents _event;
    public UISprite iconSprite;
    public GameObject lockObj;
    public GameObject selectObj;
    public UILabel nameLabel;

    private JueseUpDialog parent;
    private Pet pet;

    public void Setup(JueseUpDialog parent, Pet pet, GameObject dragPanelContents_Event)
    {
        if (dragPanelContents_Event != null && _event != null)
        {
            _event.target = dragPanelContents_Event;
        }
        this.parent = parent;
        this.pet = pet;
        if (pet == null)
        {
            return;
        }
        if (iconSprite != null)
        {
            iconSprite.atlas = Resources.Load<UIAtlas>(pet.atlas);
            iconSprite.spriteName = pet.sprite;
        }
        if (lockObj != null)
        {
            lockObj.SetActive(pet.IsLock);
        }
        if (nameLabel != null)
        {
            nameLabel.text = pet.name;
        }
        Selected(false);
    }

    public void OnClick()
    {
        int index;
        if (parent != null && int.TryParse(name, out index))
        {
            parent.init(index);
        }
    }

    public void Selected(bool select)
    {
        if (selectObj != null)
        {
            selectObj.SetActive(select);
        }
    }
}
