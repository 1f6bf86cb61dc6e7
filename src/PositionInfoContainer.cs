/*
 * Holds a list of GameObjects assigned in the inspector.
 */
using System.Collections.Generic;

public class PositionInfoContainer : UnityEngine.MonoBehaviour
{
    public List<UnityEngine.GameObject> _posList;
}
