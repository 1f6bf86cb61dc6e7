// Base of the quest dialogs: shows one quest and runs the action when the player closes it.
using System;
using UnityEngine;

public abstract class SVQuestDialog : MonoBehaviour
{
    public abstract void Setup(ProtoQuest quest, SVQuestDialogType dialogType, Action action);
}
