namespace PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups.SyncConfig;

/// <summary>
/// AD uses Name where Azure uses DisplayName, so the two enums can't be cast into each other.
/// </summary>
public enum ADSyncEntryType
{
    Id,
    Name
}
