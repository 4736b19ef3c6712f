/*
 * Upgrades, in place, the cached settings held by SettingsManager for the version named in its
 * attribute. Run first passes each RIAPage to CustomActionMigrator. It then moves inline lookup
 * queries and connection strings into shared entries, adds the data processing dashboard menu
 * item, fills in missing button ids, turns the old admin user list into permission entries and
 * moves a single service key into the service key list. These steps only change the cached object,
 * and Run saves nothing; UpdateVersion sets the version and holds the only Save call in this
 * class.
 */
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;
using PriraTor.WebApps.Administration.Infrastructure.Models.Authentication;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Permissions;
using PriraTor.WebApps.Encryption;

namespace PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Migrations;

[SettingsMigration(
    "initial_migration",
    "3.7.0", 
    "Initial migrations for settings file")]
public class InitialMigration : ISettingsMigrationRunner
{
    private readonly SettingsManager _settingsManager;
    private readonly IEncryptionHelper _encryptionHelper;

    public InitialMigration(
        SettingsManager settingsManager,
        IEncryptionHelper encryptionHelper)
    {
        _settingsManager = settingsManager;
        _encryptionHelper = encryptionHelper;
    }

    public async Task Run()
    {
        foreach (var x in _settingsManager.Cached.AppPages.Where(pages => pages is RIAPage).Cast<RIAPage>().ToList())
        {
            Administration.Infrastructure.CustomActionMigrator.Migrate(x);
        }
        await migrateConnectionSettings();
        await addDPDMenu();
        await migrateButtonIds();
        await migrateAdminUsers();
        await migrateServiceKeys();
    }

    /// <summary>
    /// Writes the version into the cached settings and then persists the whole cached object,
    /// including every change Run made before it.
    /// </summary>
    public async Task UpdateVersion(string version)
    {
        _settingsManager.Cached.Version = version;
        await _settingsManager.Save(true);
    }
    
    /// <summary>
    /// An old single service key is appended as a key named "Legacy Key" and the old field is
    /// cleared, so a second run finds it empty and adds nothing.
    /// </summary>
    private async Task migrateServiceKeys()
    {
        if (string.IsNullOrEmpty(_settingsManager.Cached.AuthenticationSettings.ServiceKey))
        {
            return;
        }

        _settingsManager.Cached.ServiceKeySettings.ServiceKeys.Add(new ServiceKey()
        {
            Key = _settingsManager.Cached.AuthenticationSettings.ServiceKey,
            Name = "Legacy Key",
        });
        _settingsManager.Cached.AuthenticationSettings.ServiceKey = null;
    }
    
    /// <summary>
    /// Splits the semicolon-separated list, so "a;b" yields users a and b. Each user is added to
    /// AllowedUsers with ReadWrite and gets a super admin user entry with an empty permission list.
    /// Clearing the old field afterwards keeps a repeated run from adding the users twice.
    /// </summary>
    private async Task migrateAdminUsers()
    {
        if (string.IsNullOrEmpty(_settingsManager.Cached.GeneralSettings.OtherAdminUsers))
        {
            return;
        }
        var users = _settingsManager.Cached.GeneralSettings.OtherAdminUsers
            .Split(";")
            .Select(username => new AllowedUsers()
            {
                Permission = PermissionLevel.ReadWrite,
                UserName = username,
            }).ToList();
        _settingsManager.Cached.AdminPermissions.OtherAdminUsers.AllowedUsers.AddRange(users);
        _settingsManager.Cached.AdminPermissions.OtherAdminUserAccess.AddRange(users.Select(y => new AdminUserPermissions()
        {
            IsSuperAdmin = true,
            Permissions = Array.Empty<string>(),
            Type = "user",
            UserId = y.UserName,
        }));
        _settingsManager.Cached.GeneralSettings.OtherAdminUsers = null;
    }
    
    /// <summary>
    /// Copies the dashboard item from the default menu only when no item of that type is present,
    /// so running this twice does not duplicate it.
    /// </summary>
    private async Task addDPDMenu()
    {
        if (!_settingsManager.Cached.GeneralSettings.NavMenuSettings.NavMenuItems.Any(y => y.Type == Administration.Infrastructure.Models.NavMenuItemType.DataProcessingDashboard))
        {
            _settingsManager.Cached.GeneralSettings.NavMenuSettings.NavMenuItems.Add(
                Administration.Infrastructure.Models.NavMenuSettings.Default.NavMenuItems.Where(y => y.Type == Administration.Infrastructure.Models.NavMenuItemType.DataProcessingDashboard).FirstOrDefault()!);
        }
    }

