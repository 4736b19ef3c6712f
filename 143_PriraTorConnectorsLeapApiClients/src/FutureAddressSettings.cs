using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using JsonSubTypes;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{ 
    /// <summary>
    /// Date window and default for future addresses. Either date may be null, and a null date is
    /// left out of the JSON. Nothing here checks that StartDate falls before EndDate.
    /// </summary>
    [DataContract]
    public class FutureAddressSettings
    {
        /// <summary>
        /// Gets or Sets StartDate
        /// </summary>
        [DataMember(Name="startDate", EmitDefaultValue=false)]
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Gets or Sets EndDate
        /// </summary>
        [DataMember(Name="endDate", EmitDefaultValue=false)]
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Gets or Sets DefaultAddress
        /// </summary>
        [DataMember(Name="defaultAddress", EmitDefaultValue=false)]
        public string DefaultAddress { get; set; }
    }
}
