/*
 * Maps a credit note list entry to PurchaseCreditNote: CreditNoteNumber fills InvoiceNumber,
 * OrderReference fills PurchaseNumber, and DueDate is always set to an empty string.
 */
using PriraTor.Connectors.Bellerio.ApiClients.Models;
using PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Mappers;

internal static class PurchaseCreditNoteMapper
{
	public static PurchaseCreditNote Map(PurchaseCreditNoteDto item)
	{
		return new()
		{
			Amount = item.Amount,
			DownloadCount = item.DownloadCount,
			DueDate = string.Empty,
			Id = item.Id,
			InvoiceNumber = item.CreditNoteNumber,
			IssueDate = item.IssueDate,
			PurchaseNumber = item.OrderReference,
			SubTotal = item.SubTotal,
			Tax = item.Tax,
		};
	}
}
