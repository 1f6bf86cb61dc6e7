// A number dial of the trading dialog: plus and minus buttons change the value, CheckValue bounds it, CommitValue is told.
using UnityEngine;

public class SeafarerScrollCell : MonoBehaviour
{
    public delegate void CheckValueHandler(int oldValue, out int newValue);
    public delegate void CommitValueHandler(int oldValue, int newValue);

    public UILabel ValueLabel;
    public GameObject PlusButton;
    public GameObject MinusButton;

    public CheckValueHandler CheckValue;
    public CommitValueHandler CommitValue;

    private int _value;
    private int _scale = 1;
    private bool _buttonsEnabled = true;

    // The label shows the value times the scale (e.g. a unit price times the amount).
    public int Scale
    {
        get { return _scale; }
        set
        {
            _scale = value;
            ShowValue();
        }
    }

    public int Value
    {
        get { return _value; }
        set { SetValue(value); }
    }

    // Asks CheckValue to bound the wanted value, keeps it and tells CommitValue (with the value first wanted).
    private void SetValue(int wanted)
    {
        int bounded = wanted;
        if (CheckValue != null)
        {
            CheckValue(wanted, out bounded);
        }
        _value = bounded;
        ShowValue();
        if (CommitValue != null)
        {
            CommitValue(wanted, bounded);
        }
    }

    private void ShowValue()
    {
        if (ValueLabel != null)
        {
            ValueLabel.text = (_value * _scale).ToString();
        }
    }

    public void EnableUIButtons(bool enable)
    {
        _buttonsEnabled = enable;
        if (PlusButton != null)
        {
            PlusButton.SetActive(enable);
        }
        if (MinusButton != null)
        {
            MinusButton.SetActive(enable);
        }
    }

    public void OnPlus()
    {
        if (_buttonsEnabled)
        {
            SetValue(_value + 1);
        }
    }

    public void OnMinus()
    {
        if (_buttonsEnabled)
        {
            SetValue(_value - 1);
        }
    }
}
