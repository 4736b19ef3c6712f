/*
 * Defines what a search handler for one model type provides: a search type and label, the
 * selectable model fields with display text, a translation from a model field to the search API's
 * field name, and a streamed search.
 */
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.Common.FieldExtractors;
using PriraTor.WebApps.Connectors.Sdk;

namespace PriraTor.Connectors.TalnoRel.Actions;

internal interface ISearchHandler<TModel>
{
    (string Type, string Label) SearchType { get; }
    string NameFieldId { get; }
    IFieldExtractor<TModel> FieldExtractor { get; }

    IReadOnlyList<(string Value, string Display)> GetModelFields();
    string ConvertModelFieldToSearch(string modelField);

    IAsyncEnumerable<TModel> ExecuteSearchAsync(
        IContext context,
        PrimeClient client,
        SearchOptions searchParams,
        CancellationToken cancellationToken);
}
