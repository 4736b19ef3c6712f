/*
 * Provides two HTTP clients that share HttpClientBase and can be created only inside this assembly
 * from an IHttpClientFactory. Every call builds a relative path and hands the method, the optional
 * body and the cancellation token to SendAsync, which returns the response type named for that
 * call. The OCR client routes its list reads through one helper that passes the OData options to
 * ODataPath. Its posts send the body through JsonContent, except the attachment upload, which
 * builds a multipart form.
 */
using PriraTor.Connectors.Shared;

namespace Ixlevan.AuthorityAltitude.WebApi.AccountsPayable
{
    /// <summary>
    /// Client of the Authority Altitude accounts-payable API (written for the build: the generated client was not shipped;
    /// AuthorityClientFactory creates it; it holds the calls the connector (202) makes, on the same paths as 243's client
    /// of the Authority API).
    /// </summary>
    public class AccountsPayableClient : HttpClientBase
    {
        /// <summary>
        /// Internal, so callers outside this assembly cannot construct the client directly.
        /// </summary>
        internal AccountsPayableClient(IHttpClientFactory http_client_factory) : base(http_client_factory)
        {
        }

        /// <summary>The categories of a creditor.</summary>
        public Task<ApiResponseListOfCategoryData> GetCategories2Async(int creditorId, CancellationToken cancellationToken = default) =>
            SendAsync<ApiResponseListOfCategoryData>(HttpMethod.Get, $"api/v1/accountspayable/creditors/{creditorId}/categories", null, cancellationToken);

        /// <summary>
        /// Same response type as the OCR client's call of this name, but read from the path outside
        /// "ocr/".
        /// </summary>
        public Task<ApiResponseListOfHeldInvoiceStatusCodeData> GetHeldInvoiceStatusTypeCodesAsync(CancellationToken cancellationToken = default) =>
            SendAsync<ApiResponseListOfHeldInvoiceStatusCodeData>(HttpMethod.Get, "api/v1/accountspayable/heldinvoicestatustypecodes", null, cancellationToken);
    }

    /// <summary>
    /// Client of the Authority accounts-payable OCR API (as AccountsPayableClient): the lists the connector searches
    /// (OData $filter, $orderby, $top, $skip), the module parameters, and the held invoices, memos and attachments it posts.
    /// </summary>
    public class AccountsPayableOcrClient : HttpClientBase
    {
        /// <summary>
        /// The trailing slash lets a list name be appended directly. For example, "gstcodes" gives
        /// "api/v1/accountspayable/ocr/gstcodes".
        /// </summary>
        private const string BASE = "api/v1/accountspayable/ocr/";

        internal AccountsPayableOcrClient(IHttpClientFactory http_client_factory) : base(http_client_factory)
        {
        }

        /// <summary>
        /// Passes all four options to ODataPath unchanged, nulls included, so every list method
        /// shares the same query handling.
        /// </summary>
        private Task<T> GetListAsync<T>(string list, string filter, string orderby, int? top, int? skip, CancellationToken cancellation_token) =>
            SendAsync<T>(HttpMethod.Get, ODataPath(BASE + list, filter, orderby, top, skip), null, cancellation_token);

        public Task<ApiResponseListOfGstCodeData> GetGstCodesAsync(string? filter = null, string? orderby = null, int? top = null, int? skip = null, CancellationToken cancellationToken = default) =>
            GetListAsync<ApiResponseListOfGstCodeData>("gstcodes", filter, orderby, top, skip, cancellationToken);

        public Task<ApiResponseListOfCreditorCategorySiteData> GetCreditorCategorySitesAsync(string? filter = null, string? orderby = null, int? top = null, int? skip = null, CancellationToken cancellationToken = default) =>
            GetListAsync<ApiResponseListOfCreditorCategorySiteData>("creditorcategorysites", filter, orderby, top, skip, cancellationToken);

        /// <summary>
        /// The list name contains a slash, giving ".../ocr/availablepurchaseorders/totals".
        /// </summary>
        public Task<ApiResponseListOfAvailablePurchaseOrderTotalsData> GetAvailablePurchaseOrdersTotalsAsync(string? filter = null, string? orderby = null, int? top = null, int? skip = null, CancellationToken cancellationToken = default) =>
            GetListAsync<ApiResponseListOfAvailablePurchaseOrderTotalsData>("availablepurchaseorders/totals", filter, orderby, top, skip, cancellationToken);

        public Task<ApiResponseListOfAvailablePurchaseOrderData> GetAvailablePurchaseOrdersAsync(string? filter = null, string? orderby = null, int? top = null, int? skip = null, CancellationToken cancellationToken = default) =>
            GetListAsync<ApiResponseListOfAvailablePurchaseOrderData>("availablepurchaseorders", filter, orderby, top, skip, cancellationToken);

