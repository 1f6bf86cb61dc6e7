/*
 * Sends the param3 message to the param1 scene object, but only when that object carries a
 * component whose type name matches param2.
 */
using UnityEngine;

public class MarketActivateFunctionAction : SVProtoActionController
{
    public string gameObjectName;
    public string typeName;
    public string FuncName;

    public MarketActivateFunctionAction(SVProtoAction data)
        : base(data)
    {
        gameObjectName = data.param1;
        typeName = data.param2;
        FuncName = data.param3;
    }

    public override void Start()
    {
        GameObject go = GameActionUtils.FindObjectByName(gameObjectName);
        Component c = go.GetComponent(typeName);
        if (c != null)
        {
            go.SendMessage(FuncName);
        }
    }
}
