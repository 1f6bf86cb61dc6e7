/*
 * Closes its own dialog through the UI manager when CloseBtn runs.
 */
using UnityEngine;

public class UnicomVipDiscription : MonoBehaviour
{

    void Start ()
    {
       
    }
	
    void CloseBtn()
    {
        SVUIManager.Instance.CloseDialog(this.gameObject);
    }
    
}
