/*
 * Builds sorted combo box item lists of integrations and of action types, where each item shows a
 * name and carries an id as its value. Both lists keep a selected id that is no longer offered by
 * appending a labelled placeholder item, so the current selection can still be shown. Items are
 * sorted by name with NaturalComparer, ignoring case.
 */
using PriraTor.Collections;
using PriraTor.Desktop.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Integrations.Plugins;

namespace PriraTor.Desktop.Integrations.UI;

internal class IntegrationManagerPropertyValueBackedComboBoxUtil
{
	internal static List<ValueBackedComboBoxItem<string>> GetIntegrationsComboBoxItems(
		IntegrationManager integrations,
		IntegrationFilters filter,
		string selected_integration_id,
		bool include_plugins,
		ValueBackedComboBoxItem<string> none_option = null )
	{
		List<ValueBackedComboBoxItem<string>> r = (from connector in integrations.Connectors.ConnectorsFiltered( IntegrationManager.IntegrationToConnectorFilter( filter ) )
			select new ValueBackedComboBoxItem<string>( connector.DisplayName, connector.Id )).ToList();
		if (include_plugins)
		{
			List<ValueBackedComboBoxItem<string>> collection = (from plugin in integrations.Plugins.PluginsFiltered( IntegrationManager.IntegrationToPluginFilter( filter ) )
				select new ValueBackedComboBoxItem<string>( plugin.DisplayName, plugin.Id )).ToList();
			r.AddRange( collection );
		}
		// A placeholder is added only when an id is selected, it is not the none option's value,
		// and no listed item already has it. Example: a selected "crm" that the filter dropped but
		// the manager still knows becomes "<name> (not supported)"; an unknown id becomes "crm
		// (not found)".
		if (!string.IsNullOrEmpty( selected_integration_id ) && (none_option == null || !string.Equals( selected_integration_id, none_option.Value, StringComparison.CurrentCultureIgnoreCase )) && !r.Any( (item) => string.Equals( item.Value, selected_integration_id, StringComparison.InvariantCultureIgnoreCase ) ))
		{
			if (integrations.IntegrationExistsFiltered( selected_integration_id, IntegrationFilters.All ))
			{
				string name = integrations.IdToName( selected_integration_id ) + " (not supported)";
				r.Add( new ValueBackedComboBoxItem<string>( name, selected_integration_id ) );
			}
			else
			{
				r.Add( new ValueBackedComboBoxItem<string>( selected_integration_id + " (not found)", selected_integration_id ) );
			}
		}
		var comparer = new NaturalComparer(StringComparison.InvariantCultureIgnoreCase, true);
		r = r.OrderBy(( i ) => i.Name, comparer).ToList();
		// The none option is inserted after sorting, so it always sits first whatever its name.
		if (none_option != null)
		{
			r.Insert( 0, none_option );
		}
		return r;
	}

	/// <summary>
	/// The short form: connectors only (no plugins), with no none option.
	/// </summary>
	internal static List<ValueBackedComboBoxItem<string>> GetIntegrationsComboBoxItems(IntegrationManager integrations, IntegrationFilters filter, string selected_integration_id)
		=> GetIntegrationsComboBoxItems(integrations, filter, selected_integration_id, false);

	internal static List<ValueBackedComboBoxItem<string>> GetActionTypesComboBoxItems<T>( IEnumerable<T> action_providers, string selected_action_id ) where T : IIntegrationActionProvider
	{
		// A null provider sequence gives an empty list, plus a not-found item if an action id is
		// selected.
		List<ValueBackedComboBoxItem<string>> r = (action_providers ?? Enumerable.Empty<T>()).Select((action_provider) => new ValueBackedComboBoxItem<string>( action_provider.Name, action_provider.Id )).ToList();
		if (!string.IsNullOrEmpty( selected_action_id ) && !r.Any( (item) => string.Equals( item.Value, selected_action_id, StringComparison.InvariantCultureIgnoreCase ) ))
		{
			r.Add( new ValueBackedComboBoxItem<string>( selected_action_id + " (not found)", selected_action_id ) );
		}
		var comparer = new NaturalComparer(StringComparison.InvariantCultureIgnoreCase, true);
		return r.OrderBy(( i ) => i.Name, comparer).ToList();
	}
}
