/*
 * Data-contract models for setting up and recording an office payment. They cover an
 * initialisation bundle of choices (bank accounts, tax codes, payment types, a preference,
 * defaults and a limit), the payment header, and the payment's line items. All keys are PascalCase
 * DataMember names with EmitDefaultValue = false, so unset values are omitted when writing and
 * missing keys stay null when reading. The classes hold no logic. OfficePaymentItem refers to
 * invoice items, tax codes and staff by GUID, not by object, so callers resolve those links
 * themselves.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// The lists stay null unless the payload supplies them. OfficePayment reuses
    /// OfficePaymentDefault, so its flags are nullable bools.
    /// </summary>
    [DataContract]
    public class OfficePaymentCreateInitialisationData
    {
        [DataMember(Name = "BankAccounts", EmitDefaultValue = false)]
        public System.Collections.Generic.List<OfficePaymentInitialisationBankAccount> BankAccounts { get; set; }

        [DataMember(Name = "TaxCodeList", EmitDefaultValue = false)]
        public System.Collections.Generic.List<TaxCode> TaxCodeList { get; set; }

        [DataMember(Name = "PaymentTypeList", EmitDefaultValue = false)]
        public System.Collections.Generic.List<PaymentType> PaymentTypeList { get; set; }

        [DataMember(Name = "Preference", EmitDefaultValue = false)]
        public OfficePaymentPreference Preference { get; set; }

        [DataMember(Name = "OfficePayment", EmitDefaultValue = false)]
        public OfficePaymentDefault OfficePayment { get; set; }

        /// <summary>
        /// PaymentLimitAmount is only carried. Nothing here compares payment or item amounts
        /// against it.
        /// </summary>
        [DataMember(Name = "PaymentLimitAmount", EmitDefaultValue = false)]
        public System.Nullable<double> PaymentLimitAmount { get; set; }
    }

    /// <summary>
    /// The payment header. Its identifiers, payment-type details and reversal fields are all
    /// independent optional values, with no cross-checks between them.
    /// </summary>
    [DataContract]
    public class OfficePaymentInitialisation
    {
        [DataMember(Name = "OfficePaymentGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> OfficePaymentGUID { get; set; }

        [DataMember(Name = "BankAccountGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> BankAccountGUID { get; set; }

        [DataMember(Name = "SupplierGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> SupplierGUID { get; set; }

        [DataMember(Name = "PaymentTypeDetailsGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> PaymentTypeDetailsGUID { get; set; }

        /// <summary>
        /// TransactionDate is plain text here, while the ledger models use DateTime for their
        /// dates, so moving a value between them needs parsing.
        /// </summary>
        [DataMember(Name = "TransactionDate", EmitDefaultValue = false)]
        public string TransactionDate { get; set; }

        [DataMember(Name = "PaymentNumber", EmitDefaultValue = false)]
        public string PaymentNumber { get; set; }

        [DataMember(Name = "PayToAddressee", EmitDefaultValue = false)]
        public string PayToAddressee { get; set; }

        /// <summary>
        /// The payment type appears three ways: GUID, name and numeric id. They are carried
        /// together, and nothing keeps them consistent.
        /// </summary>
        [DataMember(Name = "PaymentTypeGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> PaymentTypeGUID { get; set; }

        [DataMember(Name = "PaymentTypeName", EmitDefaultValue = false)]
        public string PaymentTypeName { get; set; }

        [DataMember(Name = "PaymentTypeId", EmitDefaultValue = false)]
        public System.Nullable<int> PaymentTypeId { get; set; }

        [DataMember(Name = "PaymentSubTypeId", EmitDefaultValue = false)]
        public System.Nullable<int> PaymentSubTypeId { get; set; }

        /// <summary>
        /// ReversedOrReversal is a bool here but an int on OfficeLedgerMatterModel.
        /// </summary>
        [DataMember(Name = "ReversedOrReversal", EmitDefaultValue = false)]
        public System.Nullable<bool> ReversedOrReversal { get; set; }

        [DataMember(Name = "PaymentProcessed", EmitDefaultValue = false)]
        public System.Nullable<bool> PaymentProcessed { get; set; }

        /// <summary>
        /// RowVersion is echoed as a number. Nothing in this class reads or compares it.
        /// </summary>
        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public System.Nullable<long> RowVersion { get; set; }

        [DataMember(Name = "NameFileAs", EmitDefaultValue = false)]
        public string NameFileAs { get; set; }

        /// <summary>
        /// AutoNumber is an int here but a bool on OfficePaymentDefault, even though both use the
        /// same key.
        /// </summary>
        [DataMember(Name = "AutoNumber", EmitDefaultValue = false)]
        public System.Nullable<int> AutoNumber { get; set; }

        [DataMember(Name = "ChequeSVGLayout", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> ChequeSVGLayout { get; set; }

        [DataMember(Name = "ReversalInfo", EmitDefaultValue = false)]
        public string ReversalInfo { get; set; }

        [DataMember(Name = "Void", EmitDefaultValue = false)]
        public System.Nullable<bool> Void { get; set; }

        [DataMember(Name = "ReversalGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> ReversalGUID { get; set; }

        [DataMember(Name = "PayToName", EmitDefaultValue = false)]
        public string PayToName { get; set; }
    }

    /// <summary>
    /// One bank account offered for the payment. It holds identity and display fields, cheque
    /// layout settings, running document counters and bank reconciliation data.
    /// </summary>
    [DataContract]
    public class OfficePaymentInitialisationBankAccount
    {
        [DataMember(Name = "BankAccountGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> BankAccountGUID { get; set; }

        [DataMember(Name = "AccountName", EmitDefaultValue = false)]
        public string AccountName { get; set; }

        [DataMember(Name = "AccountNumber", EmitDefaultValue = false)]
        public string AccountNumber { get; set; }

        [DataMember(Name = "BSB", EmitDefaultValue = false)]
        public string BSB { get; set; }

        [DataMember(Name = "NameFileAs", EmitDefaultValue = false)]
        public string NameFileAs { get; set; }

        [DataMember(Name = "AccountUsage", EmitDefaultValue = false)]
        public System.Nullable<int> AccountUsage { get; set; }

        [DataMember(Name = "Deleted", EmitDefaultValue = false)]
        public System.Nullable<bool> Deleted { get; set; }

        [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
        public System.Nullable<long> RowVersion { get; set; }

        [DataMember(Name = "Drawer", EmitDefaultValue = false)]
        public string Drawer { get; set; }

        [DataMember(Name = "ChequeSVGLayoutGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> ChequeSVGLayoutGUID { get; set; }

        [DataMember(Name = "ChequeLayoutId", EmitDefaultValue = false)]
        public System.Nullable<int> ChequeLayoutId { get; set; }

        /// <summary>
        /// The cheque margins and layout id are plain nullable ints; no range is enforced on them.
        /// </summary>
        [DataMember(Name = "ChequeMarginV", EmitDefaultValue = false)]
        public System.Nullable<int> ChequeMarginV { get; set; }

        [DataMember(Name = "ChequeMarginH", EmitDefaultValue = false)]
        public System.Nullable<int> ChequeMarginH { get; set; }

        /// <summary>
        /// These counters are only carried. Nothing here increments them or checks that they are
        /// unique.
        /// </summary>
        [DataMember(Name = "ChequeNumber", EmitDefaultValue = false)]
        public System.Nullable<int> ChequeNumber { get; set; }

        [DataMember(Name = "ReceiptNumber", EmitDefaultValue = false)]
        public System.Nullable<int> ReceiptNumber { get; set; }

        [DataMember(Name = "BankDepositNumber", EmitDefaultValue = false)]
        public System.Nullable<int> BankDepositNumber { get; set; }

        [DataMember(Name = "JournalNumber", EmitDefaultValue = false)]
        public System.Nullable<int> JournalNumber { get; set; }

        [DataMember(Name = "EFTNumber", EmitDefaultValue = false)]
        public System.Nullable<int> EFTNumber { get; set; }

        /// <summary>
        /// BankRecStatementDate is a DateTime while BankCurrentDate is a string, so the two dates
        /// reach callers in different forms.
        /// </summary>
        [DataMember(Name = "BankRecStatementDate", EmitDefaultValue = false)]
        public System.Nullable<System.DateTime> BankRecStatementDate { get; set; }

        [DataMember(Name = "BankRecStatementBalance", EmitDefaultValue = false)]
        public System.Nullable<double> BankRecStatementBalance { get; set; }

        [DataMember(Name = "BankCurrentDate", EmitDefaultValue = false)]
        public string BankCurrentDate { get; set; }
    }

    /// <summary>
    /// One payment line. It carries ex/inc/tax amounts without any check that they agree; for
    /// example, 100 + 10 is not checked against 110.
    /// </summary>
    [DataContract]
    public class OfficePaymentItem
    {
        [DataMember(Name = "InvoiceItemGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> InvoiceItemGUID { get; set; }

        [DataMember(Name = "OfficePaymentItemGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> OfficePaymentItemGUID { get; set; }

        /// <summary>
        /// Here the tax code is a bare GUID, whereas invoice items nest an OfficeInvoiceV2TaxCode
        /// object.
        /// </summary>
        [DataMember(Name = "TaxCodeGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> TaxCodeGUID { get; set; }

        [DataMember(Name = "AmountExTax", EmitDefaultValue = false)]
        public System.Nullable<double> AmountExTax { get; set; }

        [DataMember(Name = "AmountIncTax", EmitDefaultValue = false)]
        public System.Nullable<double> AmountIncTax { get; set; }

        [DataMember(Name = "AmountTax", EmitDefaultValue = false)]
        public System.Nullable<double> AmountTax { get; set; }

        /// <summary>
        /// The wire key is "RowVers", not the "RowVersion" used on the other payment classes, so
        /// the Name has to stay spelled this way to match.
        /// </summary>
        [DataMember(Name = "RowVers", EmitDefaultValue = false)]
        public System.Nullable<long> RowVers { get; set; }

        [DataMember(Name = "StaffGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> StaffGUID { get; set; }

        /// <summary>
        /// The split type here is InvoiceItemsTaxSplitLADSO, which differs from the TaxSplitLADSOC
        /// used on OfficeInvoiceV2Item, so splits cannot be assigned across directly.
        /// </summary>
        [DataMember(Name = "TaxSplits", EmitDefaultValue = false)]
        public System.Collections.Generic.List<InvoiceItemsTaxSplitLADSO> TaxSplits { get; set; }
    }
}
