/*
 * Edits the local player's city, birthday and signature. OnEnable fills the inputs from
 * GameRegister, and Update keeps the signature character counter current. Save validates the
 * inputs, writes them back to GameRegister and raises PlayerBaseinfoComplete. It then closes
 * through CloseEditor, which also refreshes MarketSkillPanel's labels.
 */
using System;
using UnityEngine;
public class RoleInfoEditor : MonoBehaviour
{
    public UIInput cityInput;
    public UIInput[] birthdayInput;
    public UIInput signInput;
    public UILabel sign_zishu_label;

    public UISprite icon;

    /// <summary>
    /// Static delegate raised after a successful save; null when nobody listens.
    /// </summary>
    public static Action PlayerBaseinfoComplete;

    void Start()
    {
        // Pushes the parent back 300 units in z, once, on first start.
        this.transform.parent.localPosition -= new Vector3(0, 0, 300);
    }

    void OnEnable()
    {
        if (cityInput != null)
        {
            cityInput.label.text = GameRegister.PlayerCity;
        }

        if (birthdayInput != null)
        {

            // The stored birthday must have three hyphen-separated parts; for example, "1990-5-12"
            // fills 1990, 5 and 12.
            string birthday = GameRegister.PlayerBirthday;
            string[] birthdayStr = birthday.Split('-');
            birthdayInput[0].label.text = birthdayStr[0];
            birthdayInput[1].label.text = birthdayStr[1];
            birthdayInput[2].label.text = birthdayStr[2];
        }
        if (signInput != null)
        {
            signInput.text = GameRegister.PlayerStrSign;
        }

        MarketIconManager.SetUserIcon(icon);
    }


    void Update()
    {
        // Shows used versus maximum signature characters, such as "12/30", every frame.
        this.sign_zishu_label.text = this.signInput.text.Length + "/" + this.signInput.maxChars;
    }


    /// <summary>
    /// Checks run in order: empty city, any empty birthday field, then calendar validity. The first
    /// failure shows a toast and nothing is stored. The signature is passed through the
    /// disallowed-word filter.
    /// </summary>
    void Save()
    {
        if (cityInput.label.text == string.Empty)
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("InvalidInputCity"),1.5f, false);
            return;
        }
        foreach (var birthInput in birthdayInput)
        {
            if (birthInput.label.text == string.Empty)
            {
                MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("InvalidInputBirthday"),1.5f, false);
                return;
            }
        }
        if (!birthdayEffective())
        {
            MarketTools.ShowMarketToaster(LanguageConfManager.Instance.GetLanguageStrByKey("InvalidInputBirthday"),1.5f, false);
            return;
        }

        GameRegister.PlayerCity = cityInput.label.text;

        // Stored unpadded, in the same hyphen format that OnEnable splits.
        GameRegister.PlayerBirthday = birthdayInput[0].label.text + "-" + birthdayInput[1].label.text + "-" + birthdayInput[2].label.text;

        GameRegister.PlayerStrSign = NameManager.Instance.ReplaceDisallowStrs(this.signInput.label.text);

        if (PlayerBaseinfoComplete != null)
            PlayerBaseinfoComplete();//集市会刷新人物信息

        CloseEditor();
    }

    /// <summary>
    /// Reads MarketSkillPanel.Instance, so the panel must be available.
    /// </summary>
    void CloseEditor()
    {
        MarketSkillPanel.Instance.InitPlayerInfomation();

        SVUIManager.Instance.CloseDialog(this.gameObject);
    }

    /// <summary>
    /// Non-numeric text makes Convert throw, and the catch turns that into false. The year must run
    /// from 1000 to the current year, and the month from 1 to 12.
    /// </summary>
    private bool birthdayEffective()
    {
        try
        {
            int year = Convert.ToInt32(birthdayInput[0].label.text);
            int month = Convert.ToInt32(birthdayInput[1].label.text);
            int date = Convert.ToInt32(birthdayInput[2].label.text);
            if (year < 1000 || year > UnbiasedTime.Instance.Now().Year)
            {
                return false;
            }
            if (month < 1 || month > 12)
            {
                return false;
            }
            #region 判断日期

            switch (month)
            {
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                    if (date < 1 || date > 31)
                    {
                        return false;
                    }
                    break;
                case 4:
                case 6:
                case 9:
                case 11:
                    if (date < 1 || date > 30)
                    {
                        return false;
                    }
                    break;

            }

            // The leap rule lets 2000 and 2024 have 29 February, while 1900 and 2023 get only 28.
            if (((year % 4) == 0 && (year % 100) != 0) || (year % 400) == 0)
            {
                if (month.Equals(2))
                {
                    if (date < 1 || date > 29)
                    {
                        return false;
                    }
                }
            }
            else
            {
                if (month.Equals(2))
                {
                    if (date < 1 || date > 28)
                    {
                        return false;
                    }
                }
            }

            #endregion


            return true;
        }
        catch
        {
            return false;
        }


    }
}
