/*
 * Supplies a connector field whose value is picked in a member browse dialog. ShowBrowseDialog
 * builds a base API client through the shared Connector and hands it to BrowseMembers_Form. When
 * the user confirms, the chosen member's name becomes the display value and its Id the hidden
 * value. FieldReturnsHiddenData reports true, so the caller expects that Id list to be filled, and
 * SettingDefinitions registers the hidden position setting the dialog reads.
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

	/// <summary>
	/// Member containing the Browse action code for the Browse Member connector field.
	/// </summary>
	internal class KfiBrowseMembers : IKfiBrowse
	{
		/// <summary>
		/// Key of the hidden text setting holding the dialog position; SettingDefinitions and
		/// ShowBrowseDialog must use the same key.
		/// </summary>
		private const string BROWSE_FORM_POSITION = "BrowseFormPosition";

		private readonly Connector _connector;

		public KfiBrowseMembers(Connector connector)
		{
			this._connector = connector ?? throw new ArgumentNullException(nameof(connector));
		}

		public ActionResult FieldReturnsHiddenData(
			IContext context,
			ISettings connection_settings,
			ISettings kfi_field_settings,
			out bool returns_hidden_data)
		{
			returns_hidden_data = true;

			return ActionResult.Ok;
		}

		public ActionResult GetFieldValues(
			IContext context,
			ISettings connection_settings,
			ISettings kfi_field_settings,
			List<string> display_values,
			List<string> hidden_values)
		{
			// Throws on every call; values for this field are set through ShowBrowseDialog.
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

		public bool SettingDefinitions(IContext context, ISettings setting_definitions)
		{
			setting_definitions.AddTextSetting(BROWSE_FORM_POSITION, "Browse Form Position", string.Empty);
			setting_definitions[BROWSE_FORM_POSITION].Visible = false;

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

				// Any non-Ok result from client creation is returned unchanged, and no form is
				// shown.
				if (result != ActionResult.Ok)
				{
					return result;
				}

				// Create the form
				using (var browse_form = new BrowseMembers_Form(context, client))
				{
					// Get any position saved.
					var position = kfi_field_settings[BROWSE_FORM_POSITION];

					if (browse_form.ShowForm("Browse Member Form", true, position, context.OwnerWindowHandle) == DialogResult.OK)
					{
						// Both lists are cleared before adding, so on OK each holds exactly one
						// entry: the name and the matching Id as text, at the same index.
						display_values.Clear();
						display_values.Add(browse_form.SelectedUser.Name);

						hidden_values.Clear();
						hidden_values.Add(browse_form.SelectedUser.Id.ToString());

						return ActionResult.Ok;
					}

				}

				// Reached when the dialog closes with anything other than OK; both lists are left
				// as the caller passed them.
				return ActionResult.Cancel;
			}
			catch (Exception ex)
			{
				// The full exception text goes to the log, while only its message is shown to the
				// user, and the caller gets Error.
				context.Logger.LogWarning(ex, ex.ToString());

				context.LogUserErrorMessage(ex.Message);

				return ActionResult.Error;
			}
		}
	}
}
