/*
 * Maps a purchase invoice list entry to PurchaseInvoice by copying each field unchanged; dates
 * stay as the strings received and amounts keep their decimal values.
 */
using PriraTor.Connectors.Bellerio.ApiClients.Models;
using PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Mappers;

internal static class PurchaseInvoiceMapper
{
	public static PurchaseInvoice Map(PurchaseInvoiceDto item)
	{
		return new()
		{
			Amount = item.Amount,
			DownloadCount = item.DownloadCount,
			DueDate = item.DueDate,
			Id = item.Id,
			InvoiceNumber = item.InvoiceNumber,
			IssueDate = item.IssueDate,
			PurchaseNumber = item.PurchaseNumber,
			SubTotal = item.SubTotal,
			Tax = item.Tax,
		};
	}
}
