using UnityEngine;

// The daily bonus wheel dialog: the wheel, spins left and their cost, the prize won and its collection.
public class SocialDailyBonusDialog : MonoBehaviour
{
    public static SocialDailyBonusDialog Instance;

    public SocialDailyBonusWheel Wheel;
    public GameObject leftPanel;
    public GameObject timeCountPanel;
    public GameObject AddFriendsBtn;
    public GameObject SpinButton;
    public GameObject InProgressGroup;
    public GameObject OutOfSpinsGroup;
    public GameObject TimeRemainingGroup;
    public GameObject PrizePanel;
    public UISprite PrizeIcon;
    public UILabel PrizeLabel;
    public UILabel SpinCostLabel;
    public UILabel SpinsLeftLabel;
    public UILabel AddFriendsLabel;

    public bool PrizeCollected;

    private PrizeWheelReward prize;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void SetAddFriends(int friendsNeeded)
    {
        if (AddFriendsLabel != null)
        {
            AddFriendsLabel.text = friendsNeeded.ToString();
        }
    }

    public void SetSpinCost(int cost)
    {
        if (SpinCostLabel != null)
        {
            SpinCostLabel.text = cost.ToString();
        }
    }

    public void SetSpinsLeft(int spinsLeft)
    {
        if (SpinsLeftLabel != null)
        {
            SpinsLeftLabel.text = Mathf.Max(0, spinsLeft).ToString();
        }
    }

    public void SetOutOfSpinsActive(bool active)
    {
        SetActive(OutOfSpinsGroup, active);
    }

    public void SetTimeRemainingActive(bool active)
    {
        SetActive(TimeRemainingGroup, active);
    }

    public void SetInProgressDialogActive(bool active)
    {
        SetActive(InProgressGroup, active);
    }

    public void SetInProgressButtonsEnabled(bool enabled)
    {
        foreach (GameObject button in new[] { AddFriendsBtn, SpinButton })
        {
            Collider c = button == null ? null : button.GetComponent<Collider>();
            if (c != null)
            {
                c.enabled = enabled;
            }
        }
    }

    // Shows the prize the wheel stopped on (null: spin again) until the player collects it.
    public void StartPrizeCollection(PrizeWheelReward reward)
    {
        prize = reward;
        PrizeCollected = false;
        SetActive(PrizePanel, true);
        if (PrizeLabel != null)
        {
            PrizeLabel.text = reward == null ? "再转一次" : reward.name + " x" + reward.amount;
        }
        if (PrizeIcon != null && reward != null)
        {
            PrizeIcon.atlas = SVUIManager.Instance.GetAtlasForSpriteName(reward.icon);
            PrizeIcon.spriteName = reward.icon;
        }
    }

    void OnCollectPrize()
    {
        if (PrizeCollected)
        {
            return;
        }
        if (prize != null)
        {
            InventoryHelper.Currency.Add(prize.itemId, prize.amount, "SocialDailyBonus");
        }
        PrizeCollected = true;
        SetActive(PrizePanel, false);
    }

    private static void SetActive(GameObject go, bool active)
    {
        if (go != null)
        {
            go.SetActive(active);
        }
    }
}
