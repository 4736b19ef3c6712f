/*
 * Plain data-contract classes that carry invoice, office-payment-default and office-ledger
 * payloads to and from a remote API. They hold no logic, so every value arrives or leaves exactly
 * as serialization sets it. Each DataMember Name fixes the wire key. That is why the invoice types
 * use camelCase keys while the ledger and payment-default types use PascalCase keys; renaming a C#
 * property is harmless, but editing a Name breaks matching. Every member sets EmitDefaultValue =
 * false, so an unset member is left out when writing and a missing key stays null when reading.
 * Invoices nest as sections that hold print columns, groups and items; a ledger bundles matter
 * rows and history rows with balances.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
    /// <summary>
    /// Three optional flags. For a Nullable&lt;bool&gt; the default is null, so only null is
    /// omitted: PaymentProcessed = false is still written, while an unset PaymentProcessed
    /// disappears from the output. AutoNumber here is a bool, but
    /// OfficePaymentInitialisation.AutoNumber is an int, so the two values cannot be copied across
    /// without a conversion.
    /// </summary>
    [DataContract]
    public class OfficePaymentDefault
    {
        [DataMember(Name = "AutoNumber", EmitDefaultValue = false)]
        public System.Nullable<bool> AutoNumber { get; set; }

        [DataMember(Name = "PaymentProcessed", EmitDefaultValue = false)]
        public System.Nullable<bool> PaymentProcessed { get; set; }

        [DataMember(Name = "IncTax", EmitDefaultValue = false)]
        public System.Nullable<bool> IncTax { get; set; }
    }

    /// <summary>
    /// The section level of an invoice carries the same identifying fields as an item, plus its
    /// child lists and aggregate totals. The totals are independent settable values. Nothing here
    /// derives them from Items or Groups, so code that changes the children must also keep the
    /// totals in step.
    /// </summary>
    [DataContract]
    public class OfficeInvoiceV2Section
    {
        /// <summary>
        /// None of the lists is initialised, so each is null until assigned or read; iterate only
        /// after a null check. An empty list is still written, because only null counts as the
        /// default.
        /// </summary>
        [DataMember(Name = "printColumns", EmitDefaultValue = false)]
        public System.Collections.Generic.List<InvoiceLayoutPrintColumn> PrintColumns { get; set; }

        [DataMember(Name = "groups", EmitDefaultValue = false)]
        public System.Collections.Generic.List<OfficeInvoiceV2Group> Groups { get; set; }

        [DataMember(Name = "items", EmitDefaultValue = false)]
        public System.Collections.Generic.List<OfficeInvoiceV2Item> Items { get; set; }

        /// <summary>
        /// Custom unique identifier for the invoice realtion items, group and sections.
        /// </summary>
        [DataMember(Name = "lineNumber", EmitDefaultValue = false)]
        public string LineNumber { get; set; }

        /// <summary>
        /// Date travels as unparsed text, so its format is neither checked nor converted here.
        /// </summary>
        [DataMember(Name = "date", EmitDefaultValue = false)]
        public string Date { get; set; }

        [DataMember(Name = "transactionNumber", EmitDefaultValue = false)]
        public string TransactionNumber { get; set; }

        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }

        [DataMember(Name = "invoiceItemGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> InvoiceItemGUID { get; set; }

        [DataMember(Name = "expanded", EmitDefaultValue = false)]
        public System.Nullable<bool> Expanded { get; set; }

        /// <summary>
        /// The IncTax, ExTax and Tax totals are stored side by side with no check between them. For
        /// example, 110 / 100 / 10 is accepted, and so is 110 / 100 / 5.
        /// </summary>
        [DataMember(Name = "totalIncTax", EmitDefaultValue = false)]
        public System.Nullable<double> TotalIncTax { get; set; }

        [DataMember(Name = "totalExTax", EmitDefaultValue = false)]
        public System.Nullable<double> TotalExTax { get; set; }

        [DataMember(Name = "totalTax", EmitDefaultValue = false)]
        public System.Nullable<double> TotalTax { get; set; }

        /// <summary>
        /// The fee and disbursement totals repeat the inc/ex split for each kind of charge. They
        /// are separate values and do not have to add up to TotalIncTax and TotalExTax.
        /// </summary>
        [DataMember(Name = "totalFeeIncTax", EmitDefaultValue = false)]
        public System.Nullable<double> TotalFeeIncTax { get; set; }

        [DataMember(Name = "totalFeeExTax", EmitDefaultValue = false)]
        public System.Nullable<double> TotalFeeExTax { get; set; }

        [DataMember(Name = "totalDisbIncTax", EmitDefaultValue = false)]
        public System.Nullable<double> TotalDisbIncTax { get; set; }

        [DataMember(Name = "totalDisbExTax", EmitDefaultValue = false)]
        public System.Nullable<double> TotalDisbExTax { get; set; }
    }

    /// <summary>
    /// A single invoice line. It has amount triples, optional links to the record it came from, fee
    /// and time-entry details, and tax data. The link GUIDs are separate nullable fields, and
    /// nothing here limits how many of them may be set at once.
    /// </summary>
    [DataContract]
    public class OfficeInvoiceV2Item
    {
        /// <summary>
        /// Custom unique identifier for the invoice items.
        /// </summary>
        [DataMember(Name = "lineNumber", EmitDefaultValue = false)]
        public string LineNumber { get; set; }

        [DataMember(Name = "date", EmitDefaultValue = false)]
        public string Date { get; set; }

        [DataMember(Name = "transactionNumber", EmitDefaultValue = false)]
        public string TransactionNumber { get; set; }

        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }

        [DataMember(Name = "invoiceItemGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> InvoiceItemGUID { get; set; }

        /// <summary>
        /// The current amounts, split into total, fee and disbursement parts. Like the section
        /// totals, they are plain values that nothing here recalculates.
        /// </summary>
        [DataMember(Name = "amountIncTax", EmitDefaultValue = false)]
        public System.Nullable<double> AmountIncTax { get; set; }

        [DataMember(Name = "amountExTax", EmitDefaultValue = false)]
        public System.Nullable<double> AmountExTax { get; set; }

        [DataMember(Name = "amountTax", EmitDefaultValue = false)]
        public System.Nullable<double> AmountTax { get; set; }

        [DataMember(Name = "amountFeeIncTax", EmitDefaultValue = false)]
        public System.Nullable<double> AmountFeeIncTax { get; set; }

        [DataMember(Name = "amountFeeExTax", EmitDefaultValue = false)]
        public System.Nullable<double> AmountFeeExTax { get; set; }

        [DataMember(Name = "amountDisbIncTax", EmitDefaultValue = false)]
        public System.Nullable<double> AmountDisbIncTax { get; set; }

        [DataMember(Name = "amountDisbExTax", EmitDefaultValue = false)]
        public System.Nullable<double> AmountDisbExTax { get; set; }

        /// <summary>
        /// Each link is a bare GUID, not an object, so resolving the linked record is up to the
        /// caller. When a link is null it is left out of the output.
        /// </summary>
        [DataMember(Name = "timeEntryGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> TimeEntryGUID { get; set; }

        [DataMember(Name = "costRecoveryGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> CostRecoveryGUID { get; set; }

        [DataMember(Name = "paymentItemGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> PaymentItemGUID { get; set; }

        [DataMember(Name = "anticipatedDisbursementGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> AnticipatedDisbursementGUID { get; set; }

        [DataMember(Name = "disbursementJournalGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> DisbursementJournalGUID { get; set; }

        [DataMember(Name = "payItemPayToAddressee", EmitDefaultValue = false)]
        public string PayItemPayToAddressee { get; set; }

        /// <summary>
        /// Quantity and per-item amount are stored next to the Amount fields but are never
        /// multiplied here. So 3 × 50 is not checked against an AmountExTax of 150.
        /// </summary>
        [DataMember(Name = "feeQuantity", EmitDefaultValue = false)]
        public System.Nullable<double> FeeQuantity { get; set; }

        [DataMember(Name = "feeAmountPerItem", EmitDefaultValue = false)]
        public System.Nullable<double> FeeAmountPerItem { get; set; }

        /// <summary>
        /// Elapsed time arrives in three forms: text, fractional hours and whole units with minutes
        /// per unit. They are kept independently, and no conversion between them happens in this
        /// class.
        /// </summary>
        [DataMember(Name = "teElapsedTime", EmitDefaultValue = false)]
        public string TeElapsedTime { get; set; }

        [DataMember(Name = "teElapsedHours", EmitDefaultValue = false)]
        public System.Nullable<double> TeElapsedHours { get; set; }

        [DataMember(Name = "teElapsedUnits", EmitDefaultValue = false)]
        public System.Nullable<int> TeElapsedUnits { get; set; }

        [DataMember(Name = "teMinutesPerUnit", EmitDefaultValue = false)]
        public System.Nullable<int> TeMinutesPerUnit { get; set; }

        [DataMember(Name = "teRatePerHourExTax", EmitDefaultValue = false)]
        public System.Nullable<double> TeRatePerHourExTax { get; set; }

        [DataMember(Name = "teFeeWorkDoneByStaffInitials", EmitDefaultValue = false)]
        public string TeFeeWorkDoneByStaffInitials { get; set; }

        [DataMember(Name = "teFeeWorkDoneByStaffName", EmitDefaultValue = false)]
        public string TeFeeWorkDoneByStaffName { get; set; }

        [DataMember(Name = "teFeeAttributeWorkToStaffInitials", EmitDefaultValue = false)]
        public string TeFeeAttributeWorkToStaffInitials { get; set; }

        [DataMember(Name = "teFeeAttributeWorkToStaffName", EmitDefaultValue = false)]
        public string TeFeeAttributeWorkToStaffName { get; set; }

        /// <summary>
        /// CrQuantity is an int while FeeQuantity is a double, so a fractional quantity fits only
        /// on the fee side.
        /// </summary>
        [DataMember(Name = "crQuantity", EmitDefaultValue = false)]
        public System.Nullable<int> CrQuantity { get; set; }

        [DataMember(Name = "crAmountPerItem", EmitDefaultValue = false)]
        public System.Nullable<double> CrAmountPerItem { get; set; }

        [DataMember(Name = "payItemAdCrPayToSupplierName", EmitDefaultValue = false)]
        public string PayItemAdCrPayToSupplierName { get; set; }

        /// <summary>
        /// The original amounts travel beside the current Amount fields. Both sets are kept and
        /// sent as given, without any comparison between them.
        /// </summary>
        [DataMember(Name = "originalAmountIncTax", EmitDefaultValue = false)]
        public System.Nullable<double> OriginalAmountIncTax { get; set; }

        [DataMember(Name = "originalAmountExTax", EmitDefaultValue = false)]
        public System.Nullable<double> OriginalAmountExTax { get; set; }

        [DataMember(Name = "originalAmountTax", EmitDefaultValue = false)]
        public System.Nullable<double> OriginalAmountTax { get; set; }

        /// <summary>
        /// A nested object reference that stays null until set; when null, the whole taxCode key is
        /// left out.
        /// </summary>
        [DataMember(Name = "taxCode", EmitDefaultValue = false)]
        public OfficeInvoiceV2TaxCode TaxCode { get; set; }

        /// <summary>
        /// AbsoluteSequenceNumber is a string here, while ItemSequenceNumber is an int and
        /// OfficeLedgerMatterModel.AbsSeqNum is an int. Copying between them needs a parse or a
        /// format step.
        /// </summary>
        [DataMember(Name = "absoluteSequenceNumber", EmitDefaultValue = false)]
        public string AbsoluteSequenceNumber { get; set; }

        [DataMember(Name = "itemSequenceNumber", EmitDefaultValue = false)]
        public System.Nullable<int> ItemSequenceNumber { get; set; }

        [DataMember(Name = "taxSplits", EmitDefaultValue = false)]
        public System.Collections.Generic.List<TaxSplitLADSOC> TaxSplits { get; set; }
    }

    /// <summary>
    /// A GUID and value pair serialized under the lowercase keys "guid" and "value". Either part
    /// may be absent on its own.
    /// </summary>
    [DataContract]
    public class OfficeInvoiceV2TaxCode
    {
        [DataMember(Name = "guid", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> Guid { get; set; }

        [DataMember(Name = "value", EmitDefaultValue = false)]
        public string Value { get; set; }
    }

    /// <summary>
    /// The ledger payload: two row lists plus summary balances. The balances are separate fields
    /// and are not computed from the rows.
    /// </summary>
    [DataContract]
    public class OfficeLedgerModel
    {
        [DataMember(Name = "OfficeLedgerMatterList", EmitDefaultValue = false)]
        public System.Collections.Generic.List<OfficeLedgerMatterModel> OfficeLedgerMatterList { get; set; }

        [DataMember(Name = "OfficeLedgerHistoryList", EmitDefaultValue = false)]
        public System.Collections.Generic.List<OfficeLedgerHistoryModel> OfficeLedgerHistoryList { get; set; }

        [DataMember(Name = "OfficeLedgerUnpaidAnticipatedDisbursements", EmitDefaultValue = false)]
        public System.Nullable<double> OfficeLedgerUnpaidAnticipatedDisbursements { get; set; }

        [DataMember(Name = "OfficeLedgerCreditsBalance", EmitDefaultValue = false)]
        public System.Nullable<double> OfficeLedgerCreditsBalance { get; set; }

        [DataMember(Name = "TrustRetainerBalance", EmitDefaultValue = false)]
        public System.Nullable<double> TrustRetainerBalance { get; set; }

        [DataMember(Name = "RapidPayCountryCode", EmitDefaultValue = false)]
        public System.Nullable<int> RapidPayCountryCode { get; set; }

        [DataMember(Name = "IsLedgerShared", EmitDefaultValue = false)]
        public System.Nullable<bool> IsLedgerShared { get; set; }
    }

    /// <summary>
    /// A ledger history row. It has paired debit and credit columns for disbursements and debtors.
    /// TransactionType and InvoiceStatus are raw ints, and nothing here maps them to named values.
    /// </summary>
    [DataContract]
    public class OfficeLedgerHistoryModel
    {
        [DataMember(Name = "OVOMLIGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> OVOMLIGUID { get; set; }

        /// <summary>
        /// This date is a DateTime, unlike the string dates on the invoice types, so it goes
        /// through the serializer's date handling instead of being passed as text.
        /// </summary>
        [DataMember(Name = "TransactionDate", EmitDefaultValue = false)]
        public System.Nullable<System.DateTime> TransactionDate { get; set; }

        [DataMember(Name = "ItemRefNum", EmitDefaultValue = false)]
        public string ItemRefNum { get; set; }

        [DataMember(Name = "ItemDescription", EmitDefaultValue = false)]
        public string ItemDescription { get; set; }

        [DataMember(Name = "AmountDisbDebit", EmitDefaultValue = false)]
        public System.Nullable<double> AmountDisbDebit { get; set; }

        [DataMember(Name = "AmountDisbCredit", EmitDefaultValue = false)]
        public System.Nullable<double> AmountDisbCredit { get; set; }

        [DataMember(Name = "AmountDebtorsDebit", EmitDefaultValue = false)]
        public System.Nullable<double> AmountDebtorsDebit { get; set; }

        [DataMember(Name = "AmountDebtorsCredit", EmitDefaultValue = false)]
        public System.Nullable<double> AmountDebtorsCredit { get; set; }

        [DataMember(Name = "TransactionType", EmitDefaultValue = false)]
        public System.Nullable<int> TransactionType { get; set; }

        [DataMember(Name = "TransactionHeaderGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> TransactionHeaderGUID { get; set; }

        [DataMember(Name = "InvoiceStatus", EmitDefaultValue = false)]
        public System.Nullable<int> InvoiceStatus { get; set; }
    }

    /// <summary>
    /// A ledger matter row. TransactionNumber and TransactionNumberNoPrefix are both carried as
    /// given; neither one is derived from the other here.
    /// </summary>
    [DataContract]
    public class OfficeLedgerMatterModel
    {
        [DataMember(Name = "TransactionDate", EmitDefaultValue = false)]
        public System.Nullable<System.DateTime> TransactionDate { get; set; }

        [DataMember(Name = "TransactionNumberNoPrefix", EmitDefaultValue = false)]
        public string TransactionNumberNoPrefix { get; set; }

        [DataMember(Name = "TransactionNumber", EmitDefaultValue = false)]
        public string TransactionNumber { get; set; }

        [DataMember(Name = "TransactionDescription", EmitDefaultValue = false)]
        public string TransactionDescription { get; set; }

        [DataMember(Name = "AmountDisbDebit", EmitDefaultValue = false)]
        public System.Nullable<double> AmountDisbDebit { get; set; }

        [DataMember(Name = "AmountDisbCredit", EmitDefaultValue = false)]
        public System.Nullable<double> AmountDisbCredit { get; set; }

        [DataMember(Name = "AmountDebtorsDebit", EmitDefaultValue = false)]
        public System.Nullable<double> AmountDebtorsDebit { get; set; }

        [DataMember(Name = "AmountDebtorsCredit", EmitDefaultValue = false)]
        public System.Nullable<double> AmountDebtorsCredit { get; set; }

        /// <summary>
        /// PaymentTypeID, TransactionType, AdjustmentDebtorType and InvoiceStatus are raw ints with
        /// no enum attached, so any integer is accepted.
        /// </summary>
        [DataMember(Name = "PaymentTypeID", EmitDefaultValue = false)]
        public System.Nullable<int> PaymentTypeID { get; set; }

        [DataMember(Name = "TransactionType", EmitDefaultValue = false)]
        public System.Nullable<int> TransactionType { get; set; }

        [DataMember(Name = "TransactionItemGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> TransactionItemGUID { get; set; }

        [DataMember(Name = "TransactionHeaderGUID", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> TransactionHeaderGUID { get; set; }

        [DataMember(Name = "AbsSeqNum", EmitDefaultValue = false)]
        public System.Nullable<int> AbsSeqNum { get; set; }

        [DataMember(Name = "InvoiceStatus", EmitDefaultValue = false)]
        public System.Nullable<int> InvoiceStatus { get; set; }

        /// <summary>
        /// ReversedOrReversal is an int here but a bool on OfficePaymentInitialisation. It keeps
        /// whatever integer arrives.
        /// </summary>
        [DataMember(Name = "ReversedOrReversal", EmitDefaultValue = false)]
        public System.Nullable<int> ReversedOrReversal { get; set; }

        [DataMember(Name = "ExternalURL", EmitDefaultValue = false)]
        public string ExternalURL { get; set; }

        /// <summary>
        /// ExternalJSON stays a string and is never parsed. When written as JSON, its content is
        /// therefore emitted as one quoted, escaped string value, not as a nested object.
        /// </summary>
        [DataMember(Name = "ExternalJSON", EmitDefaultValue = false)]
        public string ExternalJSON { get; set; }

        [DataMember(Name = "AdjustmentDebtorType", EmitDefaultValue = false)]
        public System.Nullable<int> AdjustmentDebtorType { get; set; }

        [DataMember(Name = "FunctionGroupId", EmitDefaultValue = false)]
        public System.Nullable<System.Guid> FunctionGroupId { get; set; }
    }
}
