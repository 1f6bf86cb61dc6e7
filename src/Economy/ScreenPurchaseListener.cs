/*
 * Callback for screening a purchase; success reports whether the purchase was rejected.
 */
namespace Economy
{
	public interface ScreenPurchaseListener {
		void OnError(EconomyErrorCode errorCode, string errorMessage);
		void OnSuccess(bool isRejected);
	}
}
