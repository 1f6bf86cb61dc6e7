/*
 * An NGUI label whose text setter splits the incoming string on '|' and fills the pieces into
 * TextFormat. The getter returns the raw string last set, not the formatted one.
 */
using UnityEngine;
public class UILabel_Formated : UILabel { 
    public string TextFormat = "{0}";
    string usingText = string.Empty;
    public override string text
    {
        get
        {
            if (string.IsNullOrEmpty(this.usingText))
                return this.mText;
            return usingText;
        }

        set
        {
            if (string.IsNullOrEmpty(value))
            {
                if (!string.IsNullOrEmpty(this.mText))
                {
                    this.mText = "";
                }
                this.hasChanged = true;
            }
            else if (this.mText != value)
            {
                usingText = value;
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        // With TextFormat "{0}/{1}", the value "3|5" shows as 3/5. If the format
                        // needs more pieces than were given, string.Format throws and the raw
                        // value is shown instead.
                        this.mText = string.Format(this.TextFormat, value.Split('|'));
                    }
                    catch (System.Exception e)
                    {
                        this.mText = value;
                    }
                }
                else
                    this.mText = value;
                this.hasChanged = true;
                if (mFont != null) mFont.Request(ref mText);
                if (shrinkToFit) MakePixelPerfect();
            }
        }
    }
}
