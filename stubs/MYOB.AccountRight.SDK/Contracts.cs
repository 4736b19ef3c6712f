// Stand-in for the MYOB AccountRight API .NET SDK's version 2 contracts (not served here): the entities, links and
// members of them that the connector (115) reads or sets, serialised as JSON by their member names.

namespace MYOB.AccountRight.SDK.Contracts.Version2
{
    /// <summary>
    /// Declares the JSON contract classes that the connector reads from and sends to the
    /// AccountRight API. BaseEntity and BaseLink give every record and every reference its UID and
    /// URI. Entities such as Account, Invoice or Bill point at other records through the typed
    /// links. The Item, Service, Professional, Miscellaneous and TimeBilling variants of bills,
    /// orders and invoices differ only in their line type. Each class carries only some of the
    /// members of the SDK class of the same name, so a field that the SDK has but this file lacks
    /// cannot be read or set through these types.
    /// </summary>
    public class BaseEntity
    {
        public Guid UID { get; set; }
        public Uri URI { get; set; }
        public string RowVersion { get; set; }
    }

    public class BaseLink
    {
        public Guid UID { get; set; }
        public Uri URI { get; set; }
    }

    public class CurrentUser
    {
        public string UserId { get; set; }
        public string Name { get; set; }
    }
}

namespace MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger
{
    using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
    using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
    using MYOB.AccountRight.SDK.Contracts.Version2.Inventory;
    using MYOB.AccountRight.SDK.Contracts.Version2.TimeBilling;
    using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;
    using MYOB.AccountRight.SDK.Contracts.Version2.Sale;
    using MYOB.AccountRight.SDK.Contracts.Version2.Banking;
    public class Account : BaseEntity
    {
        public string Name { get; set; }
        public string DisplayID { get; set; }
        public int Level { get; set; }
        public bool IsHeader { get; set; }
        public string Description { get; set; }
        public TaxCodeLink TaxCode { get; set; }
        public bool IsActive { get; set; }
    }

    public class TaxCode : BaseEntity
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public decimal Rate { get; set; }
    }

    public class Job : BaseEntity
    {
        public string Number { get; set; }
        public string Name { get; set; }
        public bool? IsHeader { get; set; }
        public JobLink ParentJob { get; set; }
        public string Description { get; set; }
        public string Contact { get; set; }
        public bool IsActive { get; set; }
    }

    public class Category : BaseEntity
    {
        public string DisplayID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
    }

    public class Currency : BaseEntity
    {
        public string Code { get; set; }
        public string CurrencyName { get; set; }
    }

    public class AccountLink : BaseLink
    {
        public string Name { get; set; }
        public string DisplayID { get; set; }
    }

    public class TaxCodeLink : BaseLink
    {
        public string Name { get; set; }
        public string DisplayID { get; set; }
    }

    public class JobLink : BaseLink
    {
        public string Name { get; set; }
        public string DisplayID { get; set; }
    }

    public class CategoryLink : BaseLink
    {
        public string Name { get; set; }
        public string DisplayID { get; set; }
    }

    public class CurrencyLink : BaseLink
    {
        public string Code { get; set; }
        public string CurrencyName { get; set; }
    }
}

namespace MYOB.AccountRight.SDK.Contracts.Version2.Contact
{
    using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
    using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
    using MYOB.AccountRight.SDK.Contracts.Version2.Inventory;
    using MYOB.AccountRight.SDK.Contracts.Version2.TimeBilling;
    using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;
    using MYOB.AccountRight.SDK.Contracts.Version2.Sale;
    using MYOB.AccountRight.SDK.Contracts.Version2.Banking;
    public class Customer : BaseEntity
    {
        public string DisplayID { get; set; }
        public string CompanyName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool IsIndividual { get; set; }
        public bool IsActive { get; set; }
    }

    public class Supplier : BaseEntity
    {
        public string DisplayID { get; set; }
        public string CompanyName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool IsIndividual { get; set; }
        public bool IsActive { get; set; }
    }

    public class Employee : BaseEntity
    {
        public string DisplayID { get; set; }
        public string CompanyName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool IsIndividual { get; set; }
        public bool IsActive { get; set; }
    }

    public class CardLink : BaseLink
    {
        public string Name { get; set; }
        public string DisplayID { get; set; }
    }

    public class SupplierLink : BaseLink
    {
        public string Name { get; set; }
        public string DisplayID { get; set; }
    }

