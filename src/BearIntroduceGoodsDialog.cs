using UnityEngine;

// The shop keeper's speech bubble when the player first enters the store; closing it starts the goods
// tour (the tutorial arrow) unless it was only a remark (isClosePanel).
public class BearIntroduceGoodsDialog : MonoBehaviour
{
    public UILabel LevelLabel;
    public bool isClosePanel;

    private StorePanel parent;
    private IntroduceGoodsTutorial tutorial;

    public void Init(StorePanel parent, IntroduceGoodsTutorial tutorial)
    {
        this.parent = parent;
        this.tutorial = tutorial;
        gameObject.SetActive(false);
    }

    void OnClick()
    {
        gameObject.SetActive(false);
        if (!isClosePanel && tutorial != null && tutorial.arrowTips != null)
        {
            tutorial.arrowTips.SetActive(true);
        }
        if (parent != null)
        {
            parent.waitTime = 0;
        }
    }
}
