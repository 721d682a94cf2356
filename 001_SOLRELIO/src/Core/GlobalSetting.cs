/*
 * Process-wide key/value store for settings shared across the application, held in one static
 * dictionary.
 */
namespace SOLRELIO.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class GlobalSetting
    {
        private static Dictionary<string, object> Settings;

        static GlobalSetting()
        {
            Settings = new Dictionary<string, object>();
        }

        /// <summary>
        /// Gets the setting.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public static object GetSetting(string key)
        {
            object value = null;
            // A missing key returns null, the same as a key stored with a null value.
            Settings.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// Sets the setting.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public static void SetSetting(string key, object value)
        {
            // Adds a new key or overwrites an existing one; a null key throws
            // ArgumentNullException from the dictionary.
            if (!Settings.Keys.Contains(key))
            {
                Settings.Add(key, value);
            }
            else
            {
                Settings[key] = value;
            }
        }
    }
}
