/*
 * Implements the ArInvoice search handler. A query matching the id pattern fetches a single
 * invoice by id. Any other query goes to the client's search together with a sort order mapped
 * from the sort expression, and each result is streamed back. ShowSearchWindow wires a search
 * service, window options built from the display fields and a presenter seeded with earlier
 * results, then shows a modal dialog. One shared lookup-fields mapper converts field enums, field
 * names and sort orders on both paths.
 */
using System.Runtime.CompilerServices;
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.Common;
using PriraTor.Connectors.TalnoRel.Common.FieldExtractors;
using PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers;
using PriraTor.Connectors.TalnoRel.UI.Search.ArInvoices;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.UI.Wpf.SearchWindow;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.TalnoRel.Client.Actions;

internal class SearchArInvoices : ISearchHandler<ArInvoice>
{
    private readonly ArInvoiceLookupFieldsMapper _lookupFieldsMapper = new();

    public string DefaultDisplayValueFormat => "{invoiceNumber}";

    public string DefaultHiddenValueFormat => "{id}";

    /// <summary>
    /// A new replacer is built on each read of this property.
    /// </summary>
    public RecordPlaceholderReplacer<ArInvoice> PlaceholderReplacer => new(new ArInvoiceFieldExtractor());

    public IReadOnlyList<string> GetModelFields()
    {
        // Maps every ArInvoiceFields value to its string name and sorts the names alphabetically,
        // so callers get the field list in a stable order.
        return ((IEnumerable<ArInvoiceFields>)Enum.GetValues(typeof(ArInvoiceFields)))
            .Cast<ArInvoiceFields>()
            .Select(_lookupFieldsMapper.MapToString)
            .OrderBy(x => x)
            .ToArray();
    }

    public async IAsyncEnumerable<ArInvoice> ExecuteSearchAsync(
        IContext context,
        PrimeClient client,
        SearchOptions search_params,
        [EnumeratorCancellation] CancellationToken cancellation_token)
    {
        // A query matching the id pattern skips both the search and the sort mapping.
        if (Constants.IdQueryPattern.IsMatch(search_params.QueryExpression))
        {
            var id = Constants.IdQueryPattern.Match(search_params.QueryExpression).Groups["id"].Value;

            context.Logger.LogInformation("Getting Ar Invoice by Id");

            var arInvoice = await client.GetArInvoiceById(id, cancellation_token)
                .ConfigureAwait(false);

            // An id query yields exactly one record, then the iterator ends so the search branch
            // below never runs.
            yield return arInvoice;
            yield break;
        }

        context.Logger.LogInformation("Searching Ar Invoices");

        var sortOrder = _lookupFieldsMapper.MapToSortOrder(search_params.SortExpression);

        // await using disposes the client's enumerator when this iterator completes or is disposed
        // early.
        await using var enumerator = client.SearchArInvoices(
                search_params.QueryExpression,
                sortOrder,
                cancellation_token)
            .ConfigureAwait(false)
            .GetAsyncEnumerator();

        // Records are forwarded one at a time as the client yields them, so a caller can stop
        // partway through the results.
        while (await enumerator.MoveNextAsync())
        {
            yield return enumerator.Current;
        }
    }

    public (ActionResult, ArInvoice?) ShowSearchWindow(
        IContext context,
        PrimeClient client,
        SearchOptions search_params,
        IReadOnlyList<ArInvoice> initial_search_results)
    {
        var displayFields = search_params.DisplayFields
            .Select(_lookupFieldsMapper.MapToEnum)
            .ToArray();

        var sortOrder = _lookupFieldsMapper.MapToSortOrder(search_params.SortExpression);

        var searchService = new SearchArInvoicesService(
            client,
            search_params.QueryExpression,
            search_params.UseQueryExpressionInSearchWindow,
            sortOrder);

        var windowOptions = new SearchArInvoicesWindowOptions(displayFields);

        var searchPresenter = new SearchPresenter<ArInvoice>(
            searchService,
            windowOptions,
            context.Logger,
            new PriraTor.UI.Wpf.NullWindowPositioner(),
            initial_search_results);

        context.Logger.LogInformation("Showing Ar Invoices Search");

        // ShowDialog returns a nullable bool, and only true counts as a selection, so false and
        // null both fall through to Cancel.
        if (searchPresenter.ShowDialog() is true)
        {
            return (ActionResult.DataFetched, searchPresenter.SearchResult);
        }

        return (ActionResult.Cancel, null);
    }
}
