/*
 * Runs AR invoice searches for the connector: it lists the fields a user can pick, turns those
 * field names into the search API's names, and runs a query either as a lookup by id or as a
 * streamed search. The three mappers held as fields tie these steps together, because the lookup
 * mapper's string names are shared by the field list, the field translation and the sort order.
 */
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models.Common;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.Api.Models.SearchFieldsMappers;
using PriraTor.Connectors.TalnoRel.Common;
using PriraTor.Connectors.TalnoRel.Common.FieldExtractors;
using PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers;
using PriraTor.Connectors.TalnoRel.UI.Connector;
using PriraTor.Connectors.TalnoRel.UI.Search.ArInvoices;
using PriraTor.WebApps.Connectors.Sdk;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.TalnoRel.Actions;

internal class SearchArInvoices : ISearchHandler<ArInvoice>
{
    private readonly ArInvoiceLookupFieldsMapper _lookupFieldsMapper = new();
    private readonly SearchArInvoicesDisplayFields _displayFields = new();
    private readonly ArInvoiceSearchApiFieldsMapper _searchApiFieldsMapper = new();

    public (string, string) SearchType => ("SearchArInvoices",
        "Search for Ar Invoices");

    public string NameFieldId => "invoiceNumber";

    public IFieldExtractor<ArInvoice> FieldExtractor => new ArInvoiceFieldExtractor();

    /// <summary>
    /// Only enum values that have a display entry are offered, each as a pair of lookup string and
    /// display name, sorted by the lookup string.
    /// </summary>
    public IReadOnlyList<(string, string)> GetModelFields() =>
        Enum.GetValues(typeof(ArInvoiceFields))
            .Cast<ArInvoiceFields>()
            .Where(x => _displayFields.Fields.ContainsKey(x))
            .Select(x => (_lookupFieldsMapper.MapToString(x), _displayFields.Fields[x].DisplayName))
            .OrderBy(x => x.Item1)
            .ToArray();

    public string ConvertModelFieldToSearch(string modelField)
    {
        // The string goes through the enum first, so a field has to be known to both mappers to
        // translate.
        var field = _lookupFieldsMapper.MapToEnum(modelField);
        var searchApiField = _searchApiFieldsMapper.Map(field);
        return searchApiField;
    }

    public async IAsyncEnumerable<ArInvoice> ExecuteSearchAsync(
        IContext context,
        PrimeClient client,
        SearchOptions searchParams,
        [EnumeratorCancellation] CancellationToken cancellationToken)
    {
        // A query matching the id pattern skips search and yields exactly one invoice, using the
        // pattern's "id" group.
        if (Constants.IdQueryPattern.IsMatch(searchParams.QueryExpression))
        {
            var match = Constants.IdQueryPattern.Match(searchParams.QueryExpression);
            var id = match.Groups["id"].Value;
            context.Logger.LogInformation("Getting Ar Invoice by Id");
            var arInvoice = await client.GetArInvoiceById(id, cancellationToken).ConfigureAwait(false);
            yield return arInvoice;
        }
        else
        {
            context.Logger.LogInformation("Searching Ar Invoices");
            var sort = _lookupFieldsMapper.MapToSortOrder(searchParams.SortExpression);
            // Items are yielded as they arrive, so a caller can stop early, and the token reaches
            // the client call.
            await foreach (var item in client.SearchArInvoices(searchParams.QueryExpression, sort, cancellationToken).ConfigureAwait(false))
            {
                yield return item;
            }
        }
    }
}
