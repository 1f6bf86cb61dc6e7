/*
 * Holds integer X and Y values that BouncyArrow adds when it attaches here.
 */
using UnityEngine;

public class BouncyArrowOffset : MonoBehaviour {

	public int OffsetX = 0;
	public int OffsetY = 0;
	public int OffsetZ = 0;
}
