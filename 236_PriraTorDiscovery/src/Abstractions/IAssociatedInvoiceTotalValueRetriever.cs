/*
 * Declares a try-style lookup of a decimal total for an invoice item type.
 */
using PriraTor.Configuration.Models;


namespace PriraTor.Discovery.Abstractions;

public interface IAssociatedInvoiceTotalValueRetriever
{
    bool TryGetValue(InvoiceItemTypes total_type, out decimal value);
}
