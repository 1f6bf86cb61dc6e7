using System;
using System.Collections.Generic;

namespace Economy
{
    // One purchase or virtual transaction as the economy keeps it: its state, its purchase and what it adjusts.
    public class TransactionRecord
    {
        public string TransactionIdentifier;
        public DateTime Timestamp;
        public TransactionStatus Status;
        public Purchase Purchase;
        public string Type;
        public int Track;
        public int Checkpoint;
        public Snid Snid;
        public List<AccountAdjustmentRecord> Adjustments;
        public bool IsVirtual;
        public string EconomyDigest;

        public TransactionRecord(string transactionIdentifier, DateTime timestamp, TransactionStatus status, Purchase purchase, string type,
            int track = -1, int checkpoint = -1, Snid snid = Snid.None, List<AccountAdjustmentRecord> adjustments = null,
            bool isVirtual = false, string economyDigest = null)
        {
            TransactionIdentifier = transactionIdentifier;
            Timestamp = timestamp;
            Status = status;
            Purchase = purchase;
            Type = type;
            Track = track;
            Checkpoint = checkpoint;
            Snid = snid;
            Adjustments = adjustments ?? new List<AccountAdjustmentRecord>();
            IsVirtual = isVirtual;
            EconomyDigest = economyDigest;
        }

        public List<AccountAdjustmentRecord> CurrencyAdjustmentRecords()
        {
            return Adjustments.FindAll(a => a.IsCurrencyAdjustment());
        }

        public List<AccountAdjustmentRecord> GoodAdjustmentRecords()
        {
            return Adjustments.FindAll(a => a.IsGoodAdjustment());
        }

        public bool IsAtFinalState()
        {
            return Status == TransactionStatus.Finished || Status == TransactionStatus.Failed || Status == TransactionStatus.Reconciled;
        }

        public Dictionary<string, object> ToDictionary()
        {
            List<object> adjustments = new List<object>();
            foreach (AccountAdjustmentRecord a in Adjustments)
            {
                adjustments.Add(a.ToDictionary());
            }
            return new Dictionary<string, object>
            {
                { "id", TransactionIdentifier },
                { "timestamp", DateUtils.DateToISO8601(Timestamp) },
                { "status", Status.ToString() },
                { "purchase", Purchase != null ? Purchase.ToDictionary() : null },
                { "type", Type },
                { "track", Track },
                { "checkpoint", Checkpoint },
                { "snid", (int)Snid },
                { "adjustments", adjustments },
                { "virtual", IsVirtual },
                { "digest", EconomyDigest },
            };
        }

        public static TransactionRecord FromDictionary(Dictionary<string, object> dict)
        {
            List<AccountAdjustmentRecord> adjustments = new List<AccountAdjustmentRecord>();
            foreach (Dictionary<string, object> a in LTUtil.GetList(dict, "adjustments"))
            {
                adjustments.Add(AccountAdjustmentRecord.FromDictionary(a));
            }
            return new TransactionRecord(
                DictionaryUtils.GetString(dict, "id"),
                DateUtils.DateFromISO8601(DictionaryUtils.GetString(dict, "timestamp")),
                LTUtil.GetOrDefault(dict, "status", TransactionStatus.Pending),
                Purchase.FromDictionary(LTUtil.GetDictionary(dict, "purchase")),
                DictionaryUtils.GetString(dict, "type"),
                LTUtil.GetOrDefault(dict, "track", -1),
                LTUtil.GetOrDefault(dict, "checkpoint", -1),
                (Snid)LTUtil.GetOrDefault(dict, "snid", 0),
                adjustments,
                LTUtil.GetOrDefault(dict, "virtual", false),
                DictionaryUtils.GetString(dict, "digest"));
        }
    }
}
