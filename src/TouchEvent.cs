/*
 * When interacting with objects, we need to let them know when they're being hit.
 * */
public class TouchEvent : EntityEvent
{
	public const string TINT_BEGIN_EVENT = "TouchEvent_TintBegin";
	public const string TINT_END_EVENT = "TouchEvent_TintEnd";
	public const string HIGHLIGHT_BEGIN_EVENT = "TouchEvent_HighlightBegin";
	public const string HIGHLIGHT_END_EVENT = "TouchEvent_HighlightEnd";
	
	/// <summary>
	/// CreateEvent defaults this to 0. The controller passes 2 for highlight begin.
	/// </summary>
	public int tintOrHighlight;
	
	public static TouchEvent CreateEvent(string value, int tintOrHighlight = 0)
    {
        TouchEvent e = new TouchEvent();
        e.Name = value;
        // The same string becomes both the Name and the Value.
        e.Value = value;
		e.tintOrHighlight = tintOrHighlight;
		
        return e;
    }
}
