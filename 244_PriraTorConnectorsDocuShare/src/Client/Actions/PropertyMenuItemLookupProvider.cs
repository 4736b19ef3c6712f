/*
 * Lookup field: at setup the user chooses a "Class || Property" menu property, and at run time the
 * user picks one of that property's menu items. SettingDefinitions adds the browse setting and
 * hooks OnBrowseSetting, which lists the schema's menu properties for the user to choose from.
 * ShowBrowseDialog later splits the stored choice through LoadSettings, fetches the items, shows
 * them in a list and puts the pick into display_values. Each path asks the connector for its own
 * client and disposes it before returning.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.DocuShare.Client.Actions;

/// <summary>
/// Field lookup listing the menu items of one DocuShare property ("Class || Property", picked from the
/// schema's menu properties) and returning the chosen item.
/// </summary>
internal class PropertyMenuItemLookupProvider : IKfiBrowse
{
	private const string LOOKUP_FIELD = "LookupField";
	private readonly Connector _connector;

	public PropertyMenuItemLookupProvider(Connector connector)
	{
		_connector = connector;
	}

	public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
	{
		// Each call adds another subscription to the given settings object, so the handler runs
		// once per call made on that object.
		kfi_field_settings.SettingBrowsing += OnBrowseSetting;
		kfi_field_settings.AddBrowseSetting(LOOKUP_FIELD, "Menu field", "Browse the list of DocuShare object types for fields that are using menus", ConnectorBrowseButtons.CustomList);
		return true;
	}

	/// <summary>
	/// The stored value has the form "Class || Property"; without "||" both names stay null.
	/// </summary>
	private static (string ClassName, string PropertyName) LoadSettings(ISettings action_settings)
	{
		string lookup_field = action_settings[LOOKUP_FIELD].Value;
		// The Contains test guarantees that Split yields at least two parts, so names[1] is always
		// in range.
		if (string.IsNullOrEmpty(lookup_field) || !lookup_field.Contains("||"))
			return (null, null);

		// Only the first two parts are used: "Doc || Title || X" gives ("Doc", "Title"), and "||
		// Title" gives an empty class name with property "Title".
		string[] names = lookup_field.Split(["||"], StringSplitOptions.None);
		return (names[0].Trim(), names[1].Trim());
	}

	public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
	{
		returns_hidden_data = false;
		return ActionResult.Success;
	}

	public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
	{
		field_type = KfiFieldTypes.BrowseDialog;
		return ActionResult.Success;
	}

	public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
	{
		try
		{
			var (class_name, property_name) = LoadSettings(kfi_field_settings);
			// This catches both nulls from LoadSettings and an empty name after "||", as in "Class
			// ||". An empty class name is let through.
			if (string.IsNullOrWhiteSpace(property_name))
			{
				context.Logger.LogWarning("Lookup field parameter is blank");
				context.LogUserErrorMessage("Menu field option is mandatory");
				return ActionResult.Error;
			}

			if (!_connector.CreateClient(context, connection_settings, out var client))
				return ActionResult.Error;

			// The client is disposed on every exit from this block, including the Error return and
			// an exception caught below.
			using (client)
			{
				context.Logger.LogInformation("Getting property menu items");
				var menu_items = client.GetPropertyMenuItems(class_name, property_name);
				if (!menu_items.Success)
				{
					context.LogUserErrorMessage(menu_items.ErrorMessage);
					return ActionResult.Error;
				}

				// FormatPropertyItems turns the fetched items into the displayed strings, so the
				// result is the picked display string, not a PropItem.
				if (context.GetService<IFormTools>().ShowChooseFromListForm("Select a menu item", "", client.FormatPropertyItems(menu_items.Value), null, out string returned_item, null, context.OwnerWindowHandle) == ActionResult.Success)
				{
					// Clearing first leaves exactly one value, replacing any earlier pick.
					display_values.Clear();
					display_values.Add(returned_item);
					return ActionResult.Success;
				}
			}

			// Reached when the list form returns anything but Success.
			return ActionResult.UserCancelled;
		}
		catch (Exception ex)
		{
			// A failure at any step, client creation included, ends as Error: the full exception
			// text is logged and its message is shown to the user.
			context.Logger.LogWarning(ex, ex.ToString());
			context.LogUserErrorMessage($"ShowBrowseDialog Ex: {ex.Message}");
			return ActionResult.Error;
		}
	}

	private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
	{
		// The handler receives browse events for every setting on the object and acts only on its
		// own.
		if (e.CurrentSetting.Id != LOOKUP_FIELD)
			return;

		if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
		{
			e.Cancel = true;
			return;
		}

		using (client)
		{
			var menu_properties = client.GetMenuPropertiesFromSchema();
			// A failed schema fetch skips the list and falls through to the cancel below without
			// any message.
			if (menu_properties.Success && e.Context.GetService<IFormTools>().ShowChooseFromListForm("Choose a menu field", "", menu_properties.Value, null, out string returned_item, null, e.Context.OwnerWindowHandle) == ActionResult.Success)
			{
				e.NewValue = returned_item;
				return;
			}
		}

		// Reached when the fetch fails or the user dismisses the list without a choice.
		e.Cancel = true;
	}
}
