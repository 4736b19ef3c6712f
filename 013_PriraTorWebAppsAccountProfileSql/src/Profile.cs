/*
 * Entity types that SqliteProfileContext maps: a profile, the delegation rows it grants to other
 * profiles, and its per-page notification subscriptions. Both child types point back to their
 * owning profile through ProfileId. A profile also links to its manager's profile through the
 * Manager string.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Account.Profile.Sqlite
{
    public class Profile
    {
        public Guid Id { get; set; }
        public string IdentityId { get; set; }
        public string GivenName { get; set; }
        public string Surname { get; set; }
        public string DisplayName { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Holds the manager's IdentityId, not the manager's Guid Id; the context maps
        /// ManagerProfile through this value.
        /// </summary>
        public string Manager { get; set; }
        public string Homepage { get; set; }
        public string DigestTime { get; set; }
        /// <summary>
        /// Created and LastActive take the local current time when the object is constructed, so a
        /// new profile is stamped unless the caller assigns a value.
        /// </summary>
        public DateTimeOffset Created { get; set; } = DateTimeOffset.Now;
        public DateTimeOffset LastActive { get; set; } = DateTimeOffset.Now;
        public ICollection<ProfileNotification> Notifications { get; set; }
        public ICollection<ProfilePermissionDelegate> PermissionDelegates { get; set; }
        public Profile ManagerProfile { get; set; }
    }

    public class ProfilePermissionDelegate
    {
        public Guid Id { get; set; }
        public Guid ProfileId { get; set; }
        public Profile Profile { get; set; }
        /// <summary>
        /// Has no navigation property; the services look the delegate profile up by this Guid when
        /// they need it.
        /// </summary>
        public Guid DelegateProfileId { get; set; }
        public DateTimeOffset Created { get; set; } = DateTimeOffset.Now;
    }

    public class ProfileNotification
    {
        public Guid Id { get; set; }
        public Guid ProfileId { get; set; }
        public Profile Profile { get; set; }
        public string PageId { get; set; }
        public string NotificationType { get; set; }
        public bool Enabled { get; set; }
        public long? NotificationFrequency { get; set; }
        /// <summary>
        /// Null until UpdateLastNotified stamps it.
        /// </summary>
        public DateTimeOffset? LastNotified { get; set; }
    }
}
