/*
 * Drives one slot of the flip board. Setup draws its face: special background, icon or multiplier
 * text, and taken step. A tap asks MagicCardDialog for confirmation and then for the next reward.
 * UpdateContent redraws the slot with whatever ShowOneMagicCard returned, so after a flip the slot
 * shows the round's next card rather than the one it was set up with. isSelect marks the slot as
 * flipped and is also read by the dialog's open-all reveal.
 */
using System;
using UnityEngine;

public class MagicCardGroupItem : MonoBehaviour
{
    private MagicCardDialog MagicCardDialog;

    public UISprite BackgroundSprite;
    public UISprite IconSprite;
    public UILabel IconLabel;
    public UILabel IsGetLabel;
    public UILabel NumLabel;
    public UILabel GetInStepLabel;
    [HideInInspector] public Animation CardAnimation;
    [HideInInspector] public bool isSelect;

    private int SpecialNum;
    [HideInInspector] public bool isSpecial;

    public GameObject particleSystem;

    // Use this for initialization
    private void Start()
    {
        // CardAnimation is played after a successful flip, by this class or by the dialog's
        // Update.
        CardAnimation = GetComponent<Animation>();
    }

    /// <summary>
    /// Passing isSpecial false leaves the background untouched, so a flipped special card keeps its
    /// special art.
    /// </summary>
    public void Setup(MagicCardDialog parent, bool isSpecial, int SpecialNum, bool get, int step, string icon,
        int num, bool showParticle = true)
    {
        MagicCardDialog = parent;
        this.isSpecial = isSpecial;
        this.SpecialNum = SpecialNum;

        if (isSpecial)
        {
            UIAtlas atlas = SVUIManager.Instance.GetAtlasForSpriteName("tub_gtq");
            BackgroundSprite.atlas = atlas;
            BackgroundSprite.spriteName = (SpecialNum == 1) ? "tub_xd" : "tub_gtq";
        }

        if (get)
        {
            IsGetLabel.gameObject.SetActive(true);
            GetInStepLabel.gameObject.SetActive(true);
            GetInStepLabel.text = "第" + step + "步";
        }
        else
        {
            IsGetLabel.gameObject.SetActive(false);
            GetInStepLabel.gameObject.SetActive(false);
        }

        if (icon.StartsWith("double"))
        {
            IconSprite.gameObject.SetActive(false);

            IconLabel.gameObject.SetActive(true);
            IconLabel.text = "x" + num;
            // Scale depends on text length: "x2" gets 32, while "x10" gets 25.
            IconLabel.transform.localScale = IconLabel.text.Length >= 3
                ? new Vector3(25f, 25f, 1)
                : new Vector3(32f, 32f, 1f);

            NumLabel.gameObject.SetActive(false);

            if (showParticle)
            {
                particleSystem.SetActive(true);
            }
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

    /// <summary>
    /// Blocked in guide mode and during open-all. Only an unflipped slot in PlayState opens the
    /// confirm dialog; in ShowState a tap just ends the preview. With validTime at 0 a toast is
    /// shown instead.
    /// </summary>
    public void OnMagicCardRecordItemClick()
    {
        if (MagicCardDialog.IsGuideMode)
        {
            return;
        }
        if (MagicCardDialog.getAllReward)
        {
            return;
        }

        if (MagicCardDialog.validTime > 0)
        {
            if (MagicCardDialog.MagicCardDialogState == MagicCardDialogState.PlayState && !isSelect)
            {
                MagicCardDialog.ShowConfirmDialog(
                    delegate
                    {
                        // isSelect is set only when the dialog actually paid out, so a refused
                        // flip leaves the slot tappable.
                        if (UpdateContent(isSpecial, true))
                        {
                            isSelect = true;
                            CardAnimation.Play();
                        }
                    }, isSpecial, SpecialNum);
            }
            else if (MagicCardDialog.MagicCardDialogState == MagicCardDialogState.ShowState)
            {
                MagicCardDialog.HideMagicCardView();
            }
            Debug.LogError("sendLog");
        }
        else
        {
            ToasterHelper.ShowInfoToaster("翻牌次数已达上限", 1.5f);
        }
    }

    /// <summary>
    /// Returns true and redraws the slot as non-special with no taken marker when ShowOneMagicCard
    /// returns an item. Returns false when it returns null.
    /// </summary>
    public bool UpdateContent(bool isSpecial, bool isDeductKey)
    {
        MagicCardItem item = MagicCardDialog.ShowOneMagicCard(isSpecial, isDeductKey);
        if (item != null)
        {
            int step = item.id;
            string icon = item.MagicCardItemIconName();
            int amount = item.num;
            Setup(MagicCardDialog, false, SpecialNum, false, step, icon, amount);
            return true;
        }
        return false;
    }

    public void HideParticleSystem()
    {
        particleSystem.SetActive(false);
    }
}
