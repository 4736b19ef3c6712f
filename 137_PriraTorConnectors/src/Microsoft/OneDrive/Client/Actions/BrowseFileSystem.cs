/*
 * Lets a user pick a OneDrive item in a browse window and returns its serialized id as a string
 * field value. SettingDefinitions registers a "RootFolder" browse setting and the browse-window
 * settings, and hooks OnBrowseSetting so that the start folder can itself be chosen by browsing
 * drives and folders. ShowBrowseDialogAsync and OnBrowseSetting follow the same path: LoadSettings
 * reads the settings, the connector creates a client, a mediator is built, and the window opens at
 * the saved root folder. GetFieldValuesAsync produces no values and reports Cancelled.
 */
using PriraTor.Connectors.Microsoft.OneDrive.Common;
using PriraTor.Connectors.Microsoft.OneDrive.Library;
using PriraTor.Connectors.Microsoft.OneDrive.UI;
using PriraTor.Connectors.Microsoft.OneDrive.UI.WPF;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Microsoft.OneDrive.Client.Actions;

internal class BrowseFileSystem : IAsyncKfiBrowse
{
	private const string ROOT_FOLDER = "RootFolder";

	private readonly IFileSystemBrowseHandler _browseHandler;

	private readonly Connector _connector;

	public BrowseFileSystem(Connector connector, IFileSystemBrowseHandler browse_handler)
	{
		_connector = connector;
		_browseHandler = browse_handler;
	}

	public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
	{
		kfi_field_settings.AddBrowseSetting("RootFolder", "Start at folder", "Select the folder to start at when browsing for an item");
		kfi_field_settings.AddBrowseWindowSettings();
		// Each call adds another subscription. The handler supplies the RootFolder value when that
		// setting is browsed.
		kfi_field_settings.SettingBrowsing += OnBrowseSetting;
		return true;
	}

	private static BrowseSettings LoadSettings(ISettings action_settings)
	{
		// An empty or missing RootFolder becomes null, so the browse window receives null rather
		// than an empty string.
		return new BrowseSettings
		{
			BrowseWindowSettings = action_settings.LoadBrowseWindowSettings(),
			RootFolder = (string.IsNullOrEmpty(action_settings["RootFolder"].Value) ? null : action_settings["RootFolder"].Value)
		};
	}

	public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
	{
		returns_hidden_data = false;
		return ActionResult.Success;
	}

	public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
	{
		field_type = KfiFieldTypes.String;
		return ActionResult.Success;
	}

	public Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
	{
		try
		{
			BrowseSettings browseSettings = LoadSettings(kfi_field_settings);
			// If no client can be created, the result is Failed and no window is shown.
			if (!_connector.CreateClient(context, connection_settings, out OneDriveClient client))
			{
				return Task.FromResult(ActionResult.Failed);
			}
			// The object types offered come from the handler passed to the constructor. For
			// example, BrowseFolderHandler offers drives and folders.
			OneDriveBrowseWindowMediator browse_mediator = new OneDriveBrowseWindowMediator(context, client, _browseHandler.ObjectDefinitions);
			context.Logger.LogInformation("Showing Browse Form");
			(bool? returnType, IdHandler selectedId) = DialogUtil.ShowBrowseWindowForId(context, browse_mediator, browseSettings.RootFolder, browseSettings.BrowseWindowSettings);
			// returnType is nullable, and only true counts as a selection. False or null gives
			// Cancelled and leaves display_values unchanged.
			if (returnType == true)
			{
				// The serialized id replaces any existing entries and becomes the only display
				// value. hidden_values is not touched.
				string text = IdHandler.Serialise(selectedId);
				display_values.Clear();
				display_values.Add(text);
				return Task.FromResult(ActionResult.Success);
			}
			return Task.FromResult(ActionResult.Cancelled);
		}
		catch (Exception ex)
		{
			// Exceptions are logged and shown to the user, then returned as Failed instead of
			// being rethrown.
			context.Logger.LogWarning(ex, ex.ToString());
			context.LogUserErrorMessage("ShowBrowseDialogAsync Ex: " + ex.Message);
			return Task.FromResult(ActionResult.Failed);
		}
	}

	public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
	{
		return Task.FromResult(ActionResult.Cancelled);
	}

	/// <summary>
	/// On a successful pick this sets e.NewValue and returns. Every other path ends with e.Cancel =
	/// true: client failure, a setting other than RootFolder, a dialog that is not confirmed, or an
	/// exception.
	/// </summary>
	private void OnBrowseSetting(object? sender, SettingBrowsingEventArgs e)
	{
		try
		{
			BrowseSettings browseSettings = LoadSettings(e.ActionSettings);
			if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out OneDriveClient client))
			{
				e.Cancel = true;
				return;
			}
			// The client is created before this check, so a client failure cancels browsing for
			// any setting.
			if (e.CurrentSetting.Id == "RootFolder")
			{
				// Here the types are fixed to drive and folder, independent of the injected
				// handler.
				OneDriveBrowseWindowMediator browse_mediator = new OneDriveBrowseWindowMediator(e.Context, client, new BrowseObjectDefinition[2] { BrowseTypes.DRIVE, BrowseTypes.FOLDER });
				e.Context.Logger.LogInformation("Showing Browse Form");
				(bool? returnType, IdHandler selectedId) = DialogUtil.ShowBrowseWindowForId(e.Context, browse_mediator, browseSettings.RootFolder, browseSettings.BrowseWindowSettings);
				if (returnType == true)
				{
					e.NewValue = IdHandler.Serialise(selectedId);
					// The null-conditional access stops this log line from throwing if selectedId
					// is null.
					e.Context.Logger.LogInformation("Item returned = Drive Id: " + selectedId?.DriveId + ", Item Id: " + selectedId?.ItemId);
					return;
				}
			}
		}
		catch (Exception ex)
		{
			e.Context.Logger.LogWarning(ex, ex.ToString());
			e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);
		}
		// Reached by every path that did not return after setting NewValue.
		e.Cancel = true;
	}
}
