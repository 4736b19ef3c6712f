/*
 * Searches matters within the signed-in firm. LookupItems first reads session info for the firm
 * id, then builds a matter search: each condition directly under an AND grouping becomes a
 * Contains term, and a Firm_Name Equals term carrying the firm id is added unless one is present.
 * Server results are then filtered locally by the full query. A failed session lookup always
 * throws; a cancelled search yields an empty collection.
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
	class SearchMatters : ISearchHandler<SearchSettings>
	{
		public System.Type PrimaryAndFallbackSearchType { get; } = typeof(MatterSearchItem);
		public System.Type DisplayAndHiddenSearchType { get; } = typeof(MatterSearchItem);

		public SearchSettings LoadAdditionalSettings(IContext context, ISettings action_settings, SearchSettings existing_settings)
		{
			return existing_settings;
		}

		public void AppendSettingDefinitions(IContext context, ISettings kfi_field_settings)
		{
		}

		public SearchWindowViewModel GenerateSearchViewModel()
		{
			return new SearchMattersViewModel();
		}

		public async Task<IReadOnlyCollection<object>> LookupItems(IContext context, LeapClient client, SearchSettings search_settings, ISearchElement query)
		{
			// The firm id comes from the session, so this call must finish before the query is
			// built.
			var session = await client.GetSessionInfoAsync().ConfigureAwait(false);
			if (!session.Success)
				throw new Exception(session.ErrorMessage);

			var info = session.Value;
			var params_ = QueryConvert(query, info.FirmId.ToString());



			var result = await client.MattersSearchPostAsync(params_).ConfigureAwait(false);

			if (result.Success)
			{
				if (query is not null)
				{
					var condConvert = new SearchElementToExpressionConverter<MatterSearchItem>(new ObjectConditionFactory<MatterSearchItem>());
					var cond = condConvert.Convert(query);

					return result.Value.Where(cond.Evaluate).ToArray();
				}
				else
					return result.Value.ToArray();
			}
			else
			{
				if (result.Cancelled)
					return Enumerable.Empty<object>() as IReadOnlyCollection<object>;

				throw new Exception(result.ErrorMessage);
			}
		}

		private static MatterSearchQuery QueryConvert(ISearchElement search_expression, string firm_id)
		{
            var query = new MatterSearchQuery() { SearchTerms = new List<MatterSearchTerm>() };
            if (search_expression is AndSearchGrouping group)
			{
				var searches = group.Where(x => x is SearchCondition).Cast<SearchCondition>();

				foreach (var search in searches)
				{
					var name = (MatterSearchTerm.TermNameEnum)Enum.Parse(typeof(MatterSearchTerm.TermNameEnum), search.Field, true);
					var term = new MatterSearchTerm() { TermName = name, TermOption = MatterSearchTerm.TermOptionEnum.Contains, TermValue = search.Value };
					query.SearchTerms.Add(term);
				}
			}

			// Example: a group with two conditions on other fields gives two Contains terms, and
			// this adds a third, Firm_Name equal to the firm id; a condition already naming
			// Firm_Name suppresses it. A null or non-grouping query yields only this term.
			if (query.SearchTerms.All(x => x.TermName != MatterSearchTerm.TermNameEnum.Firm_Name))
			{
                var sterm = new MatterSearchTerm() { TermName = MatterSearchTerm.TermNameEnum.Firm_Name, TermOption = MatterSearchTerm.TermOptionEnum.Equals, TermValue = firm_id };
                query.SearchTerms.Add(sterm);
			}

			return query;
		}
	}
}
