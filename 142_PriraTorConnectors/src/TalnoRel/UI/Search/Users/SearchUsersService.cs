/*
 * Runs a user search from the search window. The condition mapper turns the entered conditions
 * into a query string, CombineQuery puts the filter expression fixed at construction in front of
 * it, and the client's user search runs with the stored sort order. Only first name, last name and
 * email are offered as searchable fields.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Integrations.UI.Wpf.SearchWindow;

namespace PriraTor.Connectors.TalnoRel.UI.Search.Users
{
    public class SearchUsersService : ISearchService<User>
    {
        private readonly PrimeClient _client;
        /// <summary>
        /// The field is static because SearchableFields is set by a field initializer, and such
        /// initializers cannot read instance fields.
        /// </summary>
        private static readonly SearchUserDisplayFields _displayFields = new SearchUserDisplayFields();

        private readonly SearchConditionMapper<Api.Models.SearchFieldsMappers.UserSearchApiFieldsMapper, SearchUserDisplayFields, UserFields> _conditionMapper =
            new SearchConditionMapper<Api.Models.SearchFieldsMappers.UserSearchApiFieldsMapper, SearchUserDisplayFields, UserFields>();

        public IReadOnlyList<SearchableField> SearchableFields { get; } = new[]
        {
            _displayFields.FirstName.MakeSearchableField(),
            _displayFields.LastName.MakeSearchableField(),
            _displayFields.Email.MakeSearchableField(),
        };

        public SearchUsersService(PrimeClient client,
            string filter_expression, bool has_filter_applied, SortOrder<UserFields> sort_order)
        {
            _client = client;
            FilterExpression = filter_expression;
            HasFilterApplied = has_filter_applied;
            SortOrder = sort_order;
        }

        /// <summary>
        /// Examples: filter "a" with sub-query "b" gives "a,b". Filter "a" with an empty sub-query
        /// gives "a". When no filter is applied, or the expression is empty, the sub-query comes
        /// back unchanged, even if it is empty or null.
        /// </summary>
        private string CombineQuery(string sub_query)
        {
            if (HasFilterApplied && !string.IsNullOrEmpty(FilterExpression))
            {
                if (!string.IsNullOrEmpty(sub_query))
                {
                    return $"{FilterExpression},{sub_query}";
                }

                return FilterExpression;
            }

            return sub_query;
        }

        public async Task<IEnumerable<User>> Search(IReadOnlyList<FieldSearchCondition> search_conditions, CancellationToken token)
        {
            string query = _conditionMapper.MapSearchConditions(search_conditions);

            string q = CombineQuery(query);

            // Every result is gathered into a list before the method returns, so the whole result
            // set is held in memory, and the token can cancel both the request and the collection.
            return await _client.SearchUsers(q, SortOrder, token).ToListAsync(token);
        }

        public bool HasFilterApplied { get; }
        public string FilterExpression { get; }
        public SortOrder<UserFields> SortOrder { get; }        
    }
}
