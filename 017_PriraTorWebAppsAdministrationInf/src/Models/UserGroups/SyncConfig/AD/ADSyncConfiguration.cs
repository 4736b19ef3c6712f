/*
 * AD variant of the group sync configuration, holding its own list of AD sync rules, empty by
 * default.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups.SyncConfig.AD;

public class ADSyncConfiguration : GroupSyncConfiguration
{
    public List<ADSyncEntryConfig> SyncRules { get; set; } = new List<ADSyncEntryConfig>();
}
