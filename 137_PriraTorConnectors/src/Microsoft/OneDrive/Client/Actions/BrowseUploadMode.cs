/*
 * Lets the user pick an upload mode name and returns it as the field's single string value. It
 * adds no settings, reports no hidden data and needs no connection client. ShowBrowseDialogAsync
 * hands the choice to PickUploadModeName, and GetFieldValuesAsync reports Cancelled without
 * producing values.
 */
using PriraTor.Connectors.Microsoft.OneDrive.Common;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Microsoft.OneDrive.Client.Actions;

internal class BrowseUploadMode : IAsyncKfiBrowse
{
	public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
	{
		// No settings are registered, but the method still reports true.
		return true;
	}

	public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
	{
		returns_hidden_data = false;
		return ActionResult.Success;
	}

	/// <summary>
	/// The picked name is passed on as a plain string field.
	/// </summary>
	public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
	{
		field_type = KfiFieldTypes.String;
		return ActionResult.Success;
	}

	public Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
	{
		try
		{
			string text = PriraTor.Connectors.Microsoft.OneDrive.Common.UploadModeExtensions.PickUploadModeName(context);
			// A null name counts as the user backing out and maps to Cancelled. display_values is
			// cleared only when a name was picked.
			if (text != null)
			{
				display_values.Clear();
				display_values.Add(text);
				return Task.FromResult(ActionResult.Success);
			}
			return Task.FromResult(ActionResult.Cancelled);
		}
		catch (Exception ex)
		{
			// Exceptions are logged and shown to the user, then returned as Failed rather than
			// rethrown.
			context.Logger.LogWarning(ex, ex.ToString());
			context.LogUserErrorMessage("ShowBrowseDialogAsync Ex: " + ex.Message);
			return Task.FromResult(ActionResult.Failed);
		}
	}

	public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
	{
		return Task.FromResult(ActionResult.Cancelled);
	}
}
