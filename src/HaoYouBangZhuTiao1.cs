/*
 * Slot objects, count label and icon that a steal tooltip fills.
 */
using UnityEngine;

public class HaoYouBangZhuTiao1 : MonoBehaviour 
{
    public GameObject[] gbs;
    public UILabel shuliang;
    public UISprite icon;

	 void Start () 
    {

	} 

    void Update()
    {
	
    }
}
