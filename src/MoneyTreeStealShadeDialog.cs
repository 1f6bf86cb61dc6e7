/*
 * Darkens the screen during a money tree steal. On start it spreads the HUD out and adds a
 * vignette child. On close it restores the HUD and ends interaction mode.
 */
using UnityEngine;

public class MoneyTreeStealShadeDialog : MonoBehaviour
{
    private GameObject Vignette;
    public GameObject VignettePrefab;
			
    void Start ()
    {
        HUDTween.RaiseTween (HUDTweenType.disperse);
        Vignette = Instantiate (VignettePrefab, Vector3.zero, Quaternion.identity) as GameObject;
        Vignette.transform.parent = transform;
        // Placed at local z = 400 with unit scale, so it follows the dialog.
        Vector3 pos = new Vector3 (0, 0, 400);
        Vignette.transform.localPosition = pos;
        Vignette.transform.localScale = Vector3.one;
        Vignette.GetComponent<Animation> ().Play ("Vignette_In");
    }
					
    // Update is called once per frame
    void Update ()
    {		
    }
	
    public void OnDialogClosing ()
    {
        MoneyTreeScript.instance.IsInteractionMode = false;
        HUDTween.RaiseReset (HUDTweenType.disperse);

        // Shown only in visit mode on level 5, while the PlayerPrefs key is empty. Setting the key
        // means the arrow appears once.
        if(SVGameManager.VisitMode && SVLevelManager.CurLevel == 5 && 
            PlayerPrefs.GetString("LimitVisitBackHome", string.Empty).Equals(string.Empty))
        {
            PlayerPrefs.SetString("LimitVisitBackHome", "Limited");     
            BouncyArrow.AttachArrow(SVUIManager.Instance.CurrentHud.GetComponent<HUD>().btnBackHome, BouncyArrow.ArrowDirection.Down, 0.1f);
        }
    }
	
    public void OnCloseButton ()
    {
        // Closing stops the steal only when CanStopSteal allows it.
        if (MoneyTreeScript.instance.CanStopSteal) {
            MoneyTreeScript.instance.StopSteal (true);
        }
    }
}
