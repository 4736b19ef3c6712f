/*
 * Holds one bank account record as a data contract for JSON exchange. It nests two enums that fix
 * the allowed text for the account's usage and its RP verification status. Newtonsoft.Json honours
 * [DataContract] and [DataMember], so only the marked properties are serialized, each under the
 * Name given in its attribute. Every property is nullable with EmitDefaultValue=false: a null
 * value is left out when writing, and a key missing on reading leaves the property null. The class
 * has no logic; the serializer or the caller fills it.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{ 
    /// <summary>
    /// There is no constructor and no validation, so a new instance starts with every property null
    /// and nothing checks required fields before it is sent.
    /// </summary>
    [DataContract]
    public class BankAccountLSAFAR 
    {
        /// <summary>
        /// Defines AccountUsage
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum AccountUsageEnum
        {
            /// <summary>
            /// Enum Office for value: Office
            /// </summary>
            [EnumMember(Value = "Office")]
            Office = 1,

            /// <summary>
            /// Enum Trust for value: Trust
            /// </summary>
            [EnumMember(Value = "Trust")]
            Trust = 2,

            /// <summary>
            /// Enum ControlledMoney for value: ControlledMoney
            /// </summary>
            [EnumMember(Value = "ControlledMoney")]
            ControlledMoney = 3,

            /// <summary>
            /// Enum Investment for value: Investment
            /// </summary>
            [EnumMember(Value = "Investment")]
            Investment = 4,

            /// <summary>
            /// Enum PowerMoney for value: PowerMoney
            /// </summary>
            [EnumMember(Value = "PowerMoney")]
            PowerMoney = 5,

            /// <summary>
            /// Enum DesignatedClient for value: DesignatedClient
            /// </summary>
            [EnumMember(Value = "DesignatedClient")]
            DesignatedClient = 6,

            /// <summary>
            /// Enum SeperateInterestBearing for value: SeperateInterestBearing
            /// </summary>
            [EnumMember(Value = "SeperateInterestBearing")]
            SeperateInterestBearing = 7,
        }

        /// <summary>
        /// Nullable because the enum numbering starts at 1, so the type's default 0 names no
        /// member; null means "not given" and is omitted. StringEnumConverter writes the EnumMember
        /// text, so Trust goes out as "Trust" rather than 2, and a string matching no member fails
        /// deserialization.
        /// </summary>
        [DataMember(Name="AccountUsage", EmitDefaultValue=false)]
        public AccountUsageEnum? AccountUsage { get; set; }

        /// <summary>
        /// Defines RPVerificationStatus
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum RPVerificationStatusEnum
        {
            /// <summary>
            /// Enum Unverified for value: Unverified
            /// </summary>
            [EnumMember(Value = "Unverified")]
            Unverified = 1,

            /// <summary>
            /// Enum Verified for value: Verified
            /// </summary>
            [EnumMember(Value = "Verified")]
            Verified = 2,

            /// <summary>
            /// Enum Pending for value: Pending
            /// </summary>
            [EnumMember(Value = "Pending")]
            Pending = 3,
        }

        /// <summary>
        /// Follows the same pattern as AccountUsage: the members are numbered 1 to 3 and travel as
        /// text such as "Pending", and null leaves the key out.
        /// </summary>
        [DataMember(Name="RPVerificationStatus", EmitDefaultValue=false)]
        public RPVerificationStatusEnum? RPVerificationStatus { get; set; }

        /// <summary>
        /// A Guid is written and read as its hyphenated string form, and a null id omits the key
        /// entirely.
        /// </summary>
        [DataMember(Name="BankAccountId", EmitDefaultValue=false)]
        public Guid? BankAccountId { get; set; }

        [DataMember(Name="AccountName", EmitDefaultValue=false)]
        public string AccountName { get; set; }

        [DataMember(Name="AccountNumber", EmitDefaultValue=false)]
        public string AccountNumber { get; set; }

        [DataMember(Name="AccountBSB", EmitDefaultValue=false)]
        public string AccountBSB { get; set; }

        [DataMember(Name="GLAccountCode", EmitDefaultValue=false)]
        public string GLAccountCode { get; set; }

        [DataMember(Name="CountryCode", EmitDefaultValue=false)]
        public string CountryCode { get; set; }

        [DataMember(Name="StateCode", EmitDefaultValue=false)]
        public string StateCode { get; set; }

        /// <summary>
        /// The cheque values are plain nullable ints with no range check. An explicit 0 is still
        /// written, because EmitDefaultValue=false drops only null for a nullable type.
        /// </summary>
        [DataMember(Name="ChequeLayoutID", EmitDefaultValue=false)]
        public int? ChequeLayoutID { get; set; }

        [DataMember(Name="ChequeMarginH", EmitDefaultValue=false)]
        public int? ChequeMarginH { get; set; }

        [DataMember(Name="ChequeMarginV", EmitDefaultValue=false)]
        public int? ChequeMarginV { get; set; }

        [DataMember(Name="ChequeSVGLayoutId", EmitDefaultValue=false)]
        public Guid? ChequeSVGLayoutId { get; set; }

        /// <summary>
        /// For bool? the default is null, not false, so Deleted=false is serialized and only an
        /// unset flag is dropped; the same holds for Archived, AccountClosed and the other flags.
        /// </summary>
        [DataMember(Name="Deleted", EmitDefaultValue=false)]
        public bool? Deleted { get; set; }

        [DataMember(Name="Archived", EmitDefaultValue=false)]
        public bool? Archived { get; set; }

        [DataMember(Name="InvestMatterId", EmitDefaultValue=false)]
        public Guid? InvestMatterId { get; set; }

        [DataMember(Name="CreatedByStaffId", EmitDefaultValue=false)]
        public Guid? CreatedByStaffId { get; set; }

        [DataMember(Name="CreatedDTS", EmitDefaultValue=false)]
        public DateTime? CreatedDTS { get; set; }

        [DataMember(Name="ModifiedByStaffId", EmitDefaultValue=false)]
        public Guid? ModifiedByStaffId { get; set; }

        [DataMember(Name="ModifiedDTS", EmitDefaultValue=false)]
        public DateTime? ModifiedDTS { get; set; }

        [DataMember(Name="AccountClosed", EmitDefaultValue=false)]
        public bool? AccountClosed { get; set; }

        [DataMember(Name="DateOpened", EmitDefaultValue=false)]
        public DateTime? DateOpened { get; set; }

        [DataMember(Name="InstituteName", EmitDefaultValue=false)]
        public string InstituteName { get; set; }

        [DataMember(Name="NameFileAs", EmitDefaultValue=false)]
        public string NameFileAs { get; set; }

        [DataMember(Name="ExternalCodeUniqie", EmitDefaultValue=false)]
        public string ExternalCodeUniqie { get; set; }

        [DataMember(Name="ImportedFrom", EmitDefaultValue=false)]
        public string ImportedFrom { get; set; }

        [DataMember(Name="Description", EmitDefaultValue=false)]
        public string Description { get; set; }

        [DataMember(Name="PMOpeningBalance", EmitDefaultValue=false)]
        public double? PMOpeningBalance { get; set; }

        [DataMember(Name="PMOpeningBalanceUnknown", EmitDefaultValue=false)]
        public bool? PMOpeningBalanceUnknown { get; set; }

        [DataMember(Name="ExternalURL", EmitDefaultValue=false)]
        public string ExternalURL { get; set; }

        /// <summary>
        /// It is typed as string, so any JSON it holds travels as one escaped string value rather
        /// than a nested object, and the reader must parse it separately.
        /// </summary>
        [DataMember(Name="ExternalJSON", EmitDefaultValue=false)]
        public string ExternalJSON { get; set; }

        /// <summary>
        /// It is typed as int? rather than bool?, so it carries a number, and nothing here limits
        /// it to 0 or 1.
        /// </summary>
        [DataMember(Name="IsMaqAccount", EmitDefaultValue=false)]
        public int? IsMaqAccount { get; set; }

        [DataMember(Name="Drawer", EmitDefaultValue=false)]
        public string Drawer { get; set; }

        [DataMember(Name="IPBankAccountNumber", EmitDefaultValue=false)]
        public string IPBankAccountNumber { get; set; }

        [DataMember(Name="ProductControlID", EmitDefaultValue=false)]
        public int? ProductControlID { get; set; }

        [DataMember(Name="RPBankFeedsEnabled", EmitDefaultValue=false)]
        public bool? RPBankFeedsEnabled { get; set; }

        [DataMember(Name="RPEnabled", EmitDefaultValue=false)]
        public bool? RPEnabled { get; set; }

        /// <summary>
        /// As a long it holds values beyond 2,147,483,647; it is passed through unchanged, and null
        /// leaves it out.
        /// </summary>
        [DataMember(Name="RowVersion", EmitDefaultValue=false)]
        public long? RowVersion { get; set; }
    }
}
