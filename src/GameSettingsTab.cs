// A tab of a tabbed dialog: selecting it shows its content (made from its prefab on first use) and hides the other tabs'.
using System;
using UnityEngine;

public class GameSettingsTab : MonoBehaviour
{
    public event Action<GameSettingsTab> Selected;

    public GameObject target;
    public GameObject targetPrefab;
    public GameObject targetPrefabParent;
    public UISprite Sprite;
    public bool selectedOnStart;

    [HideInInspector]
    public bool isSetup;

    protected GameSettingsTab[] allTabs = new GameSettingsTab[0];
    protected SVTab tab;

    private bool _active;

    public bool IsActive
    {
        get { return _active; }
    }

    private void Awake()
    {
        allTabs = transform.parent != null ? transform.parent.GetComponentsInChildren<GameSettingsTab>() : new GameSettingsTab[] { this };
        tab = GetComponent<SVTab>();
    }

    private void Start()
    {
        if (selectedOnStart)
        {
            Select();
        }
    }

    public void SetupContent()
    {
        if (target == null && targetPrefab != null)
        {
            target = NGUITools.AddChild(targetPrefabParent != null ? targetPrefabParent : gameObject, targetPrefab);
        }
        isSetup = true;
        if (target != null)
        {
            target.SetActive(_active);
        }
    }

    public virtual void SetStatus(bool status)
    {
        _active = status;
        if (target != null)
        {
            target.SetActive(status);
        }
    }

    // Makes this the active tab of its group and tells the listeners.
    public void Select()
    {
        if (allTabs == null || allTabs.Length == 0)
        {
            Awake();
        }
        foreach (GameSettingsTab other in allTabs)
        {
            if (other != null && other != this)
            {
                other.SetStatus(false);
            }
        }
        SetStatus(true);
        if (!isSetup && targetPrefab != null)
        {
            SetupContent();
        }
        if (Selected != null)
        {
            Selected(this);
        }
    }

    private void OnClick()
    {
        Select();
    }
}
