/*
 * Social network identifiers with fixed integer values, where None is 0 and Unknown is -1.
 */
namespace Economy
{
	public enum Snid
	{
	    Anonymous = 24,
	    Cn360 = 106,
	    Facebook = 1,
	    Gwf = 22,
	    Kakao = 105,
	    None = 0,
	    Omgpop = 31,
	    Twitter = 17,
	    LT = 18,
        LTLive = 104,
        Unknown = -1,
	};
}
