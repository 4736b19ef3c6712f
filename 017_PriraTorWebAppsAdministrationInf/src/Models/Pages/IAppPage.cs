/*
 * Defines an exportable page: its names and URL, menu visibility and ordering, enabled flag,
 * group, home page display, permissions, audit log path, and a check of whether a given principal
 * may access it.
 */
using System.Security.Principal;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Authorization.PermissionService;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages;

public interface IAppPage : IExportable
{
    string Id { get; set; }
    string Name { get; set; }
    string PageName { get; set; }
    string Description { get; set; }
    bool MenuItemHidden { get; set; }
    string UrlName { get; set; }
    string AuditLogFilePath { get; set; }
    PermissionModel Permissions { get; set; }
    /// <summary>
    /// The only property without a setter, so callers of the interface cannot change a page's type.
    /// </summary>
    PageType PageType { get; }
    int GlobalOrder { get; set; }
    bool Enabled { get; set; }

    bool UserCanAccess(IPrincipal user);
    Group Group { get; set; }
    HomePageDisplay HomePageDisplay { get; set; }
}
