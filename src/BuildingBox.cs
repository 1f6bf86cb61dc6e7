/*
 * Draws a red editor wire box at position plus center, BoxSize.x by boxHeight by BoxSize.y.
 */
using UnityEngine;

public class BuildingBox : MonoBehaviour {
	public Vector2 BoxSize = new Vector2 ();
	public Vector3 center = new Vector3 ();
	public float boxHeight = 50;
	private Vector3 B3Size = new Vector3 ();


	public void OnDrawGizmos()
	{
		B3Size.x = BoxSize.x;
		B3Size.z = BoxSize.y;
		B3Size.y = boxHeight;
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube (transform.position + center, B3Size);

	}

	public void OnDrawGizmosSelected()
	{
	}
}
