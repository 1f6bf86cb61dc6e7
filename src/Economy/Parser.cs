using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Economy
{
    // Reads the Economy server's answers. A signature is the lowercase hex SHA-256 of the signed text:
    // a transaction signs "id;code:amount;..." (currency adjustments, then goods), player data signs
    // "code=amount;..." of its balances and then its goods, each sorted by code.
    public static class Parser
    {
        public const string PLAYER = "player";
        public const string BALANCES = "balances";
        public const string GOODS = "goods";
        public const string SIGNATURE = "signature";

        public static TransactionRecord ParseTransaction(Dictionary<string, object> data, List<string> currencyCodes)
        {
            return Parse(DictionaryUtils.GetDictionary(data, JsonFields.TRANSACTION), false);
        }

        public static TransactionRecord ParseVirtualTransaction(Dictionary<string, object> data, List<string> currencyCodes)
        {
            return Parse(DictionaryUtils.GetDictionary(data, JsonFields.VIRTUAL_TRANSACTION), true);
        }

        public static string ParseTransactionSignature(Dictionary<string, object> data)
        {
            return DictionaryUtils.GetString(DictionaryUtils.GetDictionary(data, JsonFields.TRANSACTION), SIGNATURE);
        }

        public static bool CheckTransactionSignature(string transactionId, List<AccountAdjustmentRecord> currencyAdjustments,
            List<AccountAdjustmentRecord> goodAdjustments, string signature)
        {
            var text = new StringBuilder(transactionId);
            foreach (AccountAdjustmentRecord a in currencyAdjustments)
            {
                text.Append(';').Append(a.Code).Append(':').Append(a.GetAmountPlusOrMinus().ToString(CultureInfo.InvariantCulture));
            }
            foreach (AccountAdjustmentRecord a in goodAdjustments)
            {
                text.Append(';').Append(a.Code).Append(':').Append(a.GetAmountPlusOrMinus().ToString(CultureInfo.InvariantCulture));
            }
            return signature != null && signature == Sign(text.ToString());
        }

        // Every balance and good that the answer carries (adjustment records already tell currencies from goods);
        // null when it carries no player data.
        public static PlayerData ParsePlayerData(Dictionary<string, object> data, List<Currency> currencies)
        {
            Dictionary<string, object> player = DictionaryUtils.GetDictionary(data, PLAYER);
            if (player == null)
            {
                return null;
            }
            var result = new PlayerData { Signature = DictionaryUtils.GetString(player, SIGNATURE) };
            ReadAmounts(DictionaryUtils.GetDictionary(player, BALANCES), result.Balances);
            ReadAmounts(DictionaryUtils.GetDictionary(player, GOODS), result.Goods);
            return result;
        }

        public static bool CheckPlayerDataSignatures(PlayerData playerData)
        {
            if (playerData == null)
            {
                return false;
            }
            var text = new StringBuilder();
            AppendSorted(text, playerData.Balances);
            AppendSorted(text, playerData.Goods);
            return playerData.Signature != null && playerData.Signature == Sign(text.ToString());
        }

        public static string Sign(string text)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(text));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        private static TransactionRecord Parse(Dictionary<string, object> dict, bool isVirtual)
        {
            if (dict == null)
            {
                return null;
            }
            TransactionRecord record = TransactionRecord.FromDictionary(dict);
            record.IsVirtual = isVirtual;
            return record;
        }

        private static void ReadAmounts(Dictionary<string, object> source, Dictionary<string, long> target)
        {
            if (source == null)
            {
                return;
            }
            foreach (KeyValuePair<string, object> pair in source)
            {
                target[pair.Key] = Convert.ToInt64(pair.Value, CultureInfo.InvariantCulture);
            }
        }

        private static void AppendSorted(StringBuilder text, Dictionary<string, long> amounts)
        {
            var codes = new List<string>(amounts.Keys);
            codes.Sort(StringComparer.Ordinal);
            foreach (string code in codes)
            {
                text.Append(text.Length > 0 ? ";" : "").Append(code).Append('=').Append(amounts[code].ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
