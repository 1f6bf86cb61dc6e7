/*
 * Changes the first star-NPC task on Update: 0 pauses it, 1 resumes it, 2 resumes it with one
 * second left. Larger values change nothing but still complete, and negative values resume it.
 */
using UnityEngine;

public class ForceSetStarNpcTaskState : SVProtoActionController
{
    public int state;

    public ForceSetStarNpcTaskState(SVProtoAction data)
        : base(data)
    {
        state = GetInt(data.param1);
    }

    public override void Update()
    {
        base.Update();
        MarketStarNpcTask task = MarketStarNpcManager.instance.taskList;
        // With no task, the action stays incomplete and tries again on the next Update.
        if (task == null || task.taskList.Count == 0)
            return;

        if (task != null && task.taskList.Count > 0)
        {
            if (state <= 1)
            {
                task.taskList[0].pause = (state == 0);
            }
            else if (state == 2)
            {
                task.taskList[0].pause = false;
                task.taskList[0].leftSeconds = 1;
            }
        }

        _isComplete = true;
    }
}
