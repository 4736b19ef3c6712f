/*
 * Enumerations for group sync. For each directory, one enum picks the entry field to match on and
 * another picks the comparison applied to it.
 */
using PriraTor.WebApps.Administration.API.Models.Indexing;
using PriraTor.WebApps.Administration.API.Models.Users.Roles;
using PriraTor.WebApps.Administration.Infrastructure.Models.Sync.Azure;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Groups.SyncConfig.Azure;

public enum AzureSyncEntryTypeModel
{
    Id,
    DisplayName
}

public enum AzureSyncComparisonOperatorModel
{
    Equal,
    StartsWith
}

/// <summary>
/// The AD counterparts match by Name rather than DisplayName, and they add EndsWith and Contains to
/// the Azure operators.
/// </summary>
public enum ADSyncEntryTypeModel
{
    Id,
    Name
}

public enum ADSyncComparisonOperatorModel
{
    Equal,
    StartsWith,
    EndsWith,
    Contains
}
