/*
 * Provides the browse action for a field that looks values up in LDAP. SettingDefinitions declares
 * the per-field search settings. On browse, ShowBrowseDialog combines the connection settings from
 * Connector.ParseConnectionSettings with ParseSearchSettings. It then gets results either from the
 * search form or from a direct LdapFunctions.SearchLdap call. The results are formatted into one
 * string that replaces the field's display value, after an append/overwrite prompt when a value
 * already exists outside routing mode. Any exception is logged, shown to the user and reported as
 * Failed.
 */
using PriraTor.Connectors.Ldap.Library;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Connectors.Ldap.Client.Actions
{
    internal class KfiBrowseProvider : IKfiBrowse
    {
        /// <summary>
        /// Separates result rows in the formatted output, and also separates the old and new values
        /// when the user picks Append.
        /// </summary>
        const string ROW_DELIMITER = ";";

        /// <summary>
        /// Setting keys shared by SettingDefinitions, ParseSearchSettings and ShowBrowseDialog, so
        /// definition and lookup must use the same strings.
        /// </summary>
        private const string SEARCH_FILTER = "SearchFilter";
        private const string SEARCH_SCOPE = "SearchScope";
        private const string MAX_ROWS = "MaxRows";
        private const string DISPLAY_COLUMNS = "DisplayColumns";
        private const string RETURN_COLUMNS = "ReturnColumns";
        private const string COLUMN_DELIMITER = "ColumnDelimiter";

        private const string SHOW_SEARCH_FORM = "ShowSearchForm";
        private const string SEARCH_FORM_POSITION = "SearchFormPosition";

        /// <summary>
        /// Always reports no hidden data; ShowBrowseDialog never fills hidden_values.
        /// </summary>
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = false;
            return ActionResult.Success;
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.Text;
            return ActionResult.Success;
        }

        /// <summary>
        /// The "&lt;&lt;SF&gt;&gt;" placeholder mentioned in the filter help only works when Show
        /// Search Form is checked, because the direct path in ShowBrowseDialog rejects it.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            kfi_field_settings.AddTextSetting(SEARCH_FILTER, "Filter", "LDAP Search Filter (e.g. (&(objectClass=Person)(uid=*)) returns all users, or (&(objectClass=Person)(uid=<<SF>>)) to return users matching 'Search For' criteria)", ConnectorTextBoxValidations.None,  "(&(objectClass=Person)(uid=*))");
            kfi_field_settings.AddListSetting(SEARCH_SCOPE, "Scope", "", ConnectorEditModes.NonEditable, "Subtree", SearchScopeNames.GetNames());
            kfi_field_settings.AddTextSetting(MAX_ROWS, "Max Rows", "Maximum number of search rows to return", ConnectorTextBoxValidations.Integer, "1000");

            kfi_field_settings.AddCheckBoxSetting(SHOW_SEARCH_FORM, "Show Search Form", "Check this to option to show this form when the browse button (F3) is pressed, or leave unchecked to perform the searches without this form.", "true", "false", true);

            kfi_field_settings.AddTextSetting(DISPLAY_COLUMNS, "Display Columns", "LDAP results columns to display (e,g, mail,cn,sn)", ConnectorTextBoxValidations.None, "mail,cn,sn");
            kfi_field_settings.AddTextSetting(RETURN_COLUMNS, "Return Columns", "LDAP results columns to return (e,g, mail,cn,sn). Columns to be returned must appear in the Display Columns list.", ConnectorTextBoxValidations.None, "mail");
            kfi_field_settings.AddTextSetting(COLUMN_DELIMITER, "Column Delimiter", "Return columns using delimiter character(s) (e.g. ||)", ConnectorTextBoxValidations.None, "||");
            kfi_field_settings.Add(SEARCH_FORM_POSITION, "Search Form - Position", "", "", "", ConnectorSettingEditors.Text, ConnectorTextBoxValidations.None, ConnectorBrowseButtons.None, ConnectorEditModes.Editable, "", "", null, "", "");

            return true;
        }

        /// <summary>
        /// Leaves display_values untouched on Cancelled or Failed; on Success it holds exactly one
        /// formatted string.
        /// </summary>
        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                var conn_settings = Connector.ParseConnectionSettings(context, connection_settings);
                var search_settings = ParseSearchSettings(kfi_field_settings);

                List<LdapSearchResult> search_results;
                if (kfi_field_settings[SHOW_SEARCH_FORM].Checked)
                {
                    using (var form = new Forms.Search_Form())
                    {
                        var form_position = kfi_field_settings[SEARCH_FORM_POSITION];
                        context.Logger.LogInformation("Showing Search Form");

                        // Any result other than OK returns Cancelled, so closing the form never
                        // changes the field.
                        if (form.ShowForm(context, form_position, conn_settings, search_settings, out search_results) != DialogResult.OK)
                        {
                            return ActionResult.Cancelled;
                        }
                    }
                }
                else
                {
                    // A filter still containing "<<SF>>" fails here instead of being sent to the
                    // server with the literal token.
                    if (search_settings.Filter?.Contains("<<SF>>") ?? false)
                    {
                        context.Logger.LogWarning("LDAP filter placeholder is not supported in this context");
                        context.LogUserErrorMessage("LDAP filter placeholder is not supported in this context.");
                        return ActionResult.Failed;
                    }

                    context.Logger.LogInformation("Replacing LDAP filter placeholders");
                    // Context placeholders are substituted only on this direct path; on the form
                    // path the filter is passed to the form unchanged.
                    search_settings.Filter = context.ReplacePlaceholders(search_settings.Filter);

                    string error;
                    if (!LdapFunctions.SearchLdap(context.Logger, conn_settings, search_settings, out search_results, out error))
                    {
                        context.LogUserErrorMessage(error);
                        return ActionResult.Failed;
                    }
                }

                context.Logger.LogDebug("Formatting search results");
                // Only ReturnColumns go into the output; DisplayColumns are not passed here.
                var formatted_search_result = LdapFunctions.FormatSearchResults(search_results, search_settings.ReturnColumns, search_settings.ColumnDelimiter, ROW_DELIMITER);

                //prompt the user to append/overwrite in scanbot and always just overwrite in routing
                if (!context.RoutingMode && !string.IsNullOrEmpty(display_values.FirstOrDefault()))
                {
                    // Only the first existing display value is offered for appending.
                    formatted_search_result = PromptUserForAppendOverwrite(context, display_values.FirstOrDefault(), formatted_search_result, ROW_DELIMITER);
                }

                // Clear before Add so the field ends with a single combined value rather than a
                // list.
                display_values.Clear();
                display_values.Add(formatted_search_result);

                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ActionResult.Failed;
            }
        }

        /// <summary>
        /// Converts KFI setting collection to a SearchSettings object
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        private static SearchSettings ParseSearchSettings(ISettings settings)
        {
            // Null settings become empty strings or empty arrays. Column lists are split on commas
            // with empty entries dropped but spaces kept, so "mail,,cn" gives ["mail","cn"] and
            // "mail, cn" gives ["mail"," cn"]. MaxRows is read with 1000 passed as the fallback.
            var search_settings = new SearchSettings()
            {
                Filter = settings[SEARCH_FILTER].Value ?? string.Empty,
                Scope = SearchScopeNames.ToSearchScope(settings[SEARCH_SCOPE].Value),
                MaxRows = settings[MAX_ROWS].ValueAsInt32(1000),
                DisplayColumns = settings[DISPLAY_COLUMNS].Value?.Split(',', StringSplitOptions.RemoveEmptyEntries) ?? [],
                ReturnColumns = settings[RETURN_COLUMNS].Value?.Split(',', StringSplitOptions.RemoveEmptyEntries) ?? [],
                ColumnDelimiter = settings[COLUMN_DELIMITER].Value ?? string.Empty,
            };
            return search_settings;
        }

        private static string PromptUserForAppendOverwrite(IContext context, string field_value, string new_value, string delimiter)
        {
            var buttons = new List<CustomMessageBoxButton>();
            buttons.Add(new("_Append To", "", true));
            buttons.Add(new("_Overwrite", "", true)); //overwrite existing value
            buttons.Add(new("_Cancel", "", true)); //cancel selection

            // Button 0 (Append) is the default and button 2 (Cancel) the cancel choice; the
            // returned int is the index of the clicked button in the list above.
            var v = context.GetService<IFormTools>().ShowCustomMessageBox("", "Existing field value detected", buttons, CustomMessageBoxIcons.QuestionIcon, 0, 2, context.OwnerWindowHandle);
            switch (v)
            {
                case 0: return $"{field_value}{delimiter}{new_value}";
                case 1: return new_value;
                // Cancel keeps the old value, but ShowBrowseDialog still returns Success and
                // rewrites the field with it.
                default: return field_value;
            }
        }
    }
}
