/*
 * Wraps an IProfile and reads most values through to it, turning the minimum date into null and
 * wrapping notifications; only DelegatePermissions is stored on the wrapper itself.
 */
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Notifications;
using System;
using System.Linq;
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.API.Models.Profiles
{
    public class UserProfile
    {
        private readonly IProfile _dto;

        public UserProfile(IProfile dto)
        {
            _dto = dto;
        }

        public Guid Id => _dto.Id;
        public string IdentityId => _dto.IdentityId;
        public string Email => _dto.Email;
        public string Name => _dto.Name;
        /// <summary>
        /// DateTimeOffset.MinValue counts as never active, so callers get null instead of the
        /// year-one date.
        /// </summary>
        public DateTimeOffset? LastActive => _dto.LastActive == DateTimeOffset.MinValue ? null : _dto.LastActive;
        public string Manager => _dto.Manager;
        public int? PermissionDelegatesCount => _dto.PermissionDelegatesCount;
        public int? UserDefinedValuesCount => _dto.UserDefinedValues?.Count();
        /// <summary>
        /// Builds a new list on every read; a null source gives null, not an empty list.
        /// </summary>
        public List<UserProfileNotification> Notifications => _dto.Notifications?.Select(n => new UserProfileNotification(n)).ToList();
        public List<UserProfileDelegatePermission> DelegatePermissions { get; set; }
    }
}
