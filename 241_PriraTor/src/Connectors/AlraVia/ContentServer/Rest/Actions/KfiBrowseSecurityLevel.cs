/*
 * Supplies a connector field filled from a security level picker. ShowBrowseDialog creates the
 * base content server client and the records management client through the shared Connector, then
 * opens ChooseFromList_Form in SecurityLevels mode. The chosen level's SecurityLevel text becomes
 * the single display value. No hidden value is produced, which matches FieldReturnsHiddenData
 * reporting false. SettingDefinitions registers a hidden position setting that is passed to the
 * form when it is shown.
 */
namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Actions
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using PriraTor.Connectors.AlraVia.ContentServer.Rest.UI.WinForms;
	using PriraTor.Connectors.Sdk.Client;
	using PriraTor.Connectors.Sdk.Client.Actions;
	using Microsoft.Extensions.Logging;
	using global::AlraVia.ContentServer.Rest.Api.Clients;
	using global::AlraVia.ContentServer.Rest.Api.Models.Ecm;

	/// <summary>
	/// Member containing the Browse action code for the Browse Security Level connector field.
	/// </summary>
	internal class KfiBrowseSecurityLevel : IKfiBrowse
	{
		/// <summary>
		/// Key of the hidden setting holding the list dialog position;
		/// KfiBrowseSupplementalMarkings uses the same key text.
		/// </summary>
		private const string LOOKUP_FORM_POSITION = "LookupFormPosition";

		private readonly Connector _connector;

		public KfiBrowseSecurityLevel(Connector connector)
		{
			this._connector = connector ?? throw new ArgumentNullException(nameof(connector));
		}

		public ActionResult FieldReturnsHiddenData(
			IContext context,
			ISettings connection_settings,
			ISettings kfi_field_settings,
			out bool returns_hidden_data)
		{
			// False because ShowBrowseDialog fills only display_values and never writes
			// hidden_values.
			returns_hidden_data = false;

			return ActionResult.Ok;
		}

		public ActionResult GetFieldValues(
			IContext context,
			ISettings connection_settings,
			ISettings kfi_field_settings,
			List<string> display_values,
			List<string> hidden_values)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Get the KFI field Type
		/// </summary>
		public ActionResult GetKfiFieldType(
			IContext context,
			ISettings connection_settings,
			ISettings kfi_field_settings,
			out KfiFieldTypes field_type)
		{
			// Text
			field_type = KfiFieldTypes.String;

			return ActionResult.Ok;
		}

		public bool SettingDefinitions(
			IContext context,
			ISettings setting_definitions)
		{
			setting_definitions.AddTextSetting(LOOKUP_FORM_POSITION, "Lookup Form Position", string.Empty);
			setting_definitions[LOOKUP_FORM_POSITION].Visible = false;

			return true;
		}

		public ActionResult ShowBrowseDialog(
			IContext context,
			ISettings connection_settings,
			ISettings kfi_field_settings,
			List<string> display_values,
			List<string> hidden_values)
		{
			try
			{
				(var result, IContentServerClient client) = _connector.CreateBaseApiClient(context, connection_settings);

				if (result != ActionResult.Ok)
				{
					return result;
				}

				(result, IRecordsManagementClient ems_client) = _connector.CreateEcmApiClient(context, connection_settings);

				// The base client is created first, and if it fails the records management client
				// is not attempted; the list form needs both clients.
				if (result != ActionResult.Ok)
				{
					return result;
				}

				// Create the form
				using (var form = new ChooseFromList_Form(context, client, ems_client))
				{
					// Get any position saved.
					var position = kfi_field_settings[LOOKUP_FORM_POSITION];

					// Show form
					var dialog_result = form.ShowDialog(ChooseFromList_Form.LookupType.SecurityLevels, "Security Levels", false, position, context.OwnerWindowHandle);

					if (dialog_result == DialogResult.OK)
					{
						ClearanceLevel selected_sec_level = form.SelectedSecurityLevel;

						// Cleared first so the field ends with exactly one value, the ToString
						// text of the selected SecurityLevel.
						display_values.Clear();
						display_values.Add(selected_sec_level.SecurityLevel.ToString());

						return ActionResult.Ok;
					}
				}

				// Any non-OK dialog result returns Cancel and leaves display_values as it was
				// passed in.
				return ActionResult.Cancel;
			}
			catch (Exception ex)
			{
				// Logs the full exception, shows only its message to the user, and reports Error.
				context.Logger.LogWarning(ex, ex.ToString());

				context.LogUserErrorMessage(ex.Message);

				return ActionResult.Error;
			}
		}
	}
}
