using UnityEngine;

public class CharacterCard : MonoBehaviour
{
}
