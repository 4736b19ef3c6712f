/*
 * Exposes Leap cards as one searchable type and runs card searches against the Leap API.
 * GetSearchTypesAsync advertises five card fields. Search splits an Or query into separate
 * requests, turns each into a Leap advanced-search body with QueryConvert, posts it through the
 * LeapClient, and merges the returned cards into search nodes keyed by CardId. No extra settings
 * are read or defined, so a search depends only on the query and the client passed in.
 */
using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Leap.ApiClients.Models;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Leap.Service.Actions
{
    /// <summary>
    /// Uses the base SearchSettings type; LoadAdditionalSettings returns the settings unchanged and
    /// AppendSettingDefinitions adds none.
    /// </summary>
    internal class SearchCards : ISearchHandler<SearchSettings>
    {
        public SearchSettings LoadAdditionalSettings(IContext context, ISettings action_settings, SearchSettings existing_settings)
        {
            return existing_settings;
        }

        public void AppendSettingDefinitions(IContext context, ISettings search_settings)
        {
        }

        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
        {
            // Only Equals is offered on every field; QueryConvert does not forward the chosen
            // operator to Leap.
            var operators = new FilterOperators[] { FilterOperators.Equals};

            var cards_search_type = new SearchType("Cards", "Cards");

            // Field ids double as Leap term names: QueryConvert parses each FieldId into
            // AdvancedCardSearch.TermNameEnum, so an id with no matching enum member makes that
            // parse throw.
            var fields = new List<SearchField>
            {
                new("Fullname", "Full Name", operators),
                new("Emailaddress", "Email Address", operators),
                new("Cardtype", "Card Type", operators),
                new("Address", "Address", operators),
                new("Contactnumbers", "Contact Number", operators),
            };

            cards_search_type.Fields.AddRange(fields);

            return Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, [cards_search_type]));
        }

        public async Task<(IEnumerable<SearchNode>?, SearchNodesResult?)> Search(SearchQuery search_query, SearchSettings search_settings, LeapClient client, CancellationToken cancellation_token)
        {
            // An Or query is sent as one And query per filter (one with no filters when it has
            // none) and the matches are merged.
            var queries = search_query.Operator == LogicalOperators.And ? [search_query]
                : search_query.Filters.Select(filter => new SearchQuery { Filters = { filter } }).DefaultIfEmpty(new SearchQuery()).ToList();

            var cards = new List<CloudSearchCardDetails>();
            var result = default(ClientResult<List<CloudSearchCardDetails>>);
            // queries always holds at least one entry, so result is assigned before it is read
            // below; a failed call stops the loop and leaves result holding that failure.
            foreach (var query in queries)
            {
                result = await client.CardsSearchPostAsync(QueryConvert(query)).ConfigureAwait(false);
                if (!result.Success)
                    break;
                cards.AddRange(result.Value);
            }

            if (result.Success)
            {
                // A card that matches several Or filters comes back once per request, and
                // DistinctBy keeps its first copy, e.g. a card found by both a Fullname and an
                // Emailaddress filter yields one node; only the first contact number is kept, or
                // null when the list is null or empty.
                return (cards.DistinctBy(card => card.CardId).Select(card => new SearchNode()
                {
                    Id = card.CardId,
                    IsContainer = false,
                    Name = card.Fullname,
                    HasChildren = false,
                    Properties = new Dictionary<string, string>()
                    {
                        { "CardId", card.CardId },
                        { "Fullname", card.Fullname },
                        { "Emailaddress", card.Emailaddress },
                        { "Cardtype", card.Cardtype },
                        { "Address", card.Address },
                        { "Contactnumbers", card.Contactnumbers?.FirstOrDefault() }
                    }
                }), null);
            }
            else
            {
                // Cards gathered from earlier Or branches are dropped, and only the failing call's
                // status and message are returned.
                return (null, new SearchNodesResult(result.ToStatusCode(), result.ErrorMessage));
            }
        }

        /// <summary>
        /// Builds the Leap request body for an And query with one term per filter, in filter order;
        /// an And query with no filters gives an empty term list.
        /// </summary>
        private static AdvancedCardSearchQuery? QueryConvert(SearchQuery search_query)
        {
            //leap only supports & 
            if (search_query.Operator == LogicalOperators.And)
            {
                var search_query_terms = new AdvancedCardSearchQuery()
                {
                    SearchTerms = []
                };

                foreach (var filter in search_query.Filters)
                {
                    // Matches FieldId to a term name while ignoring case, so "Fullname" and
                    // "fullname" both parse; an unknown id throws ArgumentException, which
                    // propagates out of Search.
                    var term_enum = (AdvancedCardSearch.TermNameEnum)Enum.Parse(typeof(AdvancedCardSearch.TermNameEnum), filter.FieldId, true);

                    // Every term uses Contains with the filter's Value, whatever operator the
                    // filter holds.
                    var search_term = new AdvancedCardSearch()
                    {
                        TermName = term_enum,
                        TermOption = AdvancedCardSearch.TermOptionEnum.Contains,
                        TermValue = filter.Value
                    };

                    search_query_terms.SearchTerms.Add(search_term);
                }

                return search_query_terms;
            }

            // An Or query yields null; Search passes only And queries here.
            return null;
        }

        /// <summary>
        /// Declares the five card properties and their display names; the keys match those that
        /// Search puts in each node's Properties.
        /// </summary>
        public NodeProperty[] NodeProperties { get; } = [
            new("Fullname", "Full Name", NodePropertyTypes.String),
            new("Emailaddress", "Email Address", NodePropertyTypes.String),
            new("Cardtype", "Card Type", NodePropertyTypes.String),
            new("Address", "Address", NodePropertyTypes.String),
            new("Contactnumbers", "Contact Numbers", NodePropertyTypes.String)
        ];
    }
}
