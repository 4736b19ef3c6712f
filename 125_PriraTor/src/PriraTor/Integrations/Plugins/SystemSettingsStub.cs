/*
 * Satisfies ISystemSettings without any storage. Each getter returns the default its caller
 * passes, and each save does nothing. A plugin initialised with it during manifest generation
 * therefore sees only its own defaults and persists nothing.
 */
using PriraTor.Interfaces;
using System;

namespace PriraTor.Integrations.Plugins
{
    public class SystemSettingsStub : ISystemSettings
    {
        /// <summary>
        /// Returns the caller's own array reference, so changes the caller makes to the result also
        /// change its default array.
        /// </summary>
        public string[] ArraySetting(string key_path, ref string[] default_value)
        {
            /* stub */
            return default_value;
        }

        public bool BooleanSetting(string key_path, bool default_value)
        {
            /* stub */
            return default_value;
        }

        public DateTime DateSetting(string key_path, DateTime default_value)
        {
            /* stub */
            return default_value;
        }

        public double DoubleSetting(string key_path, double default_value)
        {
            /* stub */
            return default_value;
        }

        /// <summary>
        /// The default comes back exactly as passed, with no encryption or decryption applied.
        /// </summary>
        public string EncryptedSetting(string key_path, string default_value)
        {
            /* stub */
            return default_value;
        }

        public int IntegerSetting(string key_path, int default_value)
        {
            /* stub */
            return default_value;
        }

        public string PathSetting(string key_path, string default_value)
        {
            /* stub */
            return default_value;
        }

        /// <summary>
        /// Saved values are discarded, so reading the same key after a save still returns whatever
        /// default the reader supplies.
        /// </summary>
        public void SaveArraySetting(string key_path, ref string[] new_value)
        {
            /* stub */
        }

        public void SaveBooleanSetting(string key_path, bool new_value)
        {
            /* stub */
        }

        public void SaveDateSetting(string key_path, DateTime new_value)
        {
            /* stub */
        }

        public void SaveDoubleSetting(string key_path, double new_value)
        {
            /* stub */
        }

        public void SaveEncryptedSetting(string key_path, string new_value)
        {
            /* stub */
        }

        public void SaveIntegerSetting(string key_path, int new_value)
        {
            /* stub */
        }

        public void SavePathSetting(string key_path, string new_value)
        {
            /* stub */
        }
        public void SaveStringSetting(string key_path, string new_value)
        {
            /* stub */
        }
        public string StringSetting(string key_path, string default_value)
        {
            /* stub */
            return default_value;
        }
    }
}
