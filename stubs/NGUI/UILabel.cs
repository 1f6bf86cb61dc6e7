// Stand-in for NGUI: UILabel, a widget that keeps its text, font and colours; its size is the printed size of the text.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] protected UIFont mFont;
    [SerializeField] protected string mText = "";
    protected bool hasChanged;

    public bool supportEncoding = true;
    public UIFont.SymbolStyle symbolStyle = UIFont.SymbolStyle.Uncolored;
    public bool multiLine = true;
    public bool shrinkToFit;
    public Color effectColor = Color.black;

    public UIFont font { get { return mFont; } set { if (mFont != value) { mFont = value; hasChanged = true; } } }

    public virtual string text
    {
        get { return mText; }
        set
        {
            if (value == null) value = "";
            if (mText == value) return;
            mText = value;
            hasChanged = true;
            if (mFont != null) mFont.Request(ref mText);
            if (shrinkToFit) MakePixelPerfect();
        }
    }

    public override Vector2 relativeSize
    {
        get
        {
            Vector2 size = mFont != null ? mFont.CalculatePrintedSize(mText, supportEncoding, symbolStyle) : UIFont.Measure(mText, supportEncoding);
            return new Vector2(Mathf.Max(size.x, 1f), Mathf.Max(size.y, 1f));
        }
    }
}
