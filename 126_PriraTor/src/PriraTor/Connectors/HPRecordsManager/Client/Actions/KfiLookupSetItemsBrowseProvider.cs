using System;
using System.Windows.Forms;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;

using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.HPRecordsManager.Client.Actions;

/// <summary>
/// Lets the user pick an item from a configured lookup set and returns it as the field value.
/// </summary>
internal class KfiLookupSetItemsBrowseProvider : KfiBaseBrowseProvider, IKfiBrowse
{
	private const string LOOKUP_SET_PARAM_ID = "LookupSet";

	public KfiLookupSetItemsBrowseProvider(Connector connector)
		: base(connector)
	{
	}

	#region IKfiBrowse implementation

	public override bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
	{
		kfi_field_settings.AddBrowseSetting(LOOKUP_SET_PARAM_ID, "Lookup Set",
			"Specify the name of the lookup set to browse for this field");
		// when the browse button gets pressed on the settings dialog, we want to allow the user to select the lookup set
		kfi_field_settings.SettingBrowsing += OnBrowseSettings;
		return true;
	}

	private void OnBrowseSettings(object sender, SettingBrowsingEventArgs e)
	{
		// when the browse button gets pressed on the settings dialog, we want to allow the user to select the lookup set
		if (!_connector.GetConnection(e.Context, e.ConnectionSettings, out var connection, out var connection_error))
		{
			e.Context.LogUserErrorMessage($"Connect failed - {connection_error}");
			e.Cancel = true;
			return;
		}
		try
		{
			var lookupSet = connection.ClientProxy.BrowseLookupSets(owner_window: e.Context.OwnerWindowHandle);
			if (lookupSet is not null)
			{
				e.NewValue = lookupSet.Name;
			}
			else
			{
				// No lookup set was chosen, so cancelling leaves the setting unchanged.
				e.Cancel = true;
			}
		}
		catch(Exception browse_exception)
		{
			e.Context.Logger.LogWarning(browse_exception, $"{browse_exception}");
			e.Context.LogUserErrorMessage($"Show browse dialog exception - {browse_exception.Message}");
			e.Cancel = true;
		}
		finally
		{
			// The connection is released on every path after a successful connect, including after
			// an exception.
			_connector.ReleaseConnection(e.Context, connection);
		}
	}

	#endregion

	#region IKfiAction implementation

	protected override ActionResult DoBrowse(IContext context, ISettings kfi_field_settings, Common.Connection connection, string field_value, ref string return_value, ref bool allow_update_prompt, ref string update_prompt_message)
	{
		// get the specified lookup set from the settings
		var lookupSet = kfi_field_settings[LOOKUP_SET_PARAM_ID].Value;

		// browse for the lookup set item
		var lookupSetItem = connection.ClientProxy.BrowseLookupSetItems(lookupSet, owner_window: context.OwnerWindowHandle);
		// Null covers both a user cancel and a failed browse; either way the field is left as it
		// was.
		if (lookupSetItem is null)
		{
			// user cancelled or error occurred
			return ActionResult.Cancel;
		}

		// if we have a lookup set item, set the return value to the keyword
		return_value = lookupSetItem;
		return ActionResult.Success;
	}

	#endregion
}
