/*
 * Family roles in declaration order, with LEADER at 0 and NORMAL at 4.
 */
namespace RalmeBex
{
	public enum FamilyJob
	{
		LEADER,
		SECOND,
		ZHANGLAO,
		JINGYING,
		NORMAL,
	};
}
