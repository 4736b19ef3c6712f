// Stand-in for the Xero .NET SDK's API client (Xero.NetStandard.OAuth2, not served here): the Accounting API calls the
// Xero connector's client library (138, Library/XeroClient) makes, sent with RestSharp (served) as real HTTP requests
// to Configuration.BasePath (by default the XERO_API_BASE_ADDRESS environment variable, else the Accounting API's
// address), with the bearer token and the xero-tenant-id header. ApiClient.InterceptRequest lets a subclass hook each
// request (the connector logs them). A failed call throws ApiException with the status code and the answer's body.
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using RestSharp;
using Xero.NetStandard.OAuth2.Client;
using Xero.NetStandard.OAuth2.Model.Accounting;

namespace Xero.NetStandard.OAuth2.Client
{
    public class Configuration
    {
        public const string BASE_ADDRESS_VARIABLE = "XERO_API_BASE_ADDRESS";

        /// <summary>
        /// Reading the XERO_API_BASE_ADDRESS environment variable is this stub's own; the Xero
        /// SDK's Configuration starts with the Accounting API's address as BasePath and reads no
        /// environment variable.
        /// </summary>
        public string BasePath { get; set; } = Environment.GetEnvironmentVariable(BASE_ADDRESS_VARIABLE) is { Length: > 0 } address
            ? address
            : "https://api.xero.com/api.xro/2.0";
    }

    public class ApiException : Exception
    {
        public ApiException(int error_code, string message, object error_content = null) : base(message)
        {
            ErrorCode = error_code;
            ErrorContent = error_content;
        }

        public int ErrorCode { get; }

        public object ErrorContent { get; }
    }

    /// <summary>Sends the API's requests.</summary>
    public class ApiClient
    {
        internal static readonly JsonSerializerSettings Json = new()
        {
            NullValueHandling = NullValueHandling.Ignore,
            Converters = { new StringEnumConverter() },
            DateFormatString = "yyyy-MM-ddTHH:mm:ss",
        };

        /// <summary>Called with each request before it is sent.</summary>
        protected virtual void InterceptRequest(RestRequest request)
        {
        }

        internal async Task<T> CallAsync<T>(Configuration configuration, Method method, string path, string access_token, string tenant_id,
            IEnumerable<(string Name, string Value)> query = null, object body = null, byte[] raw_body = null, CancellationToken cancellation_token = default)
        {
            using var client = new RestClient(new RestClientOptions(configuration.BasePath.TrimEnd('/')));
            var request = new RestRequest(path, method);
            request.AddHeader("Authorization", "Bearer " + access_token);
            request.AddHeader("xero-tenant-id", tenant_id);
            request.AddHeader("Accept", "application/json");
            foreach (var (name, value) in query ?? [])
            {
                if (!string.IsNullOrEmpty(value))
                {
                    request.AddQueryParameter(name, value);
                }
            }
            if (body != null)
            {
                request.AddStringBody(JsonConvert.SerializeObject(body, Json), ContentType.Json);
            }
            else if (raw_body != null)
            {
                request.AddBody(raw_body, ContentType.Binary);
            }
            InterceptRequest(request);

            var response = await client.ExecuteAsync(request, cancellation_token).ConfigureAwait(false);
            if (!response.IsSuccessful)
            {
                throw new ApiException((int)response.StatusCode,
                    $"Error calling {method} {path}: {(int)response.StatusCode} {response.StatusDescription}", response.Content);
            }
            return JsonConvert.DeserializeObject<T>(response.Content ?? "{}", Json);
        }
    }
}

