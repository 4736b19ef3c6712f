/*
 * Maps the authority server's settings objects to and from INI key/value pairs through
 * IConfigFile, with one Deserialise/Serialise pair per settings type. Deserialise(ServerSettings)
 * reads the Server section, then builds fresh Logging, Smtp and IdentityManagement objects and
 * fills them, the first two from the same Server section and the last from the IdentityManagement
 * section. Serialise follows the same order. Every read falls back to a cached Default() instance,
 * every write passes that default to the save helper, and the two passwords go through the
 * encrypted helpers instead of being stored as plain text.
 */
using PriraTor.AuthorityServer.Settings.Models;
using PriraTor.AuthorityServer.Settings.Models.Extensions;
using PriraTor.Settings;


namespace PriraTor.AuthorityServer.Settings.IniSerialisers
{
  public static partial class IniSerialiser
  {
    /// <summary>
    /// Section names are part of the stored format, so renaming either one stops existing files
    /// from being read.
    /// </summary>
    private const string IDENTITY_MANAGEMENT_SECTION = "IdentityManagement";
    private const string SERVER_SECTION = "Server";
    /// <summary>
    /// Each Default() result is built once and shared by every call. Nothing here modifies these
    /// instances, and they supply both the fallback for a missing key and the value passed in on
    /// save.
    /// </summary>
    private static readonly IdentityManagementSettings _identityManagementDefaults = IdentityManagementSettings.Default();
    private static readonly LoggingSettings _loggingDefaults = LoggingSettings.Default();
    private static readonly ServerSettings _serverDefaults = ServerSettings.Default();
    private static readonly SmtpSettings _smtpDefaults = SmtpSettings.Default();

    /// <summary>
    /// Populates the specified <code>IdentityManagementSettings</code> instance with Identity Management settings from the application configuration.
    /// </summary>
    /// <param name="settings">The <code>IdentityManagementSettings</code> object to populate.</param>
    /// <param name="section_name">The INI file section from which to read.</param>
    /// <param name="config">The application configuration to read.</param>
    /// <exception cref="System.Exception">If an error occurred while attempting to deserialise the settings object from its INI file representation.</exception>
    public static void Deserialise(IdentityManagementSettings settings, string section_name, IConfigFile config)
    {
      // Each property is read with its default as the fallback, so a section without these keys
      // leaves Enabled false and the strings unset, as IdentityManagementSettings.Default() has
      // them.
      settings.Enabled = config.GetSetting(section_name, "Enabled", _identityManagementDefaults.Enabled);
      settings.Authority = config.GetSetting(section_name, "Authority", _identityManagementDefaults.Authority);
      settings.ClientId = config.GetSetting(section_name, "ClientId", _identityManagementDefaults.ClientId);
      settings.ClientSecret = config.GetSetting(section_name, "ClientSecret", _identityManagementDefaults.ClientSecret);
      settings.DefaultUserRoles = config.GetSetting(section_name, "DefaultUserRoles", _identityManagementDefaults.DefaultUserRoles);
    }

    /// <summary>
    /// Persists the passed-in <code>IdentityManagementSettings</code> object to an INI file.
    /// </summary>
    /// <param name="settings">The <code>IdentityManagementSettings</code> object to persist.</param>
    /// <param name="section_name">The target INI file section to save.</param>
    /// <param name="config">Abstraction for the INI file to save to.</param>
    public static void Serialise(IdentityManagementSettings settings, string section_name, IConfigFile config)
    {
      // Each write passes the default alongside the current value so the helper can compare them;
      // the key names match the property names one-to-one in this group.
      config.SaveChangedSetting(section_name, "Enabled", _identityManagementDefaults.Enabled, settings.Enabled);
      config.SaveChangedSetting(section_name, "Authority", _identityManagementDefaults.Authority, settings.Authority);
      config.SaveChangedSetting(section_name, "ClientId", _identityManagementDefaults.ClientId, settings.ClientId);
      config.SaveChangedSetting(section_name, "ClientSecret", _identityManagementDefaults.ClientSecret, settings.ClientSecret);
      config.SaveChangedSetting(section_name, "DefaultUserRoles", _identityManagementDefaults.DefaultUserRoles, settings.DefaultUserRoles);
    }

