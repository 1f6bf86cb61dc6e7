/*
 * Turns shop entries from XML nodes into ShopMaterial objects. LoadMaterial reads each attribute
 * into a field, and Item.LoadList splits the items attribute into reward Item entries. The cdTime,
 * probility and count fields are not set here.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ShopMaterial {
	public int id;
	public DateTime cdTime = DateTime.Now;
	public int pricetype;
	public float price;
	public string icon;
	public string[] desc;
	public string descKey;
	public int MinlimitLv;
	public int MaxlimitLv;
	public float discount;
	public int sailtab;
	public string name;
	public int group;

	public int probility;
	public List<Item> items;
	public int count;
	public class Item {
		public string key = string.Empty;
		public int amount;
		public string icon = string.Empty;
		/// <summary>
		/// Reads one comma-separated entry: key, then amount, then an optional icon. For example,
		/// "gold,5,1.5" gives key "gold", amount 5 and icon "1.5". An amount that is not a number
		/// leaves 0. An entry with no comma makes tmp[1] throw IndexOutOfRangeException.
		/// </summary>
		public Item(String str){
			string[] tmp = str.Split(',');
			string tk = tmp[0];
			string ta = tmp[1];
			this.key = tk;
			int.TryParse(ta, out this.amount);
			if (tmp.Length > 2) {
				string ti = tmp[2];
				this.icon = ti;
			}
		}
		public float getIconToFloat() {
			float num = 0f;
			// If icon is empty or not numeric, TryParse fails and the method returns 0.
			float.TryParse(icon, out num);
			return num;
		}
		/// <summary>
		/// A null string gives an empty list. "a,1|b,2" gives two items.
		/// </summary>
		public static List<Item> LoadList(String str) {
			List<Item> list = new List<Item>();
			if (str != null) {
				string[] arr = str.Split ('|');
				foreach (string s in arr) {
					Item item = new Item (s);
					list.Add (item);
				}
			}
			return list;
		}
	}
	public static ShopMaterial LoadMaterial(XMLNode node) {
		// Price and discount use InvariantCulture, so "1.5" parses the same on every device
		// locale.
		var ret = new ShopMaterial {
			id = Convert.ToInt32(node.GetValue("@id")),
			price = (float)Convert.ToDouble(node.GetValue("@price"), System.Globalization.CultureInfo.InvariantCulture),
			pricetype = Convert.ToInt32(node.GetValue("@pricetype")),
			icon = node.GetValue("@icon"),
			name = node.GetValue("@name"),
			desc = node.GetValue("@desc").Split('|'),
			items = Item.LoadList(node.GetValue("@items")),
			MinlimitLv = Convert.ToInt32(node.GetValue("@MinlimitLv")),
			MaxlimitLv = Convert.ToInt32(node.GetValue("@MaxlimitLv")),
			descKey = node.GetValue("@descKey"),
			group = Convert.ToInt32(node.GetValue("@group")),
			sailtab = Convert.ToInt32(node.GetValue("@sailtab")),
			discount = (float)Convert.ToDouble(node.GetValue("@discount"), System.Globalization.CultureInfo.InvariantCulture)
		};
		return ret;
	}
}
