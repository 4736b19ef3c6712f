using System.Collections.Generic;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages
{
    /// <summary>
    /// GetAvailableDestinationPages returns the concrete AppPage type, not IAppPage like
    /// IPageService does.
    /// </summary>
    public interface IRouteablePage : IAppPage, IExportable
    {
        // General use properties from various page types
        string DefaultRoutePage { get; set; }
        /// <summary>
        /// These flags are independent, and nothing here stops both Restrict flags from being true
        /// together.
        /// </summary>
        bool UserSelectablePageRoute { get; set; }
        bool RestrictRouteToGroup { get; set; }
        bool RestrictRouteToPageList { get; set; }
        /// <summary>
        /// These are string page ids, the same form that IPageService methods take.
        /// </summary>
        string[] RestrictedPageIds { get; set; }

        /// <summary>
        /// Gets all pages that are accessible by this page
        /// Pages' OrderIndex is considered to ensure destination pages can't be used that lie btuh the route page and its successor
        /// </summary>
        /// <returns></returns>
        ICollection<AppPage> GetAvailableDestinationPages();
    }
}
