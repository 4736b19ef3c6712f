/*
 * Pairs the maintenance settings with the list of databases; the list is a field that starts
 * empty.
 */
namespace PriraTor.WebApps.Administration.API.Models.Database;

public class GetDatabaseInfoModel
{
    public DatabaseSettingsModel DatabaseSettings { get; set; }
    public List<DatabaseInfo> Databases = new();
}
