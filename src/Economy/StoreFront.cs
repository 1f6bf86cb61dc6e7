/*
 * Declares the store-side flow for real-money purchases. Purchase starts from an Item and its
 * extra properties. Other methods create, finish, close, reconcile or record a failed
 * RealMoneyPurchase.
 */
using System.Collections.Generic;
namespace Economy
{
	public interface StoreFront {
		void ClosePurchase(RealMoneyPurchase purchase);
		/// <summary>
		/// Builds a failed purchase from raw identifiers instead of an existing RealMoneyPurchase.
		/// </summary>
		void CreateFailedPurchase(string transactionIdentifier, string itemSku, string variantCode, string errorMessage);
		void CreatePurchase(RealMoneyPurchase purchase, string transactionIdentifier);
		void EnableLogging();
		void FinishPurchase(RealMoneyPurchase purchase);
		void Initialize();
		void OnDestroy();
		void Purchase(Item item, Dictionary<string, object> additionalProperties);
		void ReconcilePurchase(RealMoneyPurchase purchase);
		void RecordFailedPurchase(RealMoneyPurchase purchase);
		void RestoreNonConsumablePurchases();
		void Startup();
		void UpdateItemPrices(List<string> itemSkus);
	}
}
