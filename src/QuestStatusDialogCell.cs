// A quest of the quest log; its tutorial arrow can be hidden for all cells at once.
using System.Collections.Generic;
using UnityEngine;

public class QuestStatusDialogCell : MonoBehaviour
{
    private static readonly List<QuestStatusDialogCell> _cells = new List<QuestStatusDialogCell>();

    public GameObject Arrow;

    public static bool ArrowHidden { get; private set; }

    private void OnEnable()
    {
        _cells.Add(this);
        if (Arrow != null && ArrowHidden)
        {
            Arrow.SetActive(false);
        }
    }

    private void OnDisable()
    {
        _cells.Remove(this);
    }

    public static void HideArrow(bool hide)
    {
        ArrowHidden = hide;
        foreach (QuestStatusDialogCell cell in _cells)
        {
            if (cell.Arrow != null)
            {
                cell.Arrow.SetActive(!hide);
            }
        }
    }
}
