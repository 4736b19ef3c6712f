using System;

namespace PriraTor.Connectors.Bellerio.ApiClients;

/// <summary>
/// Entry point exposing request builders for credit notes, suppliers and purchase invoices, and it
/// must be disposed.
/// </summary>
public interface IApiClient : IDisposable
{
    IReceiveCreditNotesRequestBuilder ReceiveCreditNotes { get; }

    ISuppliersRequestBuilder Suppliers { get; }

    IReceivePurchaseInvoicesRequestBuilder ReceivePurchaseInvoices { get; }
}
