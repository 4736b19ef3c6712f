/*
 * One place a data source is used: page type, page name and field.
 */
namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataSources;

public class DataSourceUsage
{
    public string PageType { get; set; }
    public string PageName { get; set; }

    public string FieldName { get; set; }
}
