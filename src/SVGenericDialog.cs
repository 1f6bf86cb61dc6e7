// The plain message dialog: a title, a body and one button; the button runs its callback and closes the dialog.
using System;
using System.Collections.Generic;
using UnityEngine;
using CYRINO.Dravalin.ZLocalization;

public class SVGenericDialog : MonoBehaviour
{
    public UILabel TitleLabel;
    public UILabel BodyLabel;
    public UILabel ButtonLabel;
    public SVButtonCallDelegate Button;

    private Action _callback;
    private Action _closeCallback;
    private bool _buttonPressed;

    public static SVGenericDialog Open(string title, string body, string buttonText, Action callback = null, Action closeCallback = null)
    {
        SVGenericDialog dialog = SVUIManager.Instance.OpenCustomDialog<SVGenericDialog>();
        dialog.Setup(title, body, buttonText, callback, closeCallback);
        return dialog;
    }

    // Title, body and button are keys of the "Dialogs" localisation package.
    public static SVGenericDialog OpenLocalized(string titleKey, string bodyKey, string buttonKey, Action callback = null, Action closeCallback = null)
    {
        return Open(Localize(titleKey, null), Localize(bodyKey, null), Localize(buttonKey, null), callback, closeCallback);
    }

    public static SVGenericDialog OpenLocalizedWithReplacements(string titleKey, string bodyKey, string buttonKey, Dictionary<string, object> replacements, Action callback = null, Action closeCallback = null)
    {
        return Open(Localize(titleKey, null), Localize(bodyKey, replacements), Localize(buttonKey, null), callback, closeCallback);
    }

    internal static string Localize(string key, Dictionary<string, object> replacements)
    {
        if (string.IsNullOrEmpty(key))
        {
            return string.Empty;
        }
        return replacements == null ? ZLoc.T("Dialogs", key) : ZLoc.T("Dialogs", key, replacements);
    }

    public void Setup(string title, string body, string buttonText, Action callback, Action closeCallback)
    {
        if (TitleLabel != null) TitleLabel.text = title;
        if (BodyLabel != null) BodyLabel.text = body;
        if (ButtonLabel != null) ButtonLabel.text = buttonText;
        _callback = callback;
        _closeCallback = closeCallback;
        if (Button != null)
        {
            Button.OnActivateMethod = OnButton;
        }
    }

    private void OnButton(SVButtonCallDelegate button)
    {
        _buttonPressed = true;
        Action callback = _callback;
        SVUIManager.Instance.CloseDialog(gameObject, false, true);
        if (callback != null)
        {
            callback();
        }
    }

    // Closed any other way (tap outside, close button): the close callback runs.
    void OnDialogClosing()
    {
        if (!_buttonPressed && _closeCallback != null)
        {
            _closeCallback();
        }
    }
}
