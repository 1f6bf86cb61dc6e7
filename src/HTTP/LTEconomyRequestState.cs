/*
 * Request progress states in order: Waiting at 0, Reading at 1, Done at 2.
 */
namespace HTTP
{
	public enum LTEconomyRequestState
	{
	    Waiting,
	    Reading,
	    Done
	};
}
