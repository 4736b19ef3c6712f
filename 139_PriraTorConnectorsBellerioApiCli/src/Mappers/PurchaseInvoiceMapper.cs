/*
 * Copies a purchase invoice summary DTO into the PurchaseInvoice model, field by field. It has no
 * items, parties or PDF data.
 */
using PriraTor.Connectors.Bellerio.ApiClients.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Mappers;

internal static class PurchaseInvoiceMapper
{
    /// <summary>
    /// A null item fails with NullReferenceException on the first property read.
    /// </summary>
    public static PurchaseInvoice Map(Models.PurchaseInvoiceDto item)
    {
        return new PurchaseInvoice
        {
            Amount = item.Amount,
            DownloadCount = item.DownloadCount,
            DueDate = item.DueDate,
            Id = item.Id,
            InvoiceNumber = item.InvoiceNumber,
            IssueDate = item.IssueDate,
            PurchaseNumber = item.PurchaseNumber,
            SubTotal = item.SubTotal,
            Tax = item.Tax
        };
    }
}
