using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Web;
using Newtonsoft.Json;
using Type = System.Type;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// A card link on a matter, pointing to its table and record.
    /// </summary>
    [DataContract]
    public class RecurringMatterCards
    {
        /// <summary>
        /// Gets or Sets TableTableId
        /// </summary>
        [DataMember(Name = "tableTableId", EmitDefaultValue = false)]
        public string TableTableId { get; set; }

        /// <summary>
        /// Gets or Sets Order
        /// </summary>
        [DataMember(Name = "order", EmitDefaultValue = false)]
        public int? Order { get; set; }

        /// <summary>
        /// Gets or Sets Default
        /// </summary>
        [DataMember(Name = "default", EmitDefaultValue = false)]
        public bool? Default { get; set; }

        /// <summary>
        /// Gets or Sets RecordId
        /// </summary>
        [DataMember(Name = "recordId", EmitDefaultValue = false)]
        public Guid? RecordId { get; set; }

        /// <summary>
        /// Gets or Sets DisplaySequence
        /// </summary>
        [DataMember(Name = "displaySequence", EmitDefaultValue = false)]
        public int? DisplaySequence { get; set; }

        /// <summary>
        /// Gets or Sets Table
        /// </summary>
        [DataMember(Name = "table", EmitDefaultValue = false)]
        public RecurringMatterCardTable Table { get; set; }

        /// <summary>
        /// Gets or Sets Reference
        /// </summary>
        [DataMember(Name = "reference", EmitDefaultValue = false)]
        public string Reference { get; set; }

    }
}