        public Task<ApiResponseListOfAccountsPayableMemotypesData> GetMemoTypesAsync(string? filter = null, string? orderby = null, int? top = null, int? skip = null, CancellationToken cancellationToken = default) =>
            GetListAsync<ApiResponseListOfAccountsPayableMemotypesData>("memotypes", filter, orderby, top, skip, cancellationToken);

        public Task<ApiResponseListOfInvoiceData> GetInvoicesAsync(string? filter = null, string? orderby = null, int? top = null, int? skip = null, CancellationToken cancellationToken = default) =>
            GetListAsync<ApiResponseListOfInvoiceData>("invoices", filter, orderby, top, skip, cancellationToken);

        public Task<ApiResponseListOfRequisitionerData> GetRequisitionersAsync(string? filter = null, string? orderby = null, int? top = null, int? skip = null, CancellationToken cancellationToken = default) =>
            GetListAsync<ApiResponseListOfRequisitionerData>("requisitioners", filter, orderby, top, skip, cancellationToken);

        /// <summary>
        /// Takes no OData options, so it uses SendAsync directly.
        /// </summary>
        public Task<ApiResponseListOfHeldInvoiceStatusCodeData> GetHeldInvoiceStatusTypeCodesAsync(CancellationToken cancellationToken = default) =>
            SendAsync<ApiResponseListOfHeldInvoiceStatusCodeData>(HttpMethod.Get, BASE + "heldinvoicestatustypecodes", null, cancellationToken);

        public Task<ApiResponseOfAccountsPayableOcrModuleParametersData> GetModuleParametersAsync(CancellationToken cancellationToken = default) =>
            SendAsync<ApiResponseOfAccountsPayableOcrModuleParametersData>(HttpMethod.Get, BASE + "moduleparameters", null, cancellationToken);

        /// <summary>
        /// These three posts differ only in body type and final path segment (ordertotals,
        /// orderlines, noorder). Each returns a record id response.
        /// </summary>
        public Task<ApiResponseOfRecordIdResponse> PostHeldInvoiceWithOrderTotalsAsync(HeldInvoiceBatchDataOrderTotalsPost body, CancellationToken cancellationToken = default) =>
            SendAsync<ApiResponseOfRecordIdResponse>(HttpMethod.Post, BASE + "heldinvoices/ordertotals", JsonContent(body), cancellationToken);

        public Task<ApiResponseOfRecordIdResponse> PostHeldInvoiceWithOrderLinesAsync(HeldInvoiceBatchDataOrderLinesPost body, CancellationToken cancellationToken = default) =>
            SendAsync<ApiResponseOfRecordIdResponse>(HttpMethod.Post, BASE + "heldinvoices/orderlines", JsonContent(body), cancellationToken);

        public Task<ApiResponseOfRecordIdResponse> PostHeldInvoiceNoOrderAsync(HeldInvoiceBatchDataNoOrderPost body, CancellationToken cancellationToken = default) =>
            SendAsync<ApiResponseOfRecordIdResponse>(HttpMethod.Post, BASE + "heldinvoices/noorder", JsonContent(body), cancellationToken);

        /// <summary>Adds a memo to the held invoice.</summary>
        public Task<ApiResponseOfMessageResponse> CreateAccountspayableOcrMemoAsync(long id, MemoRequestData body, CancellationToken cancellationToken = default) =>
            SendAsync<ApiResponseOfMessageResponse>(HttpMethod.Post, BASE + $"heldinvoices/{id}/memos", JsonContent(body), cancellationToken);

        /// <summary>Attaches a file to the held invoice (multipart: the file, its name and its description).</summary>
        public Task<ApiResponseOfMessageResponse> AttachmentUploadAsync(long id, FileParameter file, string? fileName, string? description, CancellationToken cancellationToken = default)
        {
            // The parts are named "file", "fileName" and "description", and they are added in that
            // order.
            var content = new MultipartFormDataContent();
            // Streams file.Data as the file part's body.
            var file_content = new StreamContent(file.Data);
            // A missing content type falls back to application/octet-stream. A malformed one makes
            // Parse throw before any request is sent.
            file_content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse(file.ContentType ?? "application/octet-stream");
            // Without a file name, the part is named "file".
            content.Add(file_content, "file", file.FileName ?? "file");
            // A null name or description is sent as an empty string, so both form parts are always
            // present.
            content.Add(new StringContent(fileName ?? string.Empty), "fileName");
            content.Add(new StringContent(description ?? string.Empty), "description");
            return SendAsync<ApiResponseOfMessageResponse>(HttpMethod.Post, BASE + $"heldinvoices/{id}/attachments", content, cancellationToken);
        }
    }
}
