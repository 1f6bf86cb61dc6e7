using UnityEngine;

// A stage of a staged object; the concrete stage's class name is the state it stands for.
public class ObjectStage : MonoBehaviour
{
}
