/*
 * Holds one bank account record for JSON exchange, with the same nested AccountUsage and
 * RPVerificationStatus enums and most of the fields of BankAccountLSAFAR. Compared with that
 * class, it adds an AppId enum and drops Archived, the created and modified staff and timestamp
 * fields, ImportedFrom and IPBankAccountNumber. The serialization rules are the same: only
 * [DataMember] properties travel, each under its given Name, and null values are omitted. Because
 * its enums are nested types of their own, a value cannot be assigned across from
 * BankAccountLSAFAR's enums without a cast or conversion.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{ 
    /// <summary>
    /// There is no constructor or validation, so every property starts null until the serializer or
    /// the caller sets it.
    /// </summary>
    [DataContract]
    public class BankAccountLSAFAU 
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
        /// Nullable because the members start at 1, so 0 names no member. It travels as EnumMember
        /// text, for example ControlledMoney becomes "ControlledMoney", and an unknown string fails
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
        /// The members are numbered 1 to 3 and written as text; null keeps the key out of the JSON.
        /// </summary>
        [DataMember(Name="RPVerificationStatus", EmitDefaultValue=false)]
        public RPVerificationStatusEnum? RPVerificationStatus { get; set; }

        /// <summary>
        /// Defines AppId
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum AppIdEnum
        {
            /// <summary>
            /// Enum Cloud for value: Cloud
            /// </summary>
            [EnumMember(Value = "Cloud")]
            Cloud = 1,

            /// <summary>
            /// Enum Leo for value: Leo
            /// </summary>
            [EnumMember(Value = "Leo")]
            Leo = 2,

            /// <summary>
            /// Enum Mobile for value: Mobile
            /// </summary>
            [EnumMember(Value = "Mobile")]
            Mobile = 3,

            /// <summary>
            /// Enum TimeSheet for value: TimeSheet
            /// </summary>
            [EnumMember(Value = "TimeSheet")]
            TimeSheet = 4,
        }

        /// <summary>
        /// AppIdEnum exists only in this class. Its four members, numbered 1 to 4, are written as
        /// their names, so Leo becomes "Leo", and null omits the key.
        /// </summary>
        [DataMember(Name="AppId", EmitDefaultValue=false)]
        public AppIdEnum? AppId { get; set; }

        /// <summary>
        /// A Guid travels as a hyphenated string, and a null id leaves no BankAccountId key at all.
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
        /// The cheque values are unchecked nullable ints, and 0 is still written because only null
        /// counts as the default for int?.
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
        /// For bool? the default is null, so false is sent explicitly and only an unset flag is
        /// omitted; this applies to every flag here.
        /// </summary>
        [DataMember(Name="Deleted", EmitDefaultValue=false)]
        public bool? Deleted { get; set; }

        [DataMember(Name="InvestMatterId", EmitDefaultValue=false)]
        public Guid? InvestMatterId { get; set; }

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

        [DataMember(Name="Description", EmitDefaultValue=false)]
        public string Description { get; set; }

        [DataMember(Name="PMOpeningBalance", EmitDefaultValue=false)]
        public double? PMOpeningBalance { get; set; }

        [DataMember(Name="PMOpeningBalanceUnknown", EmitDefaultValue=false)]
        public bool? PMOpeningBalanceUnknown { get; set; }

        [DataMember(Name="ExternalURL", EmitDefaultValue=false)]
        public string ExternalURL { get; set; }

        /// <summary>
        /// It is a string, so embedded JSON is written as an escaped string value and is not parsed
        /// into an object.
        /// </summary>
        [DataMember(Name="ExternalJSON", EmitDefaultValue=false)]
        public string ExternalJSON { get; set; }

        /// <summary>
        /// It is typed as int? rather than bool?, so it carries a number with no limit to 0 or 1.
        /// </summary>
        [DataMember(Name="IsMaqAccount", EmitDefaultValue=false)]
        public int? IsMaqAccount { get; set; }

        [DataMember(Name="Drawer", EmitDefaultValue=false)]
        public string Drawer { get; set; }

        [DataMember(Name="ProductControlID", EmitDefaultValue=false)]
        public int? ProductControlID { get; set; }

        [DataMember(Name="RPBankFeedsEnabled", EmitDefaultValue=false)]
        public bool? RPBankFeedsEnabled { get; set; }

        [DataMember(Name="RPEnabled", EmitDefaultValue=false)]
        public bool? RPEnabled { get; set; }

        /// <summary>
        /// It is long-sized, so values above the int range fit, and it is passed through unchanged.
        /// </summary>
        [DataMember(Name="RowVersion", EmitDefaultValue=false)]
        public long? RowVersion { get; set; }
    }
}
