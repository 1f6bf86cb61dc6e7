using System;
using UnityEngine;

// The date line between chat messages of different days.
public class NewMessageDateTip : MonoBehaviour
{
    public UILabel dateLabel;

    public void setDate(DateTime date)
    {
        if (dateLabel != null)
        {
            dateLabel.text = date.ToString("yyyy-MM-dd");
        }
    }
}
