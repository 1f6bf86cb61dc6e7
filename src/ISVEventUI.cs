// A panel of the event dialog that shows an event.
public interface ISVEventUI
{
    void Setup(SVEvent currentEvent);
}
