using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;

namespace PriraTor.WebApps.Authorization.PermissionService;

/// <summary>
/// Who may use a page or action, as stored in the settings file: users, roles and web-app groups,
/// each with a permission level.
/// </summary>
public class PermissionModel
{
    public List<AllowedUsers> AllowedUsers { get; set; } = new List<AllowedUsers>();
    public List<AllowedGroups> AllowedGroups { get; set; } = new List<AllowedGroups>();
    public List<AllowedNorvetraGroups> AllowedNorvetraGroups { get; set; } = new List<AllowedNorvetraGroups>();
}
