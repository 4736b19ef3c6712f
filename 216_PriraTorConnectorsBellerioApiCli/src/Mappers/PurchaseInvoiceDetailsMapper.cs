/*
 * Turns a purchase invoice detail DTO into a PurchaseInvoiceDetails model; the public Map copies
 * header fields and passes each line item to the private Map overload through Select, producing a
 * new list.
 */
using System.Linq;
using PriraTor.Connectors.Bellerio.ApiClients.Models;
using PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Mappers;

internal static class PurchaseInvoiceDetailsMapper
{
    /// <summary>
    /// Items must be present, because Select on a null list throws ArgumentNullException; an empty
    /// list gives an empty Items. The NZBN fields fill the Abn-named properties, TaxExclusiveAmount
    /// becomes SubTotal, and TaxType is fixed at 2 for every result.
    /// </summary>
    public static PurchaseInvoiceDetails Map(PurchaseInvoiceDetailsDto item)
    {
        // PdfAttachmentUrl takes only the first attachment's FileUrl and falls back to an empty
        // string when the list is null, empty or that URL is null, so it is never null here.
        return new()
        {
            Amount = item.Amount,
            BuyerReference = item.BuyerReference,
            ContractDocumentReference = item.ContractDocumentReference,
            CountryCode = item.CountryCode,
            CurrencyCode = item.CurrencyCode,
            CustomerAbn = item.CustomerNZBN,
            CustomerEmail = item.CustomerEmail,
            CustomerName = item.CustomerName,
            DownloadCount = item.DownloadCount,
            DueDate = item.DueDate,
            InvoiceId = item.Id,
            InvoiceNumber = item.InvoiceNumber,
            IssueDate = item.IssueDate,
            Items = item.Items!.Select(Map).ToList(),
            Note = item.Note,
            OriginatorDocumentReference = item.OriginatorDocumentReference,
            PdfAttachmentUrl = item.Attachments?.FirstOrDefault()?.FileUrl ?? string.Empty,
            ProjectReference = item.ProjectReference,
            PurchaseNumber = item.OrderReference,
            SubTotal = item.TaxExclusiveAmount,
            SupplierAbn = item.SupplierNZBN,
            SupplierEmail = item.SupplierEmail,
            SupplierName = item.SupplierName,
            Tax = item.TaxAmount,
            TaxType = 2,
        };
    }

    /// <summary>
    /// Copies each line field unchanged, including a null TaxPer.
    /// </summary>
    private static PurchaseInvoiceItem Map(PurchaseInvoiceItemDto item)
    {
        return new()
        {
            Amount = item.Amount,
            BuyersItemIdentification = item.BuyersItemIdentification,
            Description = item.Description,
            ItemId = item.ItemId,
            LineId = item.LineId,
            Name = item.Name,
            OrderLineReference = item.OrderLineReference,
            Quantity = item.Quantity,
            SellersItemIdentification = item.SellersItemIdentification,
            StandardItemIdentification = item.StandardItemIdentification,
            TaxAmount = item.TaxAmount,
            TaxCode = item.TaxCode,
            TaxPer = item.TaxPer,
            UnitCode = item.UnitCode,
            UnitPrice = item.UnitPrice,
        };
    }
}
