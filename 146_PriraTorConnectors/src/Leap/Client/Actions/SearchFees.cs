/*
 * Searches fee items for one matter. AppendSettingDefinitions registers a text setting under the
 * MatterId key, LoadAdditionalSettings reads that key, expands its placeholders from the context
 * and stores the result on the settings object, and LookupItems fetches that matter's fees and
 * filters them locally by the query. Cancellation yields an empty collection; other failures
 * throw.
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
	class SearchFees : ISearchHandler<SearchFeesSettings>
	{
		private const string MATTER_ID = "MatterId";

		public System.Type PrimaryAndFallbackSearchType { get; } = typeof(FeeItemModel);
		public System.Type DisplayAndHiddenSearchType { get; } = typeof(FeeItemModel);

		public SearchFeesSettings LoadAdditionalSettings(IContext context, ISettings action_settings, SearchFeesSettings existing_settings)
		{
			// Mutates and returns the instance passed in; the lookup depends on the key registered
			// in AppendSettingDefinitions.
			existing_settings.MatterId = context.ReplacePlaceholders(action_settings[MATTER_ID].Value);
			return existing_settings;
		}

		public void AppendSettingDefinitions(IContext context, ISettings kfi_field_settings)
		{
			kfi_field_settings.AddTextSetting(MATTER_ID, "Matter Id", "The Matter Id of the Fees being search");
		}

		public SearchWindowViewModel GenerateSearchViewModel()
		{
			return new SearchFeesViewModel();
		}

		public async Task<IReadOnlyCollection<object>> LookupItems(IContext context, LeapClient client, SearchFeesSettings search_settings, ISearchElement query)
		{
			var result = await client.FeesGetAsync(matterId: search_settings.MatterId).ConfigureAwait(false);
			if (result.Success)
			{
				if (query is not null)
				{
					// The only server-side filter is the matter id, so the query is applied
					// entirely to the fetched list.
					var condConvert = new SearchElementToExpressionConverter<FeeItemModel>(new ObjectConditionFactory<FeeItemModel>());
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
	}
}
