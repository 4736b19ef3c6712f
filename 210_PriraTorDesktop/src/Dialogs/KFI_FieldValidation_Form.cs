/*
 * Edits, in a modal WinForms dialog, how one KFI field's input is validated, with three modes: an
 * ODBC lookup, a comparison against a value or placeholder, and an integration lookup; checking
 * one mode unchecks the other two. ShowDialog stores the KFI, field, integration and helpers in
 * fields and hands LoadSettings to the base dialog, which copies the field's stored settings into
 * the controls while _isLoading keeps the checkbox and grid handlers quiet. When the integration
 * supports validation, the selected provider loads its settings into Plugin_PropertyGrid, and the
 * grid's browsing, changing and changed events route back to that provider. OK runs SaveSettings,
 * which writes the controls back into the field and persists the application settings, while the
 * ODBC button opens a nested form whose accepted result is written and persisted at once.
 */
using AppContext = PriraTor.Core.Common.AppContext;
namespace PriraTor.Desktop.Dialogs
{
    using Common;
    using Configuration.Models;
    using Core.Common;
    using Core.Common.Notifications;
    using Core.Events;
    using Core.Integrations;
    using Core.Kfis.Odbc;
    using Core.Settings;
    using Core.Text.Placeholders;
    using Data.Common;
    using Integrations.UI;
    using Kfis;
    using Kfis.Data;
    using Logging;
    using Microsoft.Extensions.Logging;
    using Placeholders;
    using Primitives.Extensions;
    using Settings;
    using Settings.Common;
    using Settings.Xml;
    using UI.WinForms;
    using Windows.Native;
    using Properties;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Core.Abstractions.Progress;
    using Desktop.Common.Progress;

    internal partial class KFI_FieldValidation_Form : FenveTia
    {
        /// <summary>
        /// Descriptions of system placeholders shown at the top of Zone_ComboBox, each wrapped in
        /// parentheses; its Length is how Zone_ComboBox_SelectedIndexChanged tells a system entry
        /// from a field entry.
        /// </summary>
        private string[] _systemNonOutputPlaceholders;
        private KfiConfiguration _kfi;
        private KfiFieldConfiguration _currentField;
        private IItemProgressFactory _itemProgressFactory;
        private PlaceholderReplacer _placeholderReplacer;
        /// <summary>
        /// When this is null or lacks validation support, LoadSettings removes the plugin tab.
        /// </summary>
        private IIntegrationWrapper _currentIntegration;
        /// <summary>
        /// Provider for the currently selected action type; it is replaced whenever the ActionType
        /// grid property changes, and when it is null the grid handlers do nothing and SaveSettings
        /// skips the provider save.
        /// </summary>
        private IIntegrationValidationProvider _validationProvider;
        /// <summary>
        /// Only passed through to the provider's browsing and changing hooks; this form never reads
        /// it.
        /// </summary>
        private IIntegrationSettings _connectionSettings;
        /// <summary>
        /// Shared by load, the grid handlers and save: grid values are extracted into it before
        /// each provider call and written back into the grid afterwards.
        /// </summary>
        private IIntegrationSettings _validationSettings;
        /// <summary>
        /// Grid property id of the action-type lookup; it carries no prefix, so the browsing and
        /// changing handlers skip it and only PropertyChanged reacts to it.
        /// </summary>
        private const string VALIDATION_ACTION_TYPE = "ActionType";
        private const string VALIDATION_CATEGORY_ID = "Validation";
        /// <summary>
        /// Each provider setting appears in the grid as this prefix plus its setting id, e.g. a
        /// setting "Table" becomes property "Integration.Table"; the grid handlers strip the prefix
        /// back off.
        /// </summary>
        private const string VALIDATION_SETTING_PREFIX = "Integration.";
        /// <summary>
        /// True while LoadSettings fills the controls, so CheckedChanged and grid events raised by
        /// those assignments neither apply mode exclusion nor call the provider.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// Kept only to pass on to the nested ODBC form.
        /// </summary>
        private readonly IEventNotifier _eventNotifier;

