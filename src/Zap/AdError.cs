// SKELETON
namespace Zap
{
    public class AdError
    {
    }
}
