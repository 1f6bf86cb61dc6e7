namespace Economy
{
    public class GoogleStoreFront : DeviceBillingStoreFront
    {
        private static readonly GoogleStoreFront instance = new GoogleStoreFront();

        public static GoogleStoreFront GetInstance()
        {
            return instance;
        }

        protected override string ProviderName
        {
            get { return "Google Play"; }
        }
    }
}
