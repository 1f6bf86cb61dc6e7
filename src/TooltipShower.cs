/*
 * Resolves the text for Package and Key at Start or whenever UpdateLocale is called, and on click
 * shows that cached text in a tooltip on this object.
 */
using UnityEngine;
using CYRINO.Dravalin.ZLocalization;

public class TooltipShower : MonoBehaviour 
{
	public string Key;
	public GameObject TooltipPrefab;
	public string Package = "Dialogs";
	
	private string _localizedText = string.Empty; 
	
	private void OnClick()
	{
		SVTooltip.AddTooltip(gameObject, TooltipPrefab, _localizedText);
	}
	
	private void Start()
	{
		UpdateLocale(Package, Key);
	}
	
	public void UpdateLocale(string package, string key)
	{
		Package = package;
		Key = key;
		_localizedText = ZLoc.T(Package, Key);
	}
}
