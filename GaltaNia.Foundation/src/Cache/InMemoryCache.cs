/*
 * Keeps process-wide key/value pairs in one static dictionary that all callers share. Put
 * overwrites an existing key, Remove and Get tolerate missing keys, and Invalidate swaps in a new
 * empty dictionary.
 */
using System.Collections.Generic;

namespace GaltaNia.Cache
{
    public static class InMemoryCache
    {
        private static Dictionary<string, object> Cache = new Dictionary<string, object>();

        public static void Put(string key, object value)
        {
            Cache[key] = value;
        }

        public static void Remove(string key)
        {
            if (Cache.ContainsKey(key))
                Cache.Remove(key);
        }

        /// <summary>
        /// Returns null for a missing key; a stored value of another type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public static T Get<T>(string key) where T : class
        {
            T returnValue = null;

            if (Cache.ContainsKey(key))
                returnValue = (T)Cache[key];

            return returnValue;
        }

        public static void Invalidate()
        {
            Cache = new Dictionary<string, object>();
        }
    }
}
