/*
 * Lets a field take values from the options of a Box enterprise metadata template field.
 * Configuration uses two browse settings. MetadataType is picked from the enterprise's templates
 * by display name and stored as the template key. AttributeName is picked from that template's
 * fields whose type equals the select handler's FieldType, and is stored as the field key. At run
 * time ShowBrowseDialogAsync fetches the template, finds the chosen field's option keys, lets the
 * select handler pick from them and copies the result into display_values, so MetadataType must be
 * set before AttributeName can list anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Box.V2.Models;
using PriraTor.Connectors.Box.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core.ActionResults;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Box.Client.Actions;

internal class BrowseMetadataSelect : IAsyncKfiBrowse
{
	public BrowseMetadataSelect(Connector connector, ISelectHandler select_handler)
	{
		_connector = connector;
		_selectHandler = select_handler;
	}

	public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
	{
		// Hidden text setting with no description; here it is only copied into the settings
		// record.
		kfi_field_settings.AddTextSetting(
			FORM_POSITION,
			"Form Position",
			"");

		kfi_field_settings.AddBrowseSetting(
			METADATA_TYPE,
			"Metadata type",
			"Select the Metadata type");

		kfi_field_settings.AddBrowseSetting(
			ATTRIBUTE_NAME,
			"Attribute name",
			"Select the Metadata Attribute name");

		// Hidden after being added, so it is stored but not shown for editing.
		kfi_field_settings[FORM_POSITION].Visible = false;

		kfi_field_settings.SettingBrowsing += OnBrowseSetting;

		return true;
	}

	/// <summary>
	/// Empty type or attribute strings become null, marking them as unset.
	/// </summary>
	static BrowseMetadataSelectSettings LoadSettings(ISettings action_settings)
	{
		string metadata_type = action_settings[METADATA_TYPE].Value;
		string attribute_name = action_settings[ATTRIBUTE_NAME].Value;

		return new BrowseMetadataSelectSettings
		{
			FormPosition = action_settings[FORM_POSITION],
			MetadataType = string.IsNullOrEmpty(metadata_type) ? null : metadata_type,
			AttributeName = string.IsNullOrEmpty(attribute_name) ? null : attribute_name,
		};
	}

	public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
	{
		returns_hidden_data = false;

		return ActionResult.Success;
	}

	public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
	{
		field_type = KfiFieldTypes.Input;

		return ActionResult.Success;
	}

	public async Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings,
		ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
	{
		try
		{
			if (!_connector.CreateClient(context, connection_settings, out var client))
				return ActionResult.Failed;

			var settings = LoadSettings(kfi_field_settings);

			// The template is fetched afresh on each dialog open, using the caller's cancellation
			// token.
			var result = await client.GetEnterpriseMetadataTemplateAsync(settings.MetadataType, cancellation_token);

			if (result.Success)
			{
				// First field whose key equals the saved attribute name; null if none matches.
				var field =
					result.Value!.Fields!.Where(x => x.Key == settings.AttributeName)
						.FirstOrDefault();

				// A missing field, null options or an empty option list all end in Cancelled below
				// rather than an error.
				if (field?.Options?.Any() ?? false)
				{
					// Option keys, not display names, are offered and stored.
					var items = field.Options.Select(x => x.Key).ToArray()!;

					var values = _selectHandler.GetItems(context, items);

					// Any result other than Success from the select handler leaves display_values
					// unchanged and returns Cancelled.
					if (values.Result == ActionResult.Success)
					{
						display_values.Clear();
						display_values.AddRange(values.Items);

						return ActionResult.Success;
					}
				}

				return ActionResult.Cancelled;
			}

			// A cancelled fetch returns quietly; other failures are logged and shown before being
			// converted by ToActionResult.
			if (!result.Cancelled)
			{
				context.Logger.LogWarning(result.ErrorMessage);
				context.LogUserErrorMessage($"ShowBrowseDialogAsync Ex: {result.ErrorMessage}");
			}

			return result.ToActionResult();
		}
		catch (Exception ex)
		{
			context.Logger.LogWarning(ex, ex.ToString());
			context.LogUserErrorMessage($"ShowBrowseDialogAsync Ex: {ex.Message}");
			return ActionResult.Failed;
		}
	}

	public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings,
		ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values,
		CancellationToken cancellation_token)
	{
		return Task.FromResult(ActionResult.Success);
	}

	/// <summary>
	/// Runs synchronously as an event handler, so client calls are blocked on with
	/// GetAwaiter().GetResult(), letting failures surface as exceptions in the catch below.
	/// </summary>
	private void OnBrowseSetting(object? sender, SettingBrowsingEventArgs e)
	{
		try
		{
			if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
			{
				e.Cancel = true;
				return;
			}

			switch (e.CurrentSetting.Id)
			{
				case METADATA_TYPE:

					{
						var result = client.GetEnterpriseMetadataTemplatesAsync().GetAwaiter().GetResult();

						if (result.Success)
						{
							// Keys and display names come from the same sequence in the same
							// order, so picking the second name stores the second template key.
							var items =
								result.Value!.Select(
									x => x.TemplateKey).ToArray()!;
							var friendly_names =
								result.Value!.Select(
									x => x.DisplayName).ToList();

							e.Context.Logger.LogInformation("Showing Browse Form");

							var formTools = e.Context.GetService<IFormTools>();

							// If the list form does not return Success, neither NewValue nor
							// Cancel is set here.
							if (formTools.ShowChooseFromListForm(
									"Choose Metadata Type", "",
									friendly_names, (IEnumerable<int>?)null, false,
									out var indices, null, e.Context.OwnerWindowHandle) == ActionResult.Success)
							{
								// Only the first chosen index is used.
								string? item = items[indices.First()];
								e.NewValue = item;
								e.Context.Logger.LogInformation("Item returned = " + item);
							}
						}
						else
						{
							// A cancelled template fetch leaves Cancel unset; any other failure is
							// logged and cancels.
							if (!result.Cancelled)
							{
								e.Context.Logger.LogWarning(result.ErrorMessage);
								e.Cancel = true;
							}
						}
						break;
					}
				case ATTRIBUTE_NAME:
					{
						// Reads the currently saved MetadataType, so the attribute list follows
						// the type chosen earlier.
						var settings = LoadSettings(e.ActionSettings);

						var result = client.GetEnterpriseMetadataTemplateAsync(settings.MetadataType).GetAwaiter().GetResult();

						if (result.Success)
						{
							// Filtering once and taking keys and names from the same list keeps
							// their indices aligned.
							var keys =
								result.Value!.Fields!.Where(x => x.Type == _selectHandler.FieldType).ToList();

							var items = keys.Select(x => x.Key).ToList();
							var friendly_names = keys.Select(x => x.DisplayName).ToList();

							e.Context.Logger.LogInformation("Showing Browse Form");

							var formTools = e.Context.GetService<IFormTools>();

							if (formTools.ShowChooseFromListForm(
									"Choose Metadata Type", "",
									friendly_names, (IEnumerable<int>?)null, false,
									out var indices, null, e.Context.OwnerWindowHandle) == ActionResult.Success)
							{
								string? item = items[indices.First()];
								e.NewValue = item;
								e.Context.Logger.LogInformation("Item returned = " + item);
							}
						}
						else
						{
							// Here any fetch failure, cancelled or not, cancels the browse.
							e.Context.Logger.LogWarning(result.ErrorMessage);
							e.Cancel = true;
						}

						break;
					}
			}
		}
		catch (Exception ex)
		{
			// Exceptions are logged, shown to the user, and cancel the browse so the setting keeps
			// its value.
			e.Context.Logger.LogWarning(ex, ex.ToString());
			e.Context.LogUserErrorMessage($"OnBrowseSetting Ex: {ex.Message}");
			e.Cancel = true;
		}
	}

	/// <summary>
	/// Setting keys shared by SettingDefinitions, LoadSettings and the switch in OnBrowseSetting.
	/// </summary>
	private const string ATTRIBUTE_NAME = "AttributeName";
	private const string FORM_POSITION = "FormPosition";
	private const string METADATA_TYPE = "MetadataType";

	private readonly Connector _connector;
	private readonly ISelectHandler _selectHandler;
}
