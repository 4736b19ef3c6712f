/*
 * Reads and writes string settings in a caller's dictionary under dotted keys, using one of three
 * storage modes chosen by flag. SetSettingValue and GetSettingValue check their arguments and then
 * dispatch: is_encrypted takes precedence over is_path, and the plain mode is used when neither is
 * set. Every save path follows one rule: a value equal to its default is removed from the
 * dictionary instead of stored, so a later read that finds no key falls back to the default passed
 * in. A value saved in one mode must be read with the same flags, because each mode transforms the
 * string on save and again on read.
 */
using PriraTor.Environment.Windows;
using PriraTor.Settings.Serialisers;

using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations;

internal static class ConfigHelper
{
    /// <summary>
    /// A single shared instance. EValue is applied when storing values in encrypted mode, and
    /// DValue when reading them back.
    /// </summary>
    private static readonly DEValue _deValue = new DEValue();

    /// <summary>
    /// Joins the three parts with dots; for example ("c1", "Connection", "Url") gives
    /// "c1.Connection.Url". Empty strings are rejected just like nulls, each with an
    /// ArgumentNullException naming the part, so a key always has three non-empty segments.
    /// </summary>
    public static string ConnectorSettingKey(string connector_id, string category_name, string setting_id)
    {
        if (string.IsNullOrEmpty(connector_id))
        {
            throw new ArgumentNullException(nameof(connector_id));
        }
        if (string.IsNullOrEmpty(category_name))
        {
            throw new ArgumentNullException(nameof(category_name));
        }
        if (string.IsNullOrEmpty(setting_id))
        {
            throw new ArgumentNullException(nameof(setting_id));
        }

        return $"{connector_id}.{category_name}.{setting_id}";
    }

    public static void SetSettingValue(
        IDictionary<string, string> settings,
        string key,
        string default_value,
        bool is_encrypted,
        bool is_path,
        string value,
        ILogger logger)
    {
        if (settings == null)
        {
            throw new ArgumentNullException(nameof(settings));
        }
        if (string.IsNullOrEmpty(key))
        {
            throw new ArgumentNullException(nameof(key));
        }

        // When is_encrypted and is_path are both true, only the encrypted mode runs and the path
        // handling is skipped.
        if (is_encrypted)
        {
            SaveChangedEncryptedSetting(settings, key, default_value, value, logger);
            return;
        }

        if (is_path)
        {
            SaveChangedPathSetting(settings, key, default_value, value, logger);
            return;
        }

        SaveChangedSetting(settings, key, default_value, value, logger);
    }

    public static string GetSettingValue(
        IDictionary<string, string> settings,
        string key,
        string default_value,
        bool is_encrypted = false,
        bool is_path = false,
        ILogger logger = null)
    {
        if (settings == null)
        {
            throw new ArgumentNullException(nameof(settings));
        }
        if (string.IsNullOrEmpty(key))
        {
            throw new ArgumentNullException(nameof(key));
        }

        // Uses the same flag precedence as SetSettingValue so a value is read back in the mode it
        // was saved in.
        if (is_encrypted)
        {
            return GetEncryptedSetting(settings, key, default_value, logger);
        }

        if (is_path)
        {
            return GetPathSetting(settings, key, default_value, logger);
        }

        return GetSetting(settings, key, default_value);
    }


    private static string GetEncryptedSetting(
        IDictionary<string, string> settings,
        string key,
        string default_value,
        ILogger logger)
        {
            try
            {
                // A key that is present with a null value yields an empty string, not the default;
                // only an absent key yields default_value. Any exception, including one from
                // DValue, is logged and the default is returned.
                if (settings.TryGetValue(key, out var value))
                {
                    if (value == null)
                    {
                        return string.Empty;
                    }

                    return _deValue.DValue(value);
                }

                return default_value;
            }
            catch (Exception exception)
            {
                logger.LogError("{ex}", exception);
                return default_value;
            }
        }

