// Written for the build: the model IndexingController hands its search-all view (090's Views/Apps/Indexing/SearchAll,
// which names it in this namespace).
namespace PriraTor.WebApps.Web.Models.Apps.Indexing;

public class SearchAllModel
{
    public string Term { get; set; }
    public string Constraints { get; set; }
    public string PageIds { get; set; }
    public bool IncludeProcessed { get; set; }
    public bool SearchAllOnLoad { get; set; }
}
