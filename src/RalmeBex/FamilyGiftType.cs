/*
 * Family gift kinds with explicit values 1 to 5, followed by ADConGift at 9.
 */
namespace RalmeBex
{
	public enum FamilyGiftType
	{
	    SigninGift = 1,
	    WelfareGift = 2,
	    RankingGift = 3,
		ConGift = 4,
		ConWeekGift = 5,
		ADConGift = 9,
	};
}
