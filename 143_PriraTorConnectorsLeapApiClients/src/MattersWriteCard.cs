using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO.Compression;
using System.Collections.Generic;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// A card to attach to a matter being written. Every member is nullable and marked
    /// EmitDefaultValue=false, so anything left unset is left out of the JSON rather than sent as
    /// null, and the service applies its own default.
    /// </summary>
    [DataContract]
    public class MattersWriteCard {
        /// <summary>
        /// If specified, the provided value will be used as the new card&#39;s RecordId.
        /// </summary>
        /// <value>If specified, the provided value will be used as the new card&#39;s RecordId.</value>
        [DataMember(Name="recordId", EmitDefaultValue=false)]
        public Guid? RecordId { get; set; }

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
        /// The table identifier for the card, use &#x60;client&#x60;, &#x60;otherside&#x60;, &#x60;otherside&#x60;, &#x60;files&#x60;, &#x60;undertakings&#x60;, &#x60;fundsinout&#x60;, &#x60;advintake&#x60;, &#x60;legalcosts&#x60;, &#x60;infofor&#x60; or &#x60;instructiongiver&#x60; for standard cards, otherwise specify a Definable Table ID.
        /// </summary>
        /// <value>The table identifier for the card, use &#x60;client&#x60;, &#x60;otherside&#x60;, &#x60;otherside&#x60;, &#x60;files&#x60;, &#x60;undertakings&#x60;, &#x60;fundsinout&#x60;, &#x60;advintake&#x60;, &#x60;legalcosts&#x60;, &#x60;infofor&#x60; or &#x60;instructiongiver&#x60; for standard cards, otherwise specify a Definable Table ID.</value>
        [DataMember(Name="tableId", EmitDefaultValue=false)]
        public string TableId { get; set; }

        /// <summary>
        /// Gets or Sets Table
        /// </summary>
        [DataMember(Name="table", EmitDefaultValue=false)]
        public MattersWriteCardTable Table { get; set; }

        /// <summary>
        /// A list of associated person identifiers.
        /// </summary>
        /// <value>A list of associated person identifiers.</value>
        [DataMember(Name="personIds", EmitDefaultValue=false)]
        public List<Guid?> PersonIds { get; set; }
    }
}
