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
    }

    /// <summary>
    /// How users sign in (the provider and its directory settings) and how permissions follow managers.
    /// </summary>
    public class AuthenticationSettings
    {
        public string Provider { get; set; }

        public string ServerAddress { get; set; }

        public string BindingUsername { get; set; }

        public string BindingPassword { get; set; }

        public string BaseOU { get; set; }

        public bool UseSsl { get; set; }

        public bool InheritProviderManagers { get; set; }

        public bool IsRecursivePermissionMode { get; set; }

        public bool EnforcePasswordComplexity { get; set; }

        public int MinimumPasswordLength { get; set; }
    }

    public class LocalUsersSettings
    {
    }

    /// <summary>
    /// The integration instances the site knows, by Id.
    /// </summary>
    public class IntegrationSettings
    {
        public List<IntegrationInstanceSettingsModel> Instances { get; set; } = new List<IntegrationInstanceSettingsModel>();

        /// <summary>
        /// A new, empty configuration on each read.
        /// </summary>
        public static IntegrationSettings Default => new IntegrationSettings();
    }

    public class ExternalApiSettings
    {
    }

    public class DatabaseSettings
    {
    }

    public class ReportServiceConfiguration
    {
    }

    public class PriraTorServerPool
    {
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
        public Authorization.PermissionService.PermissionModel OtherAdminUsers { get; set; } = new();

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
        public List<string> Permissions { get; set; } = new List<string>();
    }
}

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Reporting
{
    /// <summary>
    /// A stored report definition; recurring reports run on their cron expression.
    /// </summary>
    [XmlInclude(typeof(FormsReportConfiguration))]
    public abstract class ReportConfiguration
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool RecurringReport { get; set; }
        public string CronExpression { get; set; }
    }
}

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Reporting.Contraints
{
    public class CreatedConstraint : ItemDateConstraint
    {
    }
}
