/*
 * Route action that adds a routing model to the base action.
 */
namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public class RouteActionModel : ActionModel
    {
        public RoutingModel Routing { get; set; }
    }
}
