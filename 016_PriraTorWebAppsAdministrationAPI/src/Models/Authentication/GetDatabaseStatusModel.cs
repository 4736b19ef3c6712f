/*
 * Plain data shape that reports a database's status, any error text, its type and its location.
 */
namespace PriraTor.WebApps.Administration.API.Models.Authentication;

public class GetDatabaseStatusModel
{
    public string Status { get; set; }
    public string Error { get; set; }
    public string DatabaseType { get; set; }
    public string Location { get; set; }
}
