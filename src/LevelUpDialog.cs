// The level-up dialog: shows the new level; while it is open, others can reach it through Instance.
using UnityEngine;

public class LevelUpDialog : MonoBehaviour
{
    public static LevelUpDialog Instance;

    public UILabel LevelLabel;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        if (LevelLabel != null)
        {
            LevelLabel.text = SVLevelManager.CurLevel.ToString();
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
