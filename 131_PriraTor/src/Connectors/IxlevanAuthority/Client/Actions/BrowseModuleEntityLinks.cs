/*
 * Lets an operator pick links to entities in configured modules and stores them in a text field
 * with a browse button. SettingDefinitions declares the Link Modules setting and a hidden
 * form-position setting, and hooks the settings browse event. That event edits the module list in
 * ConfigureModules_Form and saves it back through ModuleCollection's string form. ShowBrowseDialog
 * needs a connector session and a valid module list. It splits the field's current descriptions
 * and references, lets ChooseLinks_Form edit them, and joins them back into the display value and
 * hidden value.
 */
using PriraTor.Connectors.IxlevanAuthority.UI.WinForms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.IxlevanAuthority.Client.Actions
{
    internal class BrowseModuleEntityLinks : IKfiBrowse
    {
        #region Private Fields

        /// <summary>
        /// Separates link references in the hidden value. ShowBrowseDialog adds one after the last
        /// reference when writing and strips a trailing one when reading.
        /// </summary>
        private const string REFERENCE_DELIMITER = ",";

        /// <summary>
        /// Separates link descriptions in the display value.
        /// </summary>
        private const string DESCRIPTION_DELIMITER = @" || ";

        /// <summary>
        /// Id of the setting that holds the serialised ModuleCollection; it is read again in
        /// ShowBrowseDialog.
        /// </summary>
        private const string LINK_MODULES = "LinkModules";

        /// <summary>
        /// Id of the hidden setting that ShowBrowseDialog hands to ChooseLinks_Form.
        /// </summary>
        private const string FORM_POSITION = "FormPosition";

        private readonly Connector _connector;

        #endregion


        #region Constructors

        public BrowseModuleEntityLinks(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        #endregion


        #region Implementation of IActionProvider

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // The empty default means ShowBrowseDialog rejects the field until modules have been
            // configured through the browse button.
            setting_definitions.AddBrowseSetting(
                id: LINK_MODULES,
                name: "Link Modules",
                description: "Configure the Modules that will be made available to the operator when using the Enquiry Function 'Choose Links'.",
                browse_buttons: ConnectorBrowseButtons.Default,
                edit_modes: ConnectorEditModes.Editable, 
                value: "");

            // Invisible setting to pass the required form display properties from the client
            setting_definitions.AddTextSetting(
                FORM_POSITION,
                "Form Position",
                "",
                ConnectorTextBoxValidations.None,
                "");

            // Hidden so the operator cannot edit it; ShowBrowseDialog still reads it and passes it
            // to the form.
            setting_definitions[FORM_POSITION].Visible = false;

            // Without this handler, browsing Link Modules would not open the configuration dialog.
            setting_definitions.SettingBrowsing += OnSettingBrowsing;

            return true;
        }

        private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                // Any other setting is ignored, and NewValue stays unset.
                if(e.CurrentSetting.Id == LINK_MODULES)
                {
                    string current_value = e.CurrentSetting.Value;
                    e.Context.Logger.LogInformation("Passing existing value: " + current_value);

                    // On failure TryParse still returns a collection holding the modules that did
                    // parse. The dialog opens with those and the bad entries dropped, and only
                    // warnings are logged.
                    if(!ModuleCollection.TryParse(current_value, out ModuleCollection module_collection, out string error_message))
                    {
                        e.Context.Logger.LogWarning("Link Modules parameter is invalid: " + error_message);
                        e.Context.Logger.LogWarning("Parameter value = " + current_value);
                    }

                    e.Context.Logger.LogInformation("Showing ConfigureModules_Form");

                    using (ConfigureModules_Form dialog = new ConfigureModules_Form(e.Context.Logger))
                    {
                        // The collection is passed by ref; only a true result writes the edited
                        // collection back as the new value.
                        if (dialog.ShowDialog(ref module_collection))
                        {
                            e.Context.Logger.LogInformation("New parameter value: " + module_collection.WriteToString());
                            e.NewValue = module_collection.WriteToString();
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("Browse setting exception: " + ex.Message);

                // Cancel marks the browse as failed after the user has been shown the message.
                e.Cancel = true;
            }
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // The chosen references travel in hidden_values alongside the descriptions shown in
            // display_values.
            returns_hidden_data = true;
            return ActionResult.Success;
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.TextWithBrowse;
            return ActionResult.Success;
        }

        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            // This action produces its values only through ShowBrowseDialog; listing values
            // throws.
            throw new NotSupportedException();
        }

        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            // ChooseLinks_Form needs the session, so the browse fails before any setting is read
            // if none is available.
            if(!_connector.GetOrCreateSession(context, connection_settings, out ClientSession client_session))
            {
                return ActionResult.Fail;
            }

            try
            {
                string link_modules_param = kfi_field_settings[LINK_MODULES].Value;
                ISetting form_position_setting = kfi_field_settings[FORM_POSITION];

                // An empty value is rejected here, although ModuleCollection.TryParse would accept
                // it as an empty list.
                if(string.IsNullOrEmpty(link_modules_param))
                {
                    context.Logger.LogWarning("Link Modules parameter must have a value");
                    context.LogUserErrorMessage("Link Modules parameter must have a value.");
                    return ActionResult.Fail;
                }

                if(!ModuleCollection.TryParse(link_modules_param, out ModuleCollection module_collection, out string error_message))
                {
                    context.Logger.LogWarning("Link Modules parameter is invalid: " + error_message);
                    context.LogUserErrorMessage("Link Modules parameter is invalid: " + error_message);
                    return ActionResult.Fail;
                }

                // Only the first entry of each list is used, because it holds all links joined
                // into one string.
                string display_value = display_values.FirstOrDefault();
                string[] link_descriptions = null;

                string hidden_value = hidden_values.FirstOrDefault();
                string[] link_references = null;

                if(!string.IsNullOrEmpty(hidden_value))
                {
                    context.Logger.LogInformation("Extracting link references from hidden field value");
                    // One trailing comma is removed before splitting: "12,34," becomes "12,34" and
                    // then ["12","34"]. Without this step a final empty reference would appear.
                    link_references =
                        Regex.Replace(hidden_value, Regex.Escape(REFERENCE_DELIMITER) + "$", "", RegexOptions.IgnoreCase)
                        .Split(new[] { REFERENCE_DELIMITER }, StringSplitOptions.None);
                }

                if(!string.IsNullOrEmpty(display_value))
                {
                    context.Logger.LogInformation("Extracting link descriptions from field value");
                    // The anchored pattern removes a trailing " || " only if one is present:
                    // "Alpha || Beta" splits into ["Alpha","Beta"].
                    link_descriptions =
                        Regex.Replace(display_value, Regex.Escape(DESCRIPTION_DELIMITER) + "$", "", RegexOptions.IgnoreCase)
                        .Split(new[] { DESCRIPTION_DELIMITER }, StringSplitOptions.None);
                }

                using (ChooseLinks_Form dialog = new ChooseLinks_Form(context.Logger, client_session))
                {
                    // Both arrays are passed by ref and stay null when the field was empty; the
                    // form replaces them with the chosen links.
                    if (dialog.ShowDialog(context, form_position_setting, context.OwnerWindowHandle, module_collection, ref link_descriptions, ref link_references))
                    {
                        display_values.Clear();
                        // A null array is joined as an empty array, giving an empty display value.
                        display_values.Add(string.Join(DESCRIPTION_DELIMITER, link_descriptions ?? new string[0]));
                        context.Logger.LogInformation("New field value: " + display_values[0]);

                        hidden_values.Clear();
                        // A trailing comma is always added, so ["12","34"] becomes "12,34,"; the
                        // strip above removes it on the next browse.
                        hidden_values.Add(string.Join(REFERENCE_DELIMITER, link_references ?? new string[0]) + REFERENCE_DELIMITER);
                        context.Logger.LogInformation("New hidden field value: " + hidden_values[0]);

                        return ActionResult.Success;
                    }

                    context.Logger.LogInformation("User cancelled form");
                    return ActionResult.Cancelled;
                }
            }
            catch(Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("Browse module links exception: " + ex.Message);
            }

            // Reached only after an exception has been logged and reported.
            return ActionResult.Fail;
        }

        #endregion

    }
}
