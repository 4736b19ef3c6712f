/*
 * Exposes storage profile records through the account interfaces. SqliteProfile keeps the record
 * and reads most properties from it on each access, but copies notifications and user-defined
 * values into interface lists once, in its constructor. The notification and user-defined value
 * classes copy their fields from storage rows when built, so later edits to those rows don't reach
 * them.
 */
using PriraTor.WebApps.Account.Notifications;
using PriraTor.WebApps.Account.UserDefined;
using PriraTor.WebApps.Administration.Storage.Dto.Profiles;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.WebApps.Account.Profile.Sqlite
{
    public class SqliteProfile : IProfile
    {
        private readonly Administration.Storage.Dto.Profiles.Profile _dto;
        private List<IProfileNotification> _notifications;
        private List<IProfileUserDefinedValue> _userDefinedValues;

        public SqliteProfile(Administration.Storage.Dto.Profiles.Profile dto)
        {
            // Both lists start empty, so a null dto gives empty lists; with a non-null dto, a null
            // collection on it makes the matching list null through the ?. operator.
            _notifications = new List<IProfileNotification>();
            _userDefinedValues = new List<IProfileUserDefinedValue>();
            _dto = dto;
            if(dto != null)
            {
                _notifications = dto.Notifications?.Select(y => new SqliteProfileNotification(y)).Cast<IProfileNotification>().ToList();
                _userDefinedValues = dto.UserDefinedValues?.Select(y=> new SqliteUserDefinedValue(y)).Cast<IProfileUserDefinedValue>().ToList();
            }
        }

        /// <summary>
        /// These getters read the wrapped dto every time, so they reflect changes made to the
        /// record after wrapping.
        /// </summary>
        public Guid Id => _dto.Id;

        public string IdentityId => _dto.IdentityId;

        public string Name => _dto.DisplayName;

        public string Email => _dto.Email;

        public string Manager => _dto.Manager;

        /// <summary>
        /// A null homepage on the record falls back to "Index".
        /// </summary>
        public string Homepage => _dto.Homepage ?? "Index";
        public string DigestTime => _dto.DigestTime;
        public string IntrayTime => _dto.IntrayTime;
        public string IntrayDays => _dto.IntrayDays;

        /// <summary>
        /// Gives null rather than 0 when the record's PermissionDelegates collection is null, so
        /// callers can tell an unloaded collection from an empty one.
        /// </summary>
        public int? PermissionDelegatesCount => _dto.PermissionDelegates?.Count;

        /// <summary>
        /// A new wrapper is built on every access, so its notification and value lists are copied
        /// again each time and two reads never return the same object.
        /// </summary>
        public IProfile ManagerProfile => _dto.ManagerProfile != null ? new SqliteProfile(_dto.ManagerProfile) : null;
        public DateTimeOffset LastActive => _dto.LastActive;

        /// <summary>
        /// The same list instance is returned each time, so changes made through it stay on this
        /// wrapper and never reach the record.
        /// </summary>
        public List<IProfileNotification> Notifications => _notifications;

        public List<IProfileUserDefinedValue> UserDefinedValues => _userDefinedValues;
    }

    public class SqliteProfileNotification : IProfileNotification
    {
        public Guid Id { get; set; }
        public string PageId { get; set; }
        public string NotificationType { get; set; }
        public bool Enabled { get; set; }
        public long? NotificationFrequency { get; set; }
        public DateTimeOffset? LastNotified { get; set; }

        public SqliteProfileNotification(ProfileNotification profileNotification)
        {
            Id = profileNotification.Id;
            PageId = profileNotification.PageId;
            NotificationType = profileNotification.NotificationType;
            Enabled = profileNotification.Enabled;
            NotificationFrequency = profileNotification.NotificationFrequency;
            LastNotified = profileNotification.LastNotified;
        }
    }

    /// <summary>
    /// Settable holder for one delegate link: its own id, the owner profile id, the delegate
    /// profile id and when it was created.
    /// </summary>
    public class SqliteProfilePermissionDelegate
    {
        public Guid Id { get; set; }
        public Guid ProfileId { get; set; }
        public Guid DelegateProfileId { get; set; }
        public DateTimeOffset Created { get; set; }
    }

    public class SqliteUserDefinedValue : IProfileUserDefinedValue
    {
        public Guid Id { get; set; }
        public Guid DefinedValueId { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }

        public SqliteUserDefinedValue(ProfileUserDefinedValue profileUserDefinedValue)
        {
            Id = profileUserDefinedValue.Id;
            DefinedValueId = profileUserDefinedValue.DefinedValueId;
            Key = profileUserDefinedValue.Key;
            Value = profileUserDefinedValue.Value;
        }
    }
}
