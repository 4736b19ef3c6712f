using System.Collections.Generic;

namespace PriraTor.WebApps.Web.Requests.Apps.Dashboard.Requests.Models;

/// <summary>
/// Field values posted with a dashboard load, keyed by field id (the body of loadDataTiles/loadDataTile).
/// </summary>
public class DashboardFieldsPayload
{
    public Dictionary<string, string> Fields { get; set; }
}
