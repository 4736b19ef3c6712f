/*
 * Chooses the folder for the audit database from the AuditDatabaseLocation in the current app
 * configuration. Shared and Local build a path under the machine-wide or per-user application data
 * folder, followed by the organisation and product instance names. Every other case falls back to
 * the context's CommonDataFolder, except Custom with a non-blank directory, which returns that
 * directory.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.IO;
using IApplicationInfo = PriraTor.Core.Common.IApplicationInfo;

namespace PriraTor.Core.Settings;

public class AuditDirectoryQuery
{
    private readonly PriraTor.Core.Common.AppContext _appContext;
    private readonly IApplicationInfo _applicationInfo;

    public AuditDirectoryQuery(PriraTor.Core.Common.AppContext app_context)
    {
        _appContext = app_context;
        // Application info comes from the static ApplicationInstance at construction, while the
        // location settings are read from the context's config on each Execute call.
        _applicationInfo = ApplicationInstance.ApplicationInfo;
    }

    public string Execute()
    {
        switch (AuditDatabaseLocation)
        {
            case AuditDatabaseLocations.Shared:
            {
                string path = PathUtil.Combine(new string[]
                {
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
                    _applicationInfo.OrganisationName,
                    _applicationInfo.ProductInstanceName
                });

                return path;
            }
            case AuditDatabaseLocations.Local:
            {
                string path = PathUtil.Combine(new string[]
                {
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
                    _applicationInfo.OrganisationName,
                    _applicationInfo.ProductInstanceName
                });

                return path;
            }
            case AuditDatabaseLocations.ConfigFile:
                return _appContext.CommonDataFolder;
            case AuditDatabaseLocations.Custom:
            {
                // Custom with an empty or whitespace directory is treated like ConfigFile rather
                // than returning an unusable path.
                if (string.IsNullOrWhiteSpace(CustomAuditDirectory))
                {
                    return _appContext.CommonDataFolder;
                }

                return CustomAuditDirectory;
            }
            default:
                return _appContext.CommonDataFolder;
        }
    }

    private AuditDatabaseLocations AuditDatabaseLocation => _appContext.AppConfig.AuditDatabaseLocation;
    private string? CustomAuditDirectory => _appContext.AppConfig.AuditDirectory?.Value;
}
