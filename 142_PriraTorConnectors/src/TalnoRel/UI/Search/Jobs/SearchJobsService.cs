/*
 * Runs job searches for the search window and configures that window. SearchJobsService maps the
 * user's field conditions to a query string, puts the optional filter expression in front of it,
 * and asks PrimeClient for matching jobs in the configured sort order. SearchJobsWindowOptions
 * sets the window title, the default search field and operator, and the columns shown, taken
 * either from a caller's list of JobFields or from a fixed default set. Both classes read their
 * mappings from a static SearchJobDisplayFields instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.TalnoRel.Api.Models.SearchFieldsMappers;
using PriraTor.Integrations.UI.Wpf.SearchWindow;

namespace PriraTor.Connectors.TalnoRel.UI.Search.Jobs
{
    public class SearchJobsService: ISearchService<Job>
    {
        readonly PrimeClient _client;
        private static readonly SearchJobDisplayFields _displayFields = new();
        /// <summary>
        /// Converts a list of FieldSearchCondition into the query fragment for the API, keyed by
        /// this file's display fields and the JobFields enum.
        /// </summary>
        private readonly SearchConditionMapper<JobSearchApiFieldsMapper, SearchJobDisplayFields, JobFields> _conditionMapper = new();

        /// <summary>
        /// The filter, its flag and the sort order are fixed for the service's lifetime. The filter
        /// is only applied when has_filter_applied is true and filter_expression is non-empty.
        /// </summary>
        public SearchJobsService(PrimeClient client, string filter_expression, bool has_filter_applied, SortOrder<JobFields> sort_order)
        {
            _client = client;
            FilterExpression = filter_expression;
            HasFilterApplied = has_filter_applied;
            SortOrder = sort_order;
        }

        /// <summary>
        /// Only these six fields can be searched, in this order. The array is built once per
        /// instance from the static mappings, which are initialised before any instance exists.
        /// </summary>
        public IReadOnlyList<SearchableField> SearchableFields { get; } = new[] {
            _displayFields.JobNumber.MakeSearchableField(),
            _displayFields.Description.MakeSearchableField(),
            _displayFields.AddressAddressLine1.MakeSearchableField(),
            _displayFields.AddressSuburb.MakeSearchableField(),
            _displayFields.AddressState.MakeSearchableField(),
            _displayFields.AddressPostcode.MakeSearchableField(),
        };

        /// <summary>
        /// Example: filter "X" with sub_query "Y" gives "X,Y", and with an empty sub_query gives
        /// "X". When the flag is false or the filter is empty, sub_query is returned unchanged,
        /// even if it is empty.
        /// </summary>
        private string CombineQuery(string sub_query)
        {
            if (HasFilterApplied && !string.IsNullOrEmpty(FilterExpression))
            {
                if (!string.IsNullOrEmpty(sub_query)) return FilterExpression + "," + sub_query;
                else return FilterExpression;
            }
            else
            {
                return sub_query;
            }
        }

        /// <summary>
        /// Each call maps, then combines, then queries, in that order. The token is passed both to
        /// the client call and to list collection, so cancellation can stop either step, and all
        /// results are gathered into a list before returning.
        /// </summary>
        public async Task<IEnumerable<Job>> Search(IReadOnlyList<FieldSearchCondition> search_conditions, CancellationToken token)
        {
            var sub_query = _conditionMapper.MapSearchConditions(search_conditions);
            var combined_query = CombineQuery(sub_query);
            return await _client.SearchJobs(combined_query, SortOrder, token).ToListAsync(token);
        }

        public bool HasFilterApplied { get; }
        public string? FilterExpression { get; }
        public SortOrder<JobFields> SortOrder { get; }
    }


    public record SearchJobsWindowOptions : SearchWindowOptions
    {
        private static readonly SearchJobDisplayFields _displayFields = new SearchJobDisplayFields();

        /// <summary>
        /// Tells the compiler that this constructor sets the base record's required members, so
        /// callers can write new SearchJobsWindowOptions() without an object initializer.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SetsRequiredMembers]

        public SearchJobsWindowOptions(IReadOnlyList<JobFields>? display_fields = null)
        {
            WindowTitle = "Search for Jobs";

            // The window opens with Description as the search field and the Like operator.
            DefaultSearchFieldId = _displayFields.Description.MemberPath;
            DefaultSearchOperatorId = SearchOperators.LikeOperator.Id;

            // Columns are the Fields entries whose key is in display_fields, so their order
            // follows Fields' enumeration, not the list. Duplicates in the list yield one column,
            // and keys missing from Fields are ignored. A null or empty list falls back to the
            // eight defaults below.
            if (display_fields?.Any() == true)
                DisplayColumns = _displayFields.Fields
                    .Where(x => display_fields.Contains(x.Key))
                    .Select(x => x.Value.MakeColumnName())
                    .ToList();
            else
                DisplayColumns = new[]
                {
                    _displayFields.JobType.MakeColumnName(),
                    _displayFields.JobNumber.MakeColumnName(),
                    _displayFields.Description.MakeColumnName(),
                    _displayFields.ExcessAmount.MakeColumnName(),
                    _displayFields.AddressAddressLine1.MakeColumnName(),
                    _displayFields.AddressSuburb.MakeColumnName(),
                    _displayFields.AddressState.MakeColumnName(),
                    _displayFields.AddressPostcode.MakeColumnName(),
                };
        }
    }
}
