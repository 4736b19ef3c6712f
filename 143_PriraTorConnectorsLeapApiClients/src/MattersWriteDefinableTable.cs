using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO.Compression;
using System.Collections.Generic;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// A definable table to attach on creation. Order and DisplaySequence are separate members. An
    /// Order of 0 is still serialised, because only null is dropped for a nullable int. A null
    /// Fields list is omitted entirely, which is different from sending an empty list.
    /// </summary>
    [DataContract]
    public class MattersWriteDefinableTable {
        /// <summary>
        /// If specified, the provided value will be used to control the order of the new card upon creation.
        /// </summary>
        /// <value>If specified, the provided value will be used to control the order of the new card upon creation.</value>
        [DataMember(Name="order", EmitDefaultValue=false)]
        public int? Order { get; set; }

        /// <summary>
        /// If specified, the provided value will be used to control the relative order in which cards are displayed.
        /// </summary>
        /// <value>If specified, the provided value will be used to control the relative order in which cards are displayed.</value>
        [DataMember(Name="displaySequence", EmitDefaultValue=false)]
        public int? DisplaySequence { get; set; }

        /// <summary>
        /// The firm item identifier for the associated definable table.
        /// </summary>
        /// <value>The firm item identifier for the associated definable table.</value>
        [DataMember(Name="definableTableId", EmitDefaultValue=false)]
        public string DefinableTableId { get; set; }

        /// <summary>
        /// A list of associated field identifiers.
        /// </summary>
        /// <value>A list of associated field identifiers.</value>
        [DataMember(Name="fields", EmitDefaultValue=false)]
        public List<MattersWriteField> Fields { get; set; }
    }
}
