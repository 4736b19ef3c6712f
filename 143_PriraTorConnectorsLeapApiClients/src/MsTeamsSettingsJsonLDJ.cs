using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO.Compression;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Teams link settings. The length limits stated in the member comments (36 and 256) are not
    /// enforced anywhere in this class.
    /// </summary>
    [DataContract]
    public class MsTeamsSettingsJsonLDJ {
        /// <summary>
        /// The id of the tenant (maximum length is 36)
        /// </summary>
        /// <value>The id of the tenant (maximum length is 36)</value>
        [DataMember(Name="tenantId", EmitDefaultValue=false)]
        public string TenantId { get; set; }

        /// <summary>
        /// The id of the group (maximum length is 36)
        /// </summary>
        /// <value>The id of the group (maximum length is 36)</value>
        [DataMember(Name="groupId", EmitDefaultValue=false)]
        public string GroupId { get; set; }

        /// <summary>
        /// The id of the team (maximum length is 36)
        /// </summary>
        /// <value>The id of the team (maximum length is 36)</value>
        [DataMember(Name="teamId", EmitDefaultValue=false)]
        public string TeamId { get; set; }

        /// <summary>
        /// The id of the general channel that belongs to the specified team (maximum length is 256)
        /// </summary>
        /// <value>The id of the general channel that belongs to the specified team (maximum length is 256)</value>
        [DataMember(Name="generalChannelId", EmitDefaultValue=false)]
        public string GeneralChannelId { get; set; }
    }
}