    /// <summary>
    /// Each RIAPage gets a new Guid for any of its six button ids that is null; ids already set are
    /// kept.
    /// </summary>
    private async Task migrateButtonIds()
    {
        foreach (var page in _settingsManager.Cached.AppPages.OfType<RIAPage>())
        {
            page.SubmitId ??= Guid.NewGuid();
            page.RouteId ??= Guid.NewGuid();
            page.ExceptionId ??= Guid.NewGuid();
            page.DeleteId ??= Guid.NewGuid();
            page.SaveId ??= Guid.NewGuid();
            page.DownloadId ??= Guid.NewGuid();
        }
    }
    
    /// <summary>
    /// Gathers lookup fields from each fielded page, including lookup columns inside grid fields.
    /// It then replaces their inline queries and connection strings with Id references to new
    /// ConnectionDataQuery and ConnectionDataSource entries.
    /// </summary>
    private async Task migrateConnectionSettings()
    {
        var permanentQueries = new List<KeyValuePair<Administration.Infrastructure.Pages.IFieldedPage, Fields.LookupField>>();
        var permanentConnections = new List<KeyValuePair<Administration.Infrastructure.Pages.IFieldedPage, Fields.LookupField>>();
        
        var i = 1; //Sequential number is needed for duplicate names
        var j = 1; //Sequential number is needed for duplicate names
        foreach (var fieldPage in _settingsManager.Cached.AppPages.OfType<Administration.Infrastructure.Pages.IFieldedPage>())
        {
            var lookupFields = fieldPage.Fields.Where(y => y is Fields.LookupField).Cast<Fields.LookupField>().ToList();
            lookupFields.AddRange(
                fieldPage.Fields.Where(y => y is Fields.GridField).Cast<Fields.GridField>().SelectMany(grid => grid.Columns.Where(col => col is Fields.LookupField).ToList()).Cast<Fields.LookupField>());
            
            // A lookup qualifies only with a non-empty query and no DataQueryId, so fields already
            // pointing at a data query are skipped.
            permanentQueries.AddRange(lookupFields.Where(y =>  y is { DataQueryId: null, Query.Length: > 0}).Select(y => new KeyValuePair<Administration.Infrastructure.Pages.IFieldedPage, Fields.LookupField>(fieldPage, y)));
            // A connection qualifies only for the Odbc or SqlClient provider and only when no
            // DataSourceId is set; all other lookups keep their inline connection string.
            permanentConnections.AddRange(lookupFields.Where(y => y is { DataSourceId: null, ConnectionString.Length: > 0, ProviderName: "System.Data.Odbc" or "System.Data.SqlClient" }).Select(y => new KeyValuePair<Administration.Infrastructure.Pages.IFieldedPage, Fields.LookupField>(fieldPage, y)));
        }

        // Lookups whose queries match after trimming and lowercasing, and that share a provider,
        // become one data query; the stored text is the first lookup's query unchanged.
        foreach (var group in permanentQueries.GroupBy(y => (y.Value.Query.Trim().ToLower(), y.Value.ProviderName)))
        {
            var first = group.First();
            var connectionDataQuery = new ConnectionDataQuery()
            {
                Id = Guid.NewGuid(),
                Name = $"{i}-{first.Value.FieldName}",
                Description = $"Migrated Query",
                Type = first.Value.ProviderName,
                Query = first.Value.Query
            };
            // Because i is raised before the single-use rename, a query used by one lookup takes
            // the next number: with i at 1 it becomes "2-PageName-FieldName", while a shared one
            // stays "1-FieldName".
            i++;
            if (group.Count() == 1)
            {
                connectionDataQuery.Name = $"{i}-{first.Key.PageName}-{first.Value.FieldName}";
            }
            _settingsManager.Cached.ConnectionDataQueries.Add(connectionDataQuery);
            // Each lookup in the group loses its inline query and points to the new entry by Id.
            foreach (var lookup in group)
            {
                lookup.Value.Query = "";
                lookup.Value.DataQueryId = connectionDataQuery.Id;
            }
        }

        // Connection strings are grouped the same way. A shared source is named after the page
        // type, one used once after page and field, and j is raised before the rename just as i
        // is.
        foreach (var group in permanentConnections.GroupBy(y => (y.Value.ConnectionString.Trim().ToLower(), y.Value.ProviderName)))
        {
            var first = group.First();
            var dataSource = new ConnectionDataSource()
            {
                Id = Guid.NewGuid(),
                Name = $"{j}-{first.Key.PageType}-Connection",
                Description = $"Migrated Connection",
                Type = first.Value.ProviderName,
                ConnectionString = _encryptionHelper.Encrypt(first.Value.ConnectionString)
            };
            j++;
            if (group.Count() == 1)
            {
                dataSource.Name = $"{j}-{first.Key.PageName}-{first.Value.FieldName}";
            }
            _settingsManager.Cached.ConnectionDataSources.Add(dataSource);
            foreach (var lookup in group)
            {
                // Blanking the inline string leaves the encrypted copy on the data source as the
                // only stored form.
                lookup.Value.ConnectionString = "";
                lookup.Value.DataSourceId = dataSource.Id;
            }
        }
    }
}
