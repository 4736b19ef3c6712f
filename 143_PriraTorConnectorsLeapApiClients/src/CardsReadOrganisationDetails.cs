using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Organisation data on a card. The boolean flags are nullable, so a flag the service never
    /// sent stays null rather than false.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class CardsReadOrganisationDetails
    { 
        /// <summary>
        /// Gets or Sets BusinessType
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="businessType", EmitDefaultValue=false)]
        public string BusinessType { get; set; }

        /// <summary>
        /// Gets or Sets Abn
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="abn", EmitDefaultValue=false)]
        public string Abn { get; set; }

        /// <summary>
        /// Gets or Sets CompanyName
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="companyName", EmitDefaultValue=false)]
        public string CompanyName { get; set; }

        /// <summary>
        /// Gets or Sets IsSoleDirector
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="isSoleDirector", EmitDefaultValue=false)]
        public bool? IsSoleDirector { get; set; }

        /// <summary>
        /// Gets or Sets TradingName
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="tradingName", EmitDefaultValue=false)]
        public string TradingName { get; set; }

        /// <summary>
        /// Gets or Sets IsRegOfficeSameAsStreetAddress
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="isRegOfficeSameAsStreetAddress", EmitDefaultValue=false)]
        public bool? IsRegOfficeSameAsStreetAddress { get; set; }

        /// <summary>
        /// Registered office. It may be null, and it is sent as a CardsReadBaseAddress, which has
        /// no Type or IsDefault.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="regOffice", EmitDefaultValue=false)]
        public CardsReadBaseAddress RegOffice { get; set; }

        /// <summary>
        /// Gets or Sets Trustees
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name="trustees", EmitDefaultValue=false)]
        public List<CardsReadTrustee> Trustees { get; set; }
    }
}
