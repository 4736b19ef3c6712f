/*
 * Runs AR invoice searches for the connector, and also lists the searchable model fields and turns
 * a model field id into the search API's field name. A query that matches the id pattern fetches
 * one invoice by id. Any other query goes to the client's search with a sort order mapped from the
 * sort expression, and the results are streamed back as they arrive.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.TalnoRel.Common;
using PriraTor.Connectors.TalnoRel.Common.FieldExtractors;
using PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.UI.Search.ArInvoices;
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models.SearchFieldsMappers;

namespace PriraTor.Connectors.TalnoRel.Service.Actions;

internal class SearchArInvoices : ISearchHandler<ArInvoice>
{
    private readonly ArInvoiceLookupFieldsMapper _lookupFieldsMapper = new();
    private readonly SearchArInvoicesDisplayFields _displayFields = new();
    private readonly ArInvoiceSearchApiFieldsMapper _searchApiFieldsMapper = new();

    public (string, string) SearchType => ("SearchArInvoices", "Search for Ar Invoices");

    public string NameFieldId => "invoiceNumber";
    public IFieldExtractor<ArInvoice> FieldExtractor => new ArInvoiceFieldExtractor();

    /// <summary>
    /// Only enum members that have a display entry are kept, so fields without display settings are
    /// never offered. Each is returned as an (id string, display name) pair, sorted by id.
    /// </summary>
    public IReadOnlyList<(string, string)> GetModelFields()
    {
        return
        [
            .. ((ArInvoiceFields[])Enum.GetValues(typeof(ArInvoiceFields))).Where(x => _displayFields.Fields.ContainsKey(x))
            .Select(x => (Id: _lookupFieldsMapper.MapToString(x), Name: _displayFields.Fields[x].DisplayName))
            .OrderBy(x => x.Id)
        ];
    }
    /// <summary>
    /// The mapping has two steps: the model field string becomes an enum through the lookup mapper,
    /// then that enum is mapped to the search API's name.
    /// </summary>
    public string ConvertModelFieldToSearch(string model_field)
    {
        ArInvoiceFields field = _lookupFieldsMapper.MapToEnum(model_field);
        return _searchApiFieldsMapper.Map(field);
    }
    public async IAsyncEnumerable<ArInvoice> ExecuteSearchAsync(IContext context, PrimeClient client, SearchOptions search_params, [EnumeratorCancellation] CancellationToken cancellation_token)
    {
        if (Constants.IdQueryPattern.IsMatch(search_params.QueryExpression))
        {
            // The pattern is matched a second time only to read its named "id" group.
            string id = Constants.IdQueryPattern.Match(search_params.QueryExpression).Groups["id"].Value;
            context.Logger.LogInformation("Getting Ar Invoice by Id");
            yield return await client.GetArInvoiceById(id, cancellation_token).ConfigureAwait(false);
        }
        else
        {
            context.Logger.LogInformation("Searching Ar Invoices");
            var sort_order = _lookupFieldsMapper.MapToSortOrder(search_params.SortExpression);
            // Invoices are yielded one at a time, so a caller can stop early. The token given to
            // the enumerator also reaches the client's search.
            await foreach (var invoice in client.SearchArInvoices(search_params.QueryExpression, sort_order, cancellation_token).ConfigureAwait(false))
            {
                yield return invoice;
            }
        }
    }
}
