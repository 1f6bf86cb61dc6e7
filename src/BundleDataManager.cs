public class BundleDataManager
{
}
