using System;

namespace LTComm
{
    // Plain C# singleton: the first use of Instance creates the one object of T.
    public class Singleton<T> where T : class
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = (T)Activator.CreateInstance(typeof(T), true);
                }
                return _instance;
            }
        }
    }
}
