/*
 * Draws one card of the record view. Taken cards show the taken label, the step label and both
 * backgrounds, and other cards hide them. Multiplier cards show their value as text, and other
 * cards show an icon sprite with a count.
 */
using UnityEngine;

public class MagicCardRecordItem : MonoBehaviour
{
    public UISprite IconSprite;
    public UILabel IconLabel;
    public UILabel IsGetLabel;
    public UILabel NumLabel;
    public UILabel GetInStepLabel;

    public UISprite Background1;
    public UISprite Background2;

    // Use this for initialization
    private void Start()
    {
    }

    public void Setup(int MagicCardSetp, bool get, int step, string icon, int num)
    {
        if (get)
        {
            IsGetLabel.gameObject.SetActive(true);
            GetInStepLabel.gameObject.SetActive(true);

            Background1.gameObject.SetActive(true);
            Background2.gameObject.SetActive(true);

            GetInStepLabel.text = "第" + step + "步";
            // The step equal to the current flip count is coloured yellow, and every other step
            // white.
            if (MagicCardSetp == step)
            {
                GetInStepLabel.color = new Color(1.0f, 1.0f, 0);
            }
            else
            {
                GetInStepLabel.color = new Color(1.0f, 1.0f, 1.0f);
            }
        }
        else
        {
            IsGetLabel.gameObject.SetActive(false);
            GetInStepLabel.gameObject.SetActive(false);

            Background1.gameObject.SetActive(false);
            Background2.gameObject.SetActive(false);
        }
        if (icon.StartsWith("double"))
        {
            IconSprite.gameObject.SetActive(false);

            IconLabel.gameObject.SetActive(true);
            IconLabel.text = "x" + num;
            // "x2" uses scale 32; three or more characters, such as "x10", use 25.
            IconLabel.transform.localScale = IconLabel.text.Length >= 3
                ? new Vector3(25f, 25f, 1)
                : new Vector3(32f, 32f, 1f);

            NumLabel.gameObject.SetActive(false);
        }
        else
        {
            IconSprite.gameObject.SetActive(true);

            IconLabel.gameObject.SetActive(false);

            IconSprite.spriteName = icon;

            NumLabel.gameObject.SetActive(true);
            NumLabel.text = "x" + num;
        }
    }
}
