/*
 * Gives a KFI field a Browse (F3) button backed by a Laserfiche repository. SettingDefinitions
 * registers the field's settings and hooks OnBrowseSetting, which fills the Start At Path,
 * Template and List Field settings from live repository data while the field is being configured.
 * At browse time, ShowBrowseDialog reads the stored Browse For mode and opens a connection through
 * the shared Connector. It then shows a folder dialog or a choose-from-list form and puts the
 * single chosen value into display_values. Both entry points open their own connection per call
 * and dispose it before returning, and both turn any exception into a log entry, a user message
 * and a cancelled or failed result.
 */
namespace PriraTor.Connectors.Laserfiche.Client.Actions
{
    using PriraTor.Connectors.Laserfiche.Library;
    using PriraTor.Connectors.Laserfiche.Forms;
    using PriraTor.Connectors.Sdk.Client;
    using PriraTor.Connectors.Sdk.Client.Actions;
    using PriraTor.Connectors.Sdk.UI;
    using Microsoft.Extensions.Logging;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Holds only the Connector reference; every other input arrives per call through the settings
    /// and context arguments.
    /// </summary>
    class KfiBrowseProvider : IKfiBrowse
    {
        #region Settings

        /// <summary>
        /// Setting ids, used both when registering the settings and as keys when reading them back
        /// through the settings indexer.
        /// </summary>
        const string BROWSE_MODE = "BrowseMode";
        const string ROOT_PATH = "RootPath";
        const string SHOW_DOCUMENTS = "ShowDocuments";
        const string TEMPLATE = "Template";
        const string LIST_FIELD = "ListField";

        /// <summary>
        /// Mode values stored by the Browse For list. ShowBrowseDialog compares the stored value
        /// against these exact strings, so a value that matches none of them falls through to a
        /// Canceled result.
        /// </summary>
        const string BROWSE_MODE_FOLDERS = "Folders";
        const string BROWSE_MODE_LINK_TYPES = "Link Types";
        const string BROWSE_MODE_TAGS = "Tags";
        const string BROWSE_MODE_TEMPLATES = "Templates";
        const string BROWSE_MODE_VOLUMES = "Volumes";
        const string BROWSE_MODE_LIST_VALUES = "List Values";

        readonly Connector _connector;
        /// <summary>
        /// Choices offered by the Browse For list, in alphabetical order rather than the order of
        /// the constants above.
        /// </summary>
        readonly string[] BROWSE_MODES =
        {
            BROWSE_MODE_FOLDERS,
            BROWSE_MODE_LINK_TYPES,
            BROWSE_MODE_LIST_VALUES,
            BROWSE_MODE_TAGS,
            BROWSE_MODE_TEMPLATES,
            BROWSE_MODE_VOLUMES
        };

        #endregion

        public KfiBrowseProvider(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            // Folders is the default mode, so a field that was never configured browses folders.
            kfi_field_settings.AddListSetting(BROWSE_MODE, "Browse For",
                "Select the Browse For option to use when this KFI fields' Browse button (F3) is pressed.",
                ConnectorEditModes.Disabled, BROWSE_MODE_FOLDERS, BROWSE_MODES);

            // Only the Folders mode reads Start At Path and Show Documents, and only the List
            // Values mode reads Template and List Field; the other modes use none of these
            // settings.
            kfi_field_settings.AddBrowseSetting(ROOT_PATH, "Start At Path",
                "Select the parent folder to display when using the Browse For 'Folders' option.");

            kfi_field_settings.AddCheckBoxSetting(SHOW_DOCUMENTS, "Show Documents",
                "Select yes to show documents when using the Browse For 'Folders' option.",
                "Yes", "No");

            kfi_field_settings.AddBrowseSetting(TEMPLATE, TEMPLATE,
                "Select the Laserfiche template to use when browsing for a list field.");

            // List Field depends on Template: its browse button reads the Template value and
            // refuses to open until one is set.
            kfi_field_settings.AddBrowseSetting(LIST_FIELD, "List Field",
                "Select the Laserfiche field whose list values will be shown when browsing this KFI field.");

            // Routes the browse buttons of these settings to OnBrowseSetting; the handler acts on
            // the Start At Path, Template and List Field ids and leaves any other setting
            // unchanged.
            kfi_field_settings.SettingBrowsing += OnBrowseSetting;
            return true;
        }

