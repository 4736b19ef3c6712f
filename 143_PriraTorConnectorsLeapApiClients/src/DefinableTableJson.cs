/*
 * Record of a definable table, whose system fields use wire names prefixed with two underscores,
 * such as __id and __tableId, while recordId, contentAppId and matterDescriptions have no prefix.
 * Every member is nullable and left out of the output when null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using PriraTor.Connectors.Leap.ApiClients.Request;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [DataContract]
    public class DefinableTableJson
    {
        [DataMember(Name = "recordId", EmitDefaultValue = false)]
        public string RecordId { get; set; }

        /// <summary>
        /// The property Id maps to __id, not to recordId; the two are separate members and the
        /// class does not relate them.
        /// </summary>
        [DataMember(Name = "__id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(Name = "__tableId", EmitDefaultValue = false)]
        public string TableId { get; set; }

        [DataMember(Name = "__firmId", EmitDefaultValue = false)]
        public string FirmId { get; set; }

        [DataMember(Name = "__matterId", EmitDefaultValue = false)]
        public string MatterId { get; set; }

        [DataMember(Name = "__description", EmitDefaultValue = false)]
        public string Description { get; set; }

        /// <summary>
        /// DisplayOrder and FileOrder are int?, so 0 is still written.
        /// </summary>
        [DataMember(Name = "__displayOrder", EmitDefaultValue = false)]
        public int? DisplayOrder { get; set; }

        [DataMember(Name = "__name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "__fileOrder", EmitDefaultValue = false)]
        public int? FileOrder { get; set; }

        [DataMember(Name = "__className", EmitDefaultValue = false)]
        public string ClassName { get; set; }

        [DataMember(Name = "__relatedTables", EmitDefaultValue = false)]
        public List<string> RelatedTables { get; set; }

        [DataMember(Name = "contentAppId", EmitDefaultValue = false)]
        public string ContentAppId { get; set; }

        /// <summary>
        /// A nested MatterDescriptionJson, omitted as a whole when null.
        /// </summary>
        [DataMember(Name = "matterDescriptions", EmitDefaultValue = false)]
        public MatterDescriptionJson MatterDescriptions { get; set; }
    }
}
