/*
 * Holds a list of child slots that WelfareDialog_GiftPackage fills with award items or gift
 * panels.
 */
using UnityEngine;

public class WelfareAdditionInfo : MonoBehaviour {

    public GameObject[] OverrideListItem;
}
