namespace DalsaVan
{
    // Same single instance as LTComm.Singleton<T>: Instance is inherited, so both names reach one object.
    public class Singleton<T> : LTComm.Singleton<T> where T : class
    {
    }
}
