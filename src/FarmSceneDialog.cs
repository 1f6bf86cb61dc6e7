// The farm-scene side of a prized-animal dialog: other dialogs reach its tutorial flag, cell filling and explore button here.
using UnityEngine;

public class FarmSceneDialog : MonoBehaviour
{
    private PrizedAnimalDialog Dialog
    {
        get { return GetComponent<PrizedAnimalDialog>(); }
    }

    public bool ForcedFlow
    {
        get { return Dialog != null && Dialog.ForcedFlow; }
    }

    public void PopulateCell()
    {
        if (Dialog != null)
        {
            Dialog.PopulateCell();
        }
    }

    public void RefreshExploreButton()
    {
        if (Dialog != null)
        {
            Dialog.RefreshExploreButton();
        }
    }
}
