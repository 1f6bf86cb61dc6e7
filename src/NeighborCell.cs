using UnityEngine;

// A neighbour's small card (name and level) inside a scrolling list.
public class NeighborCell : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel levelLabel;
    public Friend friend;

    public void Setup(Friend f, UIDragPanelContents dragContent)
    {
        friend = f;
        if (nameLabel != null)
        {
            nameLabel.text = f.Name;
        }
        if (levelLabel != null)
        {
            levelLabel.text = f.Level.ToString();
        }
        if (dragContent != null)
        {
            UIDragPanelContents contents = gameObject.GetComponent<UIDragPanelContents>() ?? gameObject.AddComponent<UIDragPanelContents>();
            contents.draggablePanel = dragContent.draggablePanel;
        }
    }
}
