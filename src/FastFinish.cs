// Lets the player finish a timed thing (harvest, crafting) at once for premium currency, priced by the time left.
using UnityEngine;

public class FastFinish : MonoBehaviour
{
    public delegate void IsIdleHandler(out bool isIdle);
    public delegate void GetTimeHandler(out int duration, out long endTime);
    public delegate void FastFinishHandler(int remainingSeconds, int totalSeconds, int finishCost);

    public float YOffset;
    public bool HideGuitarPick;

    public IsIdleHandler IsIdle;
    public GetTimeHandler GetTime;
    public FastFinishHandler OnFastFinish;

    public string LocKey;
    public string Currency;
    public int CompletionCost;
    public string PickIcon;
    public string ReadyPickIcon;
    public Transform PickAnchor;
    public string PromptPrefab;

    public void Setup(string locKey, string currency, int completionCost, string pickIcon, string readyIcon)
    {
        LocKey = locKey;
        Currency = string.IsNullOrEmpty(currency) ? InventoryHelper.HardCurrency : currency;
        CompletionCost = completionCost;
        if (pickIcon != null)
        {
            PickIcon = pickIcon;
        }
        if (readyIcon != null)
        {
            ReadyPickIcon = readyIcon;
        }
    }

    public void SetupPick(Transform anchor, string icon)
    {
        PickAnchor = anchor;
        PickIcon = icon;
    }

    public void SetupReadyPick(string icon, Transform anchor)
    {
        ReadyPickIcon = icon;
        if (anchor != null)
        {
            PickAnchor = anchor;
        }
    }

    // When the running thing ends: its own timer if it has one, else the workshop's crafting job.
    public long GetEndTime()
    {
        long endTime;
        if (GetTimes(out _, out endTime))
        {
            return endTime;
        }
        return SVTime.CurrentUnix();
    }

    public int GetSecondsLeft()
    {
        return Mathf.Max(0, (int)SVTime.SecondsUntil(GetEndTime()));
    }

    // The completion cost scaled by the share of time left (at least 1 while time is left).
    public int GetFastFinishCostWithOverride(int secondsLeft)
    {
        int duration;
        GetTimes(out duration, out _);
        int cost = CompletionCost;
        if (cost <= 0)
        {
            WorkshopCollect workshop = GetComponent<WorkshopCollect>();
            CraftingJob job = workshop == null ? null : CraftingManager.Instance.GetJobByName(workshop.GetId());
            cost = job != null && job.AccelerationCost > 0 ? job.AccelerationCost : Mathf.CeilToInt(duration / 60f);
        }
        return SVFastFinish.GetFastFinishCost(secondsLeft, duration, cost);
    }

    // Asks the player to pay the fast finish price; once paid, OnFastFinish runs.
    public void ShowFastFinishPrompt(string promptPrefab)
    {
        PromptPrefab = promptPrefab;
        int duration;
        long endTime;
        GetTimes(out duration, out endTime);
        int secondsLeft = GetSecondsLeft();
        int cost = GetFastFinishCostWithOverride(secondsLeft);
        string currency = string.IsNullOrEmpty(Currency) ? InventoryHelper.HardCurrency : Currency;
        InventoryHelper.ConfirmCurrencyDeduction(currency, cost, InventoryHelper.Currency, LocKey ?? "FastFinish", delegate
        {
            if (InventoryHelper.Currency.Remove(currency, cost, LocKey ?? "FastFinish"))
            {
                SVEngineNotifications.RaiseFastFinish(gameObject.name, currency);
                if (OnFastFinish != null)
                {
                    OnFastFinish(secondsLeft, duration, cost);
                }
            }
        });
    }

    public int GetFastFinishCost()
    {
        return GetFastFinishCostWithOverride(GetSecondsLeft());
    }

    // Pays the current fast finish price; onBought runs once it is paid.
    public void BuyFastFinish(System.Action onBought)
    {
        int cost = GetFastFinishCost();
        string currency = string.IsNullOrEmpty(Currency) ? InventoryHelper.HardCurrency : Currency;
        InventoryHelper.ConfirmCurrencyDeduction(currency, cost, InventoryHelper.Currency, LocKey ?? "FastFinish", delegate
        {
            if (InventoryHelper.Currency.Remove(currency, cost, LocKey ?? "FastFinish") && onBought != null)
            {
                onBought();
            }
        }, null, false);
    }

    // The dialog that offered the fast finish is gone: its handler goes too.
    public void OnDestroyDialog()
    {
        OnFastFinish = null;
    }

    // The workshop's collect button: pays and finishes the running crafting job.
    public void PerformFastFinishWorkshop(SVButtonCallDelegate button)
    {
        WorkshopCollect workshop = GetComponent<WorkshopCollect>();
        if (workshop == null)
        {
            return;
        }
        string id = workshop.GetId();
        FastFinishHandler previous = OnFastFinish;
        OnFastFinish = delegate(int remaining, int total, int cost)
        {
            CraftingManager.Instance.FastFinishJob(id);
            OnFastFinish = previous;
        };
        ShowFastFinishPrompt(PromptPrefab);
    }

    private bool GetTimes(out int duration, out long endTime)
    {
        if (GetTime != null)
        {
            GetTime(out duration, out endTime);
            return true;
        }
        WorkshopCollect workshop = GetComponent<WorkshopCollect>();
        CraftingJob job = workshop == null ? null : CraftingManager.Instance.GetJobByName(workshop.GetId());
        if (job != null)
        {
            duration = job.DurationSeconds;
            endTime = job.EndTime;
            return true;
        }
        duration = 0;
        endTime = SVTime.CurrentUnix();
        return false;
    }
}
