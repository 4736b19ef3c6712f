using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using JsonSubTypes;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{ 
    /// <summary>
    /// Billing and accounting preferences for a firm. Wire names are PascalCase and must match the
    /// service exactly, including irregular casing such as LNTTAxCodeGUID, which the DataMember
    /// name must keep as it stands. Every member is nullable, and EmitDefaultValue is off, so an
    /// unset member is left out of the JSON. A value of false or 0 is still sent, because the
    /// property's default is null, not false or 0. Flags such as the RP options and InvoiceTerm are
    /// plain ints with no enum here, so the values they may take are not checked on the client. The
    /// GL account codes are strings, not GUIDs. RowVersions is a long. LAAFirmJSON is a string that
    /// holds JSON in its own right, so it is written as an escaped string rather than as a nested
    /// object. Money and rate values such as EstimateWarnValue, FirmDefaultCFInterestRate and
    /// LateFeesInterestRatePercent are doubles, so they carry binary floating-point rounding. For
    /// example, 0.1 is not stored exactly. EstimateWarnPercentage is a whole-number int.
    /// </summary>
    [DataContract]
    public class FirmPreferences
    {
        /// <summary>
        /// Gets or Sets OfficeBankAccountGUID
        /// </summary>
        [DataMember(Name="OfficeBankAccountGUID", EmitDefaultValue=false)]
        public Guid? OfficeBankAccountGUID { get; set; }

        /// <summary>
        /// Gets or Sets TrustBankAccountGUID
        /// </summary>
        [DataMember(Name="TrustBankAccountGUID", EmitDefaultValue=false)]
        public Guid? TrustBankAccountGUID { get; set; }

        /// <summary>
        /// Gets or Sets GSTTaxCodeGUID
        /// </summary>
        [DataMember(Name="GSTTaxCodeGUID", EmitDefaultValue=false)]
        public Guid? GSTTaxCodeGUID { get; set; }

        /// <summary>
        /// Gets or Sets NTTaxCodeGUID
        /// </summary>
        [DataMember(Name="NTTaxCodeGUID", EmitDefaultValue=false)]
        public Guid? NTTaxCodeGUID { get; set; }

        /// <summary>
        /// Gets or Sets StatDepMatterGUID
        /// </summary>
        [DataMember(Name="StatDepMatterGUID", EmitDefaultValue=false)]
        public Guid? StatDepMatterGUID { get; set; }

        /// <summary>
        /// Gets or Sets InvoiceLayoutGUID
        /// </summary>
        [DataMember(Name="InvoiceLayoutGUID", EmitDefaultValue=false)]
        public Guid? InvoiceLayoutGUID { get; set; }

        /// <summary>
        /// Gets or Sets GLAccountCodePaymentItems
        /// </summary>
        [DataMember(Name="GLAccountCodePaymentItems", EmitDefaultValue=false)]
        public string GLAccountCodePaymentItems { get; set; }

        /// <summary>
        /// Gets or Sets GLAccountCodeTimeFees
        /// </summary>
        [DataMember(Name="GLAccountCodeTimeFees", EmitDefaultValue=false)]
        public string GLAccountCodeTimeFees { get; set; }

        /// <summary>
        /// Gets or Sets GLAccountCodeCostRecoveries
        /// </summary>
        [DataMember(Name="GLAccountCodeCostRecoveries", EmitDefaultValue=false)]
        public string GLAccountCodeCostRecoveries { get; set; }

        /// <summary>
        /// Gets or Sets GLAccountCodePaymentItemsRec
        /// </summary>
        [DataMember(Name="GLAccountCodePaymentItemsRec", EmitDefaultValue=false)]
        public string GLAccountCodePaymentItemsRec { get; set; }

        /// <summary>
        /// Gets or Sets GLAccountCodeUndepFunds
        /// </summary>
        [DataMember(Name="GLAccountCodeUndepFunds", EmitDefaultValue=false)]
        public string GLAccountCodeUndepFunds { get; set; }

        /// <summary>
        /// Gets or Sets GLAccountCodePaymentItemsWO
        /// </summary>
        [DataMember(Name="GLAccountCodePaymentItemsWO", EmitDefaultValue=false)]
        public string GLAccountCodePaymentItemsWO { get; set; }

        /// <summary>
        /// Gets or Sets GLAccountCodeDebtors
        /// </summary>
        [DataMember(Name="GLAccountCodeDebtors", EmitDefaultValue=false)]
        public string GLAccountCodeDebtors { get; set; }

        /// <summary>
        /// Gets or Sets GLAccountCodeDebtorsDisc
        /// </summary>
        [DataMember(Name="GLAccountCodeDebtorsDisc", EmitDefaultValue=false)]
        public string GLAccountCodeDebtorsDisc { get; set; }

        /// <summary>
        /// Gets or Sets GLAccountCodeDebtorsWO
        /// </summary>
        [DataMember(Name="GLAccountCodeDebtorsWO", EmitDefaultValue=false)]
        public string GLAccountCodeDebtorsWO { get; set; }

        /// <summary>
        /// Gets or Sets GLAccountCodeCredits
        /// </summary>
        [DataMember(Name="GLAccountCodeCredits", EmitDefaultValue=false)]
        public string GLAccountCodeCredits { get; set; }

        /// <summary>
        /// Gets or Sets GSTAccountingBasis
        /// </summary>
        [DataMember(Name="GSTAccountingBasis", EmitDefaultValue=false)]
        public int? GSTAccountingBasis { get; set; }

        /// <summary>
        /// Gets or Sets RowVersions
        /// </summary>
        [DataMember(Name="RowVersions", EmitDefaultValue=false)]
        public long? RowVersions { get; set; }

        /// <summary>
        /// Gets or Sets FeeSecondsPerUnit
        /// </summary>
        [DataMember(Name="FeeSecondsPerUnit", EmitDefaultValue=false)]
        public int? FeeSecondsPerUnit { get; set; }

        /// <summary>
        /// Gets or Sets GLLockPeriodDate
        /// </summary>
        [DataMember(Name="GLLockPeriodDate", EmitDefaultValue=false)]
        public DateTime? GLLockPeriodDate { get; set; }

        /// <summary>
        /// Gets or Sets GLFinYearStartDate
        /// </summary>
        [DataMember(Name="GLFinYearStartDate", EmitDefaultValue=false)]
        public DateTime? GLFinYearStartDate { get; set; }

        /// <summary>
        /// Gets or Sets InvoiceApplyGSTCostRec
        /// </summary>
        [DataMember(Name="InvoiceApplyGSTCostRec", EmitDefaultValue=false)]
        public bool? InvoiceApplyGSTCostRec { get; set; }

        /// <summary>
        /// Gets or Sets InvoiceApplyGSTPay
        /// </summary>
        [DataMember(Name="InvoiceApplyGSTPay", EmitDefaultValue=false)]
        public bool? InvoiceApplyGSTPay { get; set; }

        /// <summary>
        /// Gets or Sets InvoiceApplyGSTDosbJourn
        /// </summary>
        [DataMember(Name="InvoiceApplyGSTDosbJourn", EmitDefaultValue=false)]
        public bool? InvoiceApplyGSTDosbJourn { get; set; }

        /// <summary>
        /// Gets or Sets InvoiceApplyGSTAD
        /// </summary>
        [DataMember(Name="InvoiceApplyGSTAD", EmitDefaultValue=false)]
        public bool? InvoiceApplyGSTAD { get; set; }

        /// <summary>
        /// Gets or Sets EFTNumberPrefix
        /// </summary>
        [DataMember(Name="EFTNumberPrefix", EmitDefaultValue=false)]
        public string EFTNumberPrefix { get; set; }

        /// <summary>
        /// Gets or Sets ModifiedDTS
        /// </summary>
        [DataMember(Name="ModifiedDTS", EmitDefaultValue=false)]
        public DateTime? ModifiedDTS { get; set; }

        /// <summary>
        /// Gets or Sets ModifiedByStaffGUID
        /// </summary>
        [DataMember(Name="ModifiedByStaffGUID", EmitDefaultValue=false)]
        public Guid? ModifiedByStaffGUID { get; set; }

        /// <summary>
        /// Gets or Sets LDMCostRecTaskCodeGUID
        /// </summary>
        [DataMember(Name="LDMCostRecTaskCodeGUID", EmitDefaultValue=false)]
        public Guid? LDMCostRecTaskCodeGUID { get; set; }

        /// <summary>
        /// Gets or Sets LDMCostRecSplit
        /// </summary>
        [DataMember(Name="LDMCostRecSplit", EmitDefaultValue=false)]
        public bool? LDMCostRecSplit { get; set; }

        /// <summary>
        /// Gets or Sets FRETaxCodeGUID
        /// </summary>
        [DataMember(Name="FRETaxCodeGUID", EmitDefaultValue=false)]
        public Guid? FRETaxCodeGUID { get; set; }

        /// <summary>
        /// Gets or Sets GLAccountCodeDebtorsAdjust
        /// </summary>
        [DataMember(Name="GLAccountCodeDebtorsAdjust", EmitDefaultValue=false)]
        public string GLAccountCodeDebtorsAdjust { get; set; }

        /// <summary>
        /// Gets or Sets InvestAccountType
        /// </summary>
        [DataMember(Name="InvestAccountType", EmitDefaultValue=false)]
        public int? InvestAccountType { get; set; }

        /// <summary>
        /// Gets or Sets HeaderContactDetailsUseCustom
        /// </summary>
        [DataMember(Name="HeaderContactDetailsUseCustom", EmitDefaultValue=false)]
        public bool? HeaderContactDetailsUseCustom { get; set; }

        /// <summary>
        /// Gets or Sets HeaderContactDetailsCustom
        /// </summary>
        [DataMember(Name="HeaderContactDetailsCustom", EmitDefaultValue=false)]
        public string HeaderContactDetailsCustom { get; set; }

        /// <summary>
        /// Gets or Sets ClientCreditsTaxCodeGUID
        /// </summary>
        [DataMember(Name="ClientCreditsTaxCodeGUID", EmitDefaultValue=false)]
        public Guid? ClientCreditsTaxCodeGUID { get; set; }

        /// <summary>
        /// Gets or Sets EstimateWarnPercentage
        /// </summary>
        [DataMember(Name="EstimateWarnPercentage", EmitDefaultValue=false)]
        public int? EstimateWarnPercentage { get; set; }

        /// <summary>
        /// Gets or Sets EstimateWarnValue
        /// </summary>
        [DataMember(Name="EstimateWarnValue", EmitDefaultValue=false)]
        public double? EstimateWarnValue { get; set; }

        /// <summary>
        /// Gets or Sets RPUseRapidPayOffice
        /// </summary>
        [DataMember(Name="RPUseRapidPayOffice", EmitDefaultValue=false)]
        public int? RPUseRapidPayOffice { get; set; }

        /// <summary>
        /// Gets or Sets RPOfficeFooterInvoices
        /// </summary>
        [DataMember(Name="RPOfficeFooterInvoices", EmitDefaultValue=false)]
        public int? RPOfficeFooterInvoices { get; set; }

        /// <summary>
        /// Gets or Sets RPOfficeFooterStatements
        /// </summary>
        [DataMember(Name="RPOfficeFooterStatements", EmitDefaultValue=false)]
        public int? RPOfficeFooterStatements { get; set; }

        /// <summary>
        /// Gets or Sets RPUseRapidPayTrust
        /// </summary>
        [DataMember(Name="RPUseRapidPayTrust", EmitDefaultValue=false)]
        public int? RPUseRapidPayTrust { get; set; }

        /// <summary>
        /// Gets or Sets RPTrustFooterStatements
        /// </summary>
        [DataMember(Name="RPTrustFooterStatements", EmitDefaultValue=false)]
        public int? RPTrustFooterStatements { get; set; }

        /// <summary>
        /// Gets or Sets InvoiceTerm
        /// </summary>
        [DataMember(Name="InvoiceTerm", EmitDefaultValue=false)]
        public int? InvoiceTerm { get; set; }

        /// <summary>
        /// Gets or Sets RPUseRapidPayCM
        /// </summary>
        [DataMember(Name="RPUseRapidPayCM", EmitDefaultValue=false)]
        public int? RPUseRapidPayCM { get; set; }

        /// <summary>
        /// Gets or Sets LNTTAxCodeGUID
        /// </summary>
        [DataMember(Name="LNTTAxCodeGUID", EmitDefaultValue=false)]
        public Guid? LNTTAxCodeGUID { get; set; }

        /// <summary>
        /// Gets or Sets ExternalAccountingPlatform
        /// </summary>
        [DataMember(Name="ExternalAccountingPlatform", EmitDefaultValue=false)]
        public int? ExternalAccountingPlatform { get; set; }

        /// <summary>
        /// Gets or Sets GSTXeroTaxCodeExpenseGUID
        /// </summary>
        [DataMember(Name="GSTXeroTaxCodeExpenseGUID", EmitDefaultValue=false)]
        public Guid? GSTXeroTaxCodeExpenseGUID { get; set; }

        /// <summary>
        /// Gets or Sets GLAccountCodeLNTXero
        /// </summary>
        [DataMember(Name="GLAccountCodeLNTXero", EmitDefaultValue=false)]
        public string GLAccountCodeLNTXero { get; set; }

        /// <summary>
        /// Gets or Sets FirmDefaultCFInterestRate
        /// </summary>
        [DataMember(Name="FirmDefaultCFInterestRate", EmitDefaultValue=false)]
        public double? FirmDefaultCFInterestRate { get; set; }

        /// <summary>
        /// Gets or Sets CFInterestMatterGUID
        /// </summary>
        [DataMember(Name="CFInterestMatterGUID", EmitDefaultValue=false)]
        public Guid? CFInterestMatterGUID { get; set; }

        /// <summary>
        /// Gets or Sets LateFeesInterestRatePercent
        /// </summary>
        [DataMember(Name="LateFeesInterestRatePercent", EmitDefaultValue=false)]
        public double? LateFeesInterestRatePercent { get; set; }

        /// <summary>
        /// Gets or Sets RPBillerCodeGUID
        /// </summary>
        [DataMember(Name="RPBillerCodeGUID", EmitDefaultValue=false)]
        public Guid? RPBillerCodeGUID { get; set; }

        /// <summary>
        /// Gets or Sets RPOfficeFooterDisplayCC
        /// </summary>
        [DataMember(Name="RPOfficeFooterDisplayCC", EmitDefaultValue=false)]
        public bool? RPOfficeFooterDisplayCC { get; set; }

        /// <summary>
        /// Gets or Sets RPTrustFooterDisplayCC
        /// </summary>
        [DataMember(Name="RPTrustFooterDisplayCC", EmitDefaultValue=false)]
        public bool? RPTrustFooterDisplayCC { get; set; }

        /// <summary>
        /// Gets or Sets LAAFirmJSON
        /// </summary>
        [DataMember(Name="LAAFirmJSON", EmitDefaultValue=false)]
        public string LAAFirmJSON { get; set; }

        /// <summary>
        /// Gets or Sets RPRapidAccount
        /// </summary>
        [DataMember(Name="RPRapidAccount", EmitDefaultValue=false)]
        public bool? RPRapidAccount { get; set; }

        /// <summary>
        /// Gets or Sets RPSettleToTrust
        /// </summary>
        [DataMember(Name="RPSettleToTrust", EmitDefaultValue=false)]
        public bool? RPSettleToTrust { get; set; }

        /// <summary>
        /// Gets or Sets RPReceiptedByName
        /// </summary>
        [DataMember(Name="RPReceiptedByName", EmitDefaultValue=false)]
        public string RPReceiptedByName { get; set; }

        /// <summary>
        /// Gets or Sets RPReceiptedByTypeID
        /// </summary>
        [DataMember(Name="RPReceiptedByTypeID", EmitDefaultValue=false)]
        public int? RPReceiptedByTypeID { get; set; }

        /// <summary>
        /// Gets or Sets RPPaymentNotificationEmails
        /// </summary>
        [DataMember(Name="RPPaymentNotificationEmails", EmitDefaultValue=false)]
        public string RPPaymentNotificationEmails { get; set; }

        /// <summary>
        /// Gets or Sets TrustBankRecMode
        /// </summary>
        [DataMember(Name="TrustBankRecMode", EmitDefaultValue=false)]
        public int? TrustBankRecMode { get; set; }

        /// <summary>
        /// Gets or Sets RoundingTypeId
        /// </summary>
        [DataMember(Name="RoundingTypeId", EmitDefaultValue=false)]
        public int? RoundingTypeId { get; set; }

        /// <summary>
        /// Gets or Sets RapidPaySendByEmail
        /// </summary>
        [DataMember(Name="RapidPaySendByEmail", EmitDefaultValue=false)]
        public string RapidPaySendByEmail { get; set; }

        /// <summary>
        /// Gets or Sets RPPaymentReminders
        /// </summary>
        [DataMember(Name="RPPaymentReminders", EmitDefaultValue=false)]
        public bool? RPPaymentReminders { get; set; }

        /// <summary>
        /// Gets or Sets InvoicesIncludeNotBillable
        /// </summary>
        [DataMember(Name="InvoicesIncludeNotBillable", EmitDefaultValue=false)]
        public bool? InvoicesIncludeNotBillable { get; set; }
    }
}
