using System;
using System.Xml.Serialization;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using PriraTor.WebApps.Administration.Infrastructure.Services;

namespace PriraTor.WebApps.Administration.Infrastructure.Models
{
    /// <summary>
    /// Site-wide settings: the navigation menu and the built-in administrator's password.
    /// </summary>
    public class GeneralSettings
    {
        public NavMenuSettings NavMenuSettings { get; set; } = NavMenuSettings.Default;

        public string AdminPassword { get; set; }

        // Set by the administration API (016's general settings); the page permission providers
        // (022, 025, 027) then hand out their maintenance-mode rules.
        public bool InMaintenanceMode { get; set; }

        // Older settings' values that the general settings API (016) maps and the settings
        // migrations (018) carry over: the ';'-separated admin users, the RIA search box switch
        // and the queue scanner interval in seconds.
        public string OtherAdminUsers { get; set; }
        public bool ShowRiaSearchBox { get; set; }
        public int QueueScannerInterval { get; set; }

        // The rest of the general settings the administration API (016) reads and writes: the RIA
        // search default, the login page's help text, the home page (089's page permissions read
        // it; 018 moves an older root-level section here) and front-end field editing.
        public bool RiaSearchAllOnDefault { get; set; }
        public bool ShowIntray { get; set; }
        public string LoginHelpTextHtml { get; set; }
        public GlobalMessageConfiguration GlobalMessageConfiguration { get; set; }
        public HomePageSettings HomePageSettings { get; set; } = new HomePageSettings();
        public bool EnableFrontEndFieldEditing { get; set; }

        // Whether a logo has been uploaded (016's logo handlers set it).
        public bool HasCustomLogo { get; set; }
    }

    /// <summary>
    /// Home page settings: whether anonymous users see the app pages.
    /// </summary>
    public class HomePageSettings
    {
        public bool ShowAppPagesForAnonymousUsers { get; set; }
    }

    /// <summary>
    /// The site-wide message settings; no caller reads a member of it yet.
    /// </summary>
    public class GlobalMessageConfiguration
    {
    }

    /// <summary>
    /// How users sign in (the provider and its directory settings) and how permissions follow managers.
    /// </summary>
    public class AuthenticationSettings
    {
        /// <summary>
        /// The sign-in providers the administration API (016) chooses between; the account API (012)
        /// lets local users change their password only under LocalUsers.
        /// </summary>
        public enum AuthenticationProviders
        {
            LocalUsers,
            ActiveDirectory,
            Azure
        }

        public AuthenticationProviders Provider { get; set; }

        public string ServerAddress { get; set; }

        public string BindingUsername { get; set; }

        public string BindingPassword { get; set; }

        public string BaseOU { get; set; }

        public bool UseSsl { get; set; }

        public bool InheritProviderManagers { get; set; }

        public bool IsRecursivePermissionMode { get; set; }

        public bool EnforcePasswordComplexity { get; set; }

        // An older settings file's single service key; the initial settings migration (018) moves
        // it into the service key list.
        public string ServiceKey { get; set; }

        public int MinimumPasswordLength { get; set; }

        /// <summary>
        /// The OpenID Connect app registration (client id, tenant, secret) used by the Microsoft
        /// sign-in (048) and the Azure AD provider (032); the secret is stored encrypted.
        /// </summary>
        public string OpenIdClient { get; set; }

        public string OpenIdTenant { get; set; }

        public string OpenIdSecret { get; set; }

        /// <summary>
        /// The OAuth provider (external connection) Graph queries go through; null when none is set.
        /// </summary>
        public Guid? OAuthProviderId { get; set; }
    }

    /// <summary>
    /// The users and groups of the local (built-in) sign-in provider; passwords are stored
    /// encrypted (IEncryptionHelper).
    /// </summary>
    public class LocalUsersSettings
    {
        public List<LocalUser> Users { get; set; } = new List<LocalUser>();

        public List<LocalGroup> Groups { get; set; } = new List<LocalGroup>();
    }

    /// <summary>
    /// A user of the local sign-in provider; UserName is the sign-in name and identity id.
    /// </summary>
    public class LocalUser
    {
        public string UserName { get; set; }

        public string EmailAddress { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// Encrypted with IEncryptionHelper; compared after decrypting.
        /// </summary>
        public string Password { get; set; }
    }

