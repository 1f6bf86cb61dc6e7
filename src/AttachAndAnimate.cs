using UnityEngine;

public class AttachAndAnimate : MonoBehaviour
{
}
