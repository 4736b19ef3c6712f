/*
 * Fetches accounts payable lookup lists once per session and serves later calls from the session
 * cache. Each method builds a key, either fixed or derived from an id. On a miss it blocks on the
 * async API call, wraps the result in a MemoryCache, stores it under that key, and then reads the
 * list back through the cache.
 */
using System.Collections.Generic;
using System.Linq;
using Blackbaud.SkyApi.AccountsPayable;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.Shared.Core.Cache;

namespace PriraTor.Connectors.FinancialEdgeNxt.Shared;

internal static class CachedLookups
{
    public static IReadOnlyList<CustomFieldOptions> GetInvoiceCustomFields(AccountsPayableClient client)
    {
        const string cache_key = "InvoiceCustomFields";
        // Only the key's presence is checked. An entry that has expired or been invalidated is
        // still returned here and is not fetched again.
        if (!client.Session.Cache.Contains(cache_key))
        {
            // Assigning Items stamps LastUpdated and clears the invalidated flag.
            var cache = new MemoryCache<CustomFieldOptions>()
            {
                Items = client.ListInvoiceCustomFieldsAsync().GetAwaiter().GetResult().Results
            };
            client.Session.Cache.Add(cache_key, cache);
        }

        return client.Session.Cache.GetItems<CustomFieldOptions>(cache_key);
    }

    public static IReadOnlyList<TransactionCode> GetTransactionCodes(AccountsPayableClient client)
    {
        const string cache_key = "TransactionCodes";
        if (!client.Session.Cache.Contains(cache_key))
        {
            var cache = new MemoryCache<TransactionCode>
            {
                Items = client.ListTransactionCodesAsync().GetAwaiter().GetResult()
            };
            client.Session.Cache.Add(cache_key, cache);
        }

        return client.Session.Cache.GetItems<TransactionCode>(cache_key);
    }

    public static IReadOnlyList<TransactionCodeValue> GetTransactionCodeValues(int transaction_code_id, AccountsPayableClient client)
    {
        // The id is part of the key, so each transaction code gets its own cached list. For
        // example, id 7 is stored under "TransactionCodes/7/Values".
        string cache_key = $"TransactionCodes/{transaction_code_id}/Values";
        if (!client.Session.Cache.Contains(cache_key))
        {
            var cache = new MemoryCache<TransactionCodeValue>()
            {
                Items = client.ListTransactionCodeValuesSingleTransactionCodeAsync(transaction_code_id).GetAwaiter()
                    .GetResult()
            };
            client.Session.Cache.Add(cache_key, cache);
        }

        return client.Session.Cache.GetItems<TransactionCodeValue>(cache_key);
    }
}
