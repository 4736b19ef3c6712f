using System.Security.Principal;
using System.Xml.Serialization;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.BarcodeCoversheet;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Classification;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.CustomBarcode;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Dashboard;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Monitoring;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.QuickLinks;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages;

/// <summary>
/// A page of the web app as stored in the settings file. Each page kind derives from it; every kind
/// must be listed below for XmlSerializer to read and write SettingsModel.AppPages.
/// </summary>
[XmlInclude(typeof(RIAPage))]
[XmlInclude(typeof(DFAPage))]
[XmlInclude(typeof(FUAPage))]
[XmlInclude(typeof(BCGPage))]
[XmlInclude(typeof(CBGPage))]
[XmlInclude(typeof(DCAPage))]
[XmlInclude(typeof(DPDPage))]
[XmlInclude(typeof(MTFPage))]
[XmlInclude(typeof(QLAPage))]
public abstract class AppPage : IAppPage
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string PageName { get; set; }
    public string Description { get; set; }
    public bool MenuItemHidden { get; set; }
    private string _urlName;
    // A page's URL name is its id unless one is set; only a set one is stored (a cloned or imported copy then takes its own id).
    public string UrlName { get => _urlName ?? Id; set => _urlName = value; }
    public bool ShouldSerializeUrlName() => _urlName != null;
    public string AuditLogFilePath { get; set; }
    public PermissionModel Permissions { get; set; } = new PermissionModel();
    // Set by each page class's constructor; the derived type (xsi:type) already says which page it is.
    [System.Xml.Serialization.XmlIgnore]
    public PageType PageType { get; protected set; }
    public int GlobalOrder { get; set; }
    public bool Enabled { get; set; } = true;

    /// <summary>
    /// The menu group is looked up from SettingsModel.AppPageGroups when the page is read; it is not
    /// stored with the page.
    /// </summary>
    [XmlIgnore]
    public Group Group { get; set; }

    public HomePageDisplay HomePageDisplay { get; set; }

    /// <summary>
    /// A user may use the page when they are listed in its permissions by user id or email (ignoring
    /// case), hold one of its roles, with any level other than None.
    /// </summary>
    public virtual bool UserCanAccess(IPrincipal user)
    {
        if (user == null || Permissions == null)
        {
            return false;
        }

        var userId = user.GetUserId();
        var email = user.GetEmail();
        return Permissions.AllowedUsers.Any(u => u.Permission != PermissionLevel.None &&
                                                 (string.Equals(u.UserName, userId, StringComparison.InvariantCultureIgnoreCase) ||
                                                  string.Equals(u.UserName, email, StringComparison.InvariantCultureIgnoreCase)))
               || Permissions.AllowedGroups.Any(g => g.Permission != PermissionLevel.None && user.IsInRole(g.GroupName));
    }
}

/// <summary>
/// A menu group of pages.
/// </summary>
public class Group
{
    // The group's identity (the administration API, 016, gives new groups one).
    public Guid Id { get; set; }
    public string GroupName { get; set; }
    public string Icon { get; set; }
    public bool EnableMoveItems { get; set; }
    public bool SingleMenuItem { get; set; }
    public string MoveItemsName { get; set; }
    public List<Page> Pages { get; set; } = new List<Page>();

    public class Page
    {
        public string Identifier { get; set; }
    }
}

/// <summary>
/// How a page shows on the home page.
/// </summary>
public class HomePageDisplay
{
    public string Icon { get; set; }
    public string PanelColour { get; set; }
    public string TextColour { get; set; }
}

public class AllowedUsers
{
    public string UserName { get; set; }
    public PermissionLevel Permission { get; set; }
}

public class AllowedGroups
{
    public string GroupName { get; set; }
    public PermissionLevel Permission { get; set; }
}

/// <summary>
/// A web-app user group (UserGroupConfiguration) allowed on the page, by the group's Id.
/// </summary>
public class AllowedNorvetraGroups
{
    public string GroupId { get; set; }
    public PermissionLevel Permission { get; set; }
}
