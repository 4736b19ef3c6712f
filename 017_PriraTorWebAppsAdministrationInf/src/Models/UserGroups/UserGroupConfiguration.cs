/*
 * Holds the list of user groups, empty by default, and an optional sync configuration. SyncConfig
 * has no default and stays null unless set. When set, its type is the AD or Azure subclass.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups.SyncConfig;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups;

public class UserGroupConfiguration
{
    public GroupSyncConfiguration SyncConfig { get; set; }
    public List<UserGroup> Groups { get; set; } = new List<UserGroup>();
}
