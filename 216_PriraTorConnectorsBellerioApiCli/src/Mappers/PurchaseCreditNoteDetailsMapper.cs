/*
 * Turns a credit note detail DTO into a PurchaseCreditNoteDetails model: the public Map copies
 * header fields one to one and hands each line item to the private Map overload through Select.
 */
using System.Linq;
using PriraTor.Connectors.Bellerio.ApiClients.Models;
using PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Models;

namespace PriraTor.Connectors.Bellerio.ApiClients.SingleUser.Mappers;

internal static class PurchaseCreditNoteDetailsMapper
{
	/// <summary>
	/// Items must not be null, since Select on a null list throws ArgumentNullException; an empty
	/// list yields an empty Items. The credit note number fills InvoiceNumber, DueDate is always
	/// empty and TaxType is fixed at 2.
	/// </summary>
	public static PurchaseCreditNoteDetails Map(PurchaseCreditNoteDetailsDto item)
	{
		// Only the first attachment's FileUrl is kept, and PdfAttachmentUrl stays null when the
		// attachments list is null or empty.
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
			DueDate = string.Empty,
			InvoiceId = item.Id,
			InvoiceNumber = item.CreditNoteNumber,
			IssueDate = item.IssueDate,
			Items = item.Items!.Select(Map).ToList(),
			Note = item.Note,
			OriginatorDocumentReference = item.OriginatorDocumentReference,
			PdfAttachmentUrl = item.Attachments?.FirstOrDefault()?.FileUrl,
			PurchaseNumber = item.OrderReference,
			SubTotal = item.TaxExclusiveAmount,
			SupplierAbn = item.SupplierNZBN,
			SupplierEmail = item.SupplierEmail,
			SupplierName = item.SupplierName,
			Tax = item.TaxAmount,
			TaxType = 2,
		};
	}
	
	private static PurchaseCreditNoteItem Map(PurchaseCreditNoteItemDto item)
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
