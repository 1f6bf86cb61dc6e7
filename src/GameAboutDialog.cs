/*
 * Shows either the about text or the help text, both read from PaymentSDK, together with the
 * matching title; Setup's type decides which one is visible.
 */
using UnityEngine;

public class GameAboutDialog : MonoBehaviour
{
    public UILabel aboutText;
    public UILabel helpText;

    public GameObject Title1;
    public GameObject Title2;

    void Start ()
	{
    }
	
	/// <summary>
	/// Writes the same response text to both labels, turning literal "\n" sequences into line
	/// breaks; on an error, shows SocialNet.sendWithCheckResult as a toast.
	/// </summary>
	void ResponseGetAboutMessage(HTTP.Request req)
    {
        if (SocialNet.checkRequestForErrors(req, false)) {
            ToasterHelper.ShowInfoToaster(SocialNet.sendWithCheckResult);
        } else {
            if (aboutText != null) {
                aboutText.text = req.response.Text.Replace("\\n","\n");
            }
            if (helpText != null) {
                helpText.text = req.response.Text.Replace("\\n","\n");
            }
        }
    }
	
	// Update is called once per frame
	void Update ()
	{
	}

    /// <summary>
    /// Type 1 shows the about text and Title1; any other value shows the help text and Title2. Both
    /// labels are filled either way.
    /// </summary>
    public void Setup(int type )
    {
        if (aboutText != null)
        {
            aboutText.text = PaymentSDK.getInstance.getabout().Replace("\\n", "\n");
            aboutText.gameObject.SetActive(type == 1);
        }
        if (helpText != null)
        {
            helpText.text = PaymentSDK.getInstance.gethelp().Replace("\\n", "\n");
            helpText.gameObject.SetActive(type != 1);
        }

        if (Title1 != null)
        {
            Title1.gameObject.SetActive(type == 1);
        }
        if (Title2 != null)
        {
            Title2.gameObject.SetActive(!(type == 1));
        }
    }

}
