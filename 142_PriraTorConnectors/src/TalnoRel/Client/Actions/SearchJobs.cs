/*
 * Runs a job lookup in one of two ways: a query matching the ID pattern fetches a single job by
 * its key, and any other query streams search results in a mapped sort order. ShowSearchWindow
 * builds a search service and presenter from the same options and shows a modal dialog. It returns
 * the chosen job only when the dialog reports true. One field mapper serves field listing, sort
 * mapping and display-field mapping.
 */
namespace PriraTor.Connectors.TalnoRel.Client.Actions;

using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml.Serialization;
using Api;
using Api.Models.Fields;
using Api.Models.Requests;
using Api.Models.Responses;
using Common;
using Common.FieldExtractors;
using Common.LookupFieldsMappers;
using Microsoft.Extensions.Logging;
using Sdk.Client;
using UI.Search.Jobs;
using PriraTor.Integrations.UI.Wpf.SearchWindow;
using PriraTor.UI.Wpf;

internal class SearchJobs : ISearchHandler<Job>
{
    private readonly JobLookupFieldsMapper _lookupFieldsMapper = new JobLookupFieldsMapper();

    public string DefaultDisplayValueFormat => "{description}";
    public string DefaultHiddenValueFormat => "{id}";
    /// <summary>
    /// A new replacer is built on every access of this property.
    /// </summary>
    public RecordPlaceholderReplacer<Job> PlaceholderReplacer => new(new JobFieldExtractor());

    public IReadOnlyList<string> GetModelFields()
        => Enum.GetValues<JobFields>().Cast<JobFields>().Select(_lookupFieldsMapper.MapToString).OrderBy(x => x).ToArray();

    public async IAsyncEnumerable<Job> ExecuteSearchAsync(IContext context, PrimeClient client,
        SearchOptions search_params, [EnumeratorCancellation] CancellationToken cancellation_token)
    {
        // The ID pattern is tested first, so a matching query never reaches free-text search; its
        // named group "id" supplies the key.
        if (Constants.IdQueryPattern.IsMatch(search_params.QueryExpression))
        {
            var Id = Constants.IdQueryPattern.Match(search_params.QueryExpression).Groups["id"].Value;

            context.Logger.LogInformation("Getting Job by Id");

            Job? res = null;
            res = await client.GetJobById(Id, cancellation_token).ConfigureAwait(false);
            // The lookup result is yielded as it is, so a null result reaches the consumer instead
            // of being skipped.
            yield return res;
        }
        else
        {
            context.Logger.LogInformation("Searching Jobs");
            var sortOrder = _lookupFieldsMapper.MapToSortOrder(search_params.SortExpression);

            await foreach (Job? res in client.SearchJobs(search_params.QueryExpression, sortOrder, cancellation_token)
                               .ConfigureAwait(false))
                yield return res;
        }
    }

    public (ActionResult, Job?) ShowSearchWindow(IContext context, PrimeClient client,
        SearchOptions search_params, IReadOnlyList<Job> initial_search_results)
    {
        var displayFields = search_params.DisplayFields.Select(_lookupFieldsMapper.MapToEnum)
            .ToArray();
        
        var sortOrder = _lookupFieldsMapper.MapToSortOrder(search_params.SortExpression);

        var service = new SearchJobsService(client, search_params.QueryExpression,
            search_params.UseQueryExpressionInSearchWindow, sortOrder);
        var windowOptions = new SearchJobsWindowOptions(displayFields);
        var conn_window = new SearchPresenter<Job>(service, windowOptions,
            context.Logger, new NullWindowPositioner(), initial_search_results);
        
        context.Logger.LogInformation("Showing Jobs Search");

        var result = conn_window.ShowDialog();
        // ShowDialog returns bool?, so both false and null count as Cancel.
        if (result.GetValueOrDefault())
        {
            return (ActionResult.OK, conn_window.SearchResult);
        }

        return (ActionResult.Cancel, null);
    }
}