    /// <summary>
    /// The caller supplies section_name, and ServerSettings passes the Server section, so these
    /// keys share that section with the server and SMTP keys and must not reuse any of their names.
    /// </summary>
    public static void Deserialise(LoggingSettings settings, string section_name, IConfigFile config)
    {
      // The key is LogPath while the property is LogFolderPath, so renaming either side breaks
      // reading existing files unless the other side changes too.
      settings.LogFolderPath = config.GetSetting(section_name, "LogPath", _loggingDefaults.LogFolderPath);
      settings.LogFileName = config.GetSetting(section_name, "LogFileName", _loggingDefaults.LogFileName);
      settings.ArchivedLogFileName = config.GetSetting(section_name, "ArchivedLogFileName", _loggingDefaults.ArchivedLogFileName);
      settings.RotateLogFiles = config.GetSetting(section_name, "RotateLogFiles", _loggingDefaults.RotateLogFiles);
      settings.EventLogLevel = config.GetSetting(section_name, "EventLogLevel", _loggingDefaults.EventLogLevel);
      settings.EventLogLayout = config.GetSetting(section_name, "EventLogLayout", _loggingDefaults.EventLogLayout);
      settings.ConsoleLogLevel = config.GetSetting(section_name, "ConsoleLogLevel", _loggingDefaults.ConsoleLogLevel);
      settings.ConsoleLogLayout = config.GetSetting(section_name, "ConsoleLogLayout", _loggingDefaults.ConsoleLogLayout);
      settings.FileLogLevel = config.GetSetting(section_name, "FileLogLevel", _loggingDefaults.FileLogLevel);
      settings.ArchiveOldFileOnStartup = config.GetSetting(section_name, "ArchiveOldFileOnStartup", _loggingDefaults.ArchiveOldFileOnStartup);
      settings.AuditDatabaseArchiveMonths = config.GetSetting(section_name, "AuditDatabaseArchiveMonths", _loggingDefaults.AuditDatabaseArchiveMonths);
      settings.MaxArchiveFiles = config.GetSetting(section_name, "MaxArchiveFiles", _loggingDefaults.MaxArchiveFiles);
      settings.ArchiveEvery = config.GetSetting(section_name, "ArchiveEvery", _loggingDefaults.ArchiveEvery);
      // ArchiveAboveSize is an int count of bytes, and its default is 100 * 1024 * 1024 =
      // 104857600.
      settings.ArchiveAboveSize = config.GetSetting(section_name, "ArchiveAboveSize", _loggingDefaults.ArchiveAboveSize);
      settings.FileLogLayout = config.GetSetting(section_name, "FileLogLayout", _loggingDefaults.FileLogLayout);
    }

    /// <summary>
    /// Writes the logging keys in the same order and under the same names that Deserialise reads,
    /// so a key renamed in one method must be renamed in the other.
    /// </summary>
    public static void Serialise(LoggingSettings settings, string section_name, IConfigFile config)
    {
      config.SaveChangedSetting(section_name, "LogPath", _loggingDefaults.LogFolderPath, settings.LogFolderPath);
      config.SaveChangedSetting(section_name, "LogFileName", _loggingDefaults.LogFileName, settings.LogFileName);
      config.SaveChangedSetting(section_name, "ArchivedLogFileName", _loggingDefaults.ArchivedLogFileName, settings.ArchivedLogFileName);
      config.SaveChangedSetting(section_name, "RotateLogFiles", _loggingDefaults.RotateLogFiles, settings.RotateLogFiles);
      config.SaveChangedSetting(section_name, "EventLogLevel", _loggingDefaults.EventLogLevel, settings.EventLogLevel);
      config.SaveChangedSetting(section_name, "EventLogLayout", _loggingDefaults.EventLogLayout, settings.EventLogLayout);
      config.SaveChangedSetting(section_name, "ConsoleLogLevel", _loggingDefaults.ConsoleLogLevel, settings.ConsoleLogLevel);
      config.SaveChangedSetting(section_name, "ConsoleLogLayout", _loggingDefaults.ConsoleLogLayout, settings.ConsoleLogLayout);
      config.SaveChangedSetting(section_name, "FileLogLevel", _loggingDefaults.FileLogLevel, settings.FileLogLevel);
      config.SaveChangedSetting(section_name, "ArchiveOldFileOnStartup", _loggingDefaults.ArchiveOldFileOnStartup, settings.ArchiveOldFileOnStartup);
      config.SaveChangedSetting(section_name, "AuditDatabaseArchiveMonths", _loggingDefaults.AuditDatabaseArchiveMonths, settings.AuditDatabaseArchiveMonths);
      config.SaveChangedSetting(section_name, "MaxArchiveFiles", _loggingDefaults.MaxArchiveFiles, settings.MaxArchiveFiles);
      config.SaveChangedSetting(section_name, "ArchiveEvery", _loggingDefaults.ArchiveEvery, settings.ArchiveEvery);
      config.SaveChangedSetting(section_name, "ArchiveAboveSize", _loggingDefaults.ArchiveAboveSize, settings.ArchiveAboveSize);
      config.SaveChangedSetting(section_name, "FileLogLayout", _loggingDefaults.FileLogLayout, settings.FileLogLayout);
    }

