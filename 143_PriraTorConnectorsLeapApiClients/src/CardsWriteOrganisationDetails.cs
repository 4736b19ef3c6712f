using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// CardsWriteOrganisationDetails
    /// </summary>
    [DataContract]
    public class CardsWriteOrganisationDetails {
        /// <summary>
        /// Gets or Sets BusinessType
        /// </summary>
        [DataMember(Name="businessType", EmitDefaultValue=false)]
        public string BusinessType { get; set; }
        /// <summary>
        /// Gets or Sets CompanyName
        /// </summary>
        [DataMember(Name="companyName", EmitDefaultValue=false)]
        public string CompanyName { get; set; }
        /// <summary>
        /// Gets or Sets TradingName
        /// </summary>
        [DataMember(Name="tradingName", EmitDefaultValue=false)]
        public string TradingName { get; set; }
        /// <summary>
        /// Gets or Sets IsSoleDirector
        /// </summary>
        [DataMember(Name="isSoleDirector", EmitDefaultValue=false)]
        public bool? IsSoleDirector { get; set; }
        /// <summary>
        /// Gets or Sets DepartmentName
        /// </summary>
        [DataMember(Name="departmentName", EmitDefaultValue=false)]
        public string DepartmentName { get; set; }
        /// <summary>
        /// Gets or Sets TrustName
        /// </summary>
        [DataMember(Name="trustName", EmitDefaultValue=false)]
        public string TrustName { get; set; }
        /// <summary>
        /// Gets or Sets Abn
        /// </summary>
        [DataMember(Name="abn", EmitDefaultValue=false)]
        public string Abn { get; set; }
        /// <summary>
        /// Gets or Sets IsRegOfficeSameAsStreetAddress
        /// </summary>
        [DataMember(Name="isRegOfficeSameAsStreetAddress", EmitDefaultValue=false)]
        public bool? IsRegOfficeSameAsStreetAddress { get; set; }
        /// <summary>
        /// Gets or Sets RegOffice
        /// </summary>
        [DataMember(Name="regOffice", EmitDefaultValue=false)]
        public CardsWriteBaseAddress RegOffice { get; set; }
        /// <summary>
        /// Gets or Sets Trustees
        /// </summary>
        [DataMember(Name="trustees", EmitDefaultValue=false)]
        public List<CardsWriteTrustee> Trustees { get; set; }
    }

}
