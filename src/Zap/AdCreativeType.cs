/*
 * Ad creative formats: MRAID is 0 and Image is 1.
 */
namespace Zap
{
	public enum AdCreativeType
	{
		MRAID,
		Image
	};
}
