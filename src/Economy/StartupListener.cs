/*
 * Callback for startup: an error code with a message, or a plain success.
 */
namespace Economy
{
	public interface StartupListener {
		void OnError(EconomyErrorCode errorCode, string errorMessage);
		void OnSuccess();
	}
}
