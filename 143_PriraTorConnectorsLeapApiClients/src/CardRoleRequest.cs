/*
 * Carries a card-role request: table and card identifiers, ordering values, related-table links, a
 * matter card id, a reference, a list of person ids, and nested related-table and
 * matter-description objects. As a DataContract, only these DataMember properties are serialized,
 * each under its listed key, and any null one is left out.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    [System.Runtime.Serialization.DataContract]
    public class CardRoleRequest
    { 
        [System.Runtime.Serialization.DataMember(Name="tableId", EmitDefaultValue=false)]
        public string TableId { get; set; }

        [System.Runtime.Serialization.DataMember(Name="cardId", EmitDefaultValue=false)]
        public string CardId { get; set; }

        /// <summary>
        /// DisplayOrder and FileOrder bind only to the underscore-prefixed keys "__displayOrder"
        /// and "__fileOrder"; a value of 0 is written, null is not.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="__displayOrder", EmitDefaultValue=false)]
        public int? DisplayOrder { get; set; }

        [System.Runtime.Serialization.DataMember(Name="__fileOrder", EmitDefaultValue=false)]
        public int? FileOrder { get; set; }

        /// <summary>
        /// RelatedTables and RelatedTable use distinct keys ("__relatedTables" and "relatedTable"),
        /// so both may appear in one payload.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="__relatedTables", EmitDefaultValue=false)]
        public List<string> RelatedTables { get; set; }

        [System.Runtime.Serialization.DataMember(Name="__relatedParentTableId", EmitDefaultValue=false)]
        public string RelatedParentTableId { get; set; }

        [System.Runtime.Serialization.DataMember(Name="__matterCardId", EmitDefaultValue=false)]
        public string MatterCardId { get; set; }

        /// <summary>
        /// Gets or Sets Reference
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="reference", EmitDefaultValue=false)]
        public string Reference { get; set; }

        [System.Runtime.Serialization.DataMember(Name="cardPersonList", EmitDefaultValue=false)]
        public List<string> CardPersonList { get; set; }

        [System.Runtime.Serialization.DataMember(Name="relatedTable", EmitDefaultValue=false)]
        public TableInCardRole RelatedTable { get; set; }

        [System.Runtime.Serialization.DataMember(Name="matterDescriptions", EmitDefaultValue=false)]
        public MatterDescriptionJson MatterDescriptions { get; set; }
    }
}
