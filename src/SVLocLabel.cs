// A label showing the localised text of its key (ZLoc package and key), with named values filled in.
using UnityEngine;
using CYRINO.Dravalin.ZLocalization;

public class SVLocLabel : MonoBehaviour
{
    public string LocPackage = "Dialogs";
    public string LocKey;

    private UILabel _label;

    public UILabel label
    {
        get
        {
            if (_label == null)
            {
                _label = GetComponent<UILabel>();
                if (_label == null)
                {
                    _label = gameObject.AddComponent<UILabel>();
                }
            }
            return _label;
        }
    }

    void Start()
    {
        if (!string.IsNullOrEmpty(LocKey) && string.IsNullOrEmpty(label.text))
        {
            Localize();
        }
    }

    // args: name, value, name, value, ...
    public void Localize(params object[] args)
    {
        if (string.IsNullOrEmpty(LocKey))
        {
            return;
        }
        label.text = ZLoc.T2(LocPackage, LocKey, args);
        SVLabelFit fit = GetComponent<SVLabelFit>();
        if (fit != null)
        {
            fit.refresh();
        }
    }
}
