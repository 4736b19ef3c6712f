namespace PriraTor.WebServices.Identity;

/// <summary>
/// Roles
///
/// Users identified as having Administrator privileges will have complete access to all Administrative functions.
///
/// Any user not in the administrator role has user privileges.
/// 
/// </summary>
public enum UserRoles : int
{
    /// <summary>
    /// Zero is the enum default, so an unset role value reads as User.
    /// </summary>
    User = 0,
    /// <summary>
    /// Implicitly 1; inserting a member above changes this value.
    /// </summary>
    Administrator
}
