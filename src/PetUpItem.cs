using UnityEngine;

public class PetUpItem : MonoBehaviour
{
}