    /// <summary>
    /// Reads the server-level keys from the fixed Server section. ServerDataPath has no key here,
    /// so whatever value settings already holds for it is kept.
    /// </summary>
    public static void Deserialise(ServerSettings settings, IConfigFile config)
    {
      settings.PoolDataFolder = config.GetSetting(SERVER_SECTION, "PoolDataFolder", _serverDefaults.PoolDataFolder);
      settings.PoolDataFile = config.GetSetting(SERVER_SECTION, "PoolDataFile", _serverDefaults.PoolDataFile);
      settings.FileUploadPath = config.GetSetting(SERVER_SECTION, "FileUploadPath", _serverDefaults.FileUploadPath);
      // A missing MigrationNumber falls back to 0, because ServerSettings.Default() leaves it
      // unset.
      settings.MigrationNumber = config.GetSetting(SERVER_SECTION, "MigrationNumber", _serverDefaults.MigrationNumber);
      settings.UseLicensing = config.GetSetting(SERVER_SECTION, "UseLicensing", _serverDefaults.UseLicensing);
      settings.UseConfigProfiles = config.GetSetting(SERVER_SECTION, "UseConfigProfiles", _serverDefaults.UseConfigProfiles);
      settings.ConfigProfileRoot = config.GetSetting(SERVER_SECTION, "ConfigProfileRoot", _serverDefaults.ConfigProfileRoot);
      settings.ConfigProfileRefreshInterval = config.GetSetting(SERVER_SECTION, "ConfigProfileRefreshInterval", _serverDefaults.ConfigProfileRefreshInterval);
      settings.TenantId = config.GetSetting(SERVER_SECTION, "TenantId", _serverDefaults.TenantId);
      settings.ApiKey = config.GetSetting(SERVER_SECTION, "ApiKey", _serverDefaults.ApiKey);
      settings.ThroughputMonthlyReportHour = config.GetSetting(SERVER_SECTION, "ThroughputMonthlyReportHour", _serverDefaults.ThroughputMonthlyReportHour);
      settings.LicenseServerPort = config.GetSetting(SERVER_SECTION, "LicenseServerPort", _serverDefaults.LicenseServerPort);
      // For example, a Server section without WebServerPort gives 32380 from the defaults, and
      // WebServerScheme then returns http unless SslCertificateName is non-empty.
      settings.WebServerPort = config.GetSetting(SERVER_SECTION, "WebServerPort", _serverDefaults.WebServerPort);
      settings.WebServerHostname = config.GetSetting(SERVER_SECTION, "WebServerHostname", _serverDefaults.WebServerHostname);
      settings.ListenIpv4 = config.GetSetting(SERVER_SECTION, "ListenIpv4", _serverDefaults.ListenIpv4);
      settings.ListenIpv6 = config.GetSetting(SERVER_SECTION, "ListenIpv6", _serverDefaults.ListenIpv6);
      settings.SslCertificateName = config.GetSetting(SERVER_SECTION, "SslCertificateName", _serverDefaults.SslCertificateName);
      // The password is stored encrypted. GetEncryptedSetting falls back to the default, which is
      // unset, only when the key is absent; a value that is present but cannot be decrypted comes
      // back as an empty string.
      settings.SslCertificatePassword = config.GetEncryptedSetting(SERVER_SECTION, "SslCertificatePassword", _serverDefaults.SslCertificatePassword);
      settings.LoginTokenExpiryMinutes = config.GetSetting(SERVER_SECTION, "LoginTokenExpiryMinutes", _serverDefaults.LoginTokenExpiryMinutes);
      settings.TimerPeriodSeconds = config.GetSetting(SERVER_SECTION, "TimerPeriodSeconds", _serverDefaults.TimerPeriodSeconds);
      settings.TimerInitialPeriodSeconds = config.GetSetting(SERVER_SECTION, "TimerInitialPeriodSeconds", _serverDefaults.TimerInitialPeriodSeconds);

      // The assignment stores a new LoggingSettings in settings.Logging and passes that same
      // object on, so an earlier Logging instance is replaced rather than updated. Every property
      // of the new object is then set from the file or from the defaults.
      Deserialise(settings.Logging = new LoggingSettings(), SERVER_SECTION, config);
      // SMTP keys are read from the Server section as well, not from a section of their own.
      Deserialise(settings.Smtp = new SmtpSettings(), SERVER_SECTION, config);
      // Identity Management is the only nested group that has its own INI section.
      Deserialise(settings.IdentityManagement = new IdentityManagementSettings(), IDENTITY_MANAGEMENT_SECTION, config);
    }

