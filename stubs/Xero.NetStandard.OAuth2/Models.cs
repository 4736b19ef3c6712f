// Stand-in for the Xero .NET SDK's accounting models (Xero.NetStandard.OAuth2.Model.Accounting, not served here): the
// entities and members the Xero connector (138) reads or sets, serialised as the Accounting API's JSON (PascalCase
// member names, enums as their names).
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Xero.NetStandard.OAuth2.Model.Accounting
{
    /// <summary>
    /// Models the accounting entities as plain property bags linked by reference. An Invoice,
    /// CreditNote or BankTransaction carries a Contact and LineItems, and each line item can carry
    /// Tracking entries. A BankTransaction also names its bank Account. A Payment points at an
    /// Invoice or a CreditNote and at the Account it is paid from or into. Every value member is
    /// nullable or a reference, so a member left unset stays null.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum LineAmountTypes
    {
        Exclusive,
        Inclusive,
        NoTax,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum CurrencyCode
    {
        /// <summary>
        /// The SDK's CurrencyCode lists many more ISO currency codes than this stub does. Here a
        /// currency that is not listed cannot be held, and Newtonsoft's StringEnumConverter throws
        /// when it reads a name that is not one of these.
        /// </summary>
        AED, AUD, BRL, CAD, CHF, CNY, CZK, DKK, EUR, FJD, GBP, HKD, IDR, INR, JPY, KRW, MYR, NOK, NZD, PGK, PHP, PLN, SEK, SGD,
        THB, TWD, USD, VND, WST, XPF, ZAR,
    }

    public class Account
    {
        public Guid? AccountID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public AccountType? Type { get; set; }
        public string TaxType { get; set; }
        public string Description { get; set; }
        public bool? EnablePaymentsToAccount { get; set; }
        public string BankAccountNumber { get; set; }
        public string Status { get; set; }
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum AccountType
    {
        BANK, CURRENT, CURRLIAB, DEPRECIATN, DIRECTCOSTS, EQUITY, EXPENSE, FIXED, INVENTORY, LIABILITY, NONCURRENT, OTHERINCOME,
        OVERHEADS, PREPAYMENT, REVENUE, SALES, TERMLIAB, PAYG,
    }

    public class Contact
    {
        public Guid? ContactID { get; set; }
        public string ContactNumber { get; set; }
        public string AccountNumber { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string TaxNumber { get; set; }
        public bool? IsSupplier { get; set; }
        public bool? IsCustomer { get; set; }
        public string SalesDefaultAccountCode { get; set; }
        public string PurchasesDefaultAccountCode { get; set; }
        public string AccountsReceivableTaxType { get; set; }
        public string AccountsPayableTaxType { get; set; }
    }

    public class Currency
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public CurrencyCode? Code { get; set; }
        public string Description { get; set; }
    }

    public class LineItemTracking
    {
        public Guid? TrackingCategoryID { get; set; }
        public string Name { get; set; }
        public string Option { get; set; }
    }

    public class LineItem
    {
        public Guid? LineItemID { get; set; }
        public string Description { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? UnitAmount { get; set; }
        public string ItemCode { get; set; }
        public string AccountCode { get; set; }
        public string TaxType { get; set; }
        public decimal? TaxAmount { get; set; }
        public decimal? LineAmount { get; set; }
        public List<LineItemTracking> Tracking { get; set; }
    }

    public class Invoice
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TypeEnum { ACCPAY, ACCREC }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum StatusEnum { DRAFT, SUBMITTED, DELETED, AUTHORISED, PAID, VOIDED }

        public Guid? InvoiceID { get; set; }
        public TypeEnum? Type { get; set; }
        public Contact Contact { get; set; }
        public List<LineItem> LineItems { get; set; }
        public DateTime? Date { get; set; }
        public DateTime? DueDate { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public LineAmountTypes? LineAmountTypes { get; set; }
        public string InvoiceNumber { get; set; }
        public string Reference { get; set; }
        public string Url { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public CurrencyCode? CurrencyCode { get; set; }
        public decimal? CurrencyRate { get; set; }
        public StatusEnum? Status { get; set; }
        public decimal? SubTotal { get; set; }
        public decimal? TotalTax { get; set; }
        public decimal? Total { get; set; }
    }

    public class CreditNote
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TypeEnum { ACCPAYCREDIT, ACCRECCREDIT }

        /// <summary>A credit note takes the invoice statuses.</summary>
        public static class StatusEnum
        {
            /// <summary>
            /// In the SDK, CreditNote.StatusEnum is an enum of its own. In this stub it is a static
            /// class of constants of Invoice.StatusEnum, so the same names compile, but a credit
            /// note's Status holds invoice status values.
            /// </summary>
            public const Invoice.StatusEnum DRAFT = Invoice.StatusEnum.DRAFT;
            public const Invoice.StatusEnum SUBMITTED = Invoice.StatusEnum.SUBMITTED;
            public const Invoice.StatusEnum DELETED = Invoice.StatusEnum.DELETED;
            public const Invoice.StatusEnum AUTHORISED = Invoice.StatusEnum.AUTHORISED;
            public const Invoice.StatusEnum PAID = Invoice.StatusEnum.PAID;
            public const Invoice.StatusEnum VOIDED = Invoice.StatusEnum.VOIDED;
        }

        public Guid? CreditNoteID { get; set; }
        public string CreditNoteNumber { get; set; }
        public TypeEnum? Type { get; set; }
        public Contact Contact { get; set; }
        public DateTime? Date { get; set; }
        public List<LineItem> LineItems { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public LineAmountTypes? LineAmountTypes { get; set; }
        public string Reference { get; set; }
        public Invoice.StatusEnum? Status { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public CurrencyCode? CurrencyCode { get; set; }
        public decimal? CurrencyRate { get; set; }
        public decimal? SubTotal { get; set; }
        public decimal? TotalTax { get; set; }
        public decimal? Total { get; set; }
    }

    public class BankTransaction
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TypeEnum { RECEIVE, SPEND, RECEIVEOVERPAYMENT, RECEIVEPREPAYMENT, SPENDOVERPAYMENT, SPENDPREPAYMENT }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum StatusEnum { AUTHORISED, DELETED, VOIDED }

        public Guid? BankTransactionID { get; set; }
        public TypeEnum? Type { get; set; }
        public Contact Contact { get; set; }
        public List<LineItem> LineItems { get; set; }
        public Account BankAccount { get; set; }
        public DateTime? Date { get; set; }
        public string Reference { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public LineAmountTypes? LineAmountTypes { get; set; }
        public StatusEnum? Status { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public CurrencyCode? CurrencyCode { get; set; }
        public decimal? CurrencyRate { get; set; }
        public bool? IsReconciled { get; set; }
        public string Url { get; set; }
        public decimal? SubTotal { get; set; }
        public decimal? TotalTax { get; set; }
        public decimal? Total { get; set; }
    }

    public class Payment
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum StatusEnum { AUTHORISED, DELETED }

        public Guid? PaymentID { get; set; }
        public Invoice Invoice { get; set; }
        public CreditNote CreditNote { get; set; }
        public Account Account { get; set; }
        public DateTime? Date { get; set; }
        public decimal? Amount { get; set; }
        public decimal? CurrencyRate { get; set; }
        public string Reference { get; set; }
        public bool? IsReconciled { get; set; }
        public StatusEnum? Status { get; set; }
    }

    public class TaxRate
    {
        public string Name { get; set; }
        public string TaxType { get; set; }
        public string Status { get; set; }
        public decimal? EffectiveRate { get; set; }
    }

    public class TrackingOption
    {
        public Guid? TrackingOptionID { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }
    }

    public class TrackingCategory
    {
        public Guid? TrackingCategoryID { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }
        public List<TrackingOption> Options { get; set; }
    }

    public class PurchaseOrder
    {
        public Guid? PurchaseOrderID { get; set; }
        public string PurchaseOrderNumber { get; set; }
        public Contact Contact { get; set; }
        public DateTime? Date { get; set; }
        public string Reference { get; set; }
        public string Status { get; set; }
        public decimal? Total { get; set; }
    }

    public class Item
    {
        public Guid? ItemID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string PurchaseDescription { get; set; }
    }

    public class Organisation
    {
        public Guid? OrganisationID { get; set; }
        public string Name { get; set; }
    }

    public class Attachment
    {
        public Guid? AttachmentID { get; set; }
        public string FileName { get; set; }
        public string MimeType { get; set; }
        public int? ContentLength { get; set; }
    }
}

namespace Xero.NetStandard.OAuth2.Token { internal static class NamespaceMarker { } }
