// Stand-in for the VelviNix Financials client library's web services client (not served): the ITP document import
// and the invoice data call 096's upload actions make, as JSON over HTTP to the service URL the connector is given:
//   POST {service}/webservices/itp/documents   (DocumentImportRequest -> DocumentImportResponse)
//   POST {service}/webservices/invoicedata     (SendInvoiceRequest -> SendInvoiceResponse)
//   POST {service}/webservices/accounts/validate/chart | .../ledger   (account number validations)
// A refused or failed call throws HttpRequestException.
using System.Net.Http.Json;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis.MessageHandlers;
using VelviNix.FinancialsApis.SendInvoiceData;
using VelviNix.FinancialsApis.WebServices.Models;

namespace VelviNix.FinancialsApis.WebServices
{
    /// <summary>Makes the clients for one service URL, signing requests with the handler given.</summary>
    public class ClientFactory(Uri service_url, ILogger logger, AuthenticationHandler authentication_handler)
    {
        public WebServicesClient CreateWebServicesClient() => new(service_url, authentication_handler, logger);
    }

    public class WebServicesClient : IDisposable
    {
        private readonly HttpClient _httpClient;
        private readonly ILogger _logger;

        public WebServicesClient(Uri service_url, AuthenticationHandler authentication_handler, ILogger logger)
        {
            _httpClient = new HttpClient(authentication_handler) { BaseAddress = service_url };
            _logger = logger;
        }

        /// <summary>Imports documents (invoices, credit notes) through ITP.</summary>
        public Task<DocumentImportResponse> ItpLoadDocumentFile(DocumentImportRequest request, CancellationToken cancellation_token = default) =>
            PostAsync<DocumentImportRequest, DocumentImportResponse>("webservices/itp/documents", request, cancellation_token);

        /// <summary>Sends invoice line data.</summary>
        public Task<SendInvoiceResponse> TalletiaSendInvoiceData(SendInvoiceRequest request, CancellationToken cancellation_token = default) =>
            PostAsync<SendInvoiceRequest, SendInvoiceResponse>("webservices/invoicedata", request, cancellation_token);

        /// <summary>Validates account numbers against the charts named.</summary>
        public Task<ValidateAccountNumberResponse> ValidateAccountNumberByChartName(ValidateAccountNumberByChartNameRequest request, CancellationToken cancellation_token = default) =>
            PostAsync<ValidateAccountNumberByChartNameRequest, ValidateAccountNumberResponse>("webservices/accounts/validate/chart", request, cancellation_token);

        /// <summary>Validates account numbers against the ledgers named.</summary>
        public Task<ValidateAccountNumberResponse> ValidateAccountNumberByLedgerName(ValidateAccountNumberByLedgerNameRequest request, CancellationToken cancellation_token = default) =>
            PostAsync<ValidateAccountNumberByLedgerNameRequest, ValidateAccountNumberResponse>("webservices/accounts/validate/ledger", request, cancellation_token);

        private async Task<TResponse> PostAsync<TRequest, TResponse>(string path, TRequest request, CancellationToken cancellation_token)
        {
            _logger.LogDebug("POST {Path}", path);
            using var response = await _httpClient.PostAsJsonAsync(path, request, cancellation_token).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return (await response.Content.ReadFromJsonAsync<TResponse>(cancellation_token).ConfigureAwait(false))!;
        }

        public void Dispose() => _httpClient.Dispose();
    }
}

namespace VelviNix.FinancialsApis.WebServices.Models
{
    public class DocumentImportRequest
    {
        public string? SourceIdentifier { get; set; }
        public string? SourceIdentifierReference { get; set; }
        public string? ValidationType { get; set; }
        public string? DocumentFileDocumentType { get; set; }
        public IReadOnlyList<DocumentItem>? Documents { get; set; }
        public IDictionary<string, object>? Properties { get; set; }
    }

