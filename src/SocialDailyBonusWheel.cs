using UnityEngine;

// The daily bonus prize wheel: a tap spins it when allowed; the manager picks the prize slot and the wheel turns there.
public class SocialDailyBonusWheel : MonoBehaviour
{
    public GameObject[] Slots = new GameObject[0];
    public Transform Disc;
    public float SpinSeconds = 3f;
    public int ExtraTurns = 3;

    public bool CanSpin;

    private float elapsed;
    private float startAngle;
    private float endAngle;

    public bool Spinning { get; private set; }

    void OnClick()
    {
        if (!CanSpin || Spinning || SocialDailyBonusManager_New.Instance == null || Slots.Length == 0)
        {
            return;
        }
        // The spin controls are hidden once the day's spins are used.
        SocialDailyBonusDialog dialog = SocialDailyBonusDialog.Instance;
        if (dialog != null && dialog.leftPanel != null && !dialog.leftPanel.activeSelf)
        {
            return;
        }
        int slot = SocialDailyBonusManager_New.Instance.ChoosePrize();
        Transform disc = Disc != null ? Disc : transform;
        startAngle = disc.localEulerAngles.z;
        endAngle = -(360f * ExtraTurns + (slot - 1) * 360f / Slots.Length);
        elapsed = 0f;
        Spinning = true;
    }

    void Update()
    {
        if (!Spinning)
        {
            return;
        }
        elapsed += Time.deltaTime;
        float t = Mathf.Clamp01(elapsed / SpinSeconds);
        float eased = 1f - (1f - t) * (1f - t);
        Transform disc = Disc != null ? Disc : transform;
        disc.localEulerAngles = new Vector3(0f, 0f, Mathf.Lerp(startAngle, endAngle, eased));
        if (t >= 1f)
        {
            Spinning = false;
            if (SocialDailyBonusManager_New.WheelStopEvt != null)
            {
                SocialDailyBonusManager_New.WheelStopEvt();
            }
        }
    }
}
