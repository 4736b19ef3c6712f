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
    /// The table part of a card. It carries its own TableId beside the one on MattersWriteCard, and
    /// the shown code does nothing to keep the two in step. Fields is sent as given, with
    /// duplicates and order kept.
    /// </summary>
    [DataContract]
    public class MattersWriteCardTable {
        /// <summary>
        /// The table identifier for the specific card type, use &#x60;client&#x60;, &#x60;otherside&#x60;, &#x60;otherside&#x60;, &#x60;files&#x60;, &#x60;undertakings&#x60;, &#x60;fundsinout&#x60;, &#x60;advintake&#x60;, &#x60;legalcosts&#x60;, &#x60;infofor&#x60; or &#x60;instructiongiver&#x60; for standard cards, otherwise specify a Definable Table ID.
        /// </summary>
        /// <value>The table identifier for the specific card type, use &#x60;client&#x60;, &#x60;otherside&#x60;, &#x60;otherside&#x60;, &#x60;files&#x60;, &#x60;undertakings&#x60;, &#x60;fundsinout&#x60;, &#x60;advintake&#x60;, &#x60;legalcosts&#x60;, &#x60;infofor&#x60; or &#x60;instructiongiver&#x60; for standard cards, otherwise specify a Definable Table ID.</value>
        [DataMember(Name="tableId", EmitDefaultValue=false)]
        public string TableId { get; set; }

        /// <summary>
        /// A list of associated field identifiers.
        /// </summary>
        /// <value>A list of associated field identifiers.</value>
        [DataMember(Name="fields", EmitDefaultValue=false)]
        public List<MattersWriteField> Fields { get; set; }
    }
}
