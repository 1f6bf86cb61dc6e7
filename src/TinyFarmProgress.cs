/*
 * Drives a timed progress bar. Setup sets the title and sound for the action type and stores a
 * callback. Each frame then adds speed times the frame time to a value running from 0 to 100 and
 * shows its floor on the slider and label. Once the value reaches 100, it runs the callback and
 * destroys its own GameObject.
 */
using UnityEngine;
using System;

public class TinyFarmProgress : MonoBehaviour
{
    public static TinyFarmProgress Instance;

    private TinyFarmProgressType tinyFarmProgressType;
    public UILabel titleLabel;
    public UISlider progressBar;
    public UILabel progressLabel;
    private float progress = 0;
    public int speed = 30;

    public Action callback;
    void Start()
    {
        Instance = this;
        progress = 0;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    void Update()
    {
        UpdateProgress();
    }

    public void Setup(TinyFarmProgressType type, System.Action callback)
    {
        this.tinyFarmProgressType = type;
        this.callback = callback;
        switch (this.tinyFarmProgressType)
        {
            case TinyFarmProgressType.FEED:
                titleLabel.text = "喂食中...";
                TinyFarm.PlaySound("wsz", "Sounds/TinyFarmSound/");
                break;
            case TinyFarmProgressType.MOOD:
                titleLabel.text = "抚摸中...";
                TinyFarm.PlaySound("kiss", "Sounds/TinyFarmSound/");
                break;
            case TinyFarmProgressType.SALE:
                titleLabel.text = "出售中...";
                break;
            default:
                break;
        }
    }

    public void UpdateProgress()
    {
        progress += speed * Time.deltaTime;
        if (progressBar != null)
        {
            // The floored value is scaled to the slider's 0–1 range, so progress 47.8 shows 0.47
            // and "47%". At the default speed of 30, the bar fills in about 3.3 seconds.
            progressBar.sliderValue = Mathf.Floor(progress) / 100;
        }
        if (progressLabel != null)
        {
            progressLabel.text = Mathf.Floor(progress) + "%";
        }

        if (progress >= 100)
        {
            // Setup must have supplied the callback before progress reaches 100, because it is
            // invoked without a null check.
            callback();
            Destroy(this.gameObject);
        }
    }
}
