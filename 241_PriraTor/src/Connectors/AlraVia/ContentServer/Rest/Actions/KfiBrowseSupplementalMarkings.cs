/*
 * Supplies a connector field filled from a supplemental markings picker that can return several
 * selections. ShowBrowseDialog builds the base and records management clients through the shared
 * Connector and opens ChooseFromList_Form in SupplementalMarkings mode. The SupplementalMarking1
 * text of each selection is joined into one comma-separated display value. FieldReturnsHiddenData
 * reports false, and hidden_values is never written. SettingDefinitions adds the hidden position
 * setting that is read when the form is shown.
 */
namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Actions
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Forms;
	using PriraTor.Connectors.AlraVia.ContentServer.Rest.UI.WinForms;
	using PriraTor.Connectors.Sdk.Client;
	using PriraTor.Connectors.Sdk.Client.Actions;
	using Microsoft.Extensions.Logging;
	using global::AlraVia.ContentServer.Rest.Api.Clients;
	using global::AlraVia.ContentServer.Rest.Api.Models.Ecm;

	/// <summary>
	/// Member containing the Browse action code for the Browse Supplemental Markings connector field.
	/// </summary>
	internal class KfiBrowseSupplementalMarkings : IKfiBrowse
	{
		/// <summary>
		/// Hidden setting key for the list form position; the security level field uses the same
		/// text.
		/// </summary>
		private const string LOOKUP_FORM_POSITION = "LookupFormPosition";

		private readonly Connector _connector;

		public KfiBrowseSupplementalMarkings(Connector connector)
		{
			this._connector = connector ?? throw new ArgumentNullException(nameof(connector));
		}

		public ActionResult FieldReturnsHiddenData(
			IContext context,
			ISettings connection_settings,
			ISettings kfi_field_settings,
			out bool returns_hidden_data)
		{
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

				// Stops here, returning that result, if the second client cannot be created.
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
					var dialog_result = form.ShowDialog(ChooseFromList_Form.LookupType.SupplementalMarkings, "Supplemental Markings", false, position, context.OwnerWindowHandle);

					if (dialog_result == DialogResult.OK)
					{
						// A null selection becomes an empty array, so the join below never sees
						// null; in that case the field gets one empty string rather than no entry.
						var markings = form.SelectedSuppMarkings ?? Array.Empty<SupplementalMarking>();

						display_values.Clear();
						// Markings whose SupplementalMarking1 values are A and B become the single
						// entry "A,B", with no spaces added.
						display_values.Add(string.Join(",", markings.Select(i => i.SupplementalMarking1)));

						return ActionResult.Ok;
					}
				}

				// Any non-OK close returns Cancel without touching display_values.
				return ActionResult.Cancel;
			}
			catch (Exception ex)
			{
				// Full exception details go to the log and only the message to the user; the
				// result is Error.
				context.Logger.LogWarning(ex, ex.ToString());

				context.LogUserErrorMessage(ex.Message);

				return ActionResult.Error;
			}
		}
	}
}
