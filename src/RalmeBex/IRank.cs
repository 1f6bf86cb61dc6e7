/*
 * Contract for a rank entry with a settable RankType and a validity flag.
 */
namespace RalmeBex
{
    public interface IRank
    {
        RankType type
        {
            get;
            set;
        }

        bool valid
        {
            get;
            set;
        }
    }
}
