/*
 * Caches accounts payable reference lists in the client's session cache. Each method checks for
 * its key, and on a miss it fetches the list once by blocking on the async SDK call. It then
 * stores the list in a new memory cache under that key. The items are always read back from the
 * session cache.
 */
using System.Collections.Generic;
using Blackbaud.SkyApi.AccountsPayable;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.WebApps.Connectors.Common.Cache;

namespace PriraTor.Connectors.FinancialEdgeNxt.Shared;

internal static class CachedLookups
{
  public static IReadOnlyList<CustomFieldOptions> GetInvoiceCustomFields(AccountsPayableClient client)
  {
    const string key = "InvoiceCustomFields";

    if (!client.Session.Cache.Contains(key))
    {
      var cacheProvider = new MemoryCache<CustomFieldOptions>();
      // Only the Results list from the response is cached, not the response wrapper.
      cacheProvider.Items = client.ListInvoiceCustomFieldsAsync(cancellationToken: default).GetAwaiter().GetResult().Results;
      client.Session.Cache.Add(key, cacheProvider);
    }

    return client.Session.Cache.GetItems<CustomFieldOptions>(key);
  }

  public static IReadOnlyList<TransactionCode> GetTransactionCodes(AccountsPayableClient client)
  {
    const string key = "TransactionCodes";

    if (!client.Session.Cache.Contains(key))
    {
      var cacheProvider = new MemoryCache<TransactionCode>();
      cacheProvider.Items = client.ListTransactionCodesAsync(cancellationToken: default).GetAwaiter().GetResult();
      client.Session.Cache.Add(key, cacheProvider);
    }

    return client.Session.Cache.GetItems<TransactionCode>(key);
  }

  public static IReadOnlyList<TransactionCodeValue> GetTransactionCodeValues(int transactionCodeId, AccountsPayableClient client)
  {
    // Values are cached separately for each transaction code: for example, ID 7 gives the key
    // TransactionCodes/7/Values, so one code's values never overwrite another's.
    string key = $"TransactionCodes/{transactionCodeId}/Values";

    if (!client.Session.Cache.Contains(key))
    {
      var cacheProvider = new MemoryCache<TransactionCodeValue>();
      cacheProvider.Items = client.ListTransactionCodeValuesSingleTransactionCodeAsync(
        transactionCodeId,
        cancellationToken: default)
        .GetAwaiter()
        .GetResult();

      client.Session.Cache.Add(key, cacheProvider);
    }

    return client.Session.Cache.GetItems<TransactionCodeValue>(key);
  }
}
