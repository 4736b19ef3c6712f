/*
 * Carries group sync settings for one authentication provider: GroupSyncConfigModel pairs the
 * provider's type string with a GroupSyncModel whose JSON discriminator selects the Azure or AD
 * subclass. Each subclass holds its own list of rules with a type, comparison operator, display
 * name and value.
 */
using NJsonSchema.NewtonsoftJson.Converters;
using Newtonsoft.Json;
using PriraTor.WebApps.Administration.API.Models.Groups.SyncConfig.Azure;

namespace PriraTor.WebApps.Administration.API.Models.Groups.SyncConfig
{
    /// <summary>
    /// Group sync settings of one authentication provider (API side of GroupSyncConfiguration); the JSON
    /// discriminator names the provider's model.
    /// </summary>
    [JsonConverter(typeof(JsonInheritanceConverter))]
    [JsonInheritance(nameof(AzureSyncModel), typeof(AzureSyncModel))]
    [JsonInheritance(nameof(ADSyncModel), typeof(ADSyncModel))]
    public abstract class GroupSyncModel
    {
        /// <summary>
        /// Starts true, so new settings, and JSON that omits the property, have sync switched on.
        /// </summary>
        public bool SyncEnabled { get; set; } = true;
        public bool SyncAllEnabled { get; set; }
    }

    /// <summary>
    /// The stored sync settings and the authentication provider they are for.
    /// </summary>
    public class GroupSyncConfigModel
    {
        public string AuthenticationProviderType { get; set; }
        public GroupSyncModel Config { get; set; }
    }
}

namespace PriraTor.WebApps.Administration.API.Models.Groups.SyncConfig.Azure
{
    public class AzureSyncModel : GroupSyncModel
    {
        /// <summary>
        /// Starts empty, so a body without rules yields an empty list rather than null.
        /// </summary>
        public List<AzureSyncEntryModel> SyncRules { get; set; } = new List<AzureSyncEntryModel>();
    }

    public class AzureSyncEntryModel
    {
        public AzureSyncEntryTypeModel Type { get; set; }
        public AzureSyncComparisonOperatorModel ComparisonOperator { get; set; }
        public string DisplayName { get; set; }
        public string Value { get; set; }
    }

    public class ADSyncModel : GroupSyncModel
    {
        public List<ADSyncEntryModel> SyncRules { get; set; } = new List<ADSyncEntryModel>();
    }

    public class ADSyncEntryModel
    {
        public ADSyncEntryTypeModel Type { get; set; }
        public ADSyncComparisonOperatorModel ComparisonOperator { get; set; }
        public string DisplayName { get; set; }
        public string Value { get; set; }
    }
}
