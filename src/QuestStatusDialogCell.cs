// SKELETON
using UnityEngine;

public class QuestStatusDialogCell : MonoBehaviour
{
}
