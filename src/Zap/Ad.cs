// An ad offered by the ad engine: its id, placement and kind of creative.
namespace Zap
{
    public class Ad
    {
        public string id;
        public string placement;
        public AdCreativeType creativeType;
    }
}
