/*
 * Tip display styles, numbered in declaration order starting with TIP_TYPE_NORMAL at 0.
 */
namespace Framework
{
	public enum TipStyle
	{
	    TIP_TYPE_NORMAL,
	    TIP_TYPE_HORIZONTAL,
	    TIP_TYPE_VERTICAL,
	    TIP_TYPE_SYSTEM
	};
}
