// Written for the build: the administrator permission models that AdministrationAdminUsersController
// takes and returns and AdministratorPermissionSettingsProfile maps to and from 017's
// AdminUserPermissionSettings and AdminUserPermissions; not shipped. Members are those the profile and
// handlers use.
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;

/// <summary>
/// Who else may administer (Users) and what each such administrator may do (OtherAdminUserAccess).
/// </summary>
public class AdminPermissionsModel
{
    public Permission[] Users { get; set; } = [];
    public List<AdminUserPermissionsModel> OtherAdminUserAccess { get; set; } = new();
}

/// <summary>
/// The administration permissions (permission tree paths) one principal holds.
/// </summary>
public class AdminUserPermissionsModel
{
    public string UserId { get; set; }
    public string Type { get; set; }
    public bool IsSuperAdmin { get; set; }
    public string[] Permissions { get; set; } = [];
}

/// <summary>
/// One administrator to add or change: the principal, and what they may do.
/// </summary>
public class AdminUserPermissionModel
{
    public Permission User { get; set; }
    public AdminUserPermissionsModel OtherAdminUserAccess { get; set; }
}
