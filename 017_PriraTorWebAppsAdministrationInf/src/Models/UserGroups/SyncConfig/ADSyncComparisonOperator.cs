namespace PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups.SyncConfig;

/// <summary>
/// AD offers four operators, but Azure only two, so the two sets don't map one to one.
/// </summary>
public enum ADSyncComparisonOperator
{
    Equal,
    StartsWith,
    EndsWith,
    Contains,

    // The name 031 ActiveDirectoryAuthenticationService reads for Equal.
    Equals = Equal
}
