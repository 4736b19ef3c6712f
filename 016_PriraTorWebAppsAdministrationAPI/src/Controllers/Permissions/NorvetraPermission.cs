namespace PriraTor.WebApps.Administration.API.Controllers.Permissions;

/// <summary>
/// Marks a controller or action as granting a permission. Page must match an Id in
/// NorvetraPermissionList; Permission is a dot path whose first segment is normally that page.
/// </summary>
public class NorvetraPermission : Microsoft.AspNetCore.Mvc.Filters.ActionFilterAttribute
{
    /// <summary>
    /// permissionOrder sorts siblings in the tree (lower first, ties by name); description and icon
    /// are optional.
    /// </summary>
    public NorvetraPermission(string page, string permission, int permissionOrder = 0, string description = null, string icon = null)
    {
        Page = page;
        Permission = permission;
        PermissionOrder = permissionOrder;
        Description = description;
        Icon = icon;
    }

    public string Page { get; set; }
    public string Permission { get; set; }
    public int PermissionOrder { get; set; }
    public string Description { get; set; }
    public string Icon { get; set; }
}
