using UnityEngine;

// The red tip on the mailbox that a new mail arrived (PlayerPrefs "ShowMailMessage").
public class SetMailTip : MonoBehaviour
{
    public static SetMailTip instance;

    public GameObject tip;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        setMailTip(PlayerPrefs.GetInt("ShowMailMessage", 0) == 1);
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void setMailTip(bool show)
    {
        PlayerPrefs.SetInt("ShowMailMessage", show ? 1 : 0);
        if (tip != null)
        {
            tip.SetActive(show);
        }
    }
}
