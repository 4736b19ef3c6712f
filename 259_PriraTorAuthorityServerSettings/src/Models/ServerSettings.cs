namespace PriraTor.AuthorityServer.Settings.Models
{
  /// <summary>
  /// Settings that govern the operation of this authority server.
  /// </summary>
  public class ServerSettings : IDeepCloneable<ServerSettings>
  {
    /// <summary>
    /// Defaults the serialiser compares against when saving; fields not listed here default to
    /// null, zero or false, so ListenIpv6 is off unless it is set.
    /// </summary>
    public static ServerSettings Default() => new ServerSettings
    {
      PoolDataFolder = "LicensePools",
      PoolDataFile = "LicensePoolData.json",
      UseLicensing = true,
      UseConfigProfiles = true,
      ConfigProfileRefreshInterval = 30,
      ThroughputMonthlyReportHour = 8,
      LicenseServerPort = 32356,
      WebServerPort = 32380,
      WebServerHostname = "*",
      ListenIpv4 = true,
      LoginTokenExpiryMinutes = 600,
      TimerPeriodSeconds = 3600,
      TimerInitialPeriodSeconds = 20,
    };

    /// <summary>
    /// Gets or sets the Local Data folder in which to store data such as the Transaction Rule database and File Upload folder.
    /// </summary>
    /// <remarks>
    /// This value cannot be modified in the Configuration Editor as it is required to reach the configuration of an authority server.
    /// Use the <code>PriraTorAuthority.config</code> configuration file or the <code>ASPNETCORE_AUTHORITY_SERVERDATAPATH</code> environment variable to set its value.
    /// </remarks>
    public string ServerDataPath { get; set; }

    /// <summary>
    /// Gets or sets the folder relative to the Local Data folder in which to store license pool data.
    /// </summary>
    public string PoolDataFolder { get; set; }

    /// <summary>
    /// Gets or sets the name of the file within the license pool folder in which to store license pool data.
    /// </summary>
    public string PoolDataFile { get; set; }

    /// <summary>
    /// Gets or sets the folder relative to the Local Data folder in which to store uploaded files received in server messages.
    /// </summary>
    public string FileUploadPath { get; set; }

    /// <summary>
    /// Gets or sets the unique identifier of the most recently executed data migration script.
    /// </summary>
    /// <remarks>
    /// This value cannot be modified in the Configuration Editor as it is required to reach the configuration of an authority server.
    /// Use the <code>PriraTorAuthority.config</code> configuration file or the <code>ASPNETCORE_AUTHORITY_MIGRATIONNUMBER</code> environment variable to set its value.
    /// </remarks>
    public int MigrationNumber { get; set; }

    /// <summary>
    /// Gets or sets whether or not the PriraTor server should process license-related requests received from clients.
    /// </summary>
    public bool UseLicensing { get; set; }

    /// <summary>
    /// Gets or sets whether or not to load configuration profiles from individual files.
    /// </summary>
    /// <remarks>
    /// There are no notifications available on Linux to indicate when files are added to / removed from directories.
    /// It is therefore not possible to signal changes to configuration profiles in real-time.
    /// For this reason, the root folder containing individual configuration profile directories is polled at regular intervals instead of being watched for changes.
    /// </remarks>
    public bool UseConfigProfiles { get; set; }

    /// <summary>
    /// Gets or sets the root directory from which individual configuration profiles should be loaded.
    /// </summary>
    /// <remarks>
    /// Each configuration profile is stored in its own folder beneath the root folder.
    /// Each configuration file for a profile is therefore stored beneath that profile in the following format: <code>Profiles/{profile_name}/{station_name}.ini</code>.
    /// </remarks>
    public string ConfigProfileRoot { get; set; }

    /// <summary>
    /// Gets or sets the interval, in seconds, at which the configuration profile directory should be refreshed in order to reload changed profile configuration files.
    /// </summary>
    public int ConfigProfileRefreshInterval { get; set; }

    /// <summary>
    /// Gets or sets the SMTP connection settings, used for sending alerts to administrators.
    /// </summary>
    public SmtpSettings Smtp { get; set; }

    /// <summary>
    /// Gets or sets the Tenant Id, when running on a Linux Swarm, used to isolate different customers onto different data folders for license pools and user files.
    /// </summary>
    public string TenantId { get; set; }

    /// <summary>
    /// Gets or sets the API key that must be supplied for server-to-server requests directly between web servers.
    /// </summary>
    /// <remarks>Requests to these endpoints protected with this base class must include the following request header: <code>Authorization: ApiKey your_api_key</code></remarks>
    public string ApiKey { get; set; }

    /// <summary>
    /// Gets or sets the hour of the day at which to email monthly throughput reports for each device licensed for each customer.
    /// </summary>
    public int ThroughputMonthlyReportHour { get; set; }

    /// <summary>
    /// Gets or sets log configuration settings.
    /// </summary>
    public LoggingSettings Logging { get; set; }

    /// <summary>
    /// Gets or sets the network port on which to listen for incoming connections from remote license clients.
    /// </summary>
    public int LicenseServerPort { get; set; }

    /// <summary>
    /// Gets or sets the network port on which to listen for incoming connections from remote configuration editor and Web Client clients.
    /// </summary>
    public int WebServerPort { get; set; }

    /// <summary>
    /// Gets or sets the hostname on which to listen for incoming connections from remote configuration editor and Web Client clients.
    /// </summary>
    public string WebServerHostname { get; set; }

    /// <summary>
    /// Gets or sets whether or not to listen for incoming connections on IPv4 addresses.
    /// </summary>
    public bool ListenIpv4 { get; set; }

    /// <summary>
    /// Gets or sets whether or not to listen for incoming connections on IPv6 addresses.
    /// </summary>
    public bool ListenIpv6 { get; set; }

    /// <summary>
    /// Gets or sets the file containing the certificate content to use if running over TLS
    /// </summary>
    public string SslCertificateName { get; set; }

    /// <summary>
    /// Gets or sets the password for the server certificate, if one is installed
    /// </summary>
    public string SslCertificatePassword { get; set; }

    /// <summary>
    /// Gets or sets the expiry time, in minutes, for authentication session tokens.
    /// </summary>
    /// <remarks>
    /// This value does not impact the expiry time of the underlying OpenID Connect authentication token.
    /// </remarks>
    public int LoginTokenExpiryMinutes { get; set; }

    /// <summary>
    /// Gets or sets the period in seconds between housekeeping events such as timing out stale clients and removing license pools with no allocations. Triggered as a scheduled task.
    /// </summary>
    public int TimerPeriodSeconds { get; set; }

    /// <summary>
    /// Gets or sets the initial period in seconds before commencing running housekeeping events, such as timing out stale clients and removing license pools with no allocations. Triggered as a scheduled task.
    /// </summary>
    public int TimerInitialPeriodSeconds { get; set; }

    /// <summary>
    /// Gets or sets Identity Management configuration settings.
    /// </summary>
    public IdentityManagementSettings IdentityManagement { get; set; }

    /// <summary>
    /// The nested settings objects are cloned one by one so that edits to the copy do not reach the
    /// source; a null child stays null.
    /// </summary>
    public ServerSettings DeepClone()
    {
      var result = (ServerSettings)MemberwiseClone();
      result.IdentityManagement = IdentityManagement?.DeepClone();
      result.Logging = Logging?.DeepClone();
      result.Smtp = Smtp?.DeepClone();
      return result;
    }
  }
}
