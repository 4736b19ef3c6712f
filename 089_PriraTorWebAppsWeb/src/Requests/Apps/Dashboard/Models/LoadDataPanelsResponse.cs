/*
 * Holds the ordered tiles returned for one dashboard page.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Web.Models.Apps.Dashboard;

namespace PriraTor.WebApps.Web.Requests.Apps.Dashboard.Models;

public class LoadDataPanelsResponse
{
    
    /// <summary>
    /// Starts empty, so a page with no enabled panels returns an empty list.
    /// </summary>
    public List<DataTile> DataTiles = new List<DataTile>();
}
