using Level = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.PermissionLevel;

namespace PriraTor.WebApps.Monitoring.Authorization.Providers
{
    /// <summary>
    /// The page permission levels under the names the monitoring provider gives them: view access
    /// is the user level, manage access the manager level. (Kept here rather than as enum members,
    /// which would change the names the settings are saved under.)
    /// </summary>
    internal static class PermissionLevel
    {
        public const Level Denied = Level.None;
        public const Level ViewAccess = Level.User;
        public const Level ManageAccess = Level.Manager;
        public const Level Owner = Level.Owner;
    }
}