    public class CustomerLink : BaseLink
    {
        public string Name { get; set; }
        public string DisplayID { get; set; }
    }
}

namespace MYOB.AccountRight.SDK.Contracts.Version2.Inventory
{
    using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
    using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
    using MYOB.AccountRight.SDK.Contracts.Version2.Inventory;
    using MYOB.AccountRight.SDK.Contracts.Version2.TimeBilling;
    using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;
    using MYOB.AccountRight.SDK.Contracts.Version2.Sale;
    using MYOB.AccountRight.SDK.Contracts.Version2.Banking;
    public class Item : BaseEntity
    {
        public string Number { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
    }

    public class ItemLink : BaseLink
    {
        public string Number { get; set; }
        public string Name { get; set; }
    }
}

namespace MYOB.AccountRight.SDK.Contracts.Version2.TimeBilling
{
    using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
    using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
    using MYOB.AccountRight.SDK.Contracts.Version2.Inventory;
    using MYOB.AccountRight.SDK.Contracts.Version2.TimeBilling;
    using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;
    using MYOB.AccountRight.SDK.Contracts.Version2.Sale;
    using MYOB.AccountRight.SDK.Contracts.Version2.Banking;
    public class Activity : BaseEntity
    {
        public string DisplayID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
    }

    public class ActivityLink : BaseLink
    {
        public string Name { get; set; }
        public string DisplayID { get; set; }
    }
}

namespace MYOB.AccountRight.SDK.Contracts.Version2.Purchase
{
    using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
    using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
    using MYOB.AccountRight.SDK.Contracts.Version2.Inventory;
    using MYOB.AccountRight.SDK.Contracts.Version2.TimeBilling;
    using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;
    using MYOB.AccountRight.SDK.Contracts.Version2.Sale;
    using MYOB.AccountRight.SDK.Contracts.Version2.Banking;
    public class Bill : BaseEntity
    {
        public string Number { get; set; }
        public DateTime Date { get; set; }
        public string SupplierInvoiceNumber { get; set; }
        public SupplierLink Supplier { get; set; }
        public string ShipToAddress { get; set; }
        public InvoiceTerms Terms { get; set; }
        public bool IsTaxInclusive { get; set; }
        public bool IsReportable { get; set; }
        public decimal Subtotal { get; set; }
        public decimal Freight { get; set; }
        public TaxCodeLink FreightTaxCode { get; set; }
        public decimal TotalTax { get; set; }
        public decimal TotalAmount { get; set; }
        public CategoryLink Category { get; set; }
        public string Comment { get; set; }
        public string ShippingMethod { get; set; }
        public DateTime? PromisedDate { get; set; }
        public string JournalMemo { get; set; }
        public DocumentAction BillDeliveryStatus { get; set; }
        public decimal AppliedToDate { get; set; }
        public decimal BalanceDueAmount { get; set; }
        public PurchaseStatus Status { get; set; }
        public PurchaseOrderLink Order { get; set; }
        public CurrencyLink ForeignCurrency { get; set; }
        public BillType BillType { get; set; }
    }

    public class PurchaseOrder : BaseEntity
    {
        public string Number { get; set; }
        public DateTime Date { get; set; }
        public string SupplierInvoiceNumber { get; set; }
        public SupplierLink Supplier { get; set; }
        public string ShipToAddress { get; set; }
        public InvoiceTerms Terms { get; set; }
        public bool IsTaxInclusive { get; set; }
        public bool IsReportable { get; set; }
        public decimal Subtotal { get; set; }
        public decimal Freight { get; set; }
        public TaxCodeLink FreightTaxCode { get; set; }
        public decimal TotalTax { get; set; }
        public decimal TotalAmount { get; set; }
        public CategoryLink Category { get; set; }
        public string Comment { get; set; }
        public string ShippingMethod { get; set; }
        public DateTime? PromisedDate { get; set; }
        public string JournalMemo { get; set; }
        public DocumentAction OrderDeliveryStatus { get; set; }
        public decimal AppliedToDate { get; set; }
        public decimal BalanceDueAmount { get; set; }
        public PurchaseStatus Status { get; set; }
        public OrderLayoutType OrderType { get; set; }
    }

    public class BillLine
    {
        public InvoiceLineType Type { get; set; }
        public string Description { get; set; }
        public decimal Total { get; set; }
        public JobLink Job { get; set; }
        public TaxCodeLink TaxCode { get; set; }
    }

