/*
 * Wraps Xero's AccountingApi for one tenant, sending the tenant id and a session access token with
 * every call. Lookups go through QueryAsync, which can answer from the tenant cache, keyed by list
 * name and clause. Otherwise it fetches one request or every page, stores the answer and trims it
 * to the wanted count. Uploads wrap a one-item create call in UploadAsync, which turns API errors
 * into a failed ApiResult with readable messages. Both paths use CallAsync, which retries once
 * with a new token after a 401.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using PriraTor.WebApps.Connectors.Common.Cache;
using Xero.NetStandard.OAuth2.Api;
using Xero.NetStandard.OAuth2.Client;
using Xero.NetStandard.OAuth2.Model.Accounting;

namespace PriraTor.Connectors.Xero.Library;

/// <summary>
/// The connector's client of one Xero tenant: the lookups (a LINQ "where" clause, how many items are wanted, 0 for
/// all, and whether an earlier answer to the same query may be reused from the tenant's cache) and the uploads
/// (answered as an ApiResult with the API's validation messages). Every call sends the session's access token; a
/// token the API refuses (401) is dropped through the session and the call is tried once more.
/// </summary>
public class XeroClient
{
    /// <summary>The Accounting API's page size for the lists it pages (contacts, invoices, purchase orders).</summary>
    private const int API_PAGE_SIZE = 100;
    /// <summary>
    /// Lifetime given to cache entries this client adds.
    /// </summary>
    private static readonly TimeSpan CacheLifetime = TimeSpan.FromMinutes(20);

    private readonly ILogger _logger;
    private readonly IXeroSession _session;
    private readonly Guid _tenantId;
    private readonly AccountingApi _api;

    public XeroClient(ILogger logger, IXeroSession session, Guid tenant_id)
    {
        _logger = logger;
        _session = session;
        _tenantId = tenant_id;
        _api = new AccountingApi(new Configuration(), new ApiClientWithLogging(logger));
    }

    public Task<List<Account>> GetAccountsAsync(string where = null, int page_size = 0, bool use_cache = false) =>
        QueryAsync("Accounts", where, page_size, use_cache, async (token, _) =>
            (await _api.GetAccountsAsync(token, Tenant, null, Where(where)).ConfigureAwait(false))._Accounts, paged: false);

    public Task<List<Contact>> GetContactsAsync(string where = null, int page_size = 0, bool use_cache = false) =>
        QueryAsync("Contacts", where, page_size, use_cache, async (token, page) =>
            (await _api.GetContactsAsync(token, Tenant, null, Where(where), null, page).ConfigureAwait(false))._Contacts, paged: true);

    public Task<List<Currency>> GetCurrenciesAsync(string where = null, int page_size = 0, bool use_cache = false) =>
        QueryAsync("Currencies", where, page_size, use_cache, async (token, _) =>
            (await _api.GetCurrenciesAsync(token, Tenant, Where(where)).ConfigureAwait(false))._Currencies, paged: false);

    /// <summary>
    /// The list name includes unit_decimal_places, e.g. "Items|4", so answers fetched with
    /// different precision are cached apart.
    /// </summary>
    public Task<List<Item>> GetItemsAsync(string where = null, int page_size = 0, bool use_cache = false, int? unit_decimal_places = null) =>
        QueryAsync($"Items|{unit_decimal_places}", where, page_size, use_cache, async (token, _) =>
            (await _api.GetItemsAsync(token, Tenant, null, Where(where), null, unit_decimal_places).ConfigureAwait(false))._Items, paged: false);

    public Task<List<Invoice>> GetInvoicesAsync(string where = null, int page_size = 0, bool use_cache = false, int? unit_decimal_places = null) =>
        QueryAsync($"Invoices|{unit_decimal_places}", where, page_size, use_cache, async (token, page) =>
            (await _api.GetInvoicesAsync(token, Tenant, null, Where(where), null, page, unit_decimal_places).ConfigureAwait(false))._Invoices, paged: true);

    /// <summary>The purchase orders list takes no "where" clause: the clause is applied to the orders fetched.</summary>
    public Task<List<PurchaseOrder>> GetPurchaseOrdersAsync(string where = null, int page_size = 0, bool use_cache = false) =>
        QueryAsync("PurchaseOrders", where, page_size, use_cache, async (token, page) =>
            Filter((await _api.GetPurchaseOrdersAsync(token, Tenant, null, null, null, null, null, page).ConfigureAwait(false))._PurchaseOrders, where), paged: true);

    public Task<List<TaxRate>> GetTaxRatesAsync(string where = null, int page_size = 0, bool use_cache = false) =>
        QueryAsync("TaxRates", where, page_size, use_cache, async (token, _) =>
            (await _api.GetTaxRatesAsync(token, Tenant, Where(where)).ConfigureAwait(false))._TaxRates, paged: false);

    public Task<List<TrackingCategory>> GetTrackingCategoriesAsync(string where = null, int page_size = 0, bool use_cache = false) =>
        QueryAsync("TrackingCategories", where, page_size, use_cache, async (token, _) =>
            (await _api.GetTrackingCategoriesAsync(token, Tenant, Where(where)).ConfigureAwait(false))._TrackingCategories, paged: false);

    /// <summary>The options of every tracking category; the "where" clause is applied to the options.</summary>
    public Task<List<TrackingOption>> GetTrackingCategoryOptionsAsync(string where = null, int page_size = 0, bool use_cache = false) =>
        QueryAsync("TrackingCategoryOptions", where, page_size, use_cache, async (token, _) =>
            Filter((await _api.GetTrackingCategoriesAsync(token, Tenant).ConfigureAwait(false))._TrackingCategories?
                .SelectMany(category => category.Options ?? new List<TrackingOption>()).ToList(), where), paged: false);

    /// <summary>
    /// Neither cached nor paged; a missing list comes back empty.
    /// </summary>
    public async Task<List<Organisation>> GetOrganisationsAsync() =>
        await CallAsync(async token => (await _api.GetOrganisationsAsync(token, Tenant).ConfigureAwait(false))._Organisations ?? new List<Organisation>()).ConfigureAwait(false);

    /// <summary>
    /// Each upload sends a one-item batch and takes back the single item. Single throws if the
    /// answer holds none or several, and since that is not an ApiException it leaves UploadAsync as
    /// a fault.
    /// </summary>
    public Task<ApiResult<Invoice>> UploadInvoiceAsync(Invoice invoice, int? unit_decimal_places = null) =>
        UploadAsync("invoice", async token =>
            (await _api.CreateInvoicesAsync(token, Tenant, new Invoices { _Invoices = [invoice] }, true, unit_decimal_places).ConfigureAwait(false))._Invoices.Single());

    public Task<ApiResult<CreditNote>> UploadCreditNoteAsync(CreditNote credit_note, int? unit_decimal_places = null) =>
        UploadAsync("credit note", async token =>
            (await _api.CreateCreditNotesAsync(token, Tenant, new CreditNotes { _CreditNotes = [credit_note] }, true, unit_decimal_places).ConfigureAwait(false))._CreditNotes.Single());

    public Task<ApiResult<BankTransaction>> UploadTransactionAsync(BankTransaction transaction, int? unit_decimal_places = null) =>
        UploadAsync("bank transaction", async token =>
            (await _api.CreateBankTransactionsAsync(token, Tenant, new BankTransactions { _BankTransactions = [transaction] }, true, unit_decimal_places).ConfigureAwait(false))._BankTransactions.Single());

    public Task<ApiResult<Contact>> CreateContactAsync(Contact contact) =>
        UploadAsync("contact", async token =>
            (await _api.CreateContactsAsync(token, Tenant, new Contacts { _Contacts = [contact] }, true).ConfigureAwait(false))._Contacts.Single());

    public Task<ApiResult<Payment>> UploadPaymentAsync(Payment payment) =>
        UploadAsync("payment", async token =>
            (await _api.CreatePaymentAsync(token, Tenant, payment).ConfigureAwait(false))._Payments.Single());

    /// <summary>
    /// The file is read here, before UploadAsync runs, so a missing or unreadable file throws from
    /// this call rather than becoming a failed ApiResult.
    /// </summary>
    public Task<ApiResult<Attachment>> UploadInvoiceAttachmentAsync(Guid invoice_id, string document_path) =>
        UploadInvoiceAttachmentAsync(invoice_id, Path.GetFileName(document_path), File.ReadAllBytes(document_path));

    public Task<ApiResult<Attachment>> UploadInvoiceAttachmentAsync(Guid invoice_id, string file_name, byte[] content) =>
        UploadAsync("invoice attachment", async token =>
            (await _api.CreateInvoiceAttachmentByFileNameAsync(token, Tenant, invoice_id, file_name, content).ConfigureAwait(false))._Attachments.Single());

    /// <summary>
    /// Here the file is read inside the call, so a read failure faults the returned task instead.
    /// </summary>
    public Task<ApiResult<Attachment>> UploadCreditNoteAttachmentAsync(Guid credit_note_id, string document_path) =>
        UploadAsync("credit note attachment", async token =>
            (await _api.CreateCreditNoteAttachmentByFileNameAsync(token, Tenant, credit_note_id, Path.GetFileName(document_path), File.ReadAllBytes(document_path)).ConfigureAwait(false))._Attachments.Single());

    public Task<ApiResult<Attachment>> UploadBankTransactionAttachmentAsync(Guid transaction_id, string document_path) =>
        UploadAsync("bank transaction attachment", async token =>
            (await _api.CreateBankTransactionAttachmentByFileNameAsync(token, Tenant, transaction_id, Path.GetFileName(document_path), File.ReadAllBytes(document_path)).ConfigureAwait(false))._Attachments.Single());

    /// <summary>
    /// The tenant id in hyphenated "D" form, sent with each call.
    /// </summary>
    private string Tenant => _tenantId.ToString("D");

    /// <summary>
    /// Blank clauses become null, so the API gets no filter and returns everything.
    /// </summary>
    private static string Where(string where) => string.IsNullOrWhiteSpace(where) ? null : where;

    /// <summary>
    /// Applies the clause in memory with dynamic LINQ, for lists the API can't filter. A null list
    /// or a blank clause passes through unchanged.
    /// </summary>
    private static List<T> Filter<T>(List<T> items, string where) =>
        items == null || string.IsNullOrWhiteSpace(where) ? items : items.AsQueryable().Where(where).ToList();

    /// <summary>
    /// Runs a lookup: from the tenant's cache when allowed and held for this query, else from the API (all pages of a
    /// paged list unless fewer items are wanted), keeping the answer in the cache. The first page_size items are
    /// returned (all for 0).
    /// </summary>
    private async Task<List<T>> QueryAsync<T>(string list, string where, int page_size, bool use_cache, Func<string, int?, Task<List<T>>> fetch, bool paged)
    {
        // E.g. "Contacts|IsSupplier == true"; a null clause gives "Contacts|".
        var key = $"{list}|{where}";
        var cache = _session.GetTenantCache(_tenantId);
        // A held entry is used only while it hasn't expired or been invalidated; otherwise the
        // lookup goes to the API and refreshes the entry below.
        if (use_cache && cache.Contains(key))
        {
            var cached = cache.GetCache<T>(key);
            if (!cached.HasExpired && !cached.Invalidated)
            {
                _logger.LogInformation("Using cached {List}: where '{Where}'", list, where);
                return Take(cached.Items, page_size);
            }
        }

        _logger.LogInformation("Getting {List}: where '{Where}'", list, where);
        // The whole fetch, page loop included, runs inside one CallAsync. A refused token
        // therefore restarts from page 1 with a new empty list rather than appending to pages
        // already read.
        var items = await CallAsync(async token =>
        {
            if (!paged)
            {
                return await fetch(token, null).ConfigureAwait(false) ?? new List<T>();
            }
            var all = new List<T>();
            // Pages start at 1. With page_size 150: page 1 returns 100 (100 < 150, go on), page 2
            // returns 100 (200 ≥ 150, stop), and Take keeps 150. With 0 and exactly 100 items,
            // page 2 comes back empty and ends the loop.
            for (var page = 1; ; page++)
            {
                var page_items = await fetch(token, page).ConfigureAwait(false) ?? new List<T>();
                all.AddRange(page_items);
                // A short page is the last; with fewer items wanted, the first pages are enough.
                if (page_items.Count < API_PAGE_SIZE || (page_size > 0 && all.Count >= page_size))
                {
                    return all;
                }
            }
        }).ConfigureAwait(false);

        // Only a cache-enabled call writes: an existing entry gets the new items, and a missing
        // one is added with CacheLifetime.
        if (use_cache)
        {
            if (cache.Contains(key))
            {
                cache.SetItems<T>(key, items);
            }
            else
            {
                cache.Add<T>(key, new MemoryCache<T> { CacheLifetime = CacheLifetime, Items = items });
            }
        }
        return Take(items, page_size);
    }

    /// <summary>
    /// 0 or any negative count means all. A new list is always returned, never the cached one.
    /// </summary>
    private static List<T> Take<T>(IReadOnlyList<T> items, int page_size) =>
        page_size > 0 ? items.Take(page_size).ToList() : items.ToList();

    /// <summary>Calls the API with the session's token; once more with a new token when the API refuses it.</summary>
    private async Task<T> CallAsync<T>(Func<string, Task<T>> call)
    {
        // The token is asked of the session on every call; the client keeps none.
        var token = await _session.GetAccessTokenAsync(default).ConfigureAwait(false);
        try
        {
            return await call(token).ConfigureAwait(false);
        }
        catch (ApiException ex) when (ex.ErrorCode == (int)HttpStatusCode.Unauthorized)
        {
            // Only a 401 is retried, and only once: the session drops the token, a new one is
            // fetched and the call repeats. A second refusal or any other error propagates.
            _logger.LogWarning("The access token was refused: {Message}", ex.Message);
            await _session.InvalidateTokenAsync(default).ConfigureAwait(false);
            token = await _session.GetAccessTokenAsync(default).ConfigureAwait(false);
            return await call(token).ConfigureAwait(false);
        }
    }

    /// <summary>An upload's outcome: the created item, or the API's validation messages (or error) as the message.</summary>
    private async Task<ApiResult<T>> UploadAsync<T>(string what, Func<string, Task<T>> call)
    {
        try
        {
            _logger.LogInformation("Uploading {What}", what);
            // The call is awaited inside the try, so an ApiException from the retry also becomes a
            // failed result. Other exceptions pass through.
            return new ApiResult<T> { Succeeded = true, Value = await CallAsync(call).ConfigureAwait(false) };
        }
        catch (ApiException ex)
        {
            _logger.LogWarning(ex, "Uploading {What} failed", what);
            return new ApiResult<T> { Succeeded = false, ErrorMessage = $"Failed to upload {what}: {ErrorText(ex)}" };
        }
    }

    /// <summary>The validation messages of an API error answer ({"Elements":[{"ValidationErrors":[{"Message":..}]}]}), else its message.</summary>
    private static string ErrorText(ApiException ex)
    {
        try
        {
            // ErrorContent that isn't a string parses as an empty object and falls back to the
            // exception message. Malformed JSON or a body that isn't an object throws a
            // JsonException, caught below.
            var body = JObject.Parse(ex.ErrorContent as string ?? "{}");
            // E.g. two validation errors "Email is invalid" and "Date is required" give "Email is
            // invalid; Date is required".
            var messages = body.SelectTokens("$.Elements[*].ValidationErrors[*].Message").Select(m => (string)m).ToList();
            if (messages.Count > 0)
            {
                return string.Join("; ", messages);
            }
            // Without validation messages, the top-level Message is used, then Detail, then the
            // exception's own message.
            return (string)body["Message"] ?? (string)body["Detail"] ?? ex.Message;
        }
        catch (Newtonsoft.Json.JsonException)
        {
            return ex.Message;
        }
    }
}
