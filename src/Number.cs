/*
 * Holds one number entry read from an XML node: its id, integer value and text form come from
 * attributes, and a non-numeric id or value throws.
 */
using UnityEngine;

public class Number {
	public int id;
	public int arabNum;//阿拉伯数字
	public string chineseNum;//中文数字
	
	public Number (){
	}
	
	public static Number Load(XMLNode node)
	{
		Number number = new Number();
		number.id = System.Convert.ToInt32(node.GetValue("@id"));
		number.arabNum = System.Convert.ToInt32(node.GetValue("@arabNum"));
		number.chineseNum = node.GetValue("@chineseNum");
		return number;
	}
}
