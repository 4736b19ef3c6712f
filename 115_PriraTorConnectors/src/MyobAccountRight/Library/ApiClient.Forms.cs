/*
 * Gives ApiClient extra overloads that map callers' argument shapes onto its existing lookups. The
 * four-flag lookups for activities, accounts, items and jobs run the OData query through
 * ActiveOnly, so unless is_inactive is exactly true the request asks for active records only; tax
 * codes and currencies pass the query on untouched. The includeTotals/forceRefresh lookups forward
 * the query and forceRefresh to the base calls, with false as the middle argument. Get and
 * GetRange fix the service type for the two-type-parameter forms, and a small extension logs API
 * communication failures at warning level.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using MYOB.AccountRight.SDK;
using MYOB.AccountRight.SDK.Contracts;
using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
using MYOB.AccountRight.SDK.Contracts.Version2.Inventory;
using MYOB.AccountRight.SDK.Contracts.Version2.TimeBilling;
using MYOB.AccountRight.SDK.Services;
using PriraTor.Connectors.MyobAccountRight.Library.Extensions;

namespace PriraTor.Connectors.MyobAccountRight.Library
{
    /// <summary>
    /// The other forms the connector's callers use for ApiClient's calls: the lookups that leave out inactive
    /// records unless asked (UploadHelper), the search-form lookups (SpendMoneyUploadProvider) and the typed
    /// Get/GetRange the item fetches go through.
    /// </summary>
    internal partial class ApiClient
    {
        /// <summary>
        /// Because the test is is_inactive == true, both null and false mean active only: null
        /// turns "$top=10" into "$top=10&amp;$filter=IsActive eq true".
        /// </summary>
        public List<Activity> GetActivities(string odata_query, bool use_cache, bool? is_inactive, bool? is_archived) =>
            GetActivities(ActiveOnly(odata_query, is_inactive == true), use_cache);

        public List<Account> GetAccounts(string odata_query, bool use_cache, bool? is_inactive, bool? is_archived) =>
            GetAccounts(ActiveOnly(odata_query, is_inactive == true), use_cache);

        public List<Item> GetItems(string odata_query, bool use_cache, bool? is_inactive, bool? is_archived) =>
            GetItems(ActiveOnly(odata_query, is_inactive == true), use_cache);

        public List<Job> GetJobs(string odata_query, bool use_cache, bool? is_inactive, bool? is_archived) =>
            GetJobs(ActiveOnly(odata_query, is_inactive == true), use_cache);

        /// <summary>Tax codes and currencies have no active flag: every one is looked up.</summary>
        public List<TaxCode> GetTaxCodes(string odata_query, bool use_cache, bool? is_inactive, bool? is_archived) =>
            GetTaxCodes(odata_query, use_cache);

        public List<Currency> GetCurrencies(string odata_query, bool use_cache, bool? is_inactive, bool? is_archived) =>
            GetCurrencies(odata_query, use_cache);

        public List<Account> GetAccounts(string query, bool? includeTotals, bool forceRefresh, bool? includeUnusedTables) =>
            GetAccounts(query, false, forceRefresh);

        public List<Category> GetCategories(string query, bool? includeTotals, bool forceRefresh, bool? includeUnusedTables) =>
            GetCategories(query, false, forceRefresh);

        public List<Customer> GetCustomers(string query, bool? includeTotals, bool forceRefresh, bool? includeUnusedTables) =>
            GetCustomers(query, false, forceRefresh);

        public List<TaxCode> GetTaxCodes(string query, bool? includeTotals, bool forceRefresh, bool? includeUnusedTables) =>
            GetTaxCodes(query, false, forceRefresh);

        /// <summary>
        /// Adds "IsActive eq true" to the query's $filter unless inactive records are wanted:
        /// "$top=1&amp;$filter=DisplayID eq 'A'" becomes "$top=1&amp;$filter=(DisplayID eq 'A') and IsActive eq true".
        /// </summary>
        private static string ActiveOnly(string odata_query, bool include_inactive)
        {
            // When inactive records are wanted, the query comes back exactly as given, null
            // included.
            if (include_inactive)
            {
                return odata_query;
            }

            const string filter = "$filter=";
            // A null query is treated as empty, so with no filter at all the result is just
            // "$filter=IsActive eq true".
            var query = odata_query ?? string.Empty;
            // The marker is found case-insensitively, so "$FILTER=" is extended too; only its
            // first occurrence is changed.
            var index = query.IndexOf(filter, StringComparison.OrdinalIgnoreCase);
            if (index < 0)
            {
                // With no existing filter the clause is appended, with "&" only when there is
                // already something to join: "$top=5" becomes "$top=5&$filter=IsActive eq true".
                return query + (query.Length == 0 ? "" : "&") + filter + "IsActive eq true";
            }

            var start = index + filter.Length;
            // The filter expression runs up to the next "&" or to the end of the query; anything
            // after it is kept unchanged in rest.
            var end = query.IndexOf('&', start);
            var expression = end < 0 ? query.Substring(start) : query.Substring(start, end - start);
            var rest = end < 0 ? "" : query.Substring(end);
            // The parentheses keep an "or" in the caller's filter from binding to the added
            // clause: "A or B" becomes "(A or B) and IsActive eq true", not "A or (B and IsActive
            // eq true)".
            return query.Substring(0, start) + "(" + expression + ") and IsActive eq true" + rest;
        }

        /// <summary>
        /// Fixes the service type to ReadableService&lt;TItem&gt;, so callers name only the item
        /// type; the eTag is passed on unchanged.
        /// </summary>
        TItem Get<TItem>(ReadableService<TItem> service, CompanyFile cf, Guid uid, ICompanyFileCredentials credentials, string eTag = null)
            where TItem : class =>
            Get<ReadableService<TItem>, TItem>(service, cf, uid, credentials, eTag);

        PagedCollection<TItem> GetRange<TItem>(ReadableRangeService<TItem> service, CompanyFile cf, string queryString, ICompanyFileCredentials credentials, string eTag = null)
            where TItem : class =>
            GetRange<ReadableRangeService<TItem>, TItem>(service, cf, queryString, credentials, eTag);
    }
}

namespace PriraTor.Connectors.MyobAccountRight.Library.Extensions
{
    /// <summary>The one-argument form of ApiCommunicationException.Log that ApiClient calls: logged as a warning.</summary>
    internal static class ApiCommunicationExceptionLogExtensions
    {
        /// <summary>
        /// Always logs at Warning through the two-argument Log.
        /// </summary>
        public static void Log(this ApiCommunicationException ex, ILogger logger) => ex.Log(logger, LogLevel.Warning);
    }
}
