/*
 * Azure counterpart of the AD sync configuration: a rule list, empty by default, whose entries
 * mirror the AD shape but use Azure-specific type and operator enums.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups.SyncConfig.Azure;

public class AzureSyncConfiguration : GroupSyncConfiguration
{
    public List<AzureSyncEntryConfig> SyncRules { get; set; } = new List<AzureSyncEntryConfig>();
}

public class AzureSyncEntryConfig
{
    public AzureSyncEntryType Type { get; set; }
    public AzureSyncComparisonOperator ComparisonOperator { get; set; }
    public string DisplayName { get; set; }
    public string Value { get; set; }
}
