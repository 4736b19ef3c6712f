// Written for the build: the named sort orders that the controllers pass as NorvetraPermission's
// permissionOrder (its third argument, an int); not shipped. Each controller names its own set, so
// each set is kept under the name its controllers use. Lower values sort first in the permission tree
// (NorvetraPermissionList): read before list, write and delete.
namespace PriraTor.WebApps.Administration.API.Controllers.Permissions;

public static class PermissionTypes
{
    public const int Read = 0;
    public const int List = 1;
    public const int Write = 2;
    public const int Delete = 3;
}

public static class PermissionLevel
{
    public const int NoAccess = 0;
    public const int Read = 1;
    public const int Write = 2;
    public const int Delete = 3;
}

public static class AccessLevel
{
    public const int Deny = 0;
    public const int Read = 1;
    public const int Write = 2;
}

public static class PermissionAccessLevel
{
    public const int Read = 0;
}

public static class NorvetraUserRight
{
    public const int ViewItem = 0;
    public const int EditItem = 1;
}

public static class NorvetraPermissionAction
{
    public const int Read = 0;
    public const int Write = 1;
}

public static class NorvetraPermissionMapMethod
{
    public const int GET = 0;
    public const int ALL = 1;
}

public static class ControlType
{
    public const int None = 0;
    public const int NavigationPanelItem = 1;
    public const int GridViewCustom = 2;
    public const int CustomButton = 3;
}
