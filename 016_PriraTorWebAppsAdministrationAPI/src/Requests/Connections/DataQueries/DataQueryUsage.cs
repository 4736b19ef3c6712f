/*
 * One place a data query is used: page type, page name and field.
 */
namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataQueries;

public class DataQueryUsage
{
    public string PageType { get; set; }
    public string PageName { get; set; }

    public string FieldName { get; set; }
}
