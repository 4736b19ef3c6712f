/*
 * Root of the application's settings, one object graph that a single static XmlSerializer writes
 * to and reads from XML. Every section except Migration starts with a non-null value.
 * XmlSerializer keeps those constructor values for elements absent from the file, so older files
 * still yield usable sections. The two obsolete methods are marked as errors, so any call to them
 * fails to compile. Loading copies the default-settings file into place when the settings file is
 * missing and then deserializes. Saving stamps Version with the assembly's product version and
 * overwrites the file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using PriraTor.WebApps.Administration.Infrastructure.Models.AppPageDefaults;
using PriraTor.WebApps.Administration.Infrastructure.Models.Authentication;
using PriraTor.WebApps.Administration.Infrastructure.Models.CloudLicense;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Administration.Infrastructure.Models.Shared;
using PriraTor.WebApps.Administration.Infrastructure.Models.GlobalPlaceholders;
using PriraTor.WebApps.Administration.Infrastructure.Models.Integrations.PriraTor;
using PriraTor.WebApps.Administration.Infrastructure.Models.IndexingRecycling;
using PriraTor.WebApps.Administration.Infrastructure.Models.Integrations.Connectors;
using PriraTor.WebApps.Administration.Infrastructure.Models.OAuth;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Permissions;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using PriraTor.WebApps.Administration.Infrastructure.Models.Classification;
using PriraTor.WebApps.Administration.Infrastructure.Models.ScanProfiles;
using PriraTor.WebApps.Administration.Infrastructure.Models.SMTP;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserDefinedValues;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups;
using Serilog;

namespace PriraTor.WebApps.Administration.Infrastructure.Models;

public class SettingsModel
{
    /// <summary>
    /// Used only in log message text; both methods take the real file paths as arguments.
    /// </summary>
    private const string AppDataSettingsXml = "~/App_Data/settings.xml";
    private const string DefaultSettingsXml = "~/App_Data/default-settings.xml";


    private static readonly ILogger Logger = Log.ForContext<SettingsModel>();
    /// <summary>
    /// Created once for the type and reused, since building an XmlSerializer is costly.
    /// </summary>
    private static readonly XmlSerializer XmlSerializer = new (typeof (SettingsModel));

    /// <summary>
    /// Only a starting value; SaveSettings replaces it with the assembly's product version.
    /// </summary>
    public string Version { get; set; } = "1.0.0";
    public List<AppPage> AppPages { get; set; } = new List<AppPage>();
    public NotificationSettings NotificationSettings { get; set; } = new NotificationSettings();
    /// <summary>
    /// Starts from the shared IntegrationSettings.Default object rather than a new instance.
    /// </summary>
    public IntegrationSettings IntegrationSettings { get; set; } = Models.IntegrationSettings.Default;
    public List<ConnectorInstanceConfiguration> ConnectorInstances { get; set; } = new();
    public AuthenticationSettings AuthenticationSettings { get; set; } = new AuthenticationSettings();
    public GeneralSettings GeneralSettings { get; set; } = new GeneralSettings();
    public LocalUsersSettings LocalUsersSettings { get; set; } = new LocalUsersSettings();
    public List<Group> AppPageGroups { get; set; } = new List<Group>();
    /// <summary>
    /// Like IntegrationSettings, starts from a static Default object rather than a new instance.
    /// </summary>
    public AppPageDefaultConfiguration AppPageDefaultConfiguration { get; set; } = AppPageDefaultConfiguration.Default;
    public List<ScanProfile> ScanProfiles { get; set; } = new();
    // The stored instances carry their authentication (Integrations.PriraTor's fuller copy of the class).
    public List<Integrations.PriraTor.PriraTorServerInstance> PriraTorServer { get; set; } = new();
    public List<PriraTorServerPool> PriraTorServerPool { get; set; } = new();
    public PaymentSettings Payments { get; set; } = new();
    public ExternalApiSettings ExternalApis { get; set; } = new();
    public SMTPSettings SMTPSettings { get; set; } = new();
    /// <summary>
    /// Has no default and stays null unless the file supplies it.
    /// </summary>
    public string Migration { get; set; }
    public AuthorityServerSettings AuthorityServerSettings { get; set; } = new AuthorityServerSettings();
    public ServiceKeySettings ServiceKeySettings { get; set; } = new ServiceKeySettings();
    public List<SmtpRule> SMTPRules { get; set; } = new List<SmtpRule>();
    public List<string> MTFAllowedPaths { get; set; } = new List<string>();
    public List<ReportConfiguration> ReportConfigurations { get; set; } = new List<ReportConfiguration>();
    public List<ConnectionDataSource> ConnectionDataSources { get; set; } = new List<ConnectionDataSource>();
    public List<ConnectionDataQuery> ConnectionDataQueries { get; set; } = new List<ConnectionDataQuery>();
    public List<ConnectionPasswordStore> ConnectionPasswordStores { get; set; } = new List<ConnectionPasswordStore>();
    public List<ExternalConnection> ExternalConnections { get; set; } = new List<ExternalConnection>();
    public DatabaseSettings DatabaseSettings { get; set; } = new DatabaseSettings();
    public OAuthProviders OAuthProviders { get; set; } = new();
    public UserGroupConfiguration UserGroupConfiguration { get; set; } = new UserGroupConfiguration();
    public AdminUserPermissionSettings AdminPermissions { get; set; } = new AdminUserPermissionSettings();
    public UserDefinedValueConfiguration UserDefinedValueConfiguration { get; set; } = new UserDefinedValueConfiguration();
    public ReportServiceConfiguration ReportServiceConfiguration { get; set; } = new ReportServiceConfiguration();
    public IndexingRecyclingConfiguration IndexingRecyclingConfiguration { get; set; } = new IndexingRecyclingConfiguration();
    public GlobalPlaceholderConfiguration GlobalPlaceholderConfiguration { get; set; } = new();
    public CloudLicenseConfiguration CloudLicenseConfiguration { get; set; } = new CloudLicenseConfiguration();
    public ClassificationConfiguration ClassificationConfiguration { get; set; } = new ClassificationConfiguration();

    /// <summary>
    /// Obsolete with error set to true, so it is kept for reference but cannot be called.
    /// </summary>
    [Obsolete("Use settings manager", true)]
    public void SaveSettings(string path)
    {
        Logger.Debug("Saving app settings to ~/App_Data/settings.xml");

        // Ensure the version is updated when saving
        var assemblyVersion = FileVersionInfo.GetVersionInfo(typeof(SettingsModel).Assembly.Location).ProductVersion;
        Version = assemblyVersion;

        // FileMode.Truncate needs the file to exist already, and throws FileNotFoundException if
        // it does not. It empties the file before the new XML is written. FileShare.Read lets
        // other readers open the file during the write.
        using (var fileStream = new FileStream(path, FileMode.Truncate, FileAccess.Write, FileShare.Read))
        {
            using (var textWriter = new StreamWriter(fileStream))
            {
                XmlSerializer.Serialize(textWriter, this);
                Logger.Information($"App settings written to {AppDataSettingsXml}:{fileStream.Length}b");
            }
        }
    }

    [Obsolete("Use settings manager", true)]
    public static SettingsModel LoadSettings(string path, string defaultPath)
    {
        // On first run the default template is copied into place. File.Copy throws if defaultPath
        // is missing, and it does not overwrite an existing file.
        if (!File.Exists(path))
        {
            Logger.Debug("Settings file does nto exist. Loading in default values");
            File.Copy(defaultPath, path);
            Logger.Information($"Created default settings {path}");
        }

        SettingsModel settings;
        using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            // Throws InvalidOperationException if the XML is malformed or its root is not a
            // SettingsModel.
            settings = (SettingsModel)XmlSerializer.Deserialize(fileStream);
            Logger.Information($"App settings read from {AppDataSettingsXml}:{fileStream.Length}b");
            fileStream.Close();
        }

        return settings;
    }
}
