namespace Economy
{
    // Hands out the economy's local storage: the PlayerPrefs one unless the game assigned another.
    public static class LocalStorageFactory
    {
        public static LocalStorage LocalStorage;

        public static LocalStorage GetInstance()
        {
            if (LocalStorage == null)
            {
                LocalStorage = new PrefsLocalStorage();
                LocalStorage.Initialize();
            }
            return LocalStorage;
        }
    }
}
