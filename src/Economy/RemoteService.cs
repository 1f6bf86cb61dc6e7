/*
 * Declares the remote calls the economy layer can make: incentives, in-app purchase steps, virtual
 * transactions, custom attributes, counters, and account or catalog fetches. Most calls take a
 * RemoteRequestListener that receives the outcome. Initialize and OnDestroy mark the start and end
 * of the service's lifetime.
 */
using System.Collections.Generic;

namespace Economy
{
	public interface RemoteService {
		void ApplyIncentive(Dictionary<string, object> parameters, RemoteRequestListener listener);
		void CreateIAPPurchase(Dictionary<string, object> parameters, RemoteRequestListener listener);
		void CreateVirtualTransaction(Dictionary<string, object> parameters, RemoteRequestListener listener);
		/// <summary>
		/// This batch form takes a List&lt;object&gt; of entries rather than a single parameter
		/// dictionary.
		/// </summary>
		void CreateVirtualTransactions(List<object> parameters, RemoteRequestListener listener);
		void FailIAPPurchase(Dictionary<string, object> parameters, RemoteRequestListener listener);
		void FetchAllCustomAttributes(Dictionary<string, object> parameters, RemoteRequestListener listener);
		/// <summary>
		/// The fetch calls take no parameters, only the listener.
		/// </summary>
		void FetchCurrenciesAndGoods(RemoteRequestListener listener);
		void FetchItemCatalog(RemoteRequestListener listener);
		void FetchRealMoneyPurchases(RemoteRequestListener listener);
		void FetchStartupData(RemoteRequestListener listener);
		void FetchUserAccountData(RemoteRequestListener listener);
		void FinishIAPPurchase(Dictionary<string, object> parameters, RemoteRequestListener listener);
		int GetServerRejectedRequestCode();
		void Initialize();
		/// <summary>
		/// LogCount takes no listener, so the caller gets no result back.
		/// </summary>
		void LogCount(Dictionary<string, object> parameters);
		void OnDestroy();
		void PrepareIncentive(Dictionary<string, object> parameters, RemoteRequestListener listener);
		void RevertTransactions(Dictionary<string, object> parameters, RemoteRequestListener listener);
		void ScreenIAPPurchase(Dictionary<string, object> parameters, RemoteRequestListener listener);
		void StoreCounters(Dictionary<string, object> parameters, RemoteRequestListener listener);
		void StoreCustomAttributes(Dictionary<string, object> parameters, RemoteRequestListener listener);
	}
}
