// Written for the build: the access levels the integration controllers name in their NorvetraPermission
// (requiredPermission: Permission.Full, through "using static RequiredPermission"); not shipped. Only the
// level the callers use.
namespace PriraTor.WebApps.Administration.API.Controllers.Permissions;

public static class RequiredPermission
{
    public enum Permission
    {
        Full
    }
}
