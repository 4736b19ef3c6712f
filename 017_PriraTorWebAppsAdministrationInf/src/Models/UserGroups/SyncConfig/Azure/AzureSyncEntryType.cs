/*
 * Two ways an Azure sync entry names its target: Id, DisplayName.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups.SyncConfig.Azure;

public enum AzureSyncEntryType
{
    Id,
    DisplayName
}
