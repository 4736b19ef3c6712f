/*
 * Contract each searchable entity implements: two types naming its searchable and displayable
 * fields, hooks to register and load extra settings, a search-window view model, and an async
 * lookup returning items matching a query. TSettings lets a handler carry its own fields.
 */
using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Leap.UI.WPF.ViewModels;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Shared.Search.Parsing;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Leap.Client.Actions
{
	interface ISearchHandler<TSettings> where TSettings : SearchSettings
	{
		public Type PrimaryAndFallbackSearchType { get; }
		public Type DisplayAndHiddenSearchType { get; }

		public TSettings LoadAdditionalSettings(IContext context, ISettings action_settings, TSettings existing_settings);
		public void AppendSettingDefinitions(IContext context, ISettings kfi_field_settings);
		public SearchWindowViewModel GenerateSearchViewModel();
		public Task<IReadOnlyCollection<object>> LookupItems(IContext context, LeapClient client, TSettings search_settings, ISearchElement query);
	}
}
