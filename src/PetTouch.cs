/*
 * Handles touches on a pet object: a tap calls setTouch on the pet's WalkPet, if one is attached.
 * Every path returns true.
 */
using UnityEngine;

public class PetTouch : SVTouchBehavior {
	
	public override bool OnTouch (SVGestureEvent gesture) {
		if (SVGameManager.VisitMode) {
			return true;
		}
		
		if (gesture == null) {
			return true;
		}
		
		if (gesture is SVTapEvent) {
			var walkPet = gameObject.GetComponent<WalkPet>();
			if (walkPet != null) {
				walkPet.setTouch();
			}
			return true;
		}
		return true;
	}
}
