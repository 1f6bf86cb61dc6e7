/*
 * Repositions both option grids from a callback scheduled through CoroutineHelper each time the
 * page is enabled, so the grids are laid out again whenever the page is shown.
 */
using UnityEngine;

public class PlayerSuitClothPage : MonoBehaviour 
{
    public UIGrid partGrid;

    public UIGrid skinGrid;

    public GameObject go;
    // Use this for initialization
    void Start () 
    {
        go = gameObject;
    }

    private void OnEnable()
    {
        CoroutineHelper.StartYieldWaitFrameEndCallback(() =>
        {
            partGrid.Reposition();
            skinGrid.Reposition();
        });
    }
}
