// Stage of an object that is finished with a tool; it tells the tool UI when the tool tap completed it.
public static class ObjectToolInteractStage
{
    public delegate void ToolCompleteHandler(IProtoToolInteractStage interactData);

    public static event ToolCompleteHandler ObjectToolCompleteTap;

    public static void RaiseObjectToolCompleteTap(IProtoToolInteractStage interactData)
    {
        if (ObjectToolCompleteTap != null)
        {
            ObjectToolCompleteTap(interactData);
        }
    }
}
