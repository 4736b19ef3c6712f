/*
 * Turns a purchase credit note summary DTO into the PurchaseCreditNote model by copying its nine
 * header fields one to one. No line items or party details are involved.
 */
using PriraTor.Connectors.Bellerio.ApiClients.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Mappers;

internal static class PurchaseCreditNoteMapper
{
    /// <summary>
    /// A null item throws NullReferenceException on the first property read.
    /// </summary>
    public static PurchaseCreditNote Map(Models.PurchaseCreditNoteDto item)
    {
        return new PurchaseCreditNote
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
