// What watching an ad earns: a reward kind and its value.
namespace Zap
{
    public class AdCredit
    {
        public string type;
        public string value;
    }
}
