using System;
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
using MYOB.AccountRight.SDK.Contracts.Version2.Inventory;
using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;
using MYOB.AccountRight.SDK.Contracts.Version2.Sale;

namespace PriraTor.Connectors.MyobAccountRight.Library;

/// <summary>
/// One captured bill line. Which fields are sent depends on the bill kind: item lines use ItemUID,
/// quantities, Discount and UnitPrice; the other kinds use AccountUID, and professional lines also
/// use Date. Unused fields are ignored.
/// </summary>
public class PurchaseLineItem
{
    public string Description { get; set; }

    public Guid? JobUID { get; set; }

    public Guid? TaxCodeUID { get; set; }

    public decimal Total { get; set; }

    public Guid? AccountUID { get; set; }

    public DateTime? Date { get; set; }

    public decimal Quantity { get; set; }

    public decimal Discount { get; set; }

    public Guid? ItemUID { get; set; }

    public decimal ReceivedQuantity { get; set; }

    public decimal UnitPrice { get; set; }


    /// <summary>
    /// Generates a new Bill Line object with the values from this LineItem.
    /// </summary>
    /// <typeparam name="LineType">The type of line items to generate</typeparam>
    /// <returns>The BillLine object</returns>
    private LineType AsBillLine<LineType>() where LineType : BillLine, new()
    {
        var result = new LineType();  // SDK type;
        // Every line is a Transaction line; no header or subtotal lines are produced.
        result.Type = InvoiceLineType.Transaction;
        result.Description = Description;
        // Total is copied as given, not derived: Quantity 2 at UnitPrice 10 still sends whatever
        // Total holds.
        result.Total = Total;
        result.Job = ApiClient.GuidToLink<JobLink>( JobUID );
        result.TaxCode = ApiClient.GuidToLink<TaxCodeLink>( TaxCodeUID );

        return result;
    }

    /// <summary>
    /// Generates a new Item Bill Line object with the values from this LineItem.
    /// </summary>
    /// <returns>The BillLine object</returns>
    public ItemBillLine AsItemBillLine()
    {
        ItemBillLine result = AsBillLine<ItemBillLine>();
        result.Item = ApiClient.GuidToLink<ItemLink>( ItemUID );
        result.BillQuantity = Quantity;
        // Discount is sent as a percentage: 5 means 5 percent, not an amount of 5.
        result.DiscountPercent = Discount;
        result.ReceivedQuantity = ReceivedQuantity;
        result.UnitPrice = UnitPrice;

        return result;
    }

    /// <summary>
    /// Generates a new Miscellaneous Bill Line object with the values from this LineItem.
    /// </summary>
    /// <returns>The BillLine object</returns>
    public MiscellaneousBillLine AsMiscellaneousBillLine()
    {
        MiscellaneousBillLine result = AsBillLine<MiscellaneousBillLine>();
        result.Account = ApiClient.GuidToLink<AccountLink>( AccountUID );

        return result;
    }

    /// <summary>
    /// Generates a new Professional Bill Line object with the values from this LineItem.
    /// </summary>
    /// <returns>The BillLine object</returns>
    public ProfessionalBillLine AsProfessionalBillLine()
    {
        var result = AsBillLine<ProfessionalBillLine>();  // SDK type
        result.Date = Date;
        result.Account = ApiClient.GuidToLink<AccountLink>( AccountUID );

        return result;
    }

    /// <summary>
    /// Generates a new Service Bill Line object with the values from this LineItem.
    /// </summary>
    /// <returns>The BillLine object</returns>
    public ServiceBillLine AsServiceBillLine()
    {
        ServiceBillLine result = AsBillLine<ServiceBillLine>();
        result.Account = ApiClient.GuidToLink<AccountLink>( AccountUID );

        return result;
    }
}
