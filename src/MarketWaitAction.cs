/*
 * Holds three tutorial wait steps that are polled every frame in Update. MarketWaitAction
 * completes once its summed frame time reaches param1 seconds. WaitCloseNpcSelectDialog completes
 * as soon as the star NPC panel is gone, or closes the panel itself after param1 seconds.
 * WaitStarNpcTaskState completes when the first star NPC task reaches the param1 state, with -1
 * and -2 as special checks, or when there is no task.
 */
using UnityEngine;

public class MarketWaitAction : SVProtoActionController
{
    public float secondsToWait;
    private float _accumulatedTime = 0;

    public MarketWaitAction(SVProtoAction data) : base(data) { 
        secondsToWait = GetFloat(data.param1);
    }


    public override void Update()
    {
        _accumulatedTime += Time.deltaTime;
        // For example, with a 1.5 s wait and 0.5 s frames, the time reaches 1.5 on the third frame
        // and the step completes.
        if (_accumulatedTime >= secondsToWait)
        {
            _isComplete = true;
        }
    }
}
public class WaitCloseNpcSelectDialog : SVProtoActionController {
    private float _accumulatedTime = 0;
    /// <summary>
    /// The constructor replaces this 2-second default with param1.
    /// </summary>
    public float secondsToWait = 2.0f;

    public WaitCloseNpcSelectDialog(SVProtoAction data) : base(data)
    { 
        secondsToWait = GetFloat(data.param1);
    }

    public override void Update()
    {
        if (MarketStarNpcPanel.instance == null) { 
            _isComplete = true;
            return;
        }
        _accumulatedTime += Time.deltaTime;
        if (_accumulatedTime >= secondsToWait)
        {
            SVUIManager.Instance.CloseDialog(MarketStarNpcPanel.instance.gameObject);
            _isComplete = true;
        }   
    }

}
/// <summary>
/// 新手引导-等待明星NPC任务是否处于某种状态
/// </summary>
public class WaitStarNpcTaskState : SVProtoActionController
{
    public int state;
    public WaitStarNpcTaskState(SVProtoAction data) : base(data) {
        state = GetInt(data.param1);
    }
    public override void Update()
    {
        base.Update();
        MarketStarNpcTask task = MarketStarNpcManager.instance.taskList;
        if (task != null && task.taskList.Count > 0)
        {
            //任务接取后马上完成了
            if (state == -1)
            {
                // For -1, any numeric task state below 20 counts as reached.
                if ((int)task.taskList[0].TaskState < 20)
                    _isComplete = true;
            }
            if (state == -2)
            {
                // For -2, the step is done when no star buyer exists or the buyer is in the
                // StarBuyerOut state.
                if (MarketStarNpcBuyer.instance == null || MarketStarNpcBuyer.instance.cur_State is StarBuyerOut)
                {
                    _isComplete = true;
                }
            }
            // A state passed as a plain value completes the step when it equals the first task's
            // numeric state.
            if ((int)task.taskList[0].TaskState == state)
            {
                _isComplete = true;
            }
        }
        else
        {
            // A missing or empty task list completes the step whatever state was asked for.
            _isComplete = true;
        }
    }
}