        private static void SaveChangedEncryptedSetting(
        IDictionary<string, string> settings,
        string key,
        string default_value,
        string value,
        ILogger logger)
        {
            // The comparison uses the untransformed value, so EValue only runs when the value
            // differs from the default. If EValue throws, the dictionary entry is left as it was
            // and the error is only logged.
            try
            {
                // Treat nulls as empty strings for comparison
                if (string.Equals((value ?? string.Empty), (default_value ?? string.Empty)))
                {
                    // Remove configurations that are the same as the default
                    // to keep the settings file clean
                    settings.Remove(key);
                }
                else if (settings.ContainsKey(key))
                {
                    // Update the setting
                    settings[key] = _deValue.EValue(value);
                }
                else
                {
                    // Save the setting
                    settings.Add(key, _deValue.EValue(value));
                }
            }
            catch (Exception exception)
            {
                logger.LogError("{ex}", exception);
            }
        }

        private static string GetPathSetting(
        IDictionary<string, string> settings,
        string key,
        string default_value,
        ILogger logger)
        {
            try
            {
                // A key stored as null reads as an empty string. Stored paths are expanded on
                // read, so a stored "%TEMP%\logs" comes back with the current TEMP value in place,
                // while undefined variable names stay as written.
                if (settings.TryGetValue(key, out var value))
                {
                    if (value == null)
                    {
                        return string.Empty;
                    }

                    return global::System.Environment.ExpandEnvironmentVariables(value);
                }

                return default_value;
            }
            catch (Exception exception)
            {
                logger.LogError("{ex}", exception);
                return default_value;
            }
        }

        private static void SaveChangedPathSetting(
        IDictionary<string, string> settings,
        string key,
        string default_value,
        string value,
        ILogger logger)
        {
            try
            {
                // Both the new value and the default are un-expanded before comparing. A value
                // that equals the default only after un-expansion is therefore still treated as
                // the default and its key removed, and the un-expanded form is what gets stored.
                string tempValue = (value == null) ? string.Empty : WindowsEnvironment.UnExpandEnvironmentVariables(value, true);

                string tempDefaultValue =
                    (default_value == null) ? string.Empty : WindowsEnvironment.UnExpandEnvironmentVariables(default_value, true);

                if (string.Equals(tempValue, tempDefaultValue))
                {
                    // Remove configurations that are the same as the default
                    // to keep the settings file clean
                    settings.Remove(key);
                }
                else if (settings.ContainsKey(key))
                {
                    // Update the setting
                    settings[key] = tempValue;
                }
                else
                {
                    // Save the setting
                    settings.Add(key, tempValue);
                }
            }
            catch (Exception exception)
            {
                logger.LogError("{ex}", exception);
            }
        }

        private static string GetSetting(
        IDictionary<string, string> settings,
        string key,
        string default_value)
        {
            // Unlike the other read paths, a key stored with a null value is returned as null
            // here, and nothing is caught or logged.
            if (!settings.TryGetValue(key, out var value))
            {
                return default_value;
            }

            return value;
        }

        private static void SaveChangedSetting(
        IDictionary<string, string> settings,
        string key,
        string default_value,
        string value,
        ILogger logger)
        {
            try
            {
                // Null on either side becomes an empty string first, so null and empty count as
                // the same value; saving either against an empty default removes the key.
                if (value == null)
                {
                    value = string.Empty;
                }
                if (default_value == null)
                {
                    default_value = string.Empty;
                }

                if (string.Equals(value, default_value))
                {
                    // Remove configurations that are the same as the default
                    // to keep the settings file clean
                    settings.Remove(key);
                }
                else if (settings.ContainsKey(key))
                {
                    // Update the setting
                    settings[key] = value;
                }
                else
                {
                    // Save the setting
                    settings.Add(key, value);
                }
            }
            catch (Exception exception)
            {
                logger.LogError("{ex}", exception);
            }
        }
}
