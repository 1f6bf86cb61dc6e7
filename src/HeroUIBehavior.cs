using UnityEngine;

public class HeroUIBehavior : MonoBehaviour
{
}
