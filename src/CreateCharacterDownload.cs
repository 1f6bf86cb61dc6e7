using UnityEngine;

// The stand-in picture shown in place of a character whose model is not downloaded yet: its poster,
// a download button that starts the download, and the download progress.
public class CreateCharacterDownload : MonoBehaviour
{
    public delegate void StartLoadassetHander();

    public StartLoadassetHander StartLoadasset;

    public UISprite sprite;
    public UIButton downloadButton;
    public UISlider progressBar;
    public UILabel progressLabel;

    public void SetUpsprite(string posterName)
    {
        if (sprite != null)
        {
            sprite.spriteName = posterName;
        }
    }

    public void SetDownloadProgress(float value)
    {
        value = Mathf.Clamp01(value);
        if (progressBar != null)
        {
            progressBar.sliderValue = value;
        }
        if (progressLabel != null)
        {
            progressLabel.text = Mathf.RoundToInt(value * 100f) + "%";
        }
    }

    // The download button: starts the download and hides itself.
    void OnDownloadClick()
    {
        if (StartLoadasset == null)
        {
            return;
        }
        if (downloadButton != null)
        {
            downloadButton.gameObject.SetActive(false);
        }
        StartLoadasset();
    }
}
