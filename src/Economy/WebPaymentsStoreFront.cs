namespace Economy
{
    public class WebPaymentsStoreFront : DeviceBillingStoreFront
    {
        private static readonly WebPaymentsStoreFront instance = new WebPaymentsStoreFront();

        public static WebPaymentsStoreFront GetInstance()
        {
            return instance;
        }

        protected override string ProviderName
        {
            get { return "Web payments"; }
        }
    }
}
