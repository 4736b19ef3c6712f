/*
 * Defines one AD sync rule, with an entry type, a comparison operator, a display name and a value.
 * It also defines the abstract group sync configuration base, whose XmlInclude attributes register
 * the AD and Azure subclasses for XML. SyncEnabled defaults to true and SyncAllEnabled to false.
 */
using System;
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.UserGroups.SyncConfig;

public class ADSyncEntryConfig
{
    public ADSyncEntryType Type { get; set; }
    public ADSyncComparisonOperator ComparisonOperator { get; set; }
    public string DisplayName { get; set; }
    public string Value { get; set; }
}

[XmlInclude(typeof(AD.ADSyncConfiguration))]
[XmlInclude(typeof(Azure.AzureSyncConfiguration))]
public abstract class GroupSyncConfiguration
{
    public bool SyncEnabled { get; set; } = true;
    public bool SyncAllEnabled { get; set; }
}
