using UnityEngine;

namespace RalmeBex
{
    // The chat tab of the family main panel: the family chat (its content comes from the prefab).
    [RequireComponent(typeof(FamilyChatScript))]
    public class FamilyChatContent : MonoBehaviour
    {
    }
}
