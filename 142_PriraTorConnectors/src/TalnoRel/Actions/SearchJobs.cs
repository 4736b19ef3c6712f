/*
 * Serves as the search handler for jobs. It lists the job fields that can be searched, each with
 * its display name, and turns a model field name into the search API's field name. It runs a
 * search that yields jobs as an async stream. A query matching the id pattern is answered by a
 * single fetch by id. Any other query goes to the client's job search, sorted by an order mapped
 * from the sort expression.
 */
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;
using PriraTor.Connectors.TalnoRel.Api.Models.SearchFieldsMappers;
using PriraTor.Connectors.TalnoRel.Common;
using PriraTor.Connectors.TalnoRel.Common.FieldExtractors;
using PriraTor.Connectors.TalnoRel.Common.LookupFieldsMappers;
using PriraTor.Connectors.TalnoRel.UI.Search.Jobs;
using PriraTor.WebApps.Connectors.Sdk;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.TalnoRel.Actions
{
    internal class SearchJobs : ISearchHandler<Job>
    {
        private readonly JobLookupFieldsMapper _lookupFieldsMapper = new JobLookupFieldsMapper();
        private readonly SearchJobDisplayFields _displayFields = new SearchJobDisplayFields();
        private readonly JobSearchApiFieldsMapper _searchApiFieldsMapper = new JobSearchApiFieldsMapper();

        public (string, string) SearchType => ("SearchJobs", "Search for Jobs");
        public string NameFieldId => "description";
        /// <summary>
        /// Each access creates a new extractor instance.
        /// </summary>
        public IFieldExtractor<Job> FieldExtractor => new JobFieldExtractor();

        public IReadOnlyList<(string, string)> GetModelFields()
        {
            // Keeps only enum values that have a display entry, then drops any whose lookup name
            // maps to null, and sorts by that lookup name.
            var fields = Enum
                .GetValues(typeof(JobFields))
                .Cast<JobFields>()
                .Where(x => _displayFields.Fields.ContainsKey(x))
                .Select(x => (_lookupFieldsMapper.MapToString(x), _displayFields.Fields[x].DisplayName))
                .Where(x => x.Item1 != null)
                .OrderBy(x => x.Item1)
                .ToArray();

            return fields;
        }

        public string ConvertModelFieldToSearch(string modelField)
        {
            // Goes from model name to enum to API field name; what happens with an unknown name is
            // decided by the two mappers.
            var field = _lookupFieldsMapper.MapToEnum(modelField);
            var jobField = _searchApiFieldsMapper.Map(field);
            return jobField;
        }

        public async IAsyncEnumerable<Job> ExecuteSearchAsync(
            IContext context, 
            PrimeClient client, 
            SearchOptions searchParams, 
            [EnumeratorCancellation] CancellationToken cancellationToken)
        {
            // An id query takes precedence over a general search, and the named group "id"
            // supplies the value passed to the client.
            if (Constants.IdQueryPattern.IsMatch(searchParams.QueryExpression))
            {
                var m = Constants.IdQueryPattern.Match(searchParams.QueryExpression);
                var id = m.Groups["id"].Value;

                context.Logger.LogInformation("Getting Job by Id");
                var result = await client.GetJobById(id, cancellationToken).ConfigureAwait(false);
                yield return result;
                    
                // Ends the stream here so the general search below does not also run for an id
                // query.
                yield break;
            }

            context.Logger.LogInformation("Searching Jobs");
            var sortOrder = _lookupFieldsMapper.MapToSortOrder(searchParams.SortExpression);

            // Items are passed on as the client yields them, and the cancellation token flows
            // through to the client.
            await foreach (var item in client.SearchJobs(searchParams.QueryExpression, sortOrder, cancellationToken).ConfigureAwait(false))
            {
                yield return item;
            }
        } 
    }
}