    public class OrderLine
    {
        public InvoiceLineType Type { get; set; }
        public string Description { get; set; }
        public decimal Total { get; set; }
        public JobLink Job { get; set; }
        public TaxCodeLink TaxCode { get; set; }
    }

    public class ItemBillLine : BillLine
    {
        public decimal BillQuantity { get; set; }
        public decimal ReceivedQuantity { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal DiscountPercent { get; set; }
        public ItemLink Item { get; set; }
    }

    public class ItemOrderLine : OrderLine
    {
        public decimal BillQuantity { get; set; }
        public decimal ReceivedQuantity { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal DiscountPercent { get; set; }
        public ItemLink Item { get; set; }
    }

    public class MiscellaneousBillLine : BillLine
    {
        public AccountLink Account { get; set; }
        public DateTime? Date { get; set; }
    }

    public class MiscellaneousOrderLine : OrderLine
    {
        public AccountLink Account { get; set; }
        public DateTime? Date { get; set; }
    }

    public class ServiceBillLine : BillLine
    {
        public AccountLink Account { get; set; }
        public DateTime? Date { get; set; }
    }

    public class ServiceOrderLine : OrderLine
    {
        public AccountLink Account { get; set; }
        public DateTime? Date { get; set; }
    }

    public class ProfessionalBillLine : BillLine
    {
        public AccountLink Account { get; set; }
        public DateTime? Date { get; set; }
    }

    public class ProfessionalOrderLine : OrderLine
    {
        public AccountLink Account { get; set; }
        public DateTime? Date { get; set; }
    }

    public class ItemBill : BillWithLines<ItemBillLine>
    {
    }

    public class ItemPurchaseOrder : PurchaseOrderWithLines<ItemOrderLine>
    {
    }

    public class MiscellaneousBill : BillWithLines<MiscellaneousBillLine>
    {
    }

    public class MiscellaneousPurchaseOrder : PurchaseOrderWithLines<MiscellaneousOrderLine>
    {
    }

    public class ProfessionalBill : BillWithLines<ProfessionalBillLine>
    {
    }

    public class ProfessionalPurchaseOrder : PurchaseOrderWithLines<ProfessionalOrderLine>
    {
    }

    public class ServiceBill : BillWithLines<ServiceBillLine>
    {
    }

    public class ServicePurchaseOrder : PurchaseOrderWithLines<ServiceOrderLine>
    {
    }

    public class PurchaseOrderLink : BaseLink
    {
        public string Number { get; set; }
    }

    public class PurchaseLink : BaseLink
    {
        public string Number { get; set; }
    }

    public class SupplierPayment : BaseEntity
    {
        public PayFrom PayFrom { get; set; }
        public AccountLink Account { get; set; }
        public SupplierLink Supplier { get; set; }
        public string PayeeAddress { get; set; }
        public string PaymentNumber { get; set; }
        public DateTime Date { get; set; }
        public decimal AmountPaid { get; set; }
        public string Memo { get; set; }
        public IEnumerable<SupplierPaymentLine> Lines { get; set; }
        public DocumentAction DeliveryStatus { get; set; }
    }

    public class SupplierPaymentLine
    {
        public SupplierPaymentLineType Type { get; set; }
        public PurchaseLink Purchase { get; set; }
        public decimal AmountApplied { get; set; }
    }

    public enum PayFrom
    {
        Account,
        ElectronicPayments,
        Bank = Account,
    }
}

namespace MYOB.AccountRight.SDK.Contracts.Version2.Sale
{
    using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
    using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
    using MYOB.AccountRight.SDK.Contracts.Version2.Inventory;
    using MYOB.AccountRight.SDK.Contracts.Version2.TimeBilling;
    using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;
    using MYOB.AccountRight.SDK.Contracts.Version2.Sale;
    using MYOB.AccountRight.SDK.Contracts.Version2.Banking;
    public class Invoice : BaseEntity
    {
        public string Number { get; set; }
        public DateTime Date { get; set; }
        public string CustomerPurchaseOrderNumber { get; set; }
        public CustomerLink Customer { get; set; }
        public string ShipToAddress { get; set; }
        public InvoiceTerms Terms { get; set; }
        public bool IsTaxInclusive { get; set; }
        public decimal Subtotal { get; set; }
        public decimal Freight { get; set; }
        public TaxCodeLink FreightTaxCode { get; set; }
        public decimal TotalTax { get; set; }
        public decimal TotalAmount { get; set; }
        public CategoryLink Category { get; set; }
        public CardLink Salesperson { get; set; }
        public string Comment { get; set; }
        public string ShippingMethod { get; set; }
        public DateTime? PromisedDate { get; set; }
        public string JournalMemo { get; set; }
        public string ReferralSource { get; set; }
        public DocumentAction InvoiceDeliveryStatus { get; set; }
        public SaleStatus Status { get; set; }
        public SaleOrderLink Order { get; set; }
        public InvoiceLayoutType InvoiceType { get; set; }
    }

