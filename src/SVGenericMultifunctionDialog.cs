// The dialog with a title, a body and any number of buttons, each with its callback; it can also show a waiting state.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SVGenericMultifunctionDialog : MonoBehaviour, IHardwareBackButtonHandler
{
    public static SVGenericMultifunctionDialog instance;

    public UILabel TitleLabel;
    public UILabel BodyLabel;
    public GameObject ButtonGrid;
    public GameObject WaitingSpinner;
    public SVButtonCallDelegate CloseButton;
    public UISprite BodyIcon;

    public bool DismissOnAnyButton = true;
    public Action destroyCallback;
    // The button the hardware back button presses (-1: none).
    public int HardwareBackButtonIndex = -1;
    // Runs instead when the back button has no button to press.
    public Action HardwareBackButtonMessage;

    private readonly List<SVButtonCallDelegate> _buttons = new List<SVButtonCallDelegate>();
    private Action[] _callbacks = new Action[0];
    private Action _outOfBounds;
    private Dictionary<string, object> _replacements;

    public bool DismissOnFocusOutside
    {
        get { return GetComponent<SVDialog>().DismissOnFocusOutside; }
        set { GetComponent<SVDialog>().DismissOnFocusOutside = value; }
    }

    public bool ShowCloseButton
    {
        get { return CloseButton != null && CloseButton.gameObject.activeSelf; }
        set { if (CloseButton != null) CloseButton.gameObject.SetActive(value); }
    }

    public static SVGenericMultifunctionDialog Open(string title, string body, params string[] buttons)
    {
        SVGenericMultifunctionDialog dialog = SVUIManager.Instance.OpenCustomDialog<SVGenericMultifunctionDialog>();
        dialog.SetTexts(title, body, buttons);
        return dialog;
    }

    public static SVGenericMultifunctionDialog Open(string title, string body, IconTips icon, params string[] buttons)
    {
        SVGenericMultifunctionDialog dialog = Open(title, body, buttons);
        dialog.SetIcon(icon);
        return dialog;
    }

    // Title, body and buttons are keys of the "Dialogs" localisation package.
    public static SVGenericMultifunctionDialog OpenLocalized(string titleKey, string bodyKey, params string[] buttonKeys)
    {
        SVGenericMultifunctionDialog dialog = SVUIManager.Instance.OpenCustomDialog<SVGenericMultifunctionDialog>();
        dialog.SetLocKeys(titleKey, bodyKey, buttonKeys);
        return dialog;
    }

    void Awake()
    {
        instance = this;
        if (CloseButton != null)
        {
            CloseButton.OnActivateMethod = delegate { Close(); };
        }
        SVDialog dialog = GetComponent<SVDialog>();
        if (dialog != null && dialog.dialogScrim != null)
        {
            SVDismissDialogOnTap tap = dialog.dialogScrim.GetComponent<SVDismissDialogOnTap>();
            if (tap != null)
            {
                tap.OnClickCallback = delegate { if (_outOfBounds != null) _outOfBounds(); };
            }
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
        if (destroyCallback != null)
        {
            destroyCallback();
        }
    }

    public void SetLocReplacements(Dictionary<string, object> replacements)
    {
        _replacements = replacements;
    }

    public void SetLocKeys(string titleKey, string bodyKey, params string[] buttonKeys)
    {
        string[] buttons = new string[buttonKeys == null ? 0 : buttonKeys.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i] = SVGenericDialog.Localize(buttonKeys[i], null);
        }
        SetTexts(SVGenericDialog.Localize(titleKey, _replacements), SVGenericDialog.Localize(bodyKey, _replacements), buttons);
    }

    private void SetTexts(string title, string body, string[] buttons)
    {
        if (TitleLabel != null) TitleLabel.text = title;
        if (BodyLabel != null) BodyLabel.text = body;
        foreach (SVButtonCallDelegate b in _buttons)
        {
            if (b != null) Destroy(b.gameObject);
        }
        _buttons.Clear();
        GameObject parent = ButtonGrid != null ? ButtonGrid : gameObject;
        for (int i = 0; buttons != null && i < buttons.Length; i++)
        {
            GameObject go = new GameObject("Button" + i);
            go.transform.parent = parent.transform;
            go.transform.localScale = Vector3.one;
            go.AddComponent<BoxCollider>();
            UILabel label = go.AddComponent<UILabel>();
            label.text = buttons[i];
            SVButtonCallDelegate button = go.AddComponent<SVButtonCallDelegate>();
            int index = i;
            button.OnActivateMethod = delegate { PressButton(index); };
            _buttons.Add(button);
        }
        LayoutButtons();
    }

    private void SetIcon(IconTips icon)
    {
        if (icon == null || BodyIcon == null)
        {
            return;
        }
        BodyIcon.spriteName = icon.icon;
        BodyIcon.atlas = SVUIManager.Instance.GetAtlasForSpriteName(icon.icon);
        BodyIcon.transform.localPosition = icon.position;
        BodyIcon.transform.localScale = icon.scale;
        BodyIcon.gameObject.SetActive(true);
    }

    public void SetButtonCallbacks(params Action[] callbacks)
    {
        _callbacks = callbacks ?? new Action[0];
    }

    // Runs once the dialog has closed.
    public void SetCloseCallback(Action callback)
    {
        GetComponent<SVDialog>().CloseDelegate += callback;
    }

    public void SetOutOfBoundsCallback(Action callback)
    {
        _outOfBounds = callback;
    }

    // Spreads the buttons evenly in a row.
    public void LayoutButtons()
    {
        float spacing = 220f;
        float start = -spacing * (_buttons.Count - 1) / 2f;
        for (int i = 0; i < _buttons.Count; i++)
        {
            _buttons[i].transform.localPosition = new Vector3(start + i * spacing, 0f, 0f);
        }
    }

    public void PressButton(int index)
    {
        if (index >= 0 && index < _callbacks.Length && _callbacks[index] != null)
        {
            _callbacks[index]();
        }
        if (DismissOnAnyButton)
        {
            Close();
        }
    }

    public void SwitchToWaiting()
    {
        if (WaitingSpinner != null) WaitingSpinner.SetActive(true);
        foreach (SVButtonCallDelegate b in _buttons)
        {
            b.gameObject.SetActive(false);
        }
    }

    public void SwitchToReady()
    {
        if (WaitingSpinner != null) WaitingSpinner.SetActive(false);
        foreach (SVButtonCallDelegate b in _buttons)
        {
            b.gameObject.SetActive(true);
        }
    }

    public void Close()
    {
        if (this != null)
        {
            SVUIManager.Instance.CloseDialog(gameObject, false, true);
        }
    }

    public void OnHardwareBackButtonPressed(ref BackButtonFlags flags)
    {
        flags.CloseDialogInEngine = false;
        if (HardwareBackButtonIndex >= 0 && HardwareBackButtonIndex < _buttons.Count && _buttons[HardwareBackButtonIndex].gameObject.activeSelf)
        {
            flags.BackButtonEnabled = true;
            PressButton(HardwareBackButtonIndex);
        }
        else
        {
            flags.BackButtonEnabled = false;
            if (HardwareBackButtonMessage != null)
            {
                HardwareBackButtonMessage();
            }
        }
    }
}
