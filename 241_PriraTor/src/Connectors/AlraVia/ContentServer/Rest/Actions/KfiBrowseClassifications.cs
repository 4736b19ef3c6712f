/*
 * Lets the user pick one classification from a browse dialog and returns its name as the display
 * value and its id as the hidden value. SettingDefinitions adds only a hidden setting that stores
 * the dialog position. ShowBrowseDialog creates a base API client through the connector and opens
 * BrowseClassifications_Form through the host's IWindowManager service at that position. On OK, it
 * copies the selection into both lists. GetFieldValues is not supported, so values come only from
 * the dialog, and errors are logged, shown and returned as Error.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.UI.WinForms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Actions
{
    /// <summary>
    /// Provides the ability to display the list of classifications and select a single classification.
    /// </summary>
    internal class KfiBrowseClassifications : IKfiBrowse
    {
        /// <summary>
        /// Setting key for the stored dialog position; it is registered hidden and passed to the
        /// window manager.
        /// </summary>
        private const string BROWSE_FORM_POSITION = "BrowseFormPosition";

        private readonly Connector _connector;

        /// <summary>
        ///     Initializes a new instance of the <see cref="KfiBrowseClassifications" /> class.
        /// </summary>
        public KfiBrowseClassifications(Connector connector)
        {
            // A null connector fails here at construction rather than on the first browse.
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <inheritdoc />
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // ShowBrowseDialog fills hidden_values with the classification id alongside the
            // display name.
            returns_hidden_data = true;
            return ActionResult.Success;
        }

        /// <inheritdoc />
        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            // Values can't be listed without the dialog; callers must use ShowBrowseDialog.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.String;
            return ActionResult.Success;
        }

        /// <inheritdoc />
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(BROWSE_FORM_POSITION, "Browse Form Position", "");
            // The position is kept per field but hidden from the settings UI.
            setting_definitions[BROWSE_FORM_POSITION].Visible = false;
            return true;
        }

        /// <inheritdoc />
        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                // A fresh client is created on each call; any non-success result is returned
                // unchanged before the form is created.
                var (result, contentServerClient) = _connector.CreateBaseApiClient(context, connection_settings);
                if (result != ActionResult.Success)
                {
                    return result;
                }

                using (var form = new BrowseClassifications_Form(context.Logger, contentServerClient))
                {
                    // Show the dialog on top of the owner window.
                    var formPosition = kfi_field_settings[BROWSE_FORM_POSITION];
                    // The window manager shows the form modally over the host window, using the
                    // stored position.
                    var dialog_result = context.GetService<IWindowManager>().ShowDialog(form, formPosition, context.OwnerWindowHandle);
                    if (dialog_result == DialogResult.OK)
                    {
                        // SelectedClassification is read only after OK.
                        var classification = form.SelectedClassification;

                        // Both lists are cleared and refilled, so each ends with one entry and
                        // index 0 of each belongs to the same classification.
                        display_values.Clear();
                        display_values.Add(classification.Name);

                        hidden_values.Clear();
                        hidden_values.Add(classification.Id.ToString());

                        return ActionResult.Success;
                    }
                }

                // Any dialog result other than OK ends here, leaving both lists unchanged.
                return ActionResult.Cancel;
            }
            catch (Exception ex)
            {
                // Exceptions are logged in full, shown to the user by message and returned as
                // Error instead of propagating.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ActionResult.Error;
            }
        }
    }
}