        /// <summary>
        /// Context and logger go to the base form; InitializeComponent builds the controls and
        /// wires their event handlers.
        /// </summary>
        public KFI_FieldValidation_Form(
            AppContext app_context, 
            IEventNotifier event_notifier,
            ILogger logger) : base(app_context, logger)
        {
            _eventNotifier = event_notifier;

            InitializeComponent();
        }

        /// <summary>
        /// All arguments are stored in fields before the dialog opens, because LoadSettings is
        /// passed as a delegate and reads them when the base class invokes it; later handlers read
        /// and write the same _currentField.
        /// </summary>
        internal DialogResult ShowDialog(IWin32Window owner, KfiConfiguration kfi, KfiFieldConfiguration current_field, PlaceholderReplacer placeholder_replacer, IIntegrationWrapper current_integration, IIntegrationSettings connection_settings, IItemProgressFactory item_progress_factory)
        {
            _kfi = kfi;
            _currentField = current_field;
            _itemProgressFactory = item_progress_factory;
            _placeholderReplacer = placeholder_replacer;
            _currentIntegration = current_integration;
            _connectionSettings = connection_settings;

            return ShowOIDialog(owner, LoadSettings);
        }

        private bool LoadSettings()
        {
            // Set before any control is touched and cleared in finally, so the handlers work
            // normally afterwards even if loading throws.
            _isLoading = true;

            try
            {
                SetupComboBoxes();
                // Stored messages and comparison values are converted with the long-format
                // converter for display; SaveSettings converts them back with the short-format
                // converter.
                var convert_placeholders = PlaceholderConverterFactory.CreateLongFormatConverter(_kfi, _logger);

                UseOdbcValidation_CheckBox.Checked = _currentField.EnableOdbcValidation;
                EnableOdbcValidationErrorSubstitutionText_CheckBox.Checked = _currentField.EnableOdbcValidationErrorSubstitutionText;
                OdbcValidationErrorSubstitutionText_TextBox.Text = _currentField.OdbcValidationErrorSubstitutionText ?? string.Empty;
                var odbc_error_message = convert_placeholders.Convert(_currentField.ValidateOdbcFailMessage ?? string.Empty);
                OdbcValidationErrorMessage_TextBox.Text = odbc_error_message;
                UseComparisonValidation_CheckBox.Checked = _currentField.EnableComparisonValidation;
                FieldValue_Textbox.Text = convert_placeholders.Convert(_currentField.ComparisonValidationToFieldValue ?? string.Empty);
                ComparisonOperator_ComboBox.SafeComboBoxTextSelect(_currentField.ComparisonValidationOperator ?? string.Empty, 0);
                CustomComparisonErrorMessage_TextBox.Text = convert_placeholders.Convert(_currentField.ValidateCompareFailMessage ?? string.Empty);

                UsePluginValidation_CheckBox.Checked = _currentField.EnablePluginValidation;
                // The plugin substitution checkbox shows the ODBC flag too; SaveSettings writes
                // whichever tab belongs to the checked mode back into these shared fields.
                EnablePluginValidationErrorSubstitutionText_CheckBox.Checked = _currentField.EnableOdbcValidationErrorSubstitutionText;
                PluginValidationErrorSubstitutionText_TextBox.Text = _currentField.OdbcValidationErrorSubstitutionText ?? string.Empty; //using shared text with odbc
                PluginValidationErrorMessage_TextBox.Text = odbc_error_message; //using shared text with odbc

                // The plugin tab survives only when an integration is present and reports
                // SupportsValidation; otherwise it is removed, which SaveSettings later detects
                // through TabPages.Contains.
                if (_currentIntegration != null &&
                    _currentIntegration.SupportedInterfaces.HasFlag(IntegrationFilters.SupportsValidation))
                {
                    // Passed by ref to GetActionProviderByName, so the name it settles on becomes
                    // the selected value for the combo items and the ActionType property.
                    var default_validation_provider = _currentField.ConnectorValidationActionId;
                    _validationProvider = IntegrationManager.GetActionProviderByName<IIntegrationValidationProvider>(_currentIntegration.ValidationProviders, ref default_validation_provider, _logger);
                    var validation_op_types = IntegrationManagerPropertyValueBackedComboBoxUtil.GetActionTypesComboBoxItems<IIntegrationValidationProvider>(_currentIntegration.ValidationProviders, default_validation_provider);

                    Plugin_TabPage.Text = _currentIntegration.Name;
                    PluginSettings_GroupBox.Text = _currentIntegration.Name + " Settings";
                    UsePluginValidation_CheckBox.Text = $"Validate the input data using {_currentIntegration.Name} lookup";

                    // Registers the action-type lookup as a plain grid property; later changes to
                    // it arrive in Plugin_PropertyGrid_PropertyChanged.
                    Plugin_PropertyGrid.Properties.AddLookupProperty(VALIDATION_ACTION_TYPE, string.Empty, "Select the validation action to perform", validation_op_types, "Name", "Value", default_validation_provider, string.Empty, true, "Action Type", validation_op_types.Count > 1);
                    Plugin_PropertyGrid.Properties.AddCategory(VALIDATION_CATEGORY_ID, $"{_currentIntegration.Name} validtion options", "");

                    if (_validationProvider != null)
                    {
                        // The container is built from the current field, so the provider loads
                        // that field's own saved settings for this action.
                        var action_container = new ActionSettingsContainerBuilder().ForValidation(_currentField);
                        _validationSettings = _validationProvider.LoadSettings(CreateIntegrationContext(), action_container, null);
                        // Adds each provider setting under VALIDATION_SETTING_PREFIX inside the
                        // Validation category.
                        IntegrationManagerPropertyGridUtil.LoadSettingsIntoPropertyGrid(Plugin_PropertyGrid, _validationSettings, _logger, VALIDATION_SETTING_PREFIX, VALIDATION_CATEGORY_ID);
                    }
                }
                else
                {
                    // Cleared while _isLoading is true, so its handler does nothing; with the tab
                    // gone, SaveSettings stores the plugin flag as false.
                    UsePluginValidation_CheckBox.Checked = false;
                    Main_TabControl.TabPages.Remove(Plugin_TabPage);
                }

                // Needed here because most CheckedChanged handlers returned early during loading
                // and left the Enabled states as the designer set them.
                EnableDisableControls();

                return true;
            }
            catch (Exception ex)
            {
                // The error is only logged and the method falls through to return false.
                _logger.LogError(ex, ex.ToString());
            }
            finally
            {
                _isLoading = false;
            }

            return false;
        }

