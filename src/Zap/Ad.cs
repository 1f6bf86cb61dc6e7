// SKELETON
namespace Zap
{
    public class Ad
    {
    }
}
