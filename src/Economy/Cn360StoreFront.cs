namespace Economy
{
    public class Cn360StoreFront : DeviceBillingStoreFront
    {
        private static readonly Cn360StoreFront instance = new Cn360StoreFront();

        public static Cn360StoreFront GetInstance()
        {
            return instance;
        }

        protected override string ProviderName
        {
            get { return "360"; }
        }
    }
}
