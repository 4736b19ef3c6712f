using Level = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.PermissionLevel;

namespace PriraTor.WebApps.App.Indexing.Authorization
{
    /// <summary>
    /// The page and queue permission levels under the names the indexing providers and executors
    /// give them: moderate and manage are the manager level, own the owner level, read-only the user
    /// level. (Kept here rather than as enum members, which would change the names the settings are
    /// saved under.)
    /// </summary>
    internal static class PermissionLevel
    {
        public const Level None = Level.None;
        public const Level Denied = Level.None;
        public const Level User = Level.User;
        public const Level ReadOnly = Level.User;
        public const Level Manager = Level.Manager;
        public const Level Moderate = Level.Manager;
        public const Level Manage = Level.Manager;
        public const Level Owner = Level.Owner;
        public const Level Own = Level.Owner;
    }
}
