/*
 * Adapts a UserSummary to IProfile so that a user known only by summary can be passed where a
 * profile is needed. The identity id, name and email come from the summary, and every other member
 * returns a fixed empty value.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Notifications;
using PriraTor.WebApps.Account.UserDefined;
using PriraTor.WebApps.Authorization.PermissionService;

namespace PriraTor.WebApps.Indexing.Notifications
{
    public class TemporaryProfile(UserSummary userSummary) : IProfile
    {
        private readonly UserSummary _user = userSummary;

        public Guid Id => Guid.Empty;

        public string IdentityId => _user.Id;

        public string Name => _user.DisplayName;

        public string Email => _user.Email;

        public string Manager => string.Empty;

        public string Homepage => string.Empty;

        public string DigestTime => string.Empty;

        public DateTimeOffset LastActive => DateTimeOffset.MinValue;

        /// <summary>
        /// The list properties build a new empty list on each read, so items added to them are not
        /// kept.
        /// </summary>
        public List<IProfileNotification> Notifications => [];

        public IProfile ManagerProfile => null!;

        public int? PermissionDelegatesCount => 0;

        public List<IProfileUserDefinedValue> UserDefinedValues => [];

        public string IntrayTime => string.Empty;

        public string IntrayDays => string.Empty;
    }
}
