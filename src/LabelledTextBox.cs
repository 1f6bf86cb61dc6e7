/*
 * Bundles a label, a localized label and a text input into one component, passing the password
 * flag and the text straight through to the input.
 */
using UnityEngine;

public class LabelledTextBox : MonoBehaviour {
    public UILabel Label;
    public SVLocLabel LocLabel;
    public UIInput Input;

    public void SetLocLabel( string package , string locKey , params object[] replacements ) {
        LocLabel.LocPackage = package;
        LocLabel.LocKey = locKey;
        LocLabel.Localize( replacements );
    }

    public bool IsPassword {
        get { return Input.isPassword; }
        set { Input.isPassword = value; }
    }

    public string Text {
        get { return Input.text; }
        set { Input.text = value; }
    }
}
