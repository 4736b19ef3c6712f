using PriraTor.Primitives.Extensions;
using PriraTor.Settings;
using System;


namespace PriraTor.AuthorityServer.Settings
{
  /// <summary>
  /// Helpers for settings stored encrypted in the INI file, so secrets such as passwords never
  /// appear there as plain text.
  /// </summary>
  static class IConfigFileExtensions
  {
    /// <summary>
    /// Retrieves a setting from the application configuration that has been encrypted.
    /// </summary>
    /// <param name="config">The application configuration to read.</param>
    /// <param name="section_name">The INI file section from which to read.</param>
    /// <param name="key_name">The INI file key to read.</param>
    /// <param name="default_value">The default value for the setting if not found in the application config.</param>
    /// <returns>The requested setting, or the specified default value if there is no setting configured.</returns>
    public static string GetEncryptedSetting(this IConfigFile config, string section_name, string key_name, string default_value)
    {
      // A stored value that cannot be decrypted comes back as an empty string, not as the default,
      // because DecryptSetting swallows its own errors.
      if (config.TryGetStringSetting(section_name, key_name, out string value))
        return RijndaelEncryption.DecryptSetting(value);

      // The default is returned as given and is never decrypted, so defaults must be plain text.
      return default_value;
    }

    /// <summary>
    /// Save a changed setting to the INI file. If the value is unchanged, no update is made.
    /// </summary>
    /// <param name="config">Interface to the data store to persist the setting.</param>
    /// <param name="section_name">INI file section name.</param>
    /// <param name="key_name">INI file key name.</param>
    /// <param name="default_value">Default value, used for removing a setting that is unchanged from the default.</param>
    /// <param name="value">Updated value for the setting.</param>
    public static void SaveChangedEncryptedSetting(this IConfigFile config, string section_name, string key_name, string default_value, string value)
    {
      // NonNull lets a null value and a null default compare equal, so clearing a password that
      // defaults to null removes its key instead of writing an encrypted empty string.
      if (string.Equals(value.NonNull(), default_value.NonNull()))
      {
        // Removing the key rather than writing the default keeps the file holding only overrides,
        // so a later change to a default still takes effect.
        config.RemoveSetting(section_name, key_name);
        return;
      }

      // If encryption fails, EncryptSetting returns an empty string and that empty string is what
      // gets saved.
      config.SaveSetting(section_name, key_name, RijndaelEncryption.EncryptSetting(value));
    }
  }
}