    /// <summary>
    /// Writes the same keys that Deserialise reads, in the same order. Logging, Smtp and
    /// IdentityManagement must be non-null, because the nested Serialise methods read their
    /// properties directly; Deserialise sets all three.
    /// </summary>
    public static void Serialise(ServerSettings settings, IConfigFile config)
    {
      config.SaveChangedSetting(SERVER_SECTION, "PoolDataFolder", _serverDefaults.PoolDataFolder, settings.PoolDataFolder);
      config.SaveChangedSetting(SERVER_SECTION, "PoolDataFile", _serverDefaults.PoolDataFile, settings.PoolDataFile);
      config.SaveChangedSetting(SERVER_SECTION, "FileUploadPath", _serverDefaults.FileUploadPath, settings.FileUploadPath);
      config.SaveChangedSetting(SERVER_SECTION, "MigrationNumber", _serverDefaults.MigrationNumber, settings.MigrationNumber);
      config.SaveChangedSetting(SERVER_SECTION, "UseLicensing", _serverDefaults.UseLicensing, settings.UseLicensing);
      config.SaveChangedSetting(SERVER_SECTION, "UseConfigProfiles", _serverDefaults.UseConfigProfiles, settings.UseConfigProfiles);
      config.SaveChangedSetting(SERVER_SECTION, "ConfigProfileRoot", _serverDefaults.ConfigProfileRoot, settings.ConfigProfileRoot);
      config.SaveChangedSetting(SERVER_SECTION, "ConfigProfileRefreshInterval", _serverDefaults.ConfigProfileRefreshInterval, settings.ConfigProfileRefreshInterval);
      config.SaveChangedSetting(SERVER_SECTION, "TenantId", _serverDefaults.TenantId, settings.TenantId);
      config.SaveChangedSetting(SERVER_SECTION, "ApiKey", _serverDefaults.ApiKey, settings.ApiKey);
      config.SaveChangedSetting(SERVER_SECTION, "ThroughputMonthlyReportHour", _serverDefaults.ThroughputMonthlyReportHour, settings.ThroughputMonthlyReportHour);
      config.SaveChangedSetting(SERVER_SECTION, "LicenseServerPort", _serverDefaults.LicenseServerPort, settings.LicenseServerPort);
      config.SaveChangedSetting(SERVER_SECTION, "WebServerPort", _serverDefaults.WebServerPort, settings.WebServerPort);
      config.SaveChangedSetting(SERVER_SECTION, "WebServerHostname", _serverDefaults.WebServerHostname, settings.WebServerHostname);
      config.SaveChangedSetting(SERVER_SECTION, "ListenIpv4", _serverDefaults.ListenIpv4, settings.ListenIpv4);
      config.SaveChangedSetting(SERVER_SECTION, "ListenIpv6", _serverDefaults.ListenIpv6, settings.ListenIpv6);
      config.SaveChangedSetting(SERVER_SECTION, "SslCertificateName", _serverDefaults.SslCertificateName, settings.SslCertificateName);
      // When the password equals the default it is removed; otherwise it is encrypted with a newly
      // generated IV and saved. Because of the new IV, the stored Base64 text changes on every
      // save even when the password itself does not.
      config.SaveChangedEncryptedSetting(SERVER_SECTION, "SslCertificatePassword", _serverDefaults.SslCertificatePassword, settings.SslCertificatePassword);
      // This line saves LoginTokenExpiryMinutes and then TimerPeriodSeconds.
      config.SaveChangedSetting(SERVER_SECTION, "LoginTokenExpiryMinutes", _serverDefaults.LoginTokenExpiryMinutes, settings.LoginTokenExpiryMinutes);      config.SaveChangedSetting(SERVER_SECTION, "TimerPeriodSeconds", _serverDefaults.TimerPeriodSeconds, settings.TimerPeriodSeconds);
      config.SaveChangedSetting(SERVER_SECTION, "TimerInitialPeriodSeconds", _serverDefaults.TimerInitialPeriodSeconds, settings.TimerInitialPeriodSeconds);

      // Logging and SMTP keys are written back into the Server section, matching where Deserialise
      // reads them.
      Serialise(settings.Logging, SERVER_SECTION, config);
      Serialise(settings.Smtp, SERVER_SECTION, config);
      Serialise(settings.IdentityManagement, IDENTITY_MANAGEMENT_SECTION, config);
    }
  }
}
