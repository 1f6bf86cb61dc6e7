/*
 * Shows the player's energy as a label and a slider measured against MarketConst.burstNeedEnergy.
 * The tweenedAmount setter stores the amount, writes the label as a fraction or a percent, and
 * sets the slider and the plus icon. Update fills the bar and turns on boxCollider each frame
 * while the amount reaches the burst need. ForwardProgress can animate the slider toward a target
 * and is stopped on disable or destroy.
 */
using UnityEngine;
using System.Collections;
using CYRINO.Dravalin.ZLocalization;

public class HudEnergyDisplay : SVHudResourceDisplay
{
    public UITexture IconTexture;   // 等级图标
    public UILabel LevelLabel;      // 等级数字
    public UISlider XpProgressBar;  // 总经验值显示

    public float NotchWidth;
    public GameObject NotchContainer;   public GameObject NotchPrefab;

    int _lastLevel;
    int _xpToNextLevel;
    MarkeLevelConf nextProtoLevel;

    [SerializeField] private float progressSpeed = 0.05f;

    public UISprite progress;
    public ProgressTextType proTextType;
    public GameObject boxCollider;

    void Start()
    {
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

    void OnDisable()
    {
        StopCoroutine("ForwardProgress");
    }

    IEnumerator ForwardProgress(float target)
    {
        // Each frame adds fixedDeltaTime times progressSpeed, so with 0.02 and 0.05 the bar gains
        // 0.001 per frame. The loop ends once the value passes the target.
        while (XpProgressBar.sliderValue <= target)
        {
            XpProgressBar.sliderValue += Time.fixedDeltaTime * progressSpeed;
            yield return null;
        }
    }

    void Update()
    {
        // Checked every frame, so boxCollider is active exactly while the amount is at least the
        // burst need.
        if (Amount >= MarketConst.burstNeedEnergy)
        {
            XpProgressBar.sliderValue = 1;
            this.boxCollider.SetActive(true);
        }
        else
        {
            this.boxCollider.SetActive(false);
        }
    }

    public override int tweenedAmount
    {
        get
        {
            return Amount;
        }
        set
        {
            Amount = value;

            // 设置数量
            if (AmountLabel != null)
            {
                AmountLabel.text = LocaleFormatter.formatNumber(Amount, "number");

                if (ShowMax)
                {
                    bool hitMax = false;

                    SVPlayer player = SVPlayer.Instance;

                    if (player != null)
                    {
                        SVInventory inventory = player.GetInventory("currency");

                        if (inventory != null)
                        {
                            int burstEnergy = MarketConst.burstNeedEnergy;
                            // Amount is capped at the burst need before the label and slider use
                            // it, so the percent tops out at 100. For example, 30 of 40 gives
                            // (int)(0.75 * 100) = 75%.
                            if (Amount > burstEnergy)
                            {
                                Amount = burstEnergy;
                            }

                            if (proTextType == ProgressTextType.curValue)
                            {

                                AmountLabel.text = AmountLabel.text + "/" + burstEnergy;
                            }
                            else
                            {
                                AmountLabel.text = (int)((float)Amount / (float)burstEnergy * 100) + "%";
                            }

                            AmountLabel.color = !inventory.IsAboveInventoryCap(ResourceName) ? Color.white : AboveInventoryMaxColor;

                            // hitMax compares against the inventory maximum, not the burst need.
                            // At the maximum, the plus icon and this object's collider are turned
                            // off.
                            hitMax = Amount >= inventory.GetMaxValue(ResourceName);

                            // The slider moves only while this display is active and enabled and
                            // the market is in INIT mode.
                            if (gameObject != null && gameObject.activeInHierarchy && this.enabled && SuperMarket.Mode() == MarketMode.INIT)
                            {
                                XpProgressBar.sliderValue = (float)Amount / burstEnergy;
                            }
                        }
                    }

                    if (PlusIcon != null)
                    {
                        PlusIcon.SetActive(!hitMax);

                        if (GetComponent<Collider>() != null)
                        {
                            GetComponent<Collider>().enabled = !hitMax;
                        }
                    }
                }
            }

        }
    }
}
