using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages
{
    /// <summary>
    /// Who may use a page or action, as stored in the settings file: users, roles and web-app groups,
    /// each with a permission level. The counts (shown on the administration API's page list, 016) add
    /// the entries of each kind at that level.
    /// </summary>
    [XmlInclude(typeof(Authorization.PermissionService.PermissionModel))]
    public class PermissionModel
    {
        public List<AllowedUsers> AllowedUsers { get; set; } = new List<AllowedUsers>();
        public List<AllowedGroups> AllowedGroups { get; set; } = new List<AllowedGroups>();
        public List<AllowedNorvetraGroups> AllowedNorvetraGroups { get; set; } = new List<AllowedNorvetraGroups>();

        public int UserPermissionCount => countAt(PermissionLevel.User);
        public int ManagerPermissionCount => countAt(PermissionLevel.Manager);
        public int OwnerPermissionCount => countAt(PermissionLevel.Owner);

        private int countAt(PermissionLevel level) =>
            AllowedUsers.Count(y => y.Permission == level) +
            AllowedGroups.Count(y => y.Permission == level) +
            AllowedNorvetraGroups.Count(y => y.Permission == level);
    }
}

namespace PriraTor.WebApps.Authorization.PermissionService
{
    /// <summary>
    /// The same permissions under the name the dashboard page (DPDPage) gives them; in the settings file
    /// it is written with xsi:type="DashboardPermissionModel".
    /// </summary>
    [XmlType("DashboardPermissionModel")]
    public class PermissionModel : Administration.Infrastructure.Models.Pages.PermissionModel
    {
    }
}
