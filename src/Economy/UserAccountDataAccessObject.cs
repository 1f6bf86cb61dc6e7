/*
 * Local storage contract for the user account. It has getter and setter pairs for balances,
 * inventory counts and expiries, cohorts, timestamps, login id, server time offset and track. The
 * setters for collections, offset and track return a bool, and the timestamp and login setters
 * return nothing. Adjustments and transactions are applied through separate methods.
 */
using System;
using System.Collections.Generic;

namespace Economy
{
	public interface UserAccountDataAccessObject {
		void ApplyAccountAdjustment(AccountAdjustmentRecord adjustment);
		void ApplyTransaction(TransactionRecord transaction);
		Dictionary<string, long> GetBalances();
		DateTime GetCatalogTimestamp();
		List<Cohort> GetCohorts();
		DateTime GetGoodsTimestamp();
		Dictionary<string, long> GetInventory();
		Dictionary<string, DateTime> GetInventoryExpiries();
		string GetLoginIdentification();
		TimeSpan GetServerTimeOffset();
		int GetTrack();
		bool SetBalances(Dictionary<string, long> balances);
		void SetCatalogTimestamp(DateTime dateTime);
		bool SetCohorts(List<Cohort> cohorts);
		void SetGoodsTimestamp(DateTime dateTime);
		bool SetInventory(Dictionary<string, long> inventory);
		bool SetInventoryExpiries(Dictionary<string, DateTime> inventory);
		void SetLoginIdentification(String loginIdentification);
		bool SetServerTimeOffset(TimeSpan serverTimeOffset);
		bool SetTrack(int track);
		void WipeAll();
	}
}
