/*
 * Groups inspector-assigned NGUI labels and sprites for one sale display, serialized together.
 */
using System;
using UnityEngine;

[Serializable]
public class ShowLab
{
	public UILabel sailCount;
	public UILabel sendMore;
	public UISprite countIcon;
	public UISprite countIconMore;
	public UILabel countUnit;
	public UILabel sailDesc;
}
