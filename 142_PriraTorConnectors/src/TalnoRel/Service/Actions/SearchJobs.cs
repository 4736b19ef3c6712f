/*
 * Runs the job search action: it lists the job fields that can be searched, maps model field names
 * to search API field names, and executes a query against the client. Execution takes one of two
 * paths. A query matching the id pattern fetches a single job by that id. Any other query is sent,
 * with a sort order derived from the sort expression, to the client's job search, and the results
 * are streamed back. Each handler instance holds its own three mapper and display-field objects,
 * which back every lookup.
 */
using System.Runtime.CompilerServices;
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.Api.Models.SearchFieldsMappers;
using PriraTor.Connectors.TalnoRel.Common;
using PriraTor.Connectors.TalnoRel.Common.FieldExtractors;
using PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers;
using PriraTor.Connectors.TalnoRel.UI.Search.Jobs;
using PriraTor.Connectors.Sdk.Service;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.TalnoRel.Service.Actions;

internal class SearchJobs : ISearchHandler<Job>
{
    public (string, string) SearchType => ("SearchJobs", "Search for Jobs");

    public string NameFieldId => nameof(Job.description);

    public IFieldExtractor<Job> FieldExtractor => new JobFieldExtractor();

    public IReadOnlyList<(string, string)> GetModelFields()
    {
        // A field is listed only if it has a display entry and maps to a non-null model name.
        // Results are ordered by model field name, which gives callers a stable sequence.
        var fields = Enum.GetValues(typeof(JobFields))
                         .Cast<JobFields>()
                         .Where(x => _displayFields.Fields.ContainsKey(x))
                         .Select(x => (model_field: _lookupFieldsMapper.MapToString(x), display_name: _displayFields.Fields[x].DisplayName))
                         .Where(x => x.model_field is not null)
                         .OrderBy(x => x.model_field)
                         .ToArray();
        return fields;
    }

    public string? ConvertModelFieldToSearch(string model_field)
    {
        // Works in two steps: the model field name becomes the enum value, and that value becomes
        // the search API name, which may be null.
        var field = _lookupFieldsMapper.MapToEnum(model_field);
        return _searchApiFieldsMapper.Map(field);
    }

    /// <summary>
    /// [EnumeratorCancellation] lets a token supplied through WithCancellation reach this iterator.
    /// </summary>
    public async IAsyncEnumerable<Job> ExecuteSearchAsync(IContext context, PrimeClient client, SearchOptions search_params, [EnumeratorCancellation] CancellationToken cancellation_token)
    {
        if (Constants.IdQueryPattern.IsMatch(search_params.QueryExpression))
        {
            // The id is the value of the named "id" group in the same pattern that selected this
            // branch.
            var jobId = Constants.IdQueryPattern.Match(search_params.QueryExpression)
                .Groups["id"]
                .Value;

            context.Logger.LogInformation("Getting Job by Id");
            Job? job = await client.GetJobById(jobId, cancellation_token)
                .ConfigureAwait(false);

            yield return job!;
        }
        else
        {
            context.Logger.LogInformation("Searching Jobs");
            // The sort expression is turned into the client's sort order before the search starts.
            var sort_order = _lookupFieldsMapper.MapToSortOrder(search_params.SortExpression);
            await foreach (var job in client.SearchJobs(search_params.QueryExpression, sort_order, cancellation_token)
                                 .ConfigureAwait(false))
            {
                yield return job;
            }
        }
    }

    private readonly JobLookupFieldsMapper _lookupFieldsMapper = new();
    private readonly SearchJobDisplayFields _displayFields = new();
    private readonly JobSearchApiFieldsMapper _searchApiFieldsMapper = new();
}
