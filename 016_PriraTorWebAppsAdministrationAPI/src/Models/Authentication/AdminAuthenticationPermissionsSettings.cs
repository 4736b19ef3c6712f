/*
 * Holds one flag that switches permissions into recursive mode.
 */
namespace PriraTor.WebApps.Administration.API.Models.Authentication
{
    public class AdminAuthenticationPermissionsSettings
    {
        public bool IsRecursivePermissionMode { get; set; }
    }
}
