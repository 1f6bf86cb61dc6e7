// The engine's event hub as named from the SVGame namespace: the same hub, the same events.
namespace SVGame
{
    public class SVEngineNotifications : global::SVEngineNotifications
    {
    }
}
