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

    /// <summary>
    /// The form the connections controller uses: the permission id is the page and the name the
    /// permission.
    /// </summary>
    public NorvetraPermission(string permissionId, string permissionName)
        : this(permissionId, permissionName, 0)
    {
    }

    /// <summary>
    /// The form the integration controllers use, naming the access the permission grants.
    /// </summary>
    public NorvetraPermission(string page, string permission, RequiredPermission.Permission requiredPermission)
        : this(page, permission, 0)
    {
        RequiredAccess = requiredPermission;
    }

    public string Page { get; set; }
    public string Permission { get; set; }
    public int PermissionOrder { get; set; }
    public string Description { get; set; }
    public string Icon { get; set; }
    public RequiredPermission.Permission RequiredAccess { get; set; }
}
