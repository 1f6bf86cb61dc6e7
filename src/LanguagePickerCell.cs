// One language of the language picker: its name, its checkbox, and onPick told when it is chosen.
using System;
using UnityEngine;

public class LanguagePickerCell : MonoBehaviour
{
    public UILabel NameLabel;
    public UICheckbox Checkbox;

    public event Action<string, string> onPick;

    public string LanguageName { get; private set; }
    public string LanguageCode { get; private set; }

    public void Setup(string languageName, string languageCode)
    {
        LanguageName = languageName;
        LanguageCode = languageCode;
        if (NameLabel != null)
        {
            NameLabel.text = languageName;
        }
    }

    private void OnClick()
    {
        if (onPick != null)
        {
            onPick(LanguageName, LanguageCode);
        }
    }
}
