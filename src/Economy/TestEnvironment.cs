/*
 * Test environments numbered in declaration order, so None is 0 and the default.
 */
namespace Economy
{
	public enum TestEnvironment
	{
	    None, Smoke, Staging, StagingHttpDirect, Development, StagingHybrid, SmokeHybrid
	};
}
