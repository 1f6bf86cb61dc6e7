/*
 * Plain data holder pairing an integer item id with a name and a string id.
 */
using System;

public class Items
{
	public int itemId;
	public String name;
	public String id;
}