    public class Order : BaseEntity
    {
        public string Number { get; set; }
        public DateTime Date { get; set; }
        public CustomerLink Customer { get; set; }
        public decimal TotalAmount { get; set; }
        public SaleStatus Status { get; set; }
    }

    public class InvoiceLine
    {
        public InvoiceLineType Type { get; set; }
        public string Description { get; set; }
        public decimal Total { get; set; }
        public JobLink Job { get; set; }
        public TaxCodeLink TaxCode { get; set; }
    }

    public class ItemInvoiceLine : InvoiceLine
    {
        public decimal ShipQuantity { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal DiscountPercent { get; set; }
        public ItemLink Item { get; set; }
    }

    public class MiscellaneousInvoiceLine : InvoiceLine
    {
        public AccountLink Account { get; set; }
        public DateTime? Date { get; set; }
    }

    public class ProfessionalInvoiceLine : InvoiceLine
    {
        public AccountLink Account { get; set; }
        public DateTime? Date { get; set; }
    }

    public class ServiceInvoiceLine : InvoiceLine
    {
        public AccountLink Account { get; set; }
        public DateTime? Date { get; set; }
    }

    public class TimeBillingInvoiceLine : InvoiceLine
    {
        public DateTime? Date { get; set; }
        public decimal? Hours { get; set; }
        public ActivityLink Activity { get; set; }
        public ItemLink Item { get; set; }
        public decimal? Rate { get; set; }
        public decimal? Units { get; set; }
    }

    public class ItemInvoice : Invoice
    {
        public IEnumerable<ItemInvoiceLine> Lines { get; set; }
    }

    public class MiscellaneousInvoice : Invoice
    {
        public IEnumerable<MiscellaneousInvoiceLine> Lines { get; set; }
    }

    public class ProfessionalInvoice : Invoice
    {
        public IEnumerable<ProfessionalInvoiceLine> Lines { get; set; }
    }

    public class ServiceInvoice : Invoice
    {
        public IEnumerable<ServiceInvoiceLine> Lines { get; set; }
    }

    public class TimeBillingInvoice : Invoice
    {
        public IEnumerable<TimeBillingInvoiceLine> Lines { get; set; }
    }

    public class InvoiceTerms
    {
        public TermsPaymentType PaymentIsDue { get; set; }
        public int DiscountDate { get; set; }
        public int BalanceDueDate { get; set; }
        public double DiscountForEarlyPayment { get; set; }
        public double MonthlyChargeForLatePayment { get; set; }
        public decimal Discount { get; set; }
        public DateTime? DueDate { get; set; }
        public DateTime? DiscountExpiryDate { get; set; }
    }

    public class SaleOrderLink : BaseLink
    {
        public string Number { get; set; }
    }

    public class InvoiceLink : BaseLink
    {
        public string Number { get; set; }
    }

    public class CustomerPayment : BaseEntity
    {
        public DepositTo DepositTo { get; set; }
        public AccountLink Account { get; set; }
        public CustomerLink Customer { get; set; }
        public string ReceiptNumber { get; set; }
        public DateTime Date { get; set; }
        public decimal AmountReceived { get; set; }
        public string PaymentMethod { get; set; }
        public string Memo { get; set; }
        public IEnumerable<CustomerPaymentLine> Invoices { get; set; }
    }

    public class CustomerPaymentLine
    {
        public CustomerPaymentLineType Type { get; set; }
        public Guid UID { get; set; }
        public decimal AmountApplied { get; set; }
    }

