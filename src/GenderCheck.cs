/*
 * Holds the checkbox, sprites and highlight effect of one gender option.
 */
using UnityEngine;

public class GenderCheck : MonoBehaviour
{
	private void Start()
	{
	    
	}

	public UICheckbox checkBox;

	public UISprite selected;

	public UISprite unselected;

	public GameObject effect;
}
