/*
 * Holds the icon and count label for one reward slot inside a rank award panel.
 */
using UnityEngine;

public class RankAwardItem : MonoBehaviour
{
	
	public UISprite icon;
	public UILabel numlabel;
	
	void Start()
	{

	}
}
