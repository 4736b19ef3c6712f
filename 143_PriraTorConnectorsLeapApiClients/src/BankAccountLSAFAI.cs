using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models {
    /// <summary>
    /// The bank account object is used to setup and manage bank accounts that currently exist in the system.
    /// </summary>
    [DataContract]
    public class BankAccountLSAFAI {
        /// <summary>
        /// Gets or Sets AccountUsage
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum AccountUsageEnum {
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
            SeperateInterestBearing = 7        }
        /// <summary>
        /// Gets or Sets AccountUsage
        /// </summary>
        [DataMember(Name="AccountUsage", EmitDefaultValue=false)]
        public AccountUsageEnum? AccountUsage { get; set; }

        /// <summary>
        /// Gets or Sets RPVerificationStatus
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum RPVerificationStatusEnum {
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
            Pending = 3        }
        /// <summary>
        /// Gets or Sets RPVerificationStatus
        /// </summary>
        [DataMember(Name="RPVerificationStatus", EmitDefaultValue=false)]
        public RPVerificationStatusEnum? RPVerificationStatus { get; set; }

        /// <summary>
        /// Gets or Sets AppId
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum AppIdEnum {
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
            TimeSheet = 4        }
        /// <summary>
        /// Gets or Sets AppId
        /// </summary>
        [DataMember(Name="AppId", EmitDefaultValue=false)]
        public AppIdEnum? AppId { get; set; }

        /// <summary>
        /// Auto Generated only and should not be supplied on create or update or it will be ignored. Unique bank account identifier.
        /// </summary>
        /// <value>Auto Generated only and should not be supplied on create or update or it will be ignored. Unique bank account identifier.</value>
        [DataMember(Name="BankAccountId", EmitDefaultValue=false)]
        public Guid? BankAccountId { get; set; }

        /// <summary>
        /// The name of the bank account
        /// </summary>
        /// <value>The name of the bank account</value>
        [DataMember(Name="AccountName", EmitDefaultValue=false)]
        public string AccountName { get; set; }

        /// <summary>
        /// The bank account number
        /// </summary>
        /// <value>The bank account number</value>
        [DataMember(Name="AccountNumber", EmitDefaultValue=false)]
        public string AccountNumber { get; set; }

        /// <summary>
        /// The bank account BSB
        /// </summary>
        /// <value>The bank account BSB</value>
        [DataMember(Name="AccountBSB", EmitDefaultValue=false)]
        public string AccountBSB { get; set; }

        /// <summary>
        /// GL Account code that should be used to reconcile transactions on this account. Please see General Ledger section of the Reference Data for the required values.
        /// </summary>
        /// <value>GL Account code that should be used to reconcile transactions on this account. Please see General Ledger section of the Reference Data for the required values.</value>
        [DataMember(Name="GLAccountCode", EmitDefaultValue=false)]
        public string GLAccountCode { get; set; }

        /// <summary>
        /// User specified country code. Please see the national section of the Reference Data for the list of country codes available in this region.
        /// </summary>
        /// <value>User specified country code. Please see the national section of the Reference Data for the list of country codes available in this region.</value>
        [DataMember(Name="CountryCode", EmitDefaultValue=false)]
        public string CountryCode { get; set; }

        /// <summary>
        /// User specified state(province) code. Please see the national section of the Reference Data for the list of state values available in this region matchign the specified country.
        /// </summary>
        /// <value>User specified state(province) code. Please see the national section of the Reference Data for the list of state values available in this region matchign the specified country.</value>
        [DataMember(Name="StateCode", EmitDefaultValue=false)]
        public string StateCode { get; set; }

        /// <summary>
        /// Server generated. Points to User Report used as a design for printing a bank account cheque.
        /// </summary>
        /// <value>Server generated. Points to User Report used as a design for printing a bank account cheque.</value>
        [DataMember(Name="ChequeLayoutID", EmitDefaultValue=false)]
        public int? ChequeLayoutID { get; set; }

        /// <summary>
        /// Horizontal margin used when printing a bank account cheque
        /// </summary>
        /// <value>Horizontal margin used when printing a bank account cheque</value>
        [DataMember(Name="ChequeMarginH", EmitDefaultValue=false)]
        public int? ChequeMarginH { get; set; }

        /// <summary>
        /// Vertical margin used when printing a bank account cheque
        /// </summary>
        /// <value>Vertical margin used when printing a bank account cheque</value>
        [DataMember(Name="ChequeMarginV", EmitDefaultValue=false)]
        public int? ChequeMarginV { get; set; }

        /// <summary>
        /// Server generated. Points to SVG Report used as a design for printing a bank account cheque.
        /// </summary>
        /// <value>Server generated. Points to SVG Report used as a design for printing a bank account cheque.</value>
        [DataMember(Name="ChequeSVGLayoutId", EmitDefaultValue=false)]
        public Guid? ChequeSVGLayoutId { get; set; }

        /// <summary>
        /// Server generated from MatterGUID specified when creating a bank account investing in bank account(if supported in this region/version). Links bank account to a matter card for tracking investments.
        /// </summary>
        /// <value>Server generated from MatterGUID specified when creating a bank account investing in bank account(if supported in this region/version). Links bank account to a matter card for tracking investments.</value>
        [DataMember(Name="InvestMatterId", EmitDefaultValue=false)]
        public Guid? InvestMatterId { get; set; }

        /// <summary>
        /// Flag indicating whether the account is closed.
        /// </summary>
        /// <value>Flag indicating whether the account is closed.</value>
        [DataMember(Name="AccountClosed", EmitDefaultValue=false)]
        public bool? AccountClosed { get; set; }

        /// <summary>
        /// The account is specified as local time for originating system and should be treated as such. It is not localised in convert. Date the account was opened.
        /// </summary>
        /// <value>The account is specified as local time for originating system and should be treated as such. It is not localised in convert. Date the account was opened.</value>
        [DataMember(Name="DateOpened", EmitDefaultValue=false)]
        public DateTime? DateOpened { get; set; }

        /// <summary>
        /// Name of the institute where this account is registered/deposited.
        /// </summary>
        /// <value>Name of the institute where this account is registered/deposited.</value>
        [DataMember(Name="InstituteName", EmitDefaultValue=false)]
        public string InstituteName { get; set; }

        /// <summary>
        /// Account nickname name.
        /// </summary>
        /// <value>Account nickname name.</value>
        [DataMember(Name="NameFileAs", EmitDefaultValue=false)]
        public string NameFileAs { get; set; }

        /// <summary>
        /// Unique identifier supplied by external system.
        /// </summary>
        /// <value>Unique identifier supplied by external system.</value>
        [DataMember(Name="ExternalCodeUniqie", EmitDefaultValue=false)]
        public string ExternalCodeUniqie { get; set; }

        /// <summary>
        /// Name of the system where this account was imported from, if any.
        /// </summary>
        /// <value>Name of the system where this account was imported from, if any.</value>
        [DataMember(Name="ImportedFrom", EmitDefaultValue=false)]
        public string ImportedFrom { get; set; }

        /// <summary>
        /// Description of the bank account.
        /// </summary>
        /// <value>Description of the bank account.</value>
        [DataMember(Name="Description", EmitDefaultValue=false)]
        public string Description { get; set; }

        /// <summary>
        /// Bank account opening balance. If not included, or 0 is passed and PMOpeningBalanceUnknown is true, a Adjustment in transaction will be created to balance this account.
        /// </summary>
        /// <value>Bank account opening balance. If not included, or 0 is passed and PMOpeningBalanceUnknown is true, a Adjustment in transaction will be created to balance this account.</value>
        [DataMember(Name="PMOpeningBalance", EmitDefaultValue=false)]
        public double? PMOpeningBalance { get; set; }

        /// <summary>
        /// Flag indicating whether the opening balance is unknown. Is true, PMOpenBalance is not specified. If false, and PMOpeningBalance specified as above, a adjustment value in transaction will be created.
        /// </summary>
        /// <value>Flag indicating whether the opening balance is unknown. Is true, PMOpenBalance is not specified. If false, and PMOpeningBalance specified as above, a adjustment value in transaction will be created.</value>
        [DataMember(Name="PMOpeningBalanceUnknown", EmitDefaultValue=false)]
        public bool? PMOpeningBalanceUnknown { get; set; }

        /// <summary>
        /// URL of the external record for cases where data stored on an external server.
        /// </summary>
        /// <value>URL of the external record for cases where data stored on an external server.</value>
        [DataMember(Name="ExternalURL", EmitDefaultValue=false)]
        public string ExternalURL { get; set; }

        /// <summary>
        /// JSON expression of the bank account as retrieved from external system.
        /// </summary>
        /// <value>JSON expression of the bank account as retrieved from external system.</value>
        [DataMember(Name="ExternalJSON", EmitDefaultValue=false)]
        public string ExternalJSON { get; set; }

        /// <summary>
        /// Flag indicating whether this is a MAQ account. This attribute is inactive.
        /// </summary>
        /// <value>Flag indicating whether this is a MAQ account. This attribute is inactive.</value>
        [DataMember(Name="IsMaqAccount", EmitDefaultValue=false)]
        public int? IsMaqAccount { get; set; }

        /// <summary>
        /// The name of the bank account drawer
        /// </summary>
        /// <value>The name of the bank account drawer</value>
        [DataMember(Name="Drawer", EmitDefaultValue=false)]
        public string Drawer { get; set; }

        /// <summary>
        /// Server generated. Points to seat the bank account is created on
        /// </summary>
        /// <value>Server generated. Points to seat the bank account is created on</value>
        [DataMember(Name="ProductControlID", EmitDefaultValue=false)]
        public int? ProductControlID { get; set; }

        /// <summary>
        /// Flag indicating whether this account is linked/configured with RP Bank Feeds. This setting is read only and configured in LEAP.
        /// </summary>
        /// <value>Flag indicating whether this account is linked/configured with RP Bank Feeds. This setting is read only and configured in LEAP.</value>
        [DataMember(Name="RPBankFeedsEnabled", EmitDefaultValue=false)]
        public bool? RPBankFeedsEnabled { get; set; }

        /// <summary>
        /// Flag indicating whether this account is linked/configured with RP Payments. This setting is read only and configured in LEAP.
        /// </summary>
        /// <value>Flag indicating whether this account is linked/configured with RP Payments. This setting is read only and configured in LEAP.</value>
        [DataMember(Name="RPEnabled", EmitDefaultValue=false)]
        public bool? RPEnabled { get; set; }
    }
}
