using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using JsonSubTypes;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{ 
    /// <summary>
    /// Query for matter balances. StaffTypeEnum goes over the wire as its name string through
    /// StringEnumConverter, such as StaffResponsibleOrActing, not as a number. StaffIds is one
    /// string, not a list. Each Inc flag is sent only when set, and an explicit false is still sent
    /// because the default is null. A null AtDate is left out of the JSON.
    /// </summary>
    [DataContract]
    public class GetMatterBalancesRequest
    {
        /// <summary>
        /// Defines StaffType
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum StaffTypeEnum
        {
            
            /// <summary>
            /// Enum Staff for value: Staff
            /// </summary>
            [EnumMember(Value = "Staff")]
            Staff = 1,
            
            /// <summary>
            /// Enum StaffResponsible for value: StaffResponsible
            /// </summary>
            [EnumMember(Value = "StaffResponsible")]
            StaffResponsible = 2,
            
            /// <summary>
            /// Enum StaffActing for value: StaffActing
            /// </summary>
            [EnumMember(Value = "StaffActing")]
            StaffActing = 3,
            
            /// <summary>
            /// Enum StaffCredit for value: StaffCredit
            /// </summary>
            [EnumMember(Value = "StaffCredit")]
            StaffCredit = 4,
            
            /// <summary>
            /// Enum StaffResponsibleOrActing for value: StaffResponsibleOrActing
            /// </summary>
            [EnumMember(Value = "StaffResponsibleOrActing")]
            StaffResponsibleOrActing = 5
        }

        /// <summary>
        /// Gets or Sets StaffType
        /// </summary>
        [DataMember(Name="StaffType", EmitDefaultValue=false)]
        public StaffTypeEnum? StaffType { get; set; }

        /// <summary>
        /// Gets or Sets IncDraft
        /// </summary>
        [DataMember(Name="IncDraft", EmitDefaultValue=false)]
        public bool? IncDraft { get; set; }

        /// <summary>
        /// Gets or Sets IncArchivedMatters
        /// </summary>
        [DataMember(Name="IncArchivedMatters", EmitDefaultValue=false)]
        public bool? IncArchivedMatters { get; set; }

        /// <summary>
        /// Gets or Sets IncTaxOnly
        /// </summary>
        [DataMember(Name="IncTaxOnly", EmitDefaultValue=false)]
        public bool? IncTaxOnly { get; set; }

        /// <summary>
        /// Gets or Sets IncMattersWithNilBalances
        /// </summary>
        [DataMember(Name="IncMattersWithNilBalances", EmitDefaultValue=false)]
        public bool? IncMattersWithNilBalances { get; set; }

        /// <summary>
        /// Gets or Sets StaffIds
        /// </summary>
        [DataMember(Name="StaffIds", EmitDefaultValue=false)]
        public string StaffIds { get; set; }

        /// <summary>
        /// Gets or Sets AtDate
        /// </summary>
        [DataMember(Name="AtDate", EmitDefaultValue=false)]
        public DateTime? AtDate { get; set; }
    }
}
