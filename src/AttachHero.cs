using UnityEngine;

public class AttachHero : MonoBehaviour
{
}
