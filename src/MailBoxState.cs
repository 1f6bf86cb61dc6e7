using UnityEngine;

// The mailbox icon: full while mails are waiting (PlayerPrefs "MailNum"), empty otherwise.
public class MailBoxState : MonoBehaviour
{
    public static MailBoxState instance;

    public GameObject fullState;
    public GameObject emptyState;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        ChangeState();
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void ChangeState()
    {
        bool hasMail = PlayerPrefs.GetInt("MailNum", 0) > 0;
        if (fullState != null)
        {
            fullState.SetActive(hasMail);
        }
        if (emptyState != null)
        {
            emptyState.SetActive(!hasMail);
        }
    }
}
