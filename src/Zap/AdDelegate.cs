/*
 * Callbacks for an ad's display lifecycle; credit also receives the AdCredit granted.
 */
namespace Zap
{
	public interface AdDelegate
	{
		void credit(Ad ad, AdCredit credit);
		void onDismissed(Ad ad);
		void onDisplayed(Ad ad);
		void onFailedToDisplay(Ad ad);
	}
}
