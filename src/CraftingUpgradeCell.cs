// One workshop level in the crafting dialog's upgrade row: reached, next, or still ahead.
using UnityEngine;

public class CraftingUpgradeCell : MonoBehaviour
{
    public UILabel LimitLabel;
    public GameObject ReachedMark;

    public CraftingDialog Dialog { get; private set; }
    public ProtoWorkshopLevel Level { get; private set; }
    public int Index { get; private set; }
    public WorkshopCollect Workshop { get; private set; }

    public void Setup(CraftingDialog dialog, ProtoWorkshopLevel level, int index, WorkshopCollect workshop)
    {
        Dialog = dialog;
        Level = level;
        Index = index;
        Workshop = workshop;
        if (LimitLabel != null)
        {
            LimitLabel.text = level == null ? "1" : level.limit.ToString();
        }
        if (ReachedMark != null)
        {
            ReachedMark.SetActive(workshop != null && index <= workshop.GetLevel());
        }
    }
}
