/*
 * Lets a field pick a Box item through the browse window, and lets the field's "RootFolder"
 * setting pick the folder browsing starts from. SettingDefinitions registers that setting and
 * hooks OnBrowseSetting to the settings' SettingBrowsing event. Both the field dialog and that
 * handler read settings through LoadSettings, create a client through the connector, then open a
 * BoxBrowseWindowMediator. The pick is stored as a serialised ItemMoniker holding id and name,
 * either in display_values or as the setting's new value. The field dialog offers whatever object
 * types the injected handler defines, while the setting browse always offers folders.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Box.V2.Models;
using PriraTor.Connectors.Box.Library;
using PriraTor.Connectors.Box.UI;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Box.Client.Actions;

internal class BrowseFileSystem : IAsyncKfiBrowse
{
	public BrowseFileSystem(Connector connector, IFileSystemBrowseHandler browse_handler)
	{
		_connector = connector;
		_browseHandler = browse_handler;
	}

	public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
	{
		// Subscribing here routes every browse click on these settings to OnBrowseSetting.
		kfi_field_settings.SettingBrowsing += OnBrowseSetting;

		kfi_field_settings.AddBrowseSetting(
			ROOT_FOLDER,
			"Start at folder",
			"Select the folder to start at when browsing for a document");

		kfi_field_settings.AddBrowseWindowSettings();

		return true;
	}

	/// <summary>
	/// An empty or missing RootFolder value becomes null, so the browse window then receives a null
	/// start id.
	/// </summary>
	static BrowseFileSystemSettings LoadSettings(ISettings action_settings)
	{
		string moniker = action_settings[ROOT_FOLDER].Value;

		return new BrowseFileSystemSettings
		{
			BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
			RootFolder = string.IsNullOrEmpty(moniker) ? null : ItemMoniker.Deserialise(moniker),
		};
	}

	public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
	{
		// Only display_values is ever filled, so the field never reports hidden data.
		returns_hidden_data = false;

		return ActionResult.Success;
	}

	public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
	{
		field_type = KfiFieldTypes.Input;
		return ActionResult.Success;
	}

	public Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings,
		ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
	{
		try
		{
			BrowseFileSystemSettings settings = LoadSettings(kfi_field_settings);
			// If no client can be made, Failed is returned without opening any window.
			if (!_connector.CreateClient(context, connection_settings, out var client))
				return Task.FromResult(ActionResult.Failed);

			context.Logger.LogInformation("Showing Browse Form");

			var browse_window_service = context.GetService<IBrowseWindowService>();

			// The offered object types come from the injected handler, for example documents with
			// BrowseDocumentHandler or folders with BrowseFolderHandler.
			var browse_window = new BoxBrowseWindowMediator(context, client, _browseHandler.ObjectDefinitions);

			var (action_result, selectedItem) =
				browse_window_service.ShowBrowseWindow(browse_window, settings.RootFolder?.Id,
					context.OwnerWindowHandle, settings.BrowseWindowSettings);

			// Display values change only on Success with a BoxItem selected; otherwise the list is
			// untouched and the window's result is returned as it is.
			if (action_result == ActionResult.Success && selectedItem?.BaseObject is BoxItem folder)
			{
				var item = new ItemMoniker
				{
					Id = folder.Id,
					Name = folder.Name
				};

				display_values.Clear();
				// One string carries both id and name, replacing whatever the field held before.
				display_values.Add(item.Serialise());
			}

			return Task.FromResult(action_result);
		}
		catch (Exception ex)
		{
			// Any exception is logged in full, shown to the user by message, and turned into
			// Failed.
			context.Logger.LogWarning(ex, ex.ToString());
			context.LogUserErrorMessage($"ShowBrowseDialogAsync Ex: {ex.Message}");
			return Task.FromResult(ActionResult.Failed);
		}
	}

	/// <summary>
	/// Does nothing and reports Success; values are produced only interactively by
	/// ShowBrowseDialogAsync.
	/// </summary>
	public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings,
		ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values,
		CancellationToken cancellation_token)
	{
		return Task.FromResult(ActionResult.Success);
	}

	/// <summary>
	/// Every path that does not return after storing a new value reaches the final e.Cancel, so the
	/// setting keeps its earlier value.
	/// </summary>
	private void OnBrowseSetting(object? sender, SettingBrowsingEventArgs e)
	{
		try
		{
			// The saved root folder is used as the start, so browsing again opens at the previous
			// choice.
			BrowseFileSystemSettings settings = LoadSettings(e.ActionSettings);

			if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
			{
				e.Cancel = true;
				return;
			}

			// Only ROOT_FOLDER is handled; any other setting id falls through to cancel.
			switch (e.CurrentSetting.Id)
			{
				case ROOT_FOLDER:
				{
					e.Context.Logger.LogInformation("Showing Browse Form");

					var browse_window_service = e.Context.GetService<IBrowseWindowService>();
					// Folders only, whatever handler was injected for the field dialog.
					var browse_window = new BoxBrowseWindowMediator(e.Context, client, [BrowseTypes.FOLDER]);

					var (action_result, selectedItem) =
						browse_window_service.ShowBrowseWindow(browse_window, settings.RootFolder?.Id,
							e.Context.OwnerWindowHandle, settings.BrowseWindowSettings);

					// A cancelled window or a selection that is not a BoxFolder leads to cancel.
					if (action_result == ActionResult.Success && selectedItem?.BaseObject is BoxFolder folder)
					{
						var item = new ItemMoniker
						{
							Id = folder.Id,
							Name = folder.Name
						};

						e.NewValue = item.Serialise();
						e.Context.Logger.LogInformation("Item returned = " + folder.Id);
						return;
					}
				}
					break;
			}
		}
		catch (Exception ex)
		{
			e.Context.Logger.LogWarning(ex, ex.ToString());
			e.Context.LogUserErrorMessage($"OnBrowseSetting Ex: {ex.Message}");
		}

		// Fail the request and leave at the initial values
		e.Cancel = true;
	}

	/// <summary>
	/// Key used both to register the setting and to read it in LoadSettings and the switch.
	/// </summary>
	private const string ROOT_FOLDER = "RootFolder";

	private readonly Connector _connector;
	private readonly IFileSystemBrowseHandler _browseHandler;
}

/// <summary>
/// Typed view of the field settings, built fresh by LoadSettings on each use.
/// </summary>
internal record BrowseFileSystemSettings
{
	public IBrowseWindowSettings BrowseWindowSettings { get; init; } = null!;
	public ItemMoniker? RootFolder { get; init; } = null!;
}
