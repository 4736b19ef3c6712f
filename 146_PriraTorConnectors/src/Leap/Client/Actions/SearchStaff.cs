/*
 * Lists firm staff for a search action. LookupItems fetches the firm's whole staff list in one
 * call and, when a query is given, filters it locally with a condition built from the query over
 * Staff fields; otherwise the list is returned as received. Cancellation yields an empty
 * collection and other failures throw with the service's message.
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
	class SearchStaff : ISearchHandler<SearchSettings>
	{
		public System.Type PrimaryAndFallbackSearchType { get; } = typeof(Staff);
		public System.Type DisplayAndHiddenSearchType { get; } = typeof(Staff);

		public SearchSettings LoadAdditionalSettings(IContext context, ISettings action_settings, SearchSettings existing_settings)
		{
			return existing_settings;
		}

		public void AppendSettingDefinitions(IContext context, ISettings kfi_field_settings)
		{
		}

		public SearchWindowViewModel GenerateSearchViewModel()
		{
			return new SearchStaffViewModel();
		}

		public async Task<IReadOnlyCollection<object>> LookupItems(IContext context, LeapClient client, SearchSettings search_settings, ISearchElement query)
		{
			var result = await client.FirmStaffGetAsync().ConfigureAwait(false);
			if (result.Success)
			{
				if (query is not null)
				{
					var condConvert = new SearchElementToExpressionConverter<Staff>(new ObjectConditionFactory<Staff>());
					var cond = condConvert.Convert(query);

					// A response without a staff list returns null here rather than throwing.
					return result.Value.StaffList?.Where(cond.Evaluate).ToArray();
				}
				else
					return result.Value.StaffList;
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
