namespace PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups.SyncConfig;

/// <summary>
/// AD uses Name where Azure uses DisplayName, so the two enums can't be cast into each other.
/// </summary>
public enum ADSyncEntryType
{
    Id,
    Name,

    // Names the AD provider (031 ActiveDirectoryAuthenticationService) reads. Sync entries name
    // groups and Name is the group's name (see above), so GroupName is Name; GroupSid (a group
    // looked up by its SID) is a new value.
    GroupName = Name,
    GroupSid = Name + 1
}
