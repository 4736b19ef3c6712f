/*
 * Lets a user pick one value from the lookup list of a column on an eDOCS profile form.
 * SettingDefinitions declares the form and column settings and attaches OnBrowseSetting, so that
 * browsing either setting during configuration opens a dialog listing profile forms or the fields
 * of the entered form. At run time ShowBrowseDialog reads both settings, gets a connected client
 * from the shared Connector and returns the picked value in display_values. Each eDOCS call goes
 * through Connector.GetOrCreateClient, which logs a user error itself when it fails.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.AlraVia.eDocs.Rest.UI;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.Client.Actions
{
    class ColumnValueBrowseProvider : IKfiBrowse
    {

        #region Setting Keys
        /// <summary>
        /// The same key strings declare these settings and read them back from e.ActionSettings and
        /// kfi_field_settings, so they must stay in step.
        /// </summary>
        private const string PROFILE_FORM = "ProfileForm";
        private const string COLUMN_NAME = "ColumnName";
        #endregion

        /// <summary>
        /// The connector that registered this provider; it turns connection settings into an
        /// authenticated eDOCS client.
        /// </summary>
        private readonly Connector _connector;

        public ColumnValueBrowseProvider(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddBrowseSetting(PROFILE_FORM, "Profile Form", "The profile form the column belongs to (i.e. DEF_PROF).", ConnectorBrowseButtons.None, ConnectorEditModes.Editable, "DEF_PROF");
            setting_definitions.AddBrowseSetting(COLUMN_NAME, "Column Name", "The column to browse (i.e. AUTHOR_ID).", ConnectorBrowseButtons.None, ConnectorEditModes.Editable, "AUTHOR_ID");
            
            // Link setting change events
            setting_definitions.SettingBrowsing += OnBrowseSetting;

            return true;
        }

        /// <summary>
        /// Each dialog starts from the setting's current value, and e.NewValue is replaced only on
        /// OK, so cancelling keeps the old value. Exceptions are logged as warnings and not
        /// rethrown, which also leaves the value unchanged.
        /// </summary>
        private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                // If no client can be built, nothing is shown; GetOrCreateClient has already
                // logged the reason.
                if (_connector.GetOrCreateClient(e.Context, e.ConnectionSettings, out var edocs_client))
                {
                    switch (e.CurrentSetting.Id)
                    {
                        case PROFILE_FORM:
                            var profile_value = e.NewValue;
                            if (DialogUtil.SelectProfileForm(e.Context, edocs_client, profile_value, e.Context.OwnerWindowHandle, out profile_value) == ActionResult.OK)
                            {
                                e.NewValue = profile_value;
                            }
                            break;
                        
                        case COLUMN_NAME:
                            // The column dialog is given whatever is currently entered in the
                            // profile form setting, so the form should be chosen before the
                            // column.
                            var properties_value = e.ActionSettings[PROFILE_FORM].Value;
                            var field_value = e.NewValue;
                            if (DialogUtil.SelectProfileField(e.Context, edocs_client, properties_value, field_value, e.Context.OwnerWindowHandle, out field_value) == ActionResult.OK)
                            {
                                e.NewValue = field_value;
                            }
                            break;
                    }

                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Values are plain text with no hidden part, so ShowBrowseDialog fills only
        /// display_values.
        /// </summary>
        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.FullText;
            return ActionResult.OK;
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = false;
            return ActionResult.OK;
        }


        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            // Values come only from the interactive dialog in ShowBrowseDialog; this listing call
            // throws instead.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns Error when no client can be built, otherwise whatever the lookup dialog returns.
        /// Any exception becomes Error, with a logged warning and a user-facing message.
        /// </summary>
        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                if (!_connector.GetOrCreateClient(context, connection_settings, out var edocs_client))
                {
                    return ActionResult.Error;
                }

                var profile_form = kfi_field_settings[PROFILE_FORM].Value;
                var column_name = kfi_field_settings[COLUMN_NAME].Value;

                var result = DialogUtil.SelectFieldLookupValue(context, edocs_client, null, profile_form, column_name, context.OwnerWindowHandle, out var selected_value);
                if (result == ActionResult.OK)
                {
                    // Clearing first means the field receives exactly one value, the picked one;
                    // hidden_values is left untouched.
                    display_values.Clear();
                    display_values.Add(selected_value!);
                }

                return result!;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("Browse Column Values Error = " + ex.Message);
                return ActionResult.Error;
            }
        }

    }
}
