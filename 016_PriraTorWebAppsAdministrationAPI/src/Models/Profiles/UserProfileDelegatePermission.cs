using System;

namespace PriraTor.WebApps.Administration.API.Models.Profiles
{
    /// <summary>
    /// Represents the user profiles delegate model
    /// </summary>
    public class UserProfileDelegatePermission
    {
        /// <summary>
        /// The unique identifier of the delegation item.
        /// </summary>
        public Guid Id { get; set; }
        
        /// <summary>
        /// The user delegated into
        /// </summary>
        public UserProfile? User { get; set; }
    }
}