        /// <summary>
        /// Fills a setting from the repository. Setting e.NewValue supplies the chosen value, while
        /// e.Cancel keeps the old one, which is what happens on a failed connection, a dismissed
        /// dialog, a missing template or an exception.
        /// </summary>
        void OnBrowseSetting(Object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                if (!_connector.CreateConnection(e.Context, e.ConnectionSettings, out var conn))
                {
                    e.Cancel = true;
                    return;
                }

                // Disposes the connection once the dialog closes, so each browse click opens a new
                // one.
                using (conn)
                {
                    var setting = e.CurrentSetting.Id;
                    switch (setting)
                    {
                        // Start At Path
                        case ROOT_PATH:
                            using (var dialog = new BrowseFolder_Form())
                            {
                                // Opens the folder dialog at an empty start path with documents
                                // hidden, since the value wanted here is a folder path that later
                                // browses start from.
                                if (dialog.ShowDialog("", conn.Instance, false) == DialogResult.OK)
                                    e.NewValue = dialog.SelectedItemInfo.FullPath;
                                else
                                    e.Cancel = true;
                            }
                            break;

                        // Template
                        case TEMPLATE:
                            var templates = conn.Instance.GetTemplateNames();
                            if (e.Context.GetService<IFormTools>().ShowChooseFromListForm("Select a Template", "", templates, null, out var template, "", e.Context.OwnerWindowHandle) == ActionResult.Success)
                            {
                                e.NewValue = template;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                            break;

                        // List Field
                        case LIST_FIELD:
                            // Reads the Template value from the settings being edited, so the user
                            // must pick a template first. For example, with Template blank the
                            // warning is logged and shown, and List Field keeps its value.
                            var templateName = e.ActionSettings[TEMPLATE].Value;
                            if (string.IsNullOrWhiteSpace(templateName))
                            {
                                e.Context.Logger.LogWarning("Template name is required");
                                e.Context.LogUserErrorMessage("Template name is required");
                                e.Cancel = true;
                                return;
                            }
                            // Keeps only fields of List type, so the user can pick only fields
                            // that have list values for the List Values mode. The null-conditional
                            // passes null on to the form when the template yields no field
                            // collection.
                            var fields = conn.Instance.GetTemplateFields(templateName)?
                                .Where(field => field.Type == TemplateFieldTypes.List)
                                .Select(field => field.Name);
                            if (e.Context.GetService<IFormTools>().ShowChooseFromListForm("Select a List Field", "", fields, null, out var fieldName, "", e.Context.OwnerWindowHandle) == ActionResult.Success)
                            {
                                e.NewValue = fieldName;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log; only the message goes to the user.
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage(ex.Message);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Reported as false, matching ShowBrowseDialog, which clears hidden_values and never adds
        /// to it.
        /// </summary>
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = false; // field never returns hidden data
            return ActionResult.Success;
        }

        /// <summary>
        /// Every mode yields text: a path, a name or a list value.
        /// </summary>
        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.Strings;
            return ActionResult.Success;
        }

        /// <summary>
        /// Returns Success with one entry in display_values when the user picks something, and
        /// Canceled when the folder dialog is dismissed or the mode matches no case. It returns
        /// Failed on a connection failure, missing List Values settings or an exception, and
        /// otherwise whatever the list form returns.
        /// </summary>
        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                // Clears both lists first so that a cancel or failure leaves no stale values from
                // a previous browse.
                display_values?.Clear();
                hidden_values?.Clear();

                // Failed rather than Canceled, so the caller can tell a connection problem from
                // the user backing out.
                if (!_connector.CreateConnection(context, connection_settings, out var conn))
                {
                    return ActionResult.Failed;
                }

                using (conn)
                {
                    // An unset or unrecognized mode matches no case and ends in the Canceled
                    // return below.
                    var mode = kfi_field_settings[BROWSE_MODE].Value;
                    switch (mode)
                    {
                        case BROWSE_MODE_FOLDERS:
                            {
                                context.Logger.LogInformation("Browsing folders");
                                var path = kfi_field_settings[ROOT_PATH].Value;
                                var showDocs = kfi_field_settings[SHOW_DOCUMENTS].Checked;

                                using (var dialog = new BrowseFolder_Form())
                                {
                                    // Starts at the configured Start At Path, which may be empty,
                                    // and shows documents when Show Documents is checked, so the
                                    // chosen full path can name a document as well as a folder.
                                    if (dialog.ShowDialog(path, conn.Instance, showDocs) == DialogResult.OK)
                                    {
                                        display_values.Add(dialog.SelectedItemInfo.FullPath);
                                        return ActionResult.Success;
                                    }
                                }
                                // Reached only when the folder dialog does not return OK; the
                                // break leads to the Canceled return.
                                break;
                            }
                        case BROWSE_MODE_LINK_TYPES:
                            {
                                var list = conn.Instance.GetLinkTypes();
                                context.Logger.LogInformation("Browsing link types");
                                var result = context.GetService<IFormTools>().ShowChooseFromListForm("Select a Link Type", "", list, null, out var linkType, "", context.OwnerWindowHandle);
                                // The chosen value is added only on Success; any other form result
                                // is passed back as is, with display_values left empty.
                                if (result == ActionResult.Success) display_values.Add(linkType);
                                return result;
                            }
                        case BROWSE_MODE_TAGS:
                            {
                                var list = conn.Instance.GetAllTags()?.Select(tag => tag.Name);
                                context.Logger.LogInformation("Browsing tags");
                                var result = context.GetService<IFormTools>().ShowChooseFromListForm("Select a Tag", "", list, null, out var tagName, "", context.OwnerWindowHandle);
                                if (result == ActionResult.Success) display_values.Add(tagName);
                                return result;
                            }

                        case BROWSE_MODE_TEMPLATES:
                            {
                                var list = conn.Instance.GetTemplateNames();
                                context.Logger.LogInformation("Browsing templates");
                                var result = context.GetService<IFormTools>().ShowChooseFromListForm("Select a Template", "", list, null, out var templateName, "", context.OwnerWindowHandle);
                                if (result == ActionResult.Success) display_values.Add(templateName);
                                return result;
                            }

                        case BROWSE_MODE_VOLUMES:
                            {
                                var list = conn.Instance.GetVolumeNames();
                                context.Logger.LogInformation("Browsing volumes");
                                var result = context.GetService<IFormTools>().ShowChooseFromListForm("Select a Volume", "", list, null, out var volumeName, "", context.OwnerWindowHandle);
                                if (result == ActionResult.Success) display_values.Add(volumeName);
                                return result;
                            }

                        case BROWSE_MODE_LIST_VALUES:
                            {
                                var templateName = kfi_field_settings[TEMPLATE].Value;
                                var fieldName = kfi_field_settings[LIST_FIELD].Value;
                                // Both settings are checked before any list values are read,
                                // template first. For example, with Template set but List Field
                                // blank, the second check fails and GetFieldListValues is never
                                // called.
                                if (string.IsNullOrWhiteSpace(templateName))
                                {
                                    context.Logger.LogWarning("Laserfiche template name is required");
                                    context.LogUserErrorMessage("Laserfiche template name is required");
                                    return ActionResult.Failed;
                                }
                                if (string.IsNullOrWhiteSpace(fieldName))
                                {
                                    context.Logger.LogWarning("Laserfiche list field name is required");
                                    context.LogUserErrorMessage("Laserfiche list field name is required");
                                    return ActionResult.Failed;
                                }
                                // Values come from the configured field of the configured
                                // template, so they follow the repository's current list rather
                                // than anything saved in the settings.
                                var list = conn.Instance.GetFieldListValues(templateName, fieldName);
                                context.Logger.LogInformation("Browsing template field list values");
                                var result = context.GetService<IFormTools>().ShowChooseFromListForm("Select a List Value", "", list, null, out var listValue, "", context.OwnerWindowHandle);
                                if (result == ActionResult.Success) display_values.Add(listValue);
                                return result;
                            }
                    }
                    // Both the folder-dialog break and an unmatched mode land here.
                    return ActionResult.Canceled; // no values added
                }
            }
            catch (Exception ex)
            {
                // Same logging as OnBrowseSetting, but reported as Failed so it is distinguished
                // from a user cancel.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ActionResult.Failed;
            }
        }

        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            throw new NotSupportedException();
        }
    }
}
