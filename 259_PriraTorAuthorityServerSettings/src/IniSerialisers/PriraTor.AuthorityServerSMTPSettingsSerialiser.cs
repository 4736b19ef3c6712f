/*
 * Reads and writes SmtpSettings as another part of the partial IniSerialiser, using the shared
 * _smtpDefaults both as fallbacks and as the values passed in on save. The caller chooses the
 * section, and ServerSettings passes the Server section. SmtpPassword is the only key that goes
 * through the encrypted helpers.
 */
using PriraTor.AuthorityServer.Settings.Models;
using PriraTor.Settings;
using System.Security.Cryptography;


namespace PriraTor.AuthorityServer.Settings.IniSerialisers
{
  public static partial class IniSerialiser
  {
    public static void Deserialise(SmtpSettings settings, string section_name, IConfigFile config)
    {
      settings.SmtpServer = config.GetSetting(section_name, "SmtpServer", _smtpDefaults.SmtpServer);
      // A missing SmtpPort falls back to 25, the only value that SmtpSettings.Default() sets.
      settings.SmtpPort = config.GetSetting(section_name, "SmtpPort", _smtpDefaults.SmtpPort);
      settings.SmtpUsername = config.GetSetting(section_name, "SmtpUsername", _smtpDefaults.SmtpUsername);
      settings.SmtpPassword = config.GetEncryptedSetting(section_name, "SmtpPassword", _smtpDefaults.SmtpPassword);
      settings.SmtpFromName = config.GetSetting(section_name, "SmtpFromName", _smtpDefaults.SmtpFromName);
      settings.SmtpFromAddress = config.GetSetting(section_name, "SmtpFromAddress", _smtpDefaults.SmtpFromAddress);
      settings.AlertDefaultEmail = config.GetSetting(section_name, "AlertDefaultEmail", _smtpDefaults.AlertDefaultEmail);
    }

    public static void Serialise(SmtpSettings settings, string section_name, IConfigFile config)
    {
      config.SaveChangedSetting(section_name, "SmtpServer", _smtpDefaults.SmtpServer, settings.SmtpServer);
      config.SaveChangedSetting(section_name, "SmtpPort", _smtpDefaults.SmtpPort, settings.SmtpPort);
      config.SaveChangedSetting(section_name, "SmtpUsername", _smtpDefaults.SmtpUsername, settings.SmtpUsername);
      // As an example of the stored form, a 2-byte IV length, a 16-byte IV and one 16-byte block
      // for a short password make 34 bytes, which are written as 48 Base64 characters.
      config.SaveChangedEncryptedSetting(section_name, "SmtpPassword", _smtpDefaults.SmtpPassword, settings.SmtpPassword);
      config.SaveChangedSetting(section_name, "SmtpFromName", _smtpDefaults.SmtpFromName, settings.SmtpFromName);
      config.SaveChangedSetting(section_name, "SmtpFromAddress", _smtpDefaults.SmtpFromAddress, settings.SmtpFromAddress);
      config.SaveChangedSetting(section_name, "AlertDefaultEmail", _smtpDefaults.AlertDefaultEmail, settings.AlertDefaultEmail);
    }
  }
}
