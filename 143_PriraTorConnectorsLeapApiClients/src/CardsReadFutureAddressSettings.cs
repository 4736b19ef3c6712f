/*
 * Holds an optional start and end date that CardsReadCard and CardsReadCardProfile expose as
 * futureAddressSettings beside their futureAddresses list.
 */
using Newtonsoft.Json;
using System;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Both dates are nullable and independent; either may be absent, and a null one is left out
    /// when serialized.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class CardsReadFutureAddressSettings
    { 
        /// <summary>
        /// Gets or Sets StartDate
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="startDate", EmitDefaultValue=false)]
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Gets or Sets EndDate
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="endDate", EmitDefaultValue=false)]
        public DateTime? EndDate { get; set; }
    }
}
