/*
 * Task kinds in declaration order; NONE is 4, so the default value is COMMON.
 */
namespace RalmeBex
{
	public enum TaskType
	{
		COMMON,
		TREE,
		FEED,
		FONDLE,
		NONE,
	};
}
