namespace PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups.SyncConfig.Azure;

/// <summary>
/// Only Equal and StartsWith exist here, so AD's EndsWith and Contains have no Azure counterpart.
/// </summary>
public enum AzureSyncComparisonOperator
{
    Equal,
    StartsWith,

    // The name 032's Graph filter switch reads for Equal.
    Equals = Equal
}
