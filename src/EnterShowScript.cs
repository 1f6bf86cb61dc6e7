using UnityEngine;

// The chat banner that shows who just entered; it hides itself after showSeconds, which lets the next one in.
public class EnterShowScript : MonoBehaviour
{
    public UILabel nameLabel;
    public float showSeconds = 2.5f;

    public void Setup(string playerName, string showName, bool privateChat)
    {
        if (nameLabel != null)
        {
            nameLabel.text = privateChat || string.IsNullOrEmpty(showName) ? playerName : playerName + " " + showName;
        }
        CancelInvoke("Hide");
        Invoke("Hide", showSeconds);
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }
}
