/*
 * Forwards each ISystemSettings call unchanged to Target, so whoever holds this object can be
 * rerouted by assigning Target without receiving a new reference. Plugin gives this proxy to its
 * plugin at initialisation and switches Target between contexts. No method checks Target, so a
 * call made while it is null throws NullReferenceException.
 */
using System;
using System.Windows.Forms;
using PriraTor.Interfaces;

namespace PriraTor.PluginHost
{
    /// <summary>
    /// Proxy for a plugin to set and get settings, forwarding each call to the current target
    /// </summary>
    internal sealed class SystemSettingsProxy : ISystemSettings
    {
        /// <summary>
        /// Assigned by Plugin.AttachContext, which refuses a null settings object; assigning null
        /// directly makes every later call throw.
        /// </summary>
        public ISystemSettings? Target { get; set; }

        public string[] ArraySetting(string key_path, ref string[] default_value)
        {
            // The array is passed on by ref, so a replacement array set by the target reaches the
            // plugin's own variable.
            return Target!.ArraySetting(key_path, ref default_value);
        }

        public bool BooleanSetting(string key_path, bool default_value)
        {
            return Target!.BooleanSetting(key_path, default_value);
        }

        public DateTime DateSetting(string key_path, DateTime default_value)
        {
            return Target!.DateSetting(key_path, default_value);
        }

        public double DoubleSetting(string key_path, double default_value)
        {
            return Target!.DoubleSetting(key_path, default_value);
        }

        public string EncryptedSetting(string key_path, string default_value)
        {
            return Target!.EncryptedSetting(key_path, default_value);
        }

        public int IntegerSetting(string key_path, int default_value)
        {
            return Target!.IntegerSetting(key_path, default_value);
        }

        public string PathSetting(string key_path, string default_value)
        {
            return Target!.PathSetting(key_path, default_value);
        }

        public void SaveArraySetting(string key_path, ref string[] new_value)
        {
            // The same by-ref pass-through applies when saving.
            Target!.SaveArraySetting(key_path, ref new_value);
        }

        public void SaveBooleanSetting(string key_path, bool new_value)
        {
            Target!.SaveBooleanSetting(key_path, new_value);
        }

        public void SaveDateSetting(string key_path, DateTime new_value)
        {
            Target!.SaveDateSetting(key_path, new_value);
        }

        public void SaveDoubleSetting(string key_path, double new_value)
        {
            Target!.SaveDoubleSetting(key_path, new_value);
        }

        public void SaveEncryptedSetting(string key_path, string new_value)
        {
            Target!.SaveEncryptedSetting(key_path, new_value);
        }

        public void SaveIntegerSetting(string key_path, int new_value)
        {
            Target!.SaveIntegerSetting(key_path, new_value);
        }

        public void SavePathSetting(string key_path, string new_value)
        {
            Target!.SavePathSetting(key_path, new_value);
        }

        public void SaveStringSetting(string key_path, string new_value)
        {
            Target!.SaveStringSetting(key_path, new_value);
        }

        public string StringSetting(string key_path, string default_value)
        {
            // Getters return the target's result as it is; parsing, defaults and missing-key
            // handling all belong to the target.
            return Target!.StringSetting(key_path, default_value);
        }
    }
}
