using System.Collections.Generic;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    /// <summary>
    /// Where an item may be routed to from a queue, as RoutingModelConverter builds it from the routing options.
    /// </summary>
    public class RoutingModel
    {
        public List<RouteTargetPageModel> Targets { get; set; }
        public RouteTargetPageModel Default { get; set; }
        public bool Selectable { get; set; }
        public bool RestrictRouteToGroup { get; set; }
        public bool RestrictRouteToPageList { get; set; }
        public string[] RestrictedPageIds { get; set; }
    }

    /// <summary>
    /// A page an item can be routed to.
    /// </summary>
    public class RouteTargetPageModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
