/*
 * Holds a pedestrian path string with its bornPoint and odds values.
 */
using UnityEngine;

public class MarketPedestrianPathText
{
	public int bornPoint;

	public string path;

	public int odds;
}
