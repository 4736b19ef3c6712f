/*
 * Converts a purchase invoice details DTO into the PurchaseInvoiceDetails model. The public Map
 * copies each header field. Each PurchaseInvoiceItemDto in Items goes through the private Map
 * overload, giving one PurchaseInvoiceItem per line in the same order.
 */
using System.Linq;
using PriraTor.Connectors.Bellerio.ApiClients.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Mappers;

internal static class PurchaseInvoiceDetailsMapper
{
    public static PurchaseInvoiceDetails Map(PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Models.PurchaseInvoiceDetailsDto item)
    {
        // PdfData, which the DTO describes as base-64 PDF bytes, is stored as that encoded string
        // in PdfAttachmentUrl. TaxType keeps its numeric code. A null Items makes Select throw
        // ArgumentNullException.
        return new PurchaseInvoiceDetails
        {
            Amount = item.Amount,
            CustomerAbn = item.CustomerAbn,
            CustomerEmail = item.CustomerEmail,
            CustomerName = item.CustomerName,
            DownloadCount = item.DownloadCount,
            DueDate = item.DueDate,
            InvoiceId = item.InvoiceId,
            InvoiceNumber = item.InvoiceNumber,
            IssueDate = item.IssueDate,
            Items = item.Items.Select(Map).ToList(),
            PdfAttachmentUrl = item.PdfData,
            PurchaseNumber = item.PurchaseNumber,
            SubTotal = item.SubTotal,
            SupplierAbn = item.SupplierAbn,
            SupplierEmail = item.SupplierEmail,
            SupplierName = item.SupplierName,
            Tax = item.Tax,
            TaxType = item.TaxType
        };
    }

    /// <summary>
    /// Chosen by Select(Map) above because the element type is PurchaseInvoiceItemDto. TaxPer,
    /// nullable in the DTO, is copied unchanged.
    /// </summary>
    private static PurchaseInvoiceItem Map(PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Models.PurchaseInvoiceItemDto item)
    {
        return new PurchaseInvoiceItem
        {
            Amount = item.Amount,
            Description = item.Description,
            ItemId = item.ItemId,
            Quantity = item.Quantity,
            TaxAmount = item.TaxAmount,
            TaxPer = item.TaxPer,
            UnitPrice = item.UnitPrice
        };
    }
}
