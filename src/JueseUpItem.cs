/*
 * Shows one Role as a list entry with its icon, name and lock state. Setup fills the entry from
 * the Role, clicking calls the parent dialog's init with the object's name parsed as an int, and
 * Selected toggles the highlight.
 */
using UnityEngine;
using System;

public class JueseUpItem : MonoBehaviour
{
    public UIForwardEvents _event;
    private JueseUpDialog parent;
    private Role role;

    public UISprite iconSprite;
    public GameObject lockObj;
    public GameObject selectObj;
    public UILabel nameLabel;
    public GameObject pushObj;

    void Start()
    {
    }

    public void Setup(JueseUpDialog parent, Role role, GameObject dragPanelContents_Event)
    {
        if (dragPanelContents_Event != null && _event != null)
        {
            _event.target = dragPanelContents_Event;
        }

        this.parent = parent;
        this.role = role;
        if (role != null)
        {
            UIAtlas a= Resources.Load<UIAtlas>(role.atlas);
            iconSprite.atlas = a;
            iconSprite.spriteName = role.sprite;
            // Icon layout depends on the atlas name: "BearIconsnew" gets a small offset and
            // 110x110 scale, other atlases except "UIRole" get 80x100, and "UIRole" keeps the
            // prefab's transform.
            if (a.name.Equals("BearIconsnew"))
            {
                iconSprite.transform.localPosition = new Vector3(-4, -3, 0);
                iconSprite.transform.localScale = new Vector3(110, 110, 1);
            }else if (!a.name.Equals("UIRole"))
            {
                iconSprite.transform.localScale = new Vector3(80, 100, 1);
            }
            lockObj.SetActive(role.IsLock);
            pushObj.SetActive(role.IsLock);
            selectObj.SetActive(true);
            nameLabel.text = role.name;    
        }
    }

    public void OnClick()
    {
        // The GameObject name must hold a number, or Convert.ToInt32 throws.
        parent.init(Convert.ToInt32(name));
    }

    public void Selected(bool select)
    {
        selectObj.SetActive(select);
    }

    void Update()
    {
    }
}
