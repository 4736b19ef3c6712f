/*
 * Implements the plugin settings interface by turning every typed get and save into a string and
 * handing it to the setting handlers of the current PluginScope, in list order. Getters format
 * their default as a string, pass it on with the encrypted and path flags, and parse the handler's
 * answer back, falling back to the default when parsing fails. Nothing is stored here. With no
 * current scope, or when no handler claims the key, the string lookup and save throw
 * KeyNotFoundException, which only BooleanSetting catches.
 */
using System;
using PriraTor.Collections.Extensions;
using PriraTor.Interfaces;
using PriraTor.Primitives.Extensions;
using PriraTor.PluginHost.SettingHandlers;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace PriraTor.PluginHost
{
    /// <summary>
    /// Plugin Settings class
    /// </summary>
    internal sealed class PluginSettings(ILogger logger) : ISystemSettings
    {
        private const string SYSTEM_DATE_FORMAT = "yyyy'/'MM'/'dd";
        private const string SYSTEM_TIME_FORMAT = "HH':'mm':'ss";
        /// <summary>
        /// Quoted separators make the slashes and colons literal, so saved dates always use '/' and
        /// ':' whatever separators the current culture uses.
        /// </summary>
        private const string SYSTEM_DATETIME_FORMAT = "yyyy'/'MM'/'dd HH':'mm':'ss";

        private readonly ILogger _logger = logger;

        #region private methods

        /// <summary>
        /// A handler returns null to pass; the first non-null result wins even when its Value is
        /// null, and that reads as an empty string.
        /// </summary>
        private string StringSetting(string key_path, string default_value, bool is_encrypted, bool is_path)
        {
            var settingKey = new SettingKey(key_path);

            // order is important
            foreach (var handler in PluginScope.Current?.SettingHandlers ?? [])
            {
                var result = handler.GetValue(settingKey, default_value, is_encrypted, is_path);
                if (result is not null)
                {
                    return result.Value ?? string.Empty;
                }
            }

            // Reached when there is no current scope, the scope has no handlers, or every handler
            // passed.
            throw new KeyNotFoundException($"Setting key path '{key_path}' does not exist");
        }

        private void SaveStringSetting(string key_path, string new_value, bool is_encrypted, bool is_path)
        {
            var settingKey = new SettingKey(key_path);

            // order is important
            foreach (var handler in PluginScope.Current?.SettingHandlers ?? [])
            {
                // The first handler that returns true takes the value, and later handlers never
                // see it.
                if (handler.SetValue(settingKey, new_value, is_encrypted, is_path))
                {
                    return;
                }
            }

            throw new KeyNotFoundException($"Setting key path '{key_path}' does not exist");
        }

        #endregion

        public string[] ArraySetting(string key_path, ref string[] default_value)
        {
            // The default elements are quoted and joined with commas so they travel as one string;
            // the answer is split on commas, with the double quote given as the quote character.
            var stringArray = default_value.SurroundWithQuotes("\"");
            return this.StringSetting(key_path, string.Join(",", stringArray), false, false).SplitExtended(",", true, -1, System.StringComparison.CurrentCulture, '"').ToArray();
        }

        public bool BooleanSetting(string key_path, bool default_value)
        {
            try
            {
                // The default goes in as "True" or "False", so an unchanged default maps back to
                // the same bool in the switch below.
                var result = this.StringSetting(key_path, default_value.ToString(), false, false);

                if (string.IsNullOrEmpty(result))
                {
                    return default_value;
                }

                // Only the first character counts, upper-cased: "yes", "true", "1" and "T" give
                // true, while anything else, such as "No" or "0", gives false.
                return result.Substring(0, 1).ToUpper() switch
                {
                    "Y" or "T" or "1" => true,
                    _ => false,
                };
            }
            catch (Exception)
            {
                // This catch also covers a missing key, so BooleanSetting returns the default
                // where the other typed getters would throw.
                return default_value;
            }
        }

        public DateTime DateSetting(string key_path, DateTime default_value)
        {
            // The default is written in SYSTEM_DATETIME_FORMAT but read back with
            // culture-dependent TryParse; an unparseable answer returns the default.
            if (!DateTime.TryParse(this.StringSetting(key_path, default_value.ToString(SYSTEM_DATETIME_FORMAT), false, false), out var result))
            {
                return default_value;
            }

            return result;
        }

        public string EncryptedSetting(string key_path, string default_value)
        {
            return this.StringSetting(key_path, default_value, true, false);
        }

        public int IntegerSetting(string key_path, int default_value)
        {
            // Formatting and parsing both use the current culture; for example, a stored "12a"
            // fails TryParse and the default comes back.
            if (!int.TryParse(this.StringSetting(key_path, default_value.ToString(), false, false), out var result))
            {
                return default_value;
            }

            return result;
        }

        public double DoubleSetting(string key_path, double default_value)
        {
            // The default's string form and TryParse follow the same current culture, so an
            // untouched default parses back to the same number.
            if (!double.TryParse(this.StringSetting(key_path, default_value.ToString(), false, false), out var result))
            {
                return default_value;
            }

            return result;
        }

        public string PathSetting(string key_path, string default_value)
        {
            return this.StringSetting(key_path, default_value, false, true);
        }

        public void SaveArraySetting(string key_path, ref string[] new_value)
        {
            // Uses the same quoting and comma joining as the default in ArraySetting.
            var stringArray = new_value.SurroundWithQuotes("\"").ToArray();

            this.SaveStringSetting(key_path, string.Join(",", stringArray), false, false);
        }

        public void SaveBooleanSetting(string key_path, bool new_value)
        {
            this.SaveStringSetting(key_path, new_value.ToString(), false, false);
        }

        public void SaveDateSetting(string key_path, DateTime new_value)
        {
            // Saved in the same literal-separator layout used for date defaults.
            this.SaveStringSetting(key_path, new_value.ToString(SYSTEM_DATETIME_FORMAT), false, false);
        }

        public void SaveDoubleSetting(string key_path, double new_value)
        {
            this.SaveStringSetting(key_path, new_value.ToString(), false, false);
        }

        public void SaveEncryptedSetting(string key_path, string new_value)
        {
            // Only the encrypted flag differs from a plain string save; this class does not
            // transform the value itself.
            this.SaveStringSetting(key_path, new_value, true, false);
        }

        public void SaveIntegerSetting(string key_path, int new_value)
        {
            this.SaveStringSetting(key_path, new_value.ToString(), false, false);
        }

        public void SavePathSetting(string key_path, string new_value)
        {
            this.SaveStringSetting(key_path, new_value, false, true);
        }

        public void SaveStringSetting(string key_path, string new_value)
        {
            this.SaveStringSetting(key_path, new_value, false, false);
        }

        public string StringSetting(string key_path, string default_value)
        {
            return this.StringSetting(key_path, default_value, false, false);
        }
    }
}
