using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using JsonSubTypes;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{ 
    /// <summary>
    /// Firm record as the service returns it. Members named with a leading double underscore, such
    /// as __className, __id, __region, __env and __isTestFirm, are matched by their exact wire
    /// names, so the underscores must stay in the DataMember names. The nested CountryCodeEnum is
    /// written and read as the lower-case strings in its EnumMember values through
    /// StringEnumConverter, not as the numbers 1 to 5. A code outside those five strings has no
    /// member to map to. With EmitDefaultValue off, a null CountryCode is left out of the JSON
    /// entirely. BranchList and StaffList hold plain strings, while FirmJson carries the full
    /// branch and staff objects.
    /// </summary>
    [DataContract]
    public class FirmDetailsJson
    {
        /// <summary>
        /// InfoTrack country code in lower case only.
        /// </summary>
        /// <value>InfoTrack country code in lower case only.</value>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum CountryCodeEnum
        {
            
            /// <summary>
            /// Enum Au for value: au
            /// </summary>
            [EnumMember(Value = "au")]
            Au = 1,
            
            /// <summary>
            /// Enum Uk for value: uk
            /// </summary>
            [EnumMember(Value = "uk")]
            Uk = 2,
            
            /// <summary>
            /// Enum Us for value: us
            /// </summary>
            [EnumMember(Value = "us")]
            Us = 3,
            
            /// <summary>
            /// Enum Ca for value: ca
            /// </summary>
            [EnumMember(Value = "ca")]
            Ca = 4,
            
            /// <summary>
            /// Enum Ie for value: ie
            /// </summary>
            [EnumMember(Value = "ie")]
            Ie = 5
        }

        /// <summary>
        /// InfoTrack country code in lower case only.
        /// </summary>
        /// <value>InfoTrack country code in lower case only.</value>
        [DataMember(Name="countryCode", EmitDefaultValue=false)]
        public CountryCodeEnum? CountryCode { get; set; }

        /// <summary>
        /// Gets or Sets ClassName
        /// </summary>
        [DataMember(Name="__className", EmitDefaultValue=false)]
        public string ClassName { get; set; }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name="__id", EmitDefaultValue=false)]
        public string Id { get; set; }

        /// <summary>
        /// Gets or Sets Region
        /// </summary>
        [DataMember(Name="__region", EmitDefaultValue=false)]
        public string Region { get; set; }

        /// <summary>
        /// Gets or Sets Env
        /// </summary>
        [DataMember(Name="__env", EmitDefaultValue=false)]
        public string Env { get; set; }

        /// <summary>
        /// Gets or Sets IsTestFirm
        /// </summary>
        [DataMember(Name="__isTestFirm", EmitDefaultValue=false)]
        public bool? IsTestFirm { get; set; }

        /// <summary>
        /// Gets or Sets ByLawyers
        /// </summary>
        [DataMember(Name="byLawyers", EmitDefaultValue=false)]
        public bool? ByLawyers { get; set; }

        /// <summary>
        /// Gets or Sets BranchList
        /// </summary>
        [DataMember(Name="branchList", EmitDefaultValue=false)]
        public List<string> BranchList { get; set; }

        /// <summary>
        /// Gets or Sets AutoNumbering
        /// </summary>
        [DataMember(Name="autoNumbering", EmitDefaultValue=false)]
        public bool? AutoNumbering { get; set; }

        /// <summary>
        /// Gets or Sets AutoNumberingFormat
        /// </summary>
        [DataMember(Name="autoNumberingFormat", EmitDefaultValue=false)]
        public string AutoNumberingFormat { get; set; }

        /// <summary>
        /// Gets or Sets FirmName
        /// </summary>
        [DataMember(Name="firmName", EmitDefaultValue=false)]
        public string FirmName { get; set; }

        /// <summary>
        /// Gets or Sets ExternalPlatform
        /// </summary>
        [DataMember(Name="externalPlatform", EmitDefaultValue=false)]
        public int? ExternalPlatform { get; set; }

        /// <summary>
        /// Gets or Sets GstRate
        /// </summary>
        [DataMember(Name="gstRate", EmitDefaultValue=false)]
        public double? GstRate { get; set; }

        /// <summary>
        /// Gets or Sets StaffList
        /// </summary>
        [DataMember(Name="staffList", EmitDefaultValue=false)]
        public List<string> StaffList { get; set; }

        /// <summary>
        /// Gets or Sets Currency
        /// </summary>
        [DataMember(Name="currency", EmitDefaultValue=false)]
        public Currency Currency { get; set; }

        /// <summary>
        /// Gets or Sets State
        /// </summary>
        [DataMember(Name="state", EmitDefaultValue=false)]
        public string State { get; set; }

        /// <summary>
        /// Gets or Sets DefaultSearchProvider
        /// </summary>
        [DataMember(Name="defaultSearchProvider", EmitDefaultValue=false)]
        public string DefaultSearchProvider { get; set; }

        /// <summary>
        /// Gets or Sets Prefs
        /// </summary>
        [DataMember(Name="prefs", EmitDefaultValue=false)]
        public FirmDetailsPreferences Prefs { get; set; }

        /// <summary>
        /// Gets or Sets MatterAddins
        /// </summary>
        [DataMember(Name="matterAddins", EmitDefaultValue=false)]
        public List<string> MatterAddins { get; set; }

        /// <summary>
        /// Gets or Sets SuperDiary
        /// </summary>
        [DataMember(Name="superDiary", EmitDefaultValue=false)]
        public bool? SuperDiary { get; set; }
    }
}