    public class DocumentItem
    {
        public string? Title { get; set; }
        public string? DocumentId { get; set; }
        public string? DocumentDate1 { get; set; }
        public string? DocumentReference1 { get; set; }
        public string? DocumentReference2 { get; set; }
        public string? DocumentType { get; set; }
        public string? ExternalDocumentTypeCode { get; set; }
        public IDictionary<string, object?>? Properties { get; set; }
        public IReadOnlyList<DocumentLineItem>? DocumentLines { get; set; }
        public IReadOnlyList<OrderMatchItem>? OrderMatches { get; set; }
        public IReadOnlyList<RecurringDocumentItem>? RecurringDocuments { get; set; }
        public IReadOnlyList<EncodedAttachmentItem>? EncodedAttachmentItems { get; set; }
    }

    public class DocumentLineItem
    {
        public string? AccountNumberInternal { get; set; }
        public decimal Amount1 { get; set; }
        public string? DocumentLineNarration1 { get; set; }
        public string? DocumentLineNarration2 { get; set; }
        public string? LedgerCode { get; set; }
        public int LineSequenceNumber { get; set; }
        public object? UserField1 { get; set; }
        public object? UserField2 { get; set; }
        public object? UserField3 { get; set; }
        public string? VatRateCode { get; set; }
        public string? VatType { get; set; }
        public IDictionary<string, object?>? Properties { get; set; }
    }

    public class OrderMatchItem
    {
        public IDictionary<string, object?>? Properties { get; set; }
    }

    public class RecurringDocumentItem
    {
        public IDictionary<string, object?>? Properties { get; set; }
    }

    public class EncodedAttachmentItem
    {
        public string? FileName { get; set; }
        public string? FileExtension { get; set; }
        public byte[]? AttachmentData { get; set; }
    }

    public class DocumentImportResponse
    {
        public bool HasError { get; set; }
        public IReadOnlyList<MessageInfo>? Messages { get; set; }
        public IReadOnlyList<TransactionItem> Transactions { get; set; } = [];
    }

    public class MessageInfo
    {
        public string? Code { get; set; }
        public string? Message { get; set; }
        public string? NotificationType { get; set; }
        public bool IsError { get; set; }
    }

    public class ValidateAccountNumberByChartNameRequest
    {
        public IReadOnlyList<ValidateAccountNumberByChartNameRequestItem> Items { get; set; } = [];
    }

    public class ValidateAccountNumberByChartNameRequestItem
    {
        public string AccountNumber { get; set; } = string.Empty;
        public string ChartName { get; set; } = string.Empty;
    }

    public class ValidateAccountNumberByLedgerNameRequest
    {
        public IReadOnlyList<ValidateAccountNumberByLedgerNameRequestItem> Items { get; set; } = [];
    }

    public class ValidateAccountNumberByLedgerNameRequestItem
    {
        public string AccountNumber { get; set; } = string.Empty;
        public string LedgerName { get; set; } = string.Empty;
    }

    public class ValidateAccountNumberResponse
    {
        public IReadOnlyList<ValidateAccountNumberResponseItem> Items { get; set; } = [];
    }

    public class ValidateAccountNumberResponseItem
    {
        public IReadOnlyList<MessageInfo>? Messages { get; set; }
    }

    public class TransactionItem
    {
        public string? SystemCode { get; set; }
        public string? SourceInstanceIdentifier { get; set; }
        public string? TransactionIdentifier { get; set; }
        public string? CombinedTransactionIdentifier { get; set; }
    }
}

namespace VelviNix.FinancialsApis.SendInvoiceData
{
    public class SendInvoiceRequest
    {
        public IReadOnlyList<SendInvoiceRequestItem> Items { get; set; } = [];
    }

    public class SendInvoiceRequestItem
    {
        public IDictionary<string, object?> Properties { get; set; } = new Dictionary<string, object?>();
    }

    public class SendInvoiceResponse
    {
        public IReadOnlyList<SendInvoiceResponseItem> Items { get; set; } = [];
    }

    public class SendInvoiceResponseItem
    {
        public IReadOnlyList<VelviNix.FinancialsApis.WebServices.Models.MessageInfo>? Messages { get; set; }
    }
}
