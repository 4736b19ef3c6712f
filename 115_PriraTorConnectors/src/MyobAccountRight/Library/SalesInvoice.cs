/*
 * Maps a sales invoice and its line items onto the MYOB AccountRight SDK invoice contracts. A
 * generic helper copies the header fields shared by all invoice types. Each public As...Invoice
 * method then picks a concrete invoice type and converts every item with the matching
 * SalesLineItem conversion. Optional UID properties become SDK link objects through
 * ApiClient.GuidToLink. The same model can therefore produce any of the five invoice layouts, and
 * the caller chooses which one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MYOB.AccountRight.SDK.Contracts;
using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
using MYOB.AccountRight.SDK.Contracts.Version2.Inventory;
using MYOB.AccountRight.SDK.Contracts.Version2.Sale;

namespace PriraTor.Connectors.MyobAccountRight.Library;

/// <summary>
/// Model that represents a <see href="https://api.myob.com/accountright/Invoice#sale-invoices">Invoice</see>.
/// </summary>
public class SalesInvoice
{
    /// <summary>
    /// The null! initializer only silences the nullable warning, so InvoiceNumber must be set
    /// before conversion or Number is copied as null.
    /// </summary>
    public string InvoiceNumber { get; set; } = null!;
    public DateTime Date { get; set; }
    public string? CustomerPurchaseOrderNumber { get; set; }
    public Guid? CustomerUID { get; set; }
    public DateTime? PromisedDate { get; set; }
    public string? ShipToAddress { get; set; }
    /// <summary>
    /// Terms has no setter, so callers fill in the instance created here, and AsInvoice assigns it
    /// to the SDK invoice's Terms.
    /// </summary>
    public InvoiceTerms Terms { get; } = new InvoiceTerms();
    public bool IsTaxInclusive { get; set; }
    public decimal NetTotal { get; set; }
    public decimal FreightTotal { get; set; }
    public Guid? FreightTaxCodeUID { get; set; }
    public decimal TaxTotal { get; set; }
    public decimal GrossTotal { get; set; }
    public Guid? CategoryUID { get; set; }
    public Guid? SalesPersonUID { get; set; }
    public string? Comment { get; set; }
    public string? ShippingMethod { get; set; }
    public string? JournalMemo { get; set; }
    public string? ReferralSource { get; set; }
    public DocumentAction InvoiceDeliveryStatus { get; set; }
    public Guid? SalesOrderUID { get; set; }

    /// <summary>
    /// Callers populate Items, and each As...Invoice method projects every entry into its own line
    /// type; an empty list yields an invoice with no lines.
    /// </summary>
    public List<SalesLineItem> Items { get; } = new List<SalesLineItem>();

    /// <summary>
    /// The header mapping exists once for all invoice types, and the new() constraint lets it
    /// create the concrete type. NetTotal maps to Subtotal and GrossTotal to TotalAmount. All
    /// totals are copied as given and are not recomputed from Items.
    /// </summary>
    private InvoiceType AsInvoice<InvoiceType>() where InvoiceType : Invoice, new()
    {
        InvoiceType invoice = new InvoiceType();

        invoice.Number = InvoiceNumber;
        invoice.Date = Date;
        invoice.CustomerPurchaseOrderNumber = CustomerPurchaseOrderNumber;
        invoice.Customer = ApiClient.GuidToLink<CustomerLink>(CustomerUID);
        invoice.PromisedDate = PromisedDate;
        invoice.ShipToAddress = ShipToAddress;
        invoice.Terms = Terms;
        invoice.IsTaxInclusive = IsTaxInclusive;
        invoice.Subtotal = NetTotal;
        // Every invoice built here gets the Open status, whatever the model holds.
        invoice.Status = SaleStatus.Open;
        invoice.Freight = FreightTotal;
        invoice.FreightTaxCode = ApiClient.GuidToLink<TaxCodeLink>(FreightTaxCodeUID);
        invoice.TotalTax = TaxTotal;
        invoice.TotalAmount = GrossTotal;
        invoice.Category = ApiClient.GuidToLink<CategoryLink>(CategoryUID);
        invoice.Salesperson = ApiClient.GuidToLink<CardLink>(SalesPersonUID);
        invoice.Comment = Comment;
        invoice.ShippingMethod = ShippingMethod;
        invoice.JournalMemo = JournalMemo;
        invoice.ReferralSource = ReferralSource;
        invoice.InvoiceDeliveryStatus = InvoiceDeliveryStatus;
        invoice.Order = ApiClient.GuidToLink<SaleOrderLink>(SalesOrderUID);
        return invoice;
    }

    public ItemInvoice AsItemInvoice()
    {
        var invoice = AsInvoice<ItemInvoice>();
        // Select is lazy, so Lines holds an unevaluated query over Items. The line conversion runs
        // when Lines is enumerated, and any change to Items before then shows up in the lines.
        invoice.Lines = Items.Select(item => item.AsItemInvoiceLine());
        return invoice;
    }

    public MiscellaneousInvoice AsMiscellaneousInvoice()
    {
        var invoice = AsInvoice<MiscellaneousInvoice>();
        invoice.Lines = Items.Select(item => item.AsMiscellaneousInvoiceLine());
        return invoice;
    }

    public ProfessionalInvoice AsProfessionalInvoice()
    {
        var invoice = AsInvoice<ProfessionalInvoice>();
        invoice.Lines = Items.Select(item => item.AsProfessionalInvoiceLine());
        return invoice;
    }

    public ServiceInvoice AsServiceInvoice()
    {
        var invoice = AsInvoice<ServiceInvoice>();
        invoice.Lines = Items.Select(item => item.AsServiceInvoiceLine());
        return invoice;
    }

    public TimeBillingInvoice AsTimeBillingInvoice()
    {
        var invoice = AsInvoice<TimeBillingInvoice>();
        invoice.Lines = Items.Select(item => item.AsTimeBillingInvoiceLine());
        return invoice;
    }
}

/// <summary>
/// Model that represents an <see href="https://api.myob.com/accountright/Invoice#item-invoice">Item invoice</see>,
/// <see href="https://api.myob.com/accountright/Invoice#miscellaneous-invoice">Miscellaneous Invoice</see>,
/// <see href="https://api.myob.com/accountright/Invoice#professional-invoice">Professional Invoice</see>,
/// <see href="https://api.myob.com/accountright/Invoice#service-invoice">Service Invoice</see>, or
/// <see href="https://api.myob.com/accountright/Invoice#time-billing-invoice">Time Billing Invoice</see>.
/// </summary>
public class SalesLineItem
{
    public string? Description { get; set; }
    public decimal ShipQuantity { get; set; }
    public decimal UnitPrice { get; set; }
    public decimal DiscountPercent { get; set; }
    public decimal Total { get; set; }
    public Guid? AccountUID { get; set; }
    public DateTime? Date { get; set; }
    public decimal? Hours { get; set; }
    public Guid? ActivityUID { get; set; }
    public decimal? Units { get; set; }
    public Guid? ItemUID { get; set; }
    public decimal? Rate { get; set; }
    public Guid? JobUID { get; set; }
    public Guid? TaxCodeUID { get; set; }

    /// <summary>
    /// Every line is marked as a Transaction line and gets Description, Total, the job link and the
    /// tax code link. The public methods add the fields specific to each type. Total is passed
    /// through and is not derived from ShipQuantity, UnitPrice or DiscountPercent.
    /// </summary>
    private LineType AsInvoiceLine<LineType>() where LineType : InvoiceLine, new()
    {
        LineType invoiceLine = new LineType();

        invoiceLine.Type = InvoiceLineType.Transaction;
        invoiceLine.Description = Description;
        invoiceLine.Total = Total;
        invoiceLine.Job = ApiClient.GuidToLink<JobLink>(JobUID);
        invoiceLine.TaxCode = ApiClient.GuidToLink<TaxCodeLink>(TaxCodeUID);
        return invoiceLine;
    }

    /// <summary>
    /// Item lines carry the item, ship quantity, unit price and discount. AccountUID, Date, Hours,
    /// Rate and Units are not used here.
    /// </summary>
    public ItemInvoiceLine AsItemInvoiceLine()
    {
        var invoiceLine = AsInvoiceLine<ItemInvoiceLine>();
        invoiceLine.DiscountPercent = DiscountPercent;
        invoiceLine.Item = ApiClient.GuidToLink<ItemLink>(ItemUID);
        invoiceLine.ShipQuantity = ShipQuantity;
        invoiceLine.UnitPrice = UnitPrice;
        return invoiceLine;
    }

    /// <summary>
    /// Miscellaneous, professional and service lines use the same mapping: an account link plus the
    /// optional date.
    /// </summary>
    public MiscellaneousInvoiceLine AsMiscellaneousInvoiceLine()
    {
        var invoiceLine = AsInvoiceLine<MiscellaneousInvoiceLine>();
        invoiceLine.Account = ApiClient.GuidToLink<AccountLink>(AccountUID);
        invoiceLine.Date = Date;
        return invoiceLine;
    }

    public ProfessionalInvoiceLine AsProfessionalInvoiceLine()
    {
        var invoiceLine = AsInvoiceLine<ProfessionalInvoiceLine>();
        invoiceLine.Account = ApiClient.GuidToLink<AccountLink>(AccountUID);
        invoiceLine.Date = Date;
        return invoiceLine;
    }

    public ServiceInvoiceLine AsServiceInvoiceLine()
    {
        var invoiceLine = AsInvoiceLine<ServiceInvoiceLine>();
        invoiceLine.Account = ApiClient.GuidToLink<AccountLink>(AccountUID);
        invoiceLine.Date = Date;
        return invoiceLine;
    }

    /// <summary>
    /// Time billing lines take the date, hours, rate, units and item, but no account and no
    /// discount.
    /// </summary>
    public TimeBillingInvoiceLine AsTimeBillingInvoiceLine()
    {
        var invoiceLine = AsInvoiceLine<TimeBillingInvoiceLine>();
        invoiceLine.Date = Date;
        invoiceLine.Hours = Hours;
        invoiceLine.Rate = Rate;
        invoiceLine.Item = ApiClient.GuidToLink<ItemLink>(ItemUID);
        invoiceLine.Units = Units;
        return invoiceLine;
    }
}
