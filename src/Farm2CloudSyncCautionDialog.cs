// Asks the player to confirm a cloud-sync choice; Closed is told after either button, Choice says which.
using System;
using UnityEngine;

public class Farm2CloudSyncCautionDialog : MonoBehaviour
{
    public SVLocLabel TitleText;
    public SVLocLabel HelpText;
    public SVLocLabel RedButtonText;
    public SVLocLabel GreenButtonText;

    public event Action Closed;

    // True when the player confirmed (red button), false when choosing again (green button).
    public bool Choice { get; private set; }

    private void OnRedButtonClick()
    {
        Close(true);
    }

    private void OnGreenButtonClick()
    {
        Close(false);
    }

    private void Close(bool choice)
    {
        Choice = choice;
        if (Closed != null)
        {
            Closed();
        }
        SVUIManager.Instance.CloseDialog(gameObject);
    }
}