    public enum TermsPaymentType
    {
        CashOnDelivery,
        PrePaid,
        InAGivenNumberOfDays,
        OnADayOfTheMonth,
        NumberOfDaysAfterEOM,
        DayOfMonthAfterEOM,
    }
}

namespace MYOB.AccountRight.SDK.Contracts.Version2.Banking
{
    using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
    using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
    using MYOB.AccountRight.SDK.Contracts.Version2.Inventory;
    using MYOB.AccountRight.SDK.Contracts.Version2.TimeBilling;
    using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;
    using MYOB.AccountRight.SDK.Contracts.Version2.Sale;
    using MYOB.AccountRight.SDK.Contracts.Version2.Banking;
    public class ReceiveMoneyTxn : BaseEntity
    {
        public AccountLink Account { get; set; }
        public CategoryLink Category { get; set; }
        public CardLink Contact { get; set; }
        public DateTime Date { get; set; }
        public bool IsTaxInclusive { get; set; }
        public string Memo { get; set; }
        public IList<ReceiveMoneyTxnLine> Lines { get; set; }
        public DepositTo DepositTo { get; set; }
        public string ReceiptNumber { get; set; }
        public string PaymentMethod { get; set; }
    }

    public class ReceiveMoneyTxnLine
    {
        public AccountLink Account { get; set; }
        public decimal Amount { get; set; }
        public JobLink Job { get; set; }
        public string Memo { get; set; }
        public TaxCodeLink TaxCode { get; set; }
    }

    public class SpendMoneyTxn : BaseEntity
    {
        public AccountLink Account { get; set; }
        public CategoryLink Category { get; set; }
        public CardLink Contact { get; set; }
        public DateTime Date { get; set; }
        public bool IsTaxInclusive { get; set; }
        public string Memo { get; set; }
        public IList<SpendMoneyTxnLine> Lines { get; set; }
        public PayFrom PayFrom { get; set; }
        public string PaymentNumber { get; set; }
        public string PayeeAddress { get; set; }
        public bool ChequePrinted { get; set; }
        public DocumentAction DeliveryStatus { get; set; }
        public string StatementParticulars { get; set; }
        public string StatementCode { get; set; }
        public string StatementReference { get; set; }
    }

    public class SpendMoneyTxnLine
    {
        public AccountLink Account { get; set; }
        public decimal Amount { get; set; }
        public JobLink Job { get; set; }
        public string Memo { get; set; }
        public TaxCodeLink TaxCode { get; set; }
    }
}

namespace MYOB.AccountRight.SDK.Contracts.Version2.Purchase
{
    public enum BillType
    {
        Item,
        Service,
        Professional,
        Miscellaneous,
        // The names the connector's upload switch uses.
        ItemBill = Item,
        ServiceBill = Service,
        ProfessionalBill = Professional,
        MiscellaneousBill = Miscellaneous,
    }

    public enum OrderLayoutType
    {
        ItemOrder,
        ServiceOrder,
        ProfessionalOrder,
        MiscellaneousOrder,
    }

    public enum PurchaseStatus
    {
        Open,
        Closed,
        Debit,
    }

    public enum SupplierPaymentLineType
    {
        Transaction,
        Purchase = Transaction,
    }

    /// <summary>A purchase order with its lines of one kind.</summary>
    public class PurchaseOrderWithLines<TLine> : PurchaseOrder where TLine : OrderLine
    {
        public IEnumerable<TLine> Lines { get; set; }
    }

    /// <summary>A bill with its lines of one kind.</summary>
    public class BillWithLines<TLine> : Bill where TLine : BillLine
    {
        public IEnumerable<TLine> Lines { get; set; }
    }
}

namespace MYOB.AccountRight.SDK.Contracts.Version2.Sale
{
    public enum InvoiceLayoutType
    {
        Item,
        Service,
        Professional,
        Miscellaneous,
        TimeBilling,
        // The names the connector's upload switch uses.
        ItemInvoice = Item,
        ServiceInvoice = Service,
        ProfessionalInvoice = Professional,
        MiscellaneousInvoice = Miscellaneous,
    }

    public enum DocumentAction
    {
        None,
        Print,
        Email,
        PrintAndEmail,
    }

    public enum DepositTo
    {
        Account,
        UndepositedFunds,
    }

    public enum SaleStatus
    {
        Open,
        Closed,
        Credit,
    }

    public enum InvoiceLineType
    {
        Transaction,
        Header,
        Subtotal,
    }

    public enum CustomerPaymentLineType
    {
        Invoice,
        Order,
    }
}

// Namespaces the connector imports with no type of them used: a namespace with no type is not written to the assembly.
namespace MYOB.AccountRight.SDK.Contracts.Version2.Payroll { internal static class NamespaceMarker { } }
namespace MYOB.AccountRight.SDK.Services.ContactServices { internal static class NamespaceMarker { } }
