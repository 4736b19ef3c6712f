/*
 * Finds card records for a search action. A query that is an AND grouping becomes an advanced card
 * search sent to the server, and the server's results are filtered again locally by the full
 * query. Any other query, including null, fetches every card, maps each to the same
 * CloudSearchCardDetails shape, and filters locally when a query exists. Cancelled requests yield
 * an empty collection; other failures throw with the service's message.
 */
using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Leap.ApiClients.Models;
using PriraTor.Connectors.Leap.UI.WPF.ViewModels;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Shared.Search.Evaluation;
using PriraTor.Connectors.Shared.Search.Parsing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Leap.Client.Actions
{
	class SearchCards : ISearchHandler<SearchSettings>
	{
		/// <summary>
		/// QueryConvert parses condition field names against this enum.
		/// </summary>
		public System.Type PrimaryAndFallbackSearchType { get; } = typeof(AdvancedCardSearch.TermNameEnum);
		public System.Type DisplayAndHiddenSearchType { get; } = typeof(CloudSearchCardDetails);

		public SearchSettings LoadAdditionalSettings(IContext context, ISettings action_settings, SearchSettings existing_settings)
		{
			return existing_settings;
		}

		public void AppendSettingDefinitions(IContext context, ISettings kfi_field_settings)
		{
		}

		public SearchWindowViewModel GenerateSearchViewModel()
		{
			return new SearchCardsViewModel();
		}

		public async Task<IReadOnlyCollection<object>> LookupItems(IContext context, LeapClient client, SearchSettings search_settings, ISearchElement query)
        {
            // Null unless the query is an AND grouping, so this decides between a server-side
            // search and fetching the whole card list.
            var search = QueryConvert(query);
            if (search is not null)
            {
                var result = await client.CardsSearchPostAsync(search).ConfigureAwait(false);
                if (result.Success)
                {
                    if (query is not null)
                    {
                        // The server applied each condition only as a Contains match and skipped
                        // non-condition children, so the whole query is evaluated again here with
                        // its own operators and any nested groups.
                        var condConvert = new SearchElementToExpressionConverter<CloudSearchCardDetails>(new ObjectConditionFactory<CloudSearchCardDetails>());
                        var cond = condConvert.Convert(query);

                        return result.Value.Where(cond.Evaluate).ToArray();
                    }
                    else
                        return result.Value;
                }
                else
                {
                    if (result.Cancelled)
                        return Enumerable.Empty<object>() as IReadOnlyCollection<object>;

                    throw new Exception(result.ErrorMessage);
                }
            }
            else
            {
                var result = await client.CardGetCardsAsync().ConfigureAwait(false);
                if (result.Success)
                {
                    // Maps each card to CloudSearchCardDetails so the local filter sees the same
                    // fields as the search path; the email is the first web address of type Email
                    // or null, and phone numbers become strings.
                    var cards = result.Value.Data.Select(x => new CloudSearchCardDetails { CardId = $"{x.CardId}", Cardtype = $"{x.Type}", Emailaddress = x.WebAddresses?.FirstOrDefault(y => y.Type == CardsReadWebAddress.TypeEnum.Email)?.Value, Fullname = x.FullName, Contactnumbers = x.PhoneNumbers?.Select(y => $"{y}").ToList(), Shortname = x.ShortName }).ToArray();
                    if (query is not null)
                    {
                        var condConvert = new SearchElementToExpressionConverter<CloudSearchCardDetails>(new ObjectConditionFactory<CloudSearchCardDetails>());
                        return cards.Where(condConvert.Convert(query).Evaluate).ToArray();
                    }
                    return cards;
                }
                else
                {
                    if (result.Cancelled)
                        return Enumerable.Empty<object>() as IReadOnlyCollection<object>;

                    throw new Exception(result.ErrorMessage);
                }

            }
        }

		private static AdvancedCardSearchQuery QueryConvert(ISearchElement search_expression)
		{
			if (search_expression is AndSearchGrouping group)
			{
				var searches = group.Where(x => x is SearchCondition).Cast<SearchCondition>();
				var query = new AdvancedCardSearchQuery() { SearchTerms = new List<AdvancedCardSearch>() };

				foreach (var search in searches)
				{
					// Enum.Parse ignores case and throws when the field names no member.
					var name = (AdvancedCardSearch.TermNameEnum)Enum.Parse(typeof(AdvancedCardSearch.TermNameEnum), search.Field, true);
					var term = new AdvancedCardSearch() { TermName = name, TermOption = AdvancedCardSearch.TermOptionEnum.Contains, TermValue = search.Value };
					query.SearchTerms.Add(term);
				}
				return query;
			}
			return null;
		}
	}
}