        private bool SaveSettings()
        {
            try
            {
                // Reverses the long-format conversion done at load.
                var convert_placeholders = PlaceholderConverterFactory.CreateShortFormatConverter(_kfi, _logger);

                _currentField.EnableOdbcValidation = UseOdbcValidation_CheckBox.Checked;
                // All three flags come from their checkboxes; the comparison value, operator and
                // message below are written even when comparison mode is off.
                _currentField.EnableComparisonValidation = UseComparisonValidation_CheckBox.Checked;
                _currentField.EnablePluginValidation = UsePluginValidation_CheckBox.Checked;
                _currentField.ComparisonValidationToFieldValue = convert_placeholders.Convert(FieldValue_Textbox.Text);
                _currentField.ComparisonValidationOperator = ComparisonOperator_ComboBox.Text;
                _currentField.ValidateCompareFailMessage = convert_placeholders.Convert(CustomComparisonErrorMessage_TextBox.Text);

                // ODBC and plugin modes write the same stored fields, so at most one branch runs
                // and ODBC wins when its box is checked; with neither checked, the shared values
                // keep what they held before.
                if (UseOdbcValidation_CheckBox.Checked)
                {
                    _currentField.EnableOdbcValidationErrorSubstitutionText = EnableOdbcValidationErrorSubstitutionText_CheckBox.Checked;
                    _currentField.OdbcValidationErrorSubstitutionText = OdbcValidationErrorSubstitutionText_TextBox.Text.Trim();
                    _currentField.ValidateOdbcFailMessage = convert_placeholders.Convert(OdbcValidationErrorMessage_TextBox.Text.Trim());
                }
                else if (Main_TabControl.TabPages.Contains(Plugin_TabPage) && UsePluginValidation_CheckBox.Checked)
                {
                    _currentField.EnableOdbcValidationErrorSubstitutionText = EnablePluginValidationErrorSubstitutionText_CheckBox.Checked; //using shared setting with odbc
                    _currentField.OdbcValidationErrorSubstitutionText = PluginValidationErrorSubstitutionText_TextBox.Text.Trim(); //using shared settings with odbc
                    _currentField.ValidateOdbcFailMessage = convert_placeholders.Convert(PluginValidationErrorMessage_TextBox.Text.Trim());
                    // The action type is read back from the grid by its property id, so a changed
                    // selection is stored even when no provider matched it.
                    _currentField.ConnectorValidationActionId = Plugin_PropertyGrid[VALIDATION_ACTION_TYPE].Value;

                    if (_validationProvider != null)
                    {
                        var action_container = new ActionSettingsContainerBuilder().ForValidation(_currentField);
                        // Grid values are pulled into _validationSettings before the provider
                        // saves them into the field's action container.
                        IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(Plugin_PropertyGrid, _validationSettings, _logger, VALIDATION_SETTING_PREFIX);
                        _validationProvider.SaveSettings(CreateIntegrationContext(), action_container, _validationSettings, null);
                    }
                }

                // Persists the application settings, so the field's edits reach storage here
                // rather than when the dialog closes.
                _appContext.SerialiseAndSaveAppSettings(_logger);

                return true;
            }
            catch (Exception ex)
            {
                // The user sees the message and false is returned, so OK_Button_Click leaves the
                // dialog open.
                LoggingNotification.LogErrorAndShowUser("An error has occurred while saving settings: " + ex.Message, "Error in Save Settings");
            }

            return false;
        }