namespace Xero.NetStandard.OAuth2.Model.Accounting
{
    public class Accounts { [JsonProperty("Accounts")] public List<Account> _Accounts { get; set; } }
    public class Contacts { [JsonProperty("Contacts")] public List<Contact> _Contacts { get; set; } }
    public class Currencies { [JsonProperty("Currencies")] public List<Currency> _Currencies { get; set; } }
    public class Invoices { [JsonProperty("Invoices")] public List<Invoice> _Invoices { get; set; } }
    public class CreditNotes { [JsonProperty("CreditNotes")] public List<CreditNote> _CreditNotes { get; set; } }
    public class BankTransactions { [JsonProperty("BankTransactions")] public List<BankTransaction> _BankTransactions { get; set; } }
    public class Payments { [JsonProperty("Payments")] public List<Payment> _Payments { get; set; } }
    public class Items { [JsonProperty("Items")] public List<Item> _Items { get; set; } }
    public class TaxRates { [JsonProperty("TaxRates")] public List<TaxRate> _TaxRates { get; set; } }
    public class TrackingCategories { [JsonProperty("TrackingCategories")] public List<TrackingCategory> _TrackingCategories { get; set; } }
    public class Organisations { [JsonProperty("Organisations")] public List<Organisation> _Organisations { get; set; } }
    public class PurchaseOrders { [JsonProperty("PurchaseOrders")] public List<PurchaseOrder> _PurchaseOrders { get; set; } }
    public class Attachments { [JsonProperty("Attachments")] public List<Attachment> _Attachments { get; set; } }
}

namespace Xero.NetStandard.OAuth2.Api
{
    /// <summary>The Accounting API: lists (with where/order/page) and creates.</summary>
    public class AccountingApi
    {
        private readonly Configuration _configuration;
        private readonly ApiClient _client;

        public AccountingApi(Configuration configuration, ApiClient client)
        {
            _configuration = configuration;
            _client = client;
        }

        private Task<T> Get<T>(string path, string token, string tenant, params (string, string)[] query) =>
            _client.CallAsync<T>(_configuration, Method.Get, path, token, tenant, query);

