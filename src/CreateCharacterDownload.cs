using UnityEngine;

public class CreateCharacterDownload : MonoBehaviour
{
}
