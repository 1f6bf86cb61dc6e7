/*
 * After the base Start, finds the object named by param1 and activates it. This class doesn't set
 * completion itself.
 */
using UnityEngine;

public class MarketShowGameObjectAction : SVProtoActionController
{
    public string gameObjectName;
    public MarketShowGameObjectAction(SVProtoAction data)
        : base(data)
    {
    gameObjectName = data.param1;

    }
    public override void Start()
    {
        base.Start();
        GameObject buying = GameActionUtils.FindObjectByName(gameObjectName);
        buying.SetActive(true);
    }
}
