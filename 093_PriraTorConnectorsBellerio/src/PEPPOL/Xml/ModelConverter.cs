/*
 * Converts API invoice and credit-note models into the XML models, copying most fields as they are
 * and formatting numeric amounts as invariant-culture strings. Each document overload converts its
 * lines through Select(Map), where C# picks the item overload from the element type, so every line
 * is converted the same way. The credit-note mapping mirrors the invoice one, without a project
 * reference, which the credit-note XML model lacks.
 */
using System.Diagnostics.CodeAnalysis;
using PriraTor.Connectors.Bellerio.PEPPOL.Xml.Models;

namespace PriraTor.Connectors.Bellerio.PEPPOL.Xml;

public static class ModelConverter
{
    /// <summary>
    /// NotNullIfNotNull lets nullable analysis treat the result as non-null whenever the argument
    /// is non-null, so callers with a known value need no null check.
    /// </summary>
    [return: NotNullIfNotNull(nameof(purchase))]
    public static PurchaseInvoice? Map(ApiClients.Models.PurchaseInvoiceDetails? purchase)
    {
        if (purchase is null)
        {
            return null;
        }

        return new()
        {
            Amount = purchase.Amount.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture),
            BuyerReference = purchase.BuyerReference,
            ContractDocumentReference = purchase.ContractDocumentReference,
            CountryCode = purchase.CountryCode,
            CurrencyCode = purchase.CurrencyCode,
            CustomerAbn = purchase.CustomerAbn,
            CustomerEmail = purchase.CustomerEmail,
            CustomerName = purchase.CustomerName,
            DownloadCount = purchase.DownloadCount,
            DueDate = purchase.DueDate,
            InvoiceId = purchase.InvoiceId,
            InvoiceNumber = purchase.InvoiceNumber,
            IssueDate = purchase.IssueDate,
            Items = purchase.Items.Select(Map).ToList(),
            Note = purchase.Note,
            OriginatorDocumentReference = purchase.OriginatorDocumentReference,
            PdfData = purchase.PdfAttachmentUrl ?? string.Empty,
            ProjectReference = purchase.ProjectReference,
            PurchaseNumber = purchase.PurchaseNumber,
            SubTotal = purchase.SubTotal.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture),
            SupplierAbn = purchase.SupplierAbn,
            SupplierEmail = purchase.SupplierEmail,
            SupplierName = purchase.SupplierName,
            Tax = purchase.Tax.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture),
            TaxType = purchase.TaxType,
        };
    }

    /// <summary>
    /// Converts one invoice line; quantities use the same two-to-four-decimal format as money, so a
    /// quantity of 2 becomes "2.00".
    /// </summary>
    public static PurchaseInvoiceItem Map(ApiClients.Models.PurchaseInvoiceItem purchase_item)
    {
        return new()
        {
            Amount = purchase_item.Amount.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture),
            BuyersItemIdentification = purchase_item.BuyersItemIdentification,
            Description = purchase_item.Description,
            ItemId = purchase_item.ItemId,
            LineId = purchase_item.LineId,
            Name = purchase_item.Name,
            OrderLineReference = purchase_item.OrderLineReference,
            Quantity = purchase_item.Quantity.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture),
            SellersItemIdentification = purchase_item.SellersItemIdentification,
            StandardItemIdentification = purchase_item.StandardItemIdentification,
            TaxAmount = purchase_item.TaxAmount.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture),
            TaxCode = purchase_item.TaxCode,
            TaxRate = purchase_item.TaxPer,
            UnitCode = purchase_item.UnitCode,
            UnitPrice = purchase_item.UnitPrice.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture),
        };
    }

    [return: NotNullIfNotNull(nameof(purchase))]
    public static PurchaseCreditNote? Map(ApiClients.Models.PurchaseCreditNoteDetails? purchase)
    {
        if (purchase is null)
        {
            return null;
        }

        return new PurchaseCreditNote()
        {
            Amount = purchase.Amount.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture),
            BuyerReference = purchase.BuyerReference,
            ContractDocumentReference = purchase.ContractDocumentReference,
            CountryCode = purchase.CountryCode,
            CurrencyCode = purchase.CurrencyCode,
            CustomerAbn = purchase.CustomerAbn,
            CustomerEmail = purchase.CustomerEmail,
            CustomerName = purchase.CustomerName,
            DownloadCount = purchase.DownloadCount,
            DueDate = purchase.DueDate,
            InvoiceId = purchase.InvoiceId,
            InvoiceNumber = purchase.InvoiceNumber,
            IssueDate = purchase.IssueDate,
            Items = purchase.Items.Select(Map).ToList(),
            Note = purchase.Note,
            OriginatorDocumentReference = purchase.OriginatorDocumentReference,
            PdfData = purchase.PdfAttachmentUrl ?? string.Empty,
            PurchaseNumber = purchase.PurchaseNumber,
            SubTotal = purchase.SubTotal.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture),
            SupplierAbn = purchase.SupplierAbn,
            SupplierEmail = purchase.SupplierEmail,
            SupplierName = purchase.SupplierName,
            Tax = purchase.Tax.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture),
            TaxType = purchase.TaxType,
        };
    }

    /// <summary>
    /// Converts one credit-note line with the same number formatting and TaxPer-to-TaxRate copy as
    /// the invoice line overload.
    /// </summary>
    public static PurchaseCreditNoteItem Map(ApiClients.Models.PurchaseCreditNoteItem purchase_item)
    {
        return new()
        {
            Amount = purchase_item.Amount.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture),
            BuyersItemIdentification = purchase_item.BuyersItemIdentification,
            Description = purchase_item.Description,
            ItemId = purchase_item.ItemId,
            LineId = purchase_item.LineId,
            Name = purchase_item.Name,
            OrderLineReference = purchase_item.OrderLineReference,
            Quantity = purchase_item.Quantity.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture),
            SellersItemIdentification = purchase_item.SellersItemIdentification,
            StandardItemIdentification = purchase_item.StandardItemIdentification,
            TaxAmount = purchase_item.TaxAmount.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture),
            TaxCode = purchase_item.TaxCode,
            TaxRate = purchase_item.TaxPer,
            UnitCode = purchase_item.UnitCode,
            UnitPrice = purchase_item.UnitPrice.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture),
        };
    }
}