        private static string Page(int? page) => page?.ToString(System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// ifModifiedSince is ignored here and in the contact, invoice, item and purchase order
        /// calls below, so every matching record comes back; the Xero SDK sends it as an
        /// If-Modified-Since header so that only records changed since then are returned.
        /// </summary>
        public Task<Accounts> GetAccountsAsync(string accessToken, string xeroTenantId, DateTime? ifModifiedSince = null, string where = null, string order = null) =>
            Get<Accounts>("Accounts", accessToken, xeroTenantId, ("where", where), ("order", order));

        public Task<Contacts> GetContactsAsync(string accessToken, string xeroTenantId, DateTime? ifModifiedSince = null, string where = null, string order = null, int? page = null) =>
            Get<Contacts>("Contacts", accessToken, xeroTenantId, ("where", where), ("order", order), ("page", Page(page)));

        public Task<Currencies> GetCurrenciesAsync(string accessToken, string xeroTenantId, string where = null, string order = null) =>
            Get<Currencies>("Currencies", accessToken, xeroTenantId, ("where", where), ("order", order));

        public Task<Invoices> GetInvoicesAsync(string accessToken, string xeroTenantId, DateTime? ifModifiedSince = null, string where = null, string order = null, int? page = null, int? unitdp = null) =>
            Get<Invoices>("Invoices", accessToken, xeroTenantId, ("where", where), ("order", order), ("page", Page(page)), ("unitdp", Page(unitdp)));

        public Task<Items> GetItemsAsync(string accessToken, string xeroTenantId, DateTime? ifModifiedSince = null, string where = null, string order = null, int? unitdp = null) =>
            Get<Items>("Items", accessToken, xeroTenantId, ("where", where), ("order", order), ("unitdp", Page(unitdp)));

        public Task<TaxRates> GetTaxRatesAsync(string accessToken, string xeroTenantId, string where = null, string order = null) =>
            Get<TaxRates>("TaxRates", accessToken, xeroTenantId, ("where", where), ("order", order));

        public Task<TrackingCategories> GetTrackingCategoriesAsync(string accessToken, string xeroTenantId, string where = null, string order = null, bool? includeArchived = null) =>
            Get<TrackingCategories>("TrackingCategories", accessToken, xeroTenantId, ("where", where), ("order", order), ("includeArchived", includeArchived?.ToString().ToLowerInvariant()));

        public Task<Organisations> GetOrganisationsAsync(string accessToken, string xeroTenantId) =>
            Get<Organisations>("Organisation", accessToken, xeroTenantId);

        /// <summary>
        /// dateFrom and dateTo are ignored in this stub, so purchase orders of any date come back;
        /// the Xero SDK sends them as the DateFrom and DateTo query parameters.
        /// </summary>
        public Task<PurchaseOrders> GetPurchaseOrdersAsync(string accessToken, string xeroTenantId, DateTime? ifModifiedSince = null, string status = null, string dateFrom = null, string dateTo = null, string order = null, int? page = null) =>
            Get<PurchaseOrders>("PurchaseOrders", accessToken, xeroTenantId, ("status", status), ("order", order), ("page", Page(page)));

        public Task<Invoices> CreateInvoicesAsync(string accessToken, string xeroTenantId, Invoices invoices, bool? summarizeErrors = null, int? unitdp = null) =>
            _client.CallAsync<Invoices>(_configuration, Method.Put, "Invoices", accessToken, xeroTenantId,
                [("summarizeErrors", summarizeErrors?.ToString().ToLowerInvariant()), ("unitdp", Page(unitdp))], invoices);

        public Task<CreditNotes> CreateCreditNotesAsync(string accessToken, string xeroTenantId, CreditNotes creditNotes, bool? summarizeErrors = null, int? unitdp = null) =>
            _client.CallAsync<CreditNotes>(_configuration, Method.Put, "CreditNotes", accessToken, xeroTenantId,
                [("summarizeErrors", summarizeErrors?.ToString().ToLowerInvariant()), ("unitdp", Page(unitdp))], creditNotes);

        public Task<BankTransactions> CreateBankTransactionsAsync(string accessToken, string xeroTenantId, BankTransactions bankTransactions, bool? summarizeErrors = null, int? unitdp = null) =>
            _client.CallAsync<BankTransactions>(_configuration, Method.Put, "BankTransactions", accessToken, xeroTenantId,
                [("summarizeErrors", summarizeErrors?.ToString().ToLowerInvariant()), ("unitdp", Page(unitdp))], bankTransactions);

        public Task<Contacts> CreateContactsAsync(string accessToken, string xeroTenantId, Contacts contacts, bool? summarizeErrors = null) =>
            _client.CallAsync<Contacts>(_configuration, Method.Put, "Contacts", accessToken, xeroTenantId,
                [("summarizeErrors", summarizeErrors?.ToString().ToLowerInvariant())], contacts);

        public Task<Payments> CreatePaymentAsync(string accessToken, string xeroTenantId, Payment payment) =>
            _client.CallAsync<Payments>(_configuration, Method.Put, "Payments", accessToken, xeroTenantId, null, payment);

        public Task<Attachments> CreateInvoiceAttachmentByFileNameAsync(string accessToken, string xeroTenantId, Guid invoiceID, string fileName, byte[] body) =>
            Attach("Invoices", accessToken, xeroTenantId, invoiceID, fileName, body);

        public Task<Attachments> CreateCreditNoteAttachmentByFileNameAsync(string accessToken, string xeroTenantId, Guid creditNoteID, string fileName, byte[] body) =>
            Attach("CreditNotes", accessToken, xeroTenantId, creditNoteID, fileName, body);

        public Task<Attachments> CreateBankTransactionAttachmentByFileNameAsync(string accessToken, string xeroTenantId, Guid bankTransactionID, string fileName, byte[] body) =>
            Attach("BankTransactions", accessToken, xeroTenantId, bankTransactionID, fileName, body);

        private Task<Attachments> Attach(string collection, string token, string tenant, Guid id, string file_name, byte[] body) =>
            _client.CallAsync<Attachments>(_configuration, Method.Put, $"{collection}/{id}/Attachments/{Uri.EscapeDataString(file_name)}", token, tenant, null, null, body);
    }
}
