/*
 * Shows a localized message beside a hero model and closes itself three seconds after Start. Setup
 * fills the text through ZLoc with optional replacements. For a non-empty hero name it also
 * switches the attached hero, enlarging and turning it when that hero is a pet.
 */
using CYRINO.Dravalin.ZLocalization;
using System.Collections.Generic;
using UnityEngine;

public class MagicCardHeroMessage : MonoBehaviour
{
    public SVLabelFit BodyText;
    public AttachHero Hero;

    // Use this for initialization
    private void Start()
    {
        Invoke("CloseThisDialog", 3.0f);
    }

    private void CloseThisDialog()
    {
        SVUIManager.Instance.CloseDialog(gameObject);
    }

    public void SetText(string locPackage, string locKey, Dictionary<string, object> replacement = null)
    {
        BodyText.label.text = ZLoc.T(locPackage, locKey, replacement);
        // Refreshed after the text changes so the label fit matches the new text.
        BodyText.refresh();
    }

    /// <param name="locPackage">Loc package.</param>
    /// <param name="locKey">Loc key.</param>
    /// <param name="replacement">Replacement.</param>
    /// <param name="heroName">Hero name. Void string to hide hero.</param>
    public void Setup(string locPackage, string locKey, string heroName = "magnus",
        Dictionary<string, object> replacement = null)
    {
        SetText(locPackage, locKey, replacement);

        if (!string.IsNullOrEmpty(heroName))
        {
            Hero.ChangeHero(heroName);
            ProtoHero hero = HeroManager.Instance.GetProtoHero(heroName);
            if (hero != null && hero.IsPet)
            {
                // Pets get a fixed three-times scale, a lowered and pushed-back position and a 145
                // degree turn about y.
                Hero.transform.localScale = Vector3.one * 3f;

                Vector3 newVec = Hero.transform.localPosition;
                newVec.y = -125f;
                newVec.z = -200f;
                Hero.transform.localPosition = newVec;

                newVec = Hero.transform.localEulerAngles;
                newVec.y = 145f;
                Hero.transform.localEulerAngles = newVec;
            }
        }
    }
}
