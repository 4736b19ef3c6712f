/*
 * Runs contact searches for the search window. The user's field conditions become a query string
 * through the condition mapper. A preset filter expression is prepended when one is applied. The
 * client is then queried with the stored sort order, and all results are collected into a list
 * before returning.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel.Api.Models.Requests;
using PriraTor.Connectors.TalnoRel.Api.Models.SearchFieldsMappers;
using PriraTor.Integrations.UI.Wpf.SearchWindow;


namespace PriraTor.Connectors.TalnoRel.UI.Search.Contacts;

using Api = PriraTor.Connectors.TalnoRel.Api.Models.Responses;


    public class SearchContactsService : ISearchService<Api.Contact> {
        /// <summary>
        /// Everything passed in is fixed for the life of the service, so a different filter or sort
        /// needs a new instance.
        /// </summary>
        public SearchContactsService(
            PrimeClient client,
            string filter_expression,
            bool has_filter_applied,
            SortOrder<ContactFields> sort_order)
        {
            _client = client;
            FilterExpression = filter_expression;
            HasFilterApplied = has_filter_applied;
            
            SortOrder = sort_order;
        }

        private readonly PrimeClient _client;
        private readonly SearchConditionMapper<ContactSearchApiFieldsMapper, SearchContactsDisplayFields, ContactFields> _conditionMapper = new();
        /// <summary>
        /// Static so that the `SearchableFields` initializer, which runs per instance, can read it;
        /// static fields are ready before any instance exists.
        /// </summary>
        private static readonly SearchContactsDisplayFields _displayFields = new();

		 
        /// <summary>
        /// Only these seven fields appear as search choices, even though the mapper covers every
        /// contact field.
        /// </summary>
        public IReadOnlyList<SearchableField> SearchableFields { get; } = new[]
        {
            _displayFields.Name.MakeSearchableField(),
            _displayFields.ContactEmail.MakeSearchableField(),
            _displayFields.ContactType.MakeSearchableField(),
            _displayFields.AddressAddressLine1.MakeSearchableField(),
            _displayFields.AddressSuburb.MakeSearchableField(),
            _displayFields.AddressState.MakeSearchableField(),
            _displayFields.AddressPostcode.MakeSearchableField()
        };

        /// <summary>
        /// Joins with a comma. Filter "A" and sub-query "B" give "A,B", and an empty sub-query
        /// gives just "A". With no filter applied, or an empty filter, the sub-query is returned
        /// unchanged, even if it is null or empty.
        /// </summary>
        private string CombineQuery(string sub_query)
        {
            if (HasFilterApplied && !string.IsNullOrEmpty(FilterExpression))
            {
                if (!string.IsNullOrEmpty(sub_query))
                    return $"{FilterExpression},{sub_query}";
                else
                    return FilterExpression;
            }
            else
                return sub_query;
        }

		 public async Task<IEnumerable<Api.Contact>> Search(IReadOnlyList<FieldSearchCondition> search_conditions, CancellationToken token)
        {
            var search_constraint = _conditionMapper.MapSearchConditions(search_conditions);
            var search_query = CombineQuery(search_constraint);
            // The token goes both to the client call and to the enumeration, so cancelling stops
            // paging partway. The whole result set is held in memory.
            return await _client.SearchContacts(search_query, SortOrder, token).ToListAsync(token);
        }

		
            

        public bool HasFilterApplied { get; }
        public  string FilterExpression { get; }
        
         public SortOrder<ContactFields> SortOrder { get; }

        }