        private void SetupComboBoxes()
        {
            // Keeps placeholders scoped to the user interface that are not system variables, and
            // wraps each description in parentheses, e.g. "Time" becomes "(Time)".
            _systemNonOutputPlaceholders = PlaceholderDefinitions.System.Items
                .Where(p => p.Scope.HasFlag(PlaceholderScope.UserInterface) && !p.Scope.HasFlag(PlaceholderScope.SystemVariable))
                .Select(p => "(" + p.Description + ")")
                .ToArray();

            Zone_ComboBox.FillComboBox(_systemNonOutputPlaceholders, true);

            // Field names are numbered relative to the current field's index; they must contain ".
            // " because Zone_ComboBox_SelectedIndexChanged splits on it.
            var fields = FieldNameFormatter.GetNumberedFieldNames(_kfi, _currentField.Index).ToArray();

            Zone_ComboBox.FillComboBox(fields, false);

            // The chosen operator text is stored verbatim by SaveSettings.
            ComparisonOperator_ComboBox.FillComboBox(ApplicationConstants.VALIDATION_COMPARISON_OPERATORS, true);
        }

        /// <summary>
        /// Checking comparison mode unchecks the other two; each unchecked box re-enters its own
        /// handler, which then only refreshes the enabled states.
        /// </summary>
        private void UseComparisonValidation_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_isLoading)
            {
                return;
            }

            if (UseComparisonValidation_CheckBox.Checked)
            {
                UseOdbcValidation_CheckBox.Checked = false;
                UsePluginValidation_CheckBox.Checked = false;
            }

