/*
 * A positioned popup for choosing how many units of an item to discard, from 0 up to a total.
 * ShowCountSelector sets the range, starts the count at the full total and places the popup. The
 * plus and minus buttons and the slider change the count, and Refresh keeps the label, the
 * description and the slider in step. OnConfirm hands the count to the caller's callback, hides
 * the popup and saves the user blob.
 */
using UnityEngine;

public class StoreHouseCountSelector : MonoBehaviour
{
    public UILabel CountText;

    public Vector3 Offset;

    public Transform moveRoot;

    private int count;

    private System.Action<int> m_call;

    public UILabel DescText;

    [CNName("删除提示value={amount}件{item}")]
    public string VaultDelete_xDiscardLabel = "xDiscardLabel";

    public RangeFloat OffsetXLimit = new RangeFloat(-440f, 420f);

    public UISlider CountSlider;

    private string m_item;

    private int m_totalCount;
    public void Awake()
    {
        UISlider countSlider = CountSlider;
        // Subscribes once in Awake. The slider reports a 0 to 1 fraction, which onValueChange
        // turns back into a count.
        countSlider.onValueChange = (UISlider.OnValueChange)System.Delegate.Combine(countSlider.onValueChange, new UISlider.OnValueChange(onValueChange));
    }

    private void onValueChange(float value)
    {
        // With 10 total and a value of 0.35, the count is RoundToInt(3.5) = 4, since halves round
        // to even. Refresh(false) leaves the slider where the user put it.
        count = Mathf.RoundToInt((float)m_totalCount * value);
        Refresh(false);
    }

    public void OnAdd()
    {
        count++;
        // The count is capped at the total. For example, pressing add at 5 of 5 stays at 5.
        count = Mathf.Min(m_totalCount, count);
        Refresh();
    }

    public void OnDesc()
    {
        count--;
        count = Mathf.Max(0, count);
        Refresh();
    }

    public void ShowCountSelector(System.Action<int> call, Vector3 atLocPos, int totalCount, string item)
    {
        m_totalCount = totalCount;
        m_item = item;
        count = totalCount;
        gameObject.SetActive(true);
        m_call = call;
        float z = moveRoot.localPosition.z;
        Vector3 localPosition = atLocPos + Offset;
        localPosition.z = z;
        // Only x is clamped into OffsetXLimit, which is -440 to 420 by default. z keeps moveRoot's
        // current depth.
        localPosition.x = Mathf.Clamp(localPosition.x, OffsetXLimit.min, OffsetXLimit.max);
        moveRoot.localPosition = localPosition;
        // One slider step per whole count from 0 to totalCount, so 5 items give 6 slider
        // positions.
        CountSlider.numberOfSteps = totalCount + 1;
        Refresh();
    }

    public void HideCountSelector()
    {
        gameObject.SetActive(false);
    }

    public void OnConfirm()
    {
        if (m_call != null)
        {
            m_call(count);
        }
        HideCountSelector();
        SVGameManager.Instance.SaveUserBlob(true);
    }

    private void Refresh(bool withSlider = true)
    {
        CountText.text = count.ToString();
        object[] args = new object[4]
        {
            "item",
            m_item,
            "amount",
            count
        };
        // The args array passes the item name and the current count to the localized discard text.
        DescText.text = string.Format(LanguageConfManager.Instance.GetLanguageStrByKey("VaultDelete_xDiscardLabel"), args);
        if (withSlider)
        {
            // Converts the count back to a 0 to 1 slider fraction. For example, 4 of 10 gives 0.4.
            CountSlider.sliderValue = (float)count * 1f / (float)m_totalCount;
        }
    }
}
