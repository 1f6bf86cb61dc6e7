using System;

namespace Economy
{
    public static class CryptoUtils
    {
        // A new unique id for a transaction or request.
        public static string GenerateGuid()
        {
            return Guid.NewGuid().ToString();
        }
    }
}