            EnableDisableControls();
        }

        /// <summary>
        /// Same exclusion as the comparison handler, applied to ODBC mode.
        /// </summary>
        private void UseOdbcValidation_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_isLoading)
            {
                return;
            }

            if (UseOdbcValidation_CheckBox.Checked)
            {
                UseComparisonValidation_CheckBox.Checked = false;
                UsePluginValidation_CheckBox.Checked = false;
            }

            EnableDisableControls();
        }

        /// <summary>
        /// Not guarded by _isLoading, so it also runs while LoadSettings sets the box; the Enabled
        /// flags it sets then are set again by the final call in LoadSettings.
        /// </summary>
        private void EnableOdbcValidationErrorSubstitutionText_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisableControls();
        }

        /// <summary>
        /// Same exclusion as the comparison handler, applied to plugin mode.
        /// </summary>
        private void UsePluginValidation_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_isLoading)
            {
                return;
            }

            if (UsePluginValidation_CheckBox.Checked)
            {
                UseComparisonValidation_CheckBox.Checked = false;
                UseOdbcValidation_CheckBox.Checked = false;
            }

            EnableDisableControls();
        }

        private void EnablePluginValidationErrorSubstitutionText_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_isLoading)
            {
                return;
            }

            EnableDisableControls();
        }

        /// <summary>
        /// Each group is enabled by its own mode checkbox, and a substitution text box also needs
        /// its substitution checkbox, e.g. ODBC mode on with substitution off leaves
        /// OdbcValidationErrorSubstitutionText_TextBox disabled.
        /// </summary>
        private void EnableDisableControls()
        {
            bool enable_odbc = UseOdbcValidation_CheckBox.Checked;
            bool enable_comparison = UseComparisonValidation_CheckBox.Checked;
            bool enable_plugin = UsePluginValidation_CheckBox.Checked;

            //odbc
            ODBC_Button.Enabled = enable_odbc;
            EnableOdbcValidationErrorSubstitutionText_CheckBox.Enabled = enable_odbc;
            OdbcValidationErrorSubstitutionText_TextBox.Enabled = EnableOdbcValidationErrorSubstitutionText_CheckBox.Checked && enable_odbc;
            OdbcValidationErrorMessage_Label.Enabled = enable_odbc;
            OdbcValidationErrorMessage_TextBox.Enabled = enable_odbc;

            //comparison
            FieldValue_Textbox.Enabled = enable_comparison;
            Zone_ComboBox.Enabled = enable_comparison;
            ComparisonOperator_Label.Enabled = enable_comparison;
            ComparisonOperator_ComboBox.Enabled = enable_comparison;
            CustomComparisonErrorMessage_Label.Enabled = enable_comparison;
            CustomComparisonErrorMessage_TextBox.Enabled = enable_comparison;

            //plugin
            Plugin_PropertyGrid.Enabled = enable_plugin;
            EnablePluginValidationErrorSubstitutionText_CheckBox.Enabled = enable_plugin;
            PluginValidationErrorSubstitutionText_TextBox.Enabled = EnablePluginValidationErrorSubstitutionText_CheckBox.Checked && enable_plugin;
            PluginValidationErrorMessage_Label.Enabled = enable_plugin;
            PluginValidationErrorMessage_TextBox.Enabled = enable_plugin;
        }

        /// <summary>
        /// Lets the provider handle a browse request for one setting, changing the value or
        /// cancelling through the ref arguments.
        /// </summary>
        private void Plugin_PropertyGrid_PropertyBrowsing(string property_id, ref string current_value, ref bool cancel_change)
        {
            try
            {
                // Ignored during load, with no provider, or for properties outside the prefix such
                // as ActionType.
                if (_isLoading || _validationProvider == null || !property_id.StartsWith(VALIDATION_SETTING_PREFIX))
                {
                    return;
                }

                var setting_id = property_id.RemoveLeading(VALIDATION_SETTING_PREFIX, StringComparison.InvariantCultureIgnoreCase);
                // Current grid edits are pulled into _validationSettings first so the provider
                // sees them; afterwards only that setting's row is refreshed, located by
                // IndexOf(setting_id).
                IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(Plugin_PropertyGrid, _validationSettings, _logger, VALIDATION_SETTING_PREFIX);
                _logger.LogInformation($"Browsing validation setting '{setting_id}'");
                _validationProvider.OnSettingBrowsing(CreateIntegrationContext(), _connectionSettings, _validationSettings, null, setting_id, ref current_value, ref cancel_change);
                IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(Plugin_PropertyGrid, _validationSettings, _logger, VALIDATION_SETTING_PREFIX, _validationSettings.IndexOf(setting_id));
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, leaving current_value and cancel_change as
                // they were when the exception occurred.
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Same flow as browsing, but the provider may rewrite new_value or set cancel_change
        /// before the grid accepts the edit.
        /// </summary>
        private void Plugin_PropertyGrid_PropertyChanging(string property_id, ref string new_value, string previous_value, ref bool cancel_change)
        {
            try
            {
                if (_isLoading || _validationProvider == null || !property_id.StartsWith(VALIDATION_SETTING_PREFIX))
                {
                    return;
                }

                var setting_id = property_id.RemoveLeading(VALIDATION_SETTING_PREFIX, StringComparison.InvariantCultureIgnoreCase);
                IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(Plugin_PropertyGrid, _validationSettings, _logger, VALIDATION_SETTING_PREFIX);
                _logger.LogInformation($"Changing validation setting '{setting_id}'");
                _validationProvider.OnSettingChanging(CreateIntegrationContext(), _connectionSettings, _validationSettings, null, setting_id, previous_value, ref new_value, ref cancel_change);
                IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(Plugin_PropertyGrid, _validationSettings, _logger, VALIDATION_SETTING_PREFIX, _validationSettings.IndexOf(setting_id));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        private void Plugin_PropertyGrid_PropertyChanged(string property_id, string new_value)
        {
            try
            {
                // Only the ActionType property rebuilds the provider; prefixed settings are
                // handled before they change, in PropertyChanging.
                if (!_isLoading && property_id == VALIDATION_ACTION_TYPE)
                {
                    Plugin_PropertyGrid.DeleteCategory(VALIDATION_CATEGORY_ID); // deleting settings categories without properties does not work, so lets delete and re-add them
                    Plugin_PropertyGrid.AddCategory(VALIDATION_CATEGORY_ID, $"{_currentIntegration.Name} validation options", "");
                    // new_value is looked up as a provider name by ref, in the same way
                    // LoadSettings looks up the stored id.
                    _validationProvider = IntegrationManager.GetActionProviderByName<IIntegrationValidationProvider>(_currentIntegration.ValidationProviders, ref new_value, _logger);

                    if (_validationProvider != null)
                    {
                        // Loads the newly chosen provider's settings for this field into the
                        // category that was just re-added.
                        var action_container = new ActionSettingsContainerBuilder().ForValidation(_currentField);
                        _validationSettings = _validationProvider.LoadSettings(CreateIntegrationContext(), action_container, null);
                        IntegrationManagerPropertyGridUtil.LoadSettingsIntoPropertyGrid(Plugin_PropertyGrid, _validationSettings, _logger, VALIDATION_SETTING_PREFIX, VALIDATION_CATEGORY_ID);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Close runs only when saving succeeded; Cancel_Button needs no handler because its
        /// DialogResult closes the modal dialog without calling SaveSettings.
        /// </summary>
        private void OK_Button_Click(object sender, EventArgs e)
        {
            if (SaveSettings())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void ODBC_Button_Click(object sender, EventArgs e)
        {
            // The effect lives in a using block, so it is disposed once the nested ODBC form has
            // closed.
            using (new TransparentWindowEffect(Handle, 0))
            {
                // Builds lookup settings from the field's current ODBC values for the nested form
                // to edit.
                var odbc_settings = KfiOdbc.CreateFieldOdbcValidationSettings(_currentField, false);
                // The title shows the field's index plus one, so the field at index 0 appears as
                // "Field 1"; only the three listed lookup types are offered.
                var form_settings = new KFI_ODBC_Form.FormSettings
                {
                    FormTitle = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - KFI ODBC Settings for Field {_currentField.Index + 1} ({_currentField.Name})",
                    EnableLookupTypes = new[]
                    {
                        OdbcLookupTypes.CustomQuery,
                        OdbcLookupTypes.ValueList,
                        OdbcLookupTypes.CustomiseValueList,
                    }
                };

                using (var odbc_form = new KFI_ODBC_Form(_appContext, _eventNotifier, _logger))
                {
                    _logger.LogInformation("Opening KFI ODBC Form");

                    // The edited settings are written back only when ShowOdbcForm returns true.
                    if (odbc_form.ShowOdbcForm(this, _kfi, _currentField, odbc_settings, form_settings, _placeholderReplacer, _itemProgressFactory))
                    {
                        SaveOdbcValidationSettings(odbc_settings);
                    }

                    _logger.LogInformation("Closing KFI ODBC form");
                }
            }
        }

        /// <summary>
        /// Writes and persists right away, whether this dialog later closes with OK or Cancel.
        /// </summary>
        private void SaveOdbcValidationSettings(OdbcLookupSettings lookup_settings)
        {
            try
            {
                // The data source is deep-cloned so the field does not hold the same object as
                // lookup_settings.
                _currentField.ValidateDataSource = lookup_settings.DataSource.DeepClone();
                _currentField.ValidateOdbcSQLStatement = lookup_settings.SqlStatement;
                _currentField.RebuildValidateOdbcLookupList = lookup_settings.LookupType;
                _currentField.ValidateOdbcImageRetrievalOption = lookup_settings.ImageReturnType;

                _appContext.SerialiseAndSaveAppSettings(_logger);
            }
            catch (Exception ex)
            {
                // Failures are only logged; the user is not told.
                _logger.LogError(ex, ex.ToString());
            }
        }

        private void Zone_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Nothing is selected.
            if (Zone_ComboBox.SelectedIndex <= -1)
            {
                return;
            }

            string place_holder;

            // Zone_ComboBox holds the system placeholders first, then the numbered field names, so
            // an index below the placeholder count means a system placeholder. System entries
            // already carry their own parentheses from SetupComboBoxes, so "(Date)" becomes
            // "<<(Date)>>".
            if (Zone_ComboBox.SelectedIndex < _systemNonOutputPlaceholders?.Length)
            {
                place_holder = "<<" + Zone_ComboBox.Text + ">>";
            }
            else
            {
                // Field entries are split on ". " and the second piece is used, e.g. "3. Amount"
                // becomes "<<Amount>>".
                place_holder = "<<" + Zone_ComboBox.Text.Split(new[] { ". " }, StringSplitOptions.None)[1] + ">>";
            }

            // The placeholder is joined to the existing text with ';' depending on the caret: at
            // the start "abc" becomes "<<X>>;abc", at the end "abc" becomes "abc;<<X>>" while
            // "abc;" just gains "<<X>>", and at position 2 in "abcd" the result is "ab;<<X>>;cd".
            if (FieldValue_Textbox.SelectionStart == 0)
            {
                // An empty box takes the placeholder alone, with no separator.
                if (FieldValue_Textbox.Text.Length == 0)
                {
                    FieldValue_Textbox.Text = place_holder;
                }
                else
                {
                    FieldValue_Textbox.Text = place_holder + ";" + FieldValue_Textbox.Text;
                }
            }
            else if (FieldValue_Textbox.SelectionStart == FieldValue_Textbox.Text.Length)
            {
                if (FieldValue_Textbox.Text[FieldValue_Textbox.Text.Length - 1] == ';')
                {
                    FieldValue_Textbox.Text = FieldValue_Textbox.Text + place_holder;
                }
                else
                {
                    FieldValue_Textbox.Text = FieldValue_Textbox.Text + ";" + place_holder;
                }
            }
            else
            {
                FieldValue_Textbox.Text = FieldValue_Textbox.Text.Insert(FieldValue_Textbox.SelectionStart, ";" + place_holder + ";");
            }
        }

        /// <summary>
        /// A fresh context is built for every provider call, carrying the app context, a window
        /// reference to this form, a WinForms progress factory bound to this form, the placeholder
        /// replacer, and the field's plugin system properties as ad hoc settings.
        /// </summary>
        private IntegrationContext CreateIntegrationContext()
        {
            return new IntegrationContext(_appContext, new WrappedWindowReference(this), 
                new WinFormsItemProgressFactory(WinFormsProgressManager.Instance, this, _logger),
                _placeholderReplacer)
            {
                PluginAdhocSettings = _currentField.PluginSettings.SystemProperties
            };
        }
    }
}
