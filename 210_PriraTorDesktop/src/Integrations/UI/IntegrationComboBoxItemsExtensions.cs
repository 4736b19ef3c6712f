using PriraTor.Collections;
using PriraTor.Desktop.Common;
using PriraTor.Core.Integrations;
using PriraTor.Integrations.Plugins;

namespace PriraTor.Desktop.Integrations.UI;

/// <summary>
/// The instance forms the KFI field form calls the connector and action drop-down builders in; each hands on to
/// <see cref="IntegrationManagerPropertyValueBackedComboBoxUtil"/>.
/// </summary>
internal static class IntegrationComboBoxItemsExtensions
{
	internal static List<ValueBackedComboBoxItem<string>> GetIntegrationsComboBoxItems(this IntegrationManager integrations, IntegrationFilters filter,
		string selected_integration_id, bool include_plugins, ValueBackedComboBoxItem<string> none_option = null)
		=> IntegrationManagerPropertyValueBackedComboBoxUtil.GetIntegrationsComboBoxItems(integrations, filter, selected_integration_id, include_plugins, none_option);

	internal static List<ValueBackedComboBoxItem<string>> GetActionTypesComboBoxItems<T>(this IEnumerable<T> action_providers, string selected_action_id)
		where T : IIntegrationActionProvider
		=> IntegrationManagerPropertyValueBackedComboBoxUtil.GetActionTypesComboBoxItems(action_providers, selected_action_id);
}
