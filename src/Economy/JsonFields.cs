namespace Economy
{
    // Keys of the Economy server's JSON requests and answers.
    public static class JsonFields
    {
        public const string CHECKPOINT = "checkpoint";
        public const string ECONOMY_DIGEST = "economy_digest";
        public const string ERROR_REASON = "error_reason";
        public const string INCENTIVE = "incentive";
        public const string LOCALIZED_UNIT_PRICE_AMOUNT = "localized_unit_price_amount";
        public const string LOCALIZED_UNIT_PRICE_CURRENCY = "localized_unit_price_currency";
        public const string OCCURRED_AT = "occurred_at";
        public const string PLAYER_COUNTERS = "player_counters";
        public const string QUANTITY = "quantity";
        public const string RECEIPT_DATA = "receipt_data";
        public const string RECEIPT_SIGNATURE = "receipt_signature";
        public const string RECEIPT_USER = "receipt_user";
        public const string REJECT = "reject";
        public const string REVERT_TRANSACTION = "revert_transaction";
        public const string SKU = "sku";
        public const string TRANSACTION = "transaction";
        public const string TRANSACTIONS = "transactions";
        public const string TRANSACTION_IDENTIFIER = "transaction_identifier";
        public const string UNIT_PRICE_AMOUNT = "unit_price_amount";
        public const string UNIT_PRICE_CURRENCY = "unit_price_currency";
        public const string VARIANT_CODE = "variant_code";
        public const string VIRTUAL_TRANSACTION = "virtual_transaction";
        public const string VIRTUAL_TRANSACTIONS = "virtual_transactions";
        public const string XDATA = "xdata";
    }
}
