// The store's goods tutorial arrow: shown over the goods; while forced, the store's other buttons do nothing.
using UnityEngine;

public class IntroduceGoodsTutorial : MonoBehaviour
{
    public GameObject arrowTips;
    public bool forceUnclickable;

    public Animator Animator { get; private set; }
    public AnimController SoundController { get; private set; }
    public StorePanel Panel { get; private set; }

    public void Init(Animator animator, AnimController soundController, StorePanel panel)
    {
        Animator = animator;
        SoundController = soundController;
        Panel = panel;
        bool tutorial = FTUEManager.IsFTUEActive();
        forceUnclickable = tutorial;
        if (arrowTips != null)
        {
            arrowTips.SetActive(tutorial);
        }
    }
}
