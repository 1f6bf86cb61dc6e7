/*
 * Serializable holder for an array of scene GameObjects that together make up one path.
 */
using UnityEngine;

[System.Serializable]
public class CTruckPath {
    public GameObject[] pathitems;
}
