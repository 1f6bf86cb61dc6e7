// SKELETON
namespace Zap
{
    public class AdCredit
    {
    }
}
