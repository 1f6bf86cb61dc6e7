using UnityEngine;

namespace LTComm
{
    // MonoBehaviour singleton: the first use of Instance finds or creates a kept GameObject carrying T.
    public class UnitySingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Object.FindObjectOfType<T>();
                }
                if (_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    Object.DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                }
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (_instance == null)
            {
                _instance = this as T;
            }
        }

        // For a manager of which only one may run: a later one destroys itself and answers false.
        protected bool KeepOnlyOne()
        {
            if (_instance != null && _instance != this)
            {
                Destroy(this);
                return false;
            }
            _instance = this as T;
            return true;
        }

        protected virtual void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }
    }
}
