/*
 * Configures a field filled from user information. InfoType holds one of the InfoTypes strings and
 * is the username by default, while AlwaysUpdate defaults to true.
 */
namespace PriraTor.WebApps.Administration.Fields
{
    public class UserInfoField : Field
    {
        public string InfoType { get; set; } = InfoTypes.Username;
        public bool AlwaysUpdate { get; set; } = true;
        public bool Hidden { get; set; } = false;
        public bool UserSearchMode { get; set; } = false;
        
        /// <summary>
        /// A struct that serves only as a holder for string constants, and these exact strings are
        /// the values InfoType takes.
        /// </summary>
        public struct InfoTypes
        {
            public const string Username = "username";
            public const string Email = "email";
            public const string DisplayName = "displayName";
            public const string ManagerName = "managerName";
            public const string ManagerUsername = "managerUsername";
            public const string ManagerEmail = "managerEmail";
        }
    }
}
