using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.Connectors.Xero.Library;
using PriraTor.WebApps.Connectors.Sdk;

namespace PriraTor.Connectors.Xero.Actions
{
    /// <summary>
    /// One list a Lookup&lt;T&gt; action offers: which item properties give the display text and the stored value,
    /// and how the items are fetched.
    /// </summary>
    internal interface ILookupHandler<TLookupResult>
    {
        string NameModelField { get; }

        string IdModelField { get; }

        Task<IReadOnlyList<TLookupResult>> ExecuteLookupAsync(IContext context, XeroClient client);
    }

    /// <summary>One kind of item a Search&lt;T&gt; action searches: its search type and how the search runs.</summary>
    internal interface ISearchHandler<TSearchResult>
    {
        string Id { get; }

        string Name { get; }

        string NameModelField { get; }

        string IdModelField { get; }

        Task<IReadOnlyList<TSearchResult>> ExecuteSearchAsync(IContext context, XeroClient client, SearchOptions search_params);
    }
}
