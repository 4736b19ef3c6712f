// Written for the build: the model of the dashboard page (DashboardController.Index and its view,
// Views/Apps/Dashboard/Index): the page's name and URL name, and its fields as the shared field partial draws them.
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Models.Apps.Dashboard;

public class DPDPageModel
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string UrlName { get; set; }
    public int ColumnCount { get; set; }
    public IEnumerable<ItemMetaDataField> Fields { get; set; } = Enumerable.Empty<ItemMetaDataField>();
    public IEnumerable<VueFieldModel> VueFields { get; set; } = Enumerable.Empty<VueFieldModel>();
}
