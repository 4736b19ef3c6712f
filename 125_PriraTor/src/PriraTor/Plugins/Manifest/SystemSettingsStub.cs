/*
 * Implements ISystemSettings with no storage: every getter returns the default passed in and every
 * Save method discards its value. PluginAssembly hands it to a plugin's Initialise while
 * generating a manifest, so the plugin runs on its defaults alone.
 */
using PriraTor.Interfaces;

namespace PriraTor.Plugins.Manifest
{
    public class SystemSettingsStub : ISystemSettings
    {
        /// <summary>
        /// Returns the very array reference the caller passed, not a copy, so changes made to the
        /// result show up in the caller's default array.
        /// </summary>
        public string[] ArraySetting(string key_path, ref string[] default_value)
        {
            return default_value;
        }

        public bool BooleanSetting(string key_path, bool default_value)
        {
            return default_value;
        }

        public DateTime DateSetting(string key_path, DateTime default_value)
        {
            return default_value;
        }

        public double DoubleSetting(string key_path, double default_value)
        {
            return default_value;
        }

        /// <summary>
        /// No decryption happens; the default comes back exactly as given.
        /// </summary>
        public string EncryptedSetting(string key_path, string default_value)
        {
            return default_value;
        }

        public int IntegerSetting(string key_path, int default_value)
        {
            return default_value;
        }

        public string PathSetting(string key_path, string default_value)
        {
            return default_value;
        }

        /// <summary>
        /// Discards the value; a later ArraySetting call still returns the caller's default.
        /// </summary>
        public void SaveArraySetting(string key_path, ref string[] new_value)
        {
            // nothing
        }

        public void SaveBooleanSetting(string key_path, bool new_value)
        {
            // nothing
        }

        public void SaveDateSetting(string key_path, DateTime new_value)
        {
            // nothing
        }

        public void SaveDoubleSetting(string key_path, double new_value)
        {
            // nothing
        }

        public void SaveEncryptedSetting(string key_path, string new_value)
        {
            // nothing
        }

        public void SaveIntegerSetting(string key_path, int new_value)
        {
            // nothing
        }

        public void SavePathSetting(string key_path, string new_value)
        {
            // nothing
        }

        public void SaveStringSetting(string key_path, string new_value)
        {
            // nothing
        }

        public string StringSetting(string key_path, string default_value)
        {
            return default_value;
        }
    }
}
