/*
 * One clickable rank reward entry that holds its config and message; a click runs whatever
 * onClicked action its creator set.
 */
using System;
using UnityEngine;

public class RankAward : MonoBehaviour
{
	public UILabel bonusLabel;

	public Currency.Item item;
	
	public System.Action onClicked;

    public  RalmeBex.RankBonusConf _conf;

	public FmMessage _msg;

	void Start()
	{
	}
	void OnEnable()
	{
	}

	void OnClick()
	{
		if (item != null) {
		}


		if (onClicked != null) {
			onClicked ();
		}
	}
}
