/*
 * Routing settings: a default, whether a route can be chosen, group and page-list restrictions,
 * the restricted page ids (the only settable member), and the candidate destination pages.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Pages;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing.Handlers
{
    internal interface IRoutingOptions
    {
        public string Default { get; }
        public bool Selectable { get; }
        public bool RestrictRouteToGroup { get; }
        public bool RestrictRouteToPageList { get; }
        public string[] RestrictedPageIds { get; set; }
        public IEnumerable<IPage> Destinations { get; }
    }
}
