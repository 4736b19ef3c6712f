using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO.Compression;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// One critical date entry. Value and Confirmed are nullable. Setting Confirmed to false does
    /// send it, because EmitDefaultValue only drops null for a nullable type and not the value
    /// false.
    /// </summary>
    [DataContract]
    public class MattersWriteCriticalDate {
        /// <summary>
        /// The system item identifier.
        /// </summary>
        /// <value>The system item identifier.</value>
        [DataMember(Name="criticalDateId", EmitDefaultValue=false)]
        public string CriticalDateId { get; set; }

        /// <summary>
        /// The critical date timestamp value.
        /// </summary>
        /// <value>The critical date timestamp value.</value>
        [DataMember(Name="value", EmitDefaultValue=false)]
        public DateTime? Value { get; set; }

        /// <summary>
        /// Critical Date &#39;Confirmed&#39; flag.
        /// </summary>
        /// <value>Critical Date &#39;Confirmed&#39; flag.</value>
        [DataMember(Name="confirmed", EmitDefaultValue=false)]
        public bool? Confirmed { get; set; }
    }
}
