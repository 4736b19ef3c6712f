/*
 * Defines EF Core entity classes for profiles and the rows that belong to them. The file is
 * compiled without nullable annotations, so reference properties carry no null warnings. Each
 * child row points back to its profile through ProfileId and a Profile navigation. The child
 * collections on Profile start null until EF loads them or code assigns them.
 */
#nullable disable
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Storage.Dto.Profiles;

/// <summary>
/// Profile row; Manager holds the manager's IdentityId, not a profile Id.
/// </summary>
public class Profile
{
    public Guid Id { get; set; }
    public string IdentityId { get; set; }
    public string GivenName { get; set; }
    public string Surname { get; set; }
    public string DisplayName { get; set; }
    public string Email { get; set; }
    public string Manager { get; set; }
    public string Homepage { get; set; }
    public string DigestTime { get; set; }
    public string IntrayTime { get; set; }
    public string IntrayDays { get; set; }
    /// <summary>
    /// Set when the object is constructed, in local time with its offset. Loading a stored row
    /// overwrites both this and LastActive.
    /// </summary>
    public DateTimeOffset Created { get; set; } = DateTimeOffset.Now;
    public DateTimeOffset LastActive { get; set; } = DateTimeOffset.Now;
    public ICollection<ProfileNotification> Notifications { get; set; }
    public ICollection<ProfilePermissionDelegate> PermissionDelegates { get; set; }
    public ICollection<ProfileUserDefinedValue> UserDefinedValues { get; set; }
    /// <summary>
    /// Navigation for the Manager value. It is matched through a text column rather than through a
    /// Guid Id.
    /// </summary>
    public Profile ManagerProfile { get; set; }
}

public class ProfilePermissionDelegate
{
    public Guid Id { get; set; }
    public Guid ProfileId { get; set; }
    public Profile Profile { get; set; }
    /// <summary>
    /// The profile that is granted access by the profile at ProfileId.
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
    /// <summary>
    /// Frequency and last-sent time are nullable, so a notification row can exist without either.
    /// </summary>
    public long? NotificationFrequency { get; set; }
    public DateTimeOffset? LastNotified { get; set; }
}

/// <summary>
/// A profile's value for one user-defined field, keyed by the field definition.
/// </summary>
public class ProfileUserDefinedValue
{
    public Guid Id { get; set; }
    public Guid ProfileId { get; set; }
    public Profile Profile { get; set; }
    public Guid DefinedValueId { get; set; }
    public string Key { get; set; }
    public string Value { get; set; }
}
