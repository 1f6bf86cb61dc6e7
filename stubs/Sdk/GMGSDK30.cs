// Stand-in for the publisher's GMGSDK 3.0 entities: banner positions.
namespace GMGSDK30.Entities
{
    public enum DefaultPosition
    {
        BottomCenter,
        TopCenter,
    }
}
