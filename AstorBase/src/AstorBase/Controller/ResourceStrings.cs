using System.Collections.Generic;

namespace AstorBase.Controller
{
    /// <summary>
    /// The assembly's integer-keyed string table. The tree holds none of its strings, so the table
    /// is empty and every key is unknown.
    /// </summary>
    static class ResourceStrings
    {
        private static readonly Dictionary<int, string> Strings = new Dictionary<int, string>();

        public static string GetString(int key)
        {
            if (!Strings.TryGetValue(key, out var value))
            {
                throw new KeyNotFoundException($"No resource string has the key {key}.");
            }

            return value;
        }
    }
}
