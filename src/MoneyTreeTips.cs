/*
 * A tip dialog that closes itself CloseTime seconds after Start and shows one of two groups with a
 * message.
 */
using UnityEngine;

public class MoneyTreeTips : MonoBehaviour
{
    public GameObject Group1;
    public GameObject Group2;
    public UILabel Message1;
    public UILabel Message2;  
    public UILabel Message3;
    public float CloseTime;

    private void Start()
    {
          // Invoke calls by name, so Close must keep its name.
          Invoke("Close", CloseTime);
    }

    void Close()
    {
       SVUIManager.Instance.CloseDialog(gameObject, false, false);
    }
    
    public void Setup(int group, string message)
    {        
        // Group 1 or 2 is shown; any other value hides both. The message goes to both labels
        // either way.
        if (Group1 != null)
            Group1.SetActive(group == 1);
        if (Group2 != null)
            Group2.SetActive(group == 2);

        if (Message1 != null)
            Message1.text = message;
        if (Message2 != null)
            Message2.text = message;
    }

    public void Setup2(string message)
    {
        if (Message3 != null)
            Message3.text = message;
    }
}
