// Why the ad engine could not give an ad for a placement.
namespace Zap
{
    public class AdError
    {
        public long code;
        public string message;
    }
}