    /// <summary>
    /// A group of the local sign-in provider; Members holds user names, and the group name is
    /// issued as a role claim.
    /// </summary>
    public class LocalGroup
    {
        public string Name { get; set; }

        public List<string> Members { get; set; } = new List<string>();
    }

    /// <summary>
    /// The integration instances the site knows, by Id.
    /// </summary>
    public class IntegrationSettings
    {
        public List<IntegrationInstanceSettingsModel> Instances { get; set; } = new List<IntegrationInstanceSettingsModel>();

        // The integration service (BRILELIN) the web app calls: its address, the API key it sends, and whether
        // certificate errors are ignored (065's authentication handler, 089's BrilelinModule).
        public string Endpoint { get; set; }

        public string ApiKey { get; set; }

        public bool IgnoreSslErrors { get; set; }

        /// <summary>
        /// A new, empty configuration on each read.
        /// </summary>
        public static IntegrationSettings Default => new IntegrationSettings();
    }

    public class ExternalApiSettings
    {
        public List<ExternalApiEndpointInstance> Instances { get; set; } = new List<ExternalApiEndpointInstance>();
    }

    public class DatabaseSettings
    {
        /// <summary>
        /// Whether the database indexes are reorganised this morning, and the ';'-separated ISO
        /// weekdays (Monday 1) on which they are (the administration API's schedule, 016).
        /// </summary>
        public bool ReorganiseToday { get; set; }

        public string ReorganiseSchedule { get; set; }
    }

    /// <summary>
    /// A named group of routing-server instances that an upload can target as one: the members are
    /// instance ids, tried least loaded first (066's upload facade, 016's pool handlers).
    /// </summary>
    public class PriraTorServerPool
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
        public List<Guid> Members { get; set; } = new List<Guid>();
    }

    /// <summary>
    /// One entry of the navigation menu: which kind of page it gathers and how it is shown.
    /// </summary>
    public class NavMenuItem
    {
        public NavMenuItemType Type { get; set; }
        public string DisplayName { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool DisplaySingleItems { get; set; }
    }
}

namespace PriraTor.WebApps.Administration.Infrastructure.Services
{
    /// <summary>
    /// An integration instance as stored in the settings and carried in export bundles.
    /// </summary>
    public class IntegrationInstanceSettingsModel
    {
        public Guid Id { get; set; }
    }
}

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Permissions
{
    /// <summary>
    /// Administrators other than the built-in admin: who they are (OtherAdminUsers) and what each
    /// may do (OtherAdminUserAccess).
    /// </summary>
    public class AdminUserPermissionSettings
    {
        public Pages.PermissionModel OtherAdminUsers { get; set; } = new();

        public List<AdminUserPermissions> OtherAdminUserAccess { get; set; } = new List<AdminUserPermissions>();
    }

    /// <summary>
    /// One administrator entry: a user, role or web-app group (Type "user", "role", "norvetraGroup")
    /// and the administration areas it may use, or every area when it is a super-admin.
    /// </summary>
    public class AdminUserPermissions
    {
        public string UserId { get; set; }
        public string Type { get; set; }
        public bool IsSuperAdmin { get; set; }
        public string[] Permissions { get; set; } = Array.Empty<string>();
    }
}

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Reporting
{
    /// <summary>
    /// Settings of the report service: reports older than RemoveReportAfterXDays are removed (none when unset);
    /// the web app's report job (089) runs again ReportServiceInterval seconds after each run (30 when unset).
    /// </summary>
    public class ReportServiceConfiguration
    {
        public int? RemoveReportAfterXDays { get; set; }
        public int? ReportServiceInterval { get; set; }
    }

    /// <summary>
    /// A stored report definition; recurring reports run on their cron expression.
    /// </summary>
    [XmlInclude(typeof(FormsReportConfiguration))]
    [XmlInclude(typeof(IndexingReportConfiguration))]
    public abstract class ReportConfiguration
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool RecurringReport { get; set; }
        public string CronExpression { get; set; }

        // Whether the report is on, and whether (and how) a generated report is mailed (016's reporting
        // and template-usage handlers).
        public bool Enabled { get; set; }
        public bool EmailReport { get; set; }
        public NotificationConfiguration NotificationConfiguration { get; set; }
    }
}

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Reporting.Contraints
{
    public class CreatedConstraint : ItemDateConstraint
    {
    }
}
