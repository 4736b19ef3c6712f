// Written for the build: the model SearchController hands its search view (the term typed so far).
namespace PriraTor.WebApps.Web.Controllers;

public class SearchModel
{
    public string Term { get; set; }
}
