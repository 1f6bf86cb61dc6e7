using UnityEngine;

namespace RalmeBex
{
    // The chat tab of the family main panel (its content comes from the prefab).
    public class FamilyChatContent : MonoBehaviour
    {
    }
}
