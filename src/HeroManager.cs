using UnityEngine;

public class HeroManager : MonoBehaviour
{
}
