/*
 * Edits how one KFI field validates its input, offering three modes: an ODBC lookup, a comparison
 * against a value or placeholder, and a lookup through the current integration's validation
 * provider. ShowDialog stores the field and its collaborators, then LoadSettings copies the
 * field's properties into the controls and, when the integration supports validation, fills a
 * property grid with the provider's settings. The check-box handlers keep at most one mode
 * selected and refresh control enabling, while the grid handlers pass each browse or edit to the
 * provider. SaveSettings writes the controls back to the field and saves the application settings
 * when OK is pressed.
 */
using PriraTor.Core.Integrations.Wrappers;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Settings;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Integrations;
using PriraTor.Core.Kfis.Odbc;
using PriraTor.Core.Placeholders;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Progress;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Kfis;
using PriraTor.Kfis.Data;
using PriraTor.Placeholders;
using PriraTor.Primitives.Extensions;
using PriraTor.Windows.Native;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal class KfiFieldValidation_Form : FenveTia
{
    /// <summary>
    /// Property id of the action-type lookup row in the grid; PropertyChanged compares against it
    /// and SaveSettings reads the chosen action from it.
    /// </summary>
    private const string VALIDATION_ACTION_TYPE = "ActionType";
    private const string VALIDATION_CATEGORY_ID = "Validation";
    /// <summary>
    /// Grid rows whose id starts with this prefix hold provider settings; the handlers strip it to
    /// get the provider's own key, so "Integration.Table" becomes "Table".
    /// </summary>
    private const string VALIDATION_SETTING_PREFIX = "Integration.";

    private KfiConfiguration _kfi;
    private KfiFieldConfiguration _currentField;
    private IItemProgressFactory _itemProgressFactory;
    private PlaceholderReplacer _placeholderReplacer;

    /// <summary>
    /// Filled by SetupComboBoxes; its length is the number of system entries at the top of
    /// Zone_ComboBox, which is how the zone handler tells system placeholders from field names.
    /// </summary>
    private string[] _systemNonOutputPlaceholders = [];

    private IIntegrationWrapper _currentIntegration;
    private IIntegrationValidationProvider _validationProvider;
    private IIntegrationSettings _connectionSettings;

    /// <summary>
    /// Provider settings shared by load, save and the grid handlers; grid edits are copied into it
    /// before each provider call and copied back out after.
    /// </summary>
    private IIntegrationSettings _validationSettings;
    /// <summary>
    /// True while LoadSettings assigns control values, so CheckedChanged and grid handlers do not
    /// uncheck other modes or call the provider mid-load.
    /// </summary>
    private bool _isLoading;

    private readonly IEventNotifier _eventNotifier;

    private IContainer components;
    private GroupBox ValidationSettings_GroupBox;
    private TabControl Main_TabControl;
    private TabPage ODBC_TabPage;
    private TabPage Comparison_TabPage;
    private GroupBox ODBCSettings_GroupBox;
    private CheckBox EnableOdbcValidationErrorSubstitutionText_CheckBox;
    private TextBox OdbcValidationErrorSubstitutionText_TextBox;
    private CheckBox UseOdbcValidation_CheckBox;
    private Button ODBC_Button;
    private GroupBox ComparisonSettings_GroupBox;
    private CheckBox UseComparisonValidation_CheckBox;
    private Label ComparisonOperator_Label;
    private ComboBox ComparisonOperator_ComboBox;
    private TextBox FieldValue_Textbox;
    private ComboBox Zone_ComboBox;
    private FlowLayoutPanel Buttons_FlowLayoutPanel;
    private Button Cancel_Button;
    private Button OK_Button;
    private ToolTip Main_ToolTip;
    private Label OdbcValidationErrorMessage_Label;
    private TextBox OdbcValidationErrorMessage_TextBox;
    private TableLayoutPanel Main_TableLayoutPanel;
    private TableLayoutPanel ODBC_TableLayoutPanel;
    private TableLayoutPanel Comparison_TableLayoutPanel;
    private TextBox CustomComparisonErrorMessage_TextBox;
    private Label CustomComparisonErrorMessage_Label;
    private TabPage Plugin_TabPage;
    private GroupBox PluginSettings_GroupBox;
    private TableLayoutPanel tableLayoutPanel1;
    private TextBox PluginValidationErrorSubstitutionText_TextBox;
    private TextBox PluginValidationErrorMessage_TextBox;
    private CheckBox EnablePluginValidationErrorSubstitutionText_CheckBox;
    private Label PluginValidationErrorMessage_Label;
    private CheckBox UsePluginValidation_CheckBox;
    private PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid Plugin_PropertyGrid;

    public KfiFieldValidation_Form(AppContext app_context, IEventNotifier event_notifier, ILogger logger) : base(app_context, logger)
    {
        // Kept only to be handed on to the KFI ODBC form opened from the ODBC button.
        _eventNotifier = event_notifier;

        InitializeComponent();
    }

    internal DialogResult ShowDialog(IWin32Window owner, KfiConfiguration kfi, KfiFieldConfiguration current_field,
        PlaceholderReplacer placeholder_replacer, IIntegrationWrapper current_integration,
        IIntegrationSettings connection_settings, IItemProgressFactory item_progress_factory)
    {
        // These fields must be set before the dialog shows, because LoadSettings and every handler
        // read them.
        _kfi = kfi;
        _currentField = current_field;
        _itemProgressFactory = item_progress_factory;
        _placeholderReplacer = placeholder_replacer;
        _currentIntegration = current_integration;
        _connectionSettings = connection_settings;

        // LoadSettings is passed to the base dialog helper rather than called here.
        return ShowOIDialog(owner, LoadSettings);
    }

    /// <summary>
    /// Returns true when every control was filled; any exception is logged and false is returned,
    /// with _isLoading cleared in the finally block either way.
    /// </summary>
    private bool LoadSettings()
    {
        _isLoading = true;

        try
        {
            SetupComboBoxes();

            // Stored placeholder text is shown through the long-format converter here and written
            // back through the short-format converter in SaveSettings, so the two must stay
            // paired.
            var long_format_converter = PlaceholderConverterFactory.CreateLongFormatConverter(_kfi, _logger);

            UseOdbcValidation_CheckBox.Checked = _currentField.EnableOdbcValidation;
            EnableOdbcValidationErrorSubstitutionText_CheckBox.Checked = _currentField.EnableOdbcValidationErrorSubstitutionText;
            OdbcValidationErrorSubstitutionText_TextBox.Text = _currentField.OdbcValidationErrorSubstitutionText ?? string.Empty;
            // The one converted message feeds both the ODBC and the plugin message boxes.
            var error_message = long_format_converter.Convert(_currentField.ValidateOdbcFailMessage ?? string.Empty);
            OdbcValidationErrorMessage_TextBox.Text = error_message;

            UseComparisonValidation_CheckBox.Checked = _currentField.EnableComparisonValidation;
            FieldValue_Textbox.Text = long_format_converter.Convert(_currentField.ComparisonValidationToFieldValue ?? string.Empty);
            ComparisonOperator_ComboBox.SafeComboBoxTextSelect(_currentField.ComparisonValidationOperator ?? string.Empty);
            CustomComparisonErrorMessage_TextBox.Text = long_format_converter.Convert(_currentField.ValidateCompareFailMessage ?? string.Empty);

            UsePluginValidation_CheckBox.Checked = _currentField.EnablePluginValidation;
            // The plugin substitution controls are loaded from the same field properties as the
            // ODBC ones; SaveSettings writes those properties from whichever mode is checked.
            EnablePluginValidationErrorSubstitutionText_CheckBox.Checked = _currentField.EnableOdbcValidationErrorSubstitutionText;
            PluginValidationErrorSubstitutionText_TextBox.Text = _currentField.OdbcValidationErrorSubstitutionText ?? string.Empty;
            PluginValidationErrorMessage_TextBox.Text = error_message;
            
            // HasFlag tests the Validation bit in the integration's supported-interfaces flags;
            // without it, or without an integration, the plugin tab is removed below.
            if (_currentIntegration != null && _currentIntegration.SupportedInterfaces.HasFlag(IntegrationFilters.Validation))
            {
                var current_action = _currentField.ConnectorValidationActionId;
                // current_action is passed by ref, so the lookup may replace the stored action id,
                // and the replaced id is then used to build and preselect the combo items.
                _validationProvider = IntegrationManager.GetActionProviderByName(_currentIntegration.ValidationProviders, ref current_action, _logger);
                var action_types_items = IntegrationManagerPropertyValueBackedComboBoxUtil.GetActionTypesComboBoxItems(_currentIntegration.ValidationProviders, current_action);
                Plugin_TabPage.Text = _currentIntegration.Name;
                PluginSettings_GroupBox.Text = $@"{_currentIntegration.Name} Settings";
                UsePluginValidation_CheckBox.Text = $@"Validate the input data using {_currentIntegration.Name} lookup";

                // The last argument is true only when the integration offers more than one action
                // type.
                Plugin_PropertyGrid.Properties.AddLookupProperty(VALIDATION_ACTION_TYPE, string.Empty, "Select the validation action to perform",
                    action_types_items, nameof(ValueBackedComboBoxItem<object>.Name), nameof(ValueBackedComboBoxItem<object>.Value), current_action, string.Empty,
                    true, "Action Type",action_types_items.Count > 1);
                Plugin_PropertyGrid.Properties.AddCategory(VALIDATION_CATEGORY_ID, $"{_currentIntegration.Name} validation options", string.Empty, true, true);

                // A null provider leaves the options category empty and _validationSettings unset;
                // SaveSettings then skips the provider save.
                if (_validationProvider != null)
                {
                    var container = new ActionSettingsContainerBuilder().ForValidation(_currentField);
                    _validationSettings = _validationProvider.LoadSettings(CreateIntegrationContext(), container, null);
                    IntegrationManagerPropertyGridUtil.LoadSettingsIntoPropertyGrid(Plugin_PropertyGrid, _validationSettings, _logger, VALIDATION_SETTING_PREFIX, VALIDATION_CATEGORY_ID);
                }
            }
            else
            {
                UsePluginValidation_CheckBox.Checked = false;
                // SaveSettings tests whether this tab is still present before reading any plugin
                // controls.
                Main_TabControl.TabPages.Remove(Plugin_TabPage);
            }

            // Called explicitly because the CheckedChanged handlers skip this step while
            // _isLoading is set.
            EnableDisableControls();

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            _isLoading = false;
        }

        return false;
    }
        
    /// <summary>
    /// Enable flags and comparison values are always written. The shared substitution and message
    /// properties come from the ODBC controls when ODBC is checked, otherwise from the plugin
    /// controls when that tab exists and is checked; with neither checked they keep their previous
    /// values. Returns false after showing the error, so OK leaves the dialog open.
    /// </summary>
    private bool SaveSettings()
    {
        try
        {
            var short_format_converter = PlaceholderConverterFactory.CreateShortFormatConverter(_kfi, _logger);

            _currentField.EnableOdbcValidation = UseOdbcValidation_CheckBox.Checked;
            _currentField.EnableComparisonValidation = UseComparisonValidation_CheckBox.Checked;
            _currentField.EnablePluginValidation = UsePluginValidation_CheckBox.Checked;
            _currentField.ComparisonValidationToFieldValue = short_format_converter.Convert(FieldValue_Textbox.Text);
            _currentField.ComparisonValidationOperator = ComparisonOperator_ComboBox.Text;
            _currentField.ValidateCompareFailMessage = short_format_converter.Convert(CustomComparisonErrorMessage_TextBox.Text);

            if (UseOdbcValidation_CheckBox.Checked)
            {
                _currentField.EnableOdbcValidationErrorSubstitutionText = EnableOdbcValidationErrorSubstitutionText_CheckBox.Checked;
                _currentField.OdbcValidationErrorSubstitutionText = OdbcValidationErrorSubstitutionText_TextBox.Text.Trim();
                _currentField.ValidateOdbcFailMessage = short_format_converter.Convert(OdbcValidationErrorMessage_TextBox.Text.Trim());
            }
            else if (Main_TabControl.TabPages.Contains(Plugin_TabPage) && UsePluginValidation_CheckBox.Checked)
            {
                _currentField.EnableOdbcValidationErrorSubstitutionText = EnablePluginValidationErrorSubstitutionText_CheckBox.Checked;
                _currentField.OdbcValidationErrorSubstitutionText = PluginValidationErrorSubstitutionText_TextBox.Text.Trim();
                _currentField.ValidateOdbcFailMessage = short_format_converter.Convert(PluginValidationErrorMessage_TextBox.Text.Trim());
                // The action id is read from the grid row, not from _validationProvider, so it
                // holds whatever the user last picked.
                _currentField.ConnectorValidationActionId = Plugin_PropertyGrid[VALIDATION_ACTION_TYPE].Value;

                if (_validationProvider != null)
                {
                    var container = new ActionSettingsContainerBuilder().ForValidation(_currentField);

                    // Grid values are copied into _validationSettings first so the provider saves
                    // the current edits into the container built for this field.
                    IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(
                        Plugin_PropertyGrid, _validationSettings, _logger, VALIDATION_SETTING_PREFIX);

                    _validationProvider.SaveSettings(CreateIntegrationContext(), container, _validationSettings, null);
                }
            }

            // Persists the whole application settings, of which this field's configuration is
            // part, only after all field properties are set.
            SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

            return true;
        }
        catch (Exception ex)
        {
            LoggingNotification.LogErrorAndShowUser("An error has occurred while saving settings: " + ex.Message, "Error in Save Settings");
        }

        return false;
    }

    private void SetupComboBoxes()
    {
        // The mask test keeps placeholders that have the Input scope and lack Prohibited: with
        // both bits set the masked value is Input|Prohibited and does not equal Input. Each kept
        // name is wrapped in parentheses.
        var ordered_system_placeholders = from p in PlaceholderDefinitions.System.Items
            where (p.Scope & (PlaceholderScopes.Input | PlaceholderScopes.Prohibited)) == PlaceholderScopes.Input
            select "(" + p.Description + ")";
        _systemNonOutputPlaceholders = ordered_system_placeholders.ToArray();
        
        Zone_ComboBox.FillComboBox(_systemNonOutputPlaceholders);
        // Field names are added after the system entries, so the system placeholders occupy the
        // first indices, as Zone_ComboBox_SelectedIndexChanged expects.
        Zone_ComboBox.FillComboBox(_kfi.GetNumberedFieldNames(_currentField.Index).ToArray(), false);

        ComparisonOperator_ComboBox.FillComboBox(ApplicationConstants.VALIDATION_COMPARISON_OPERATORS);
    }

    /// <summary>
    /// Checking this box unchecks the other two modes; their handlers then see an unchecked box,
    /// change nothing further and only refresh enabling, so the three boxes never end up checked
    /// together.
    /// </summary>
    private void UseComparisonValidation_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (!_isLoading)
        {
            if (UseComparisonValidation_CheckBox.Checked)
            {
                UseOdbcValidation_CheckBox.Checked = false;
                UsePluginValidation_CheckBox.Checked = false;
            }

            EnableDisableControls();
        }
    }

    private void UseOdbcValidation_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (!_isLoading)
        {
            if (UseOdbcValidation_CheckBox.Checked)
            {
                UseComparisonValidation_CheckBox.Checked = false;
                UsePluginValidation_CheckBox.Checked = false;
            }

            EnableDisableControls();
        }
    }

    /// <summary>
    /// Unlike the other handlers this does not test _isLoading, so it also runs while LoadSettings
    /// assigns the check box.
    /// </summary>
    private void EnableOdbcValidationErrorSubstitutionText_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        EnableDisableControls();
    }

    private void UsePluginValidation_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (!_isLoading)
        {
            if (UsePluginValidation_CheckBox.Checked)
            {
                UseComparisonValidation_CheckBox.Checked = false;
                UseOdbcValidation_CheckBox.Checked = false;
            }

            EnableDisableControls();
        }
    }

    private void EnablePluginValidationErrorSubstitutionText_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (!_isLoading)
        {
            EnableDisableControls();
        }
    }

    /// <summary>
    /// Pure function of the three mode boxes and the two substitution boxes; a substitution text
    /// box is enabled only when its mode and its substitution box are both checked.
    /// </summary>
    private void EnableDisableControls()
    {
        ODBC_Button.Enabled = UseOdbcValidation_CheckBox.Checked;
        EnableOdbcValidationErrorSubstitutionText_CheckBox.Enabled = UseOdbcValidation_CheckBox.Checked;
        OdbcValidationErrorSubstitutionText_TextBox.Enabled = EnableOdbcValidationErrorSubstitutionText_CheckBox.Checked && UseOdbcValidation_CheckBox.Checked;
        OdbcValidationErrorMessage_Label.Enabled = UseOdbcValidation_CheckBox.Checked;
        OdbcValidationErrorMessage_TextBox.Enabled = UseOdbcValidation_CheckBox.Checked;

        FieldValue_Textbox.Enabled = UseComparisonValidation_CheckBox.Checked;
        Zone_ComboBox.Enabled = UseComparisonValidation_CheckBox.Checked;
        ComparisonOperator_Label.Enabled = UseComparisonValidation_CheckBox.Checked;
        ComparisonOperator_ComboBox.Enabled = UseComparisonValidation_CheckBox.Checked;
        CustomComparisonErrorMessage_Label.Enabled = UseComparisonValidation_CheckBox.Checked;
        CustomComparisonErrorMessage_TextBox.Enabled = UseComparisonValidation_CheckBox.Checked;

        Plugin_PropertyGrid.Enabled = UsePluginValidation_CheckBox.Checked;
        EnablePluginValidationErrorSubstitutionText_CheckBox.Enabled = UsePluginValidation_CheckBox.Checked;
        PluginValidationErrorSubstitutionText_TextBox.Enabled = EnablePluginValidationErrorSubstitutionText_CheckBox.Checked && UsePluginValidation_CheckBox.Checked;
        PluginValidationErrorMessage_Label.Enabled = UsePluginValidation_CheckBox.Checked;
        PluginValidationErrorMessage_TextBox.Enabled = UsePluginValidation_CheckBox.Checked;
    }

    /// <summary>
    /// Provider settings rows only: the grid values are pushed into _validationSettings, the
    /// provider may change current_value or set cancel_change, and then the row for that key is
    /// refreshed from the settings. Exceptions are logged and not rethrown, so the grid keeps
    /// running.
    /// </summary>
    private void Plugin_PropertyGrid_PropertyBrowsing(string property_id, ref string current_value, ref bool cancel_change)
    {
        try
        {
            if (!_isLoading && _validationProvider != null)
            {
                if (property_id.StartsWith(VALIDATION_SETTING_PREFIX))
                {
                    var key = property_id.RemoveLeading(VALIDATION_SETTING_PREFIX, StringComparison.InvariantCultureIgnoreCase);

                    IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(Plugin_PropertyGrid, _validationSettings, _logger, VALIDATION_SETTING_PREFIX);

                    _logger.LogInformation($"Browsing validation setting '{key}'");
                    _validationProvider.OnSettingBrowsing(CreateIntegrationContext(), _connectionSettings, _validationSettings, null,
                        key, ref current_value, ref cancel_change);

                    IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(Plugin_PropertyGrid, _validationSettings, _logger, VALIDATION_SETTING_PREFIX,
                        _validationSettings.IndexOf(key));
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Same sequence as browsing, but the provider receives both the previous and proposed value
    /// and may rewrite new_value or cancel the edit.
    /// </summary>
    private void Plugin_PropertyGrid_PropertyChanging(string property_id, ref string new_value, string previous_value, ref bool cancel_change)
    {
        try
        {
            if (!_isLoading && _validationProvider != null)
            {
                if (property_id.StartsWith(VALIDATION_SETTING_PREFIX))
                {
                    var key = property_id.RemoveLeading(VALIDATION_SETTING_PREFIX, StringComparison.InvariantCultureIgnoreCase);

                    IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(Plugin_PropertyGrid, _validationSettings, _logger, VALIDATION_SETTING_PREFIX);

                    _logger.LogInformation($"Changing validation setting '{key}'");
                    _validationProvider.OnSettingChanging(CreateIntegrationContext(), _connectionSettings, _validationSettings,
                        null, key, previous_value, ref new_value, ref cancel_change);

                    IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(Plugin_PropertyGrid, _validationSettings, _logger, VALIDATION_SETTING_PREFIX,
                        _validationSettings.IndexOf(key));
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// A new action type rebuilds the options category from scratch: the old provider's rows are
    /// deleted, the provider for the new id is looked up and its settings loaded. If no provider
    /// matches, the category stays empty and _validationProvider becomes null.
    /// </summary>
    private void Plugin_PropertyGrid_PropertyChanged(string property_id, string new_value)
    {
        try
        {
            if (!_isLoading)
            {
                if (property_id == VALIDATION_ACTION_TYPE)
                {
                    Plugin_PropertyGrid.DeleteCategory(VALIDATION_CATEGORY_ID);
                    Plugin_PropertyGrid.AddCategory(VALIDATION_CATEGORY_ID, $"{_currentIntegration.Name} validation options", string.Empty);

                    _validationProvider = IntegrationManager.GetActionProviderByName(_currentIntegration.ValidationProviders, ref new_value, _logger);
                    if (_validationProvider != null)
                    {
                        var container = new ActionSettingsContainerBuilder().ForValidation(_currentField);
                        _validationSettings = _validationProvider.LoadSettings(CreateIntegrationContext(), container, null);
                        IntegrationManagerPropertyGridUtil.LoadSettingsIntoPropertyGrid(Plugin_PropertyGrid, _validationSettings, _logger, VALIDATION_SETTING_PREFIX, VALIDATION_CATEGORY_ID);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// OK has no DialogResult of its own, so the dialog closes only when SaveSettings succeeds;
    /// Cancel carries DialogResult.Cancel and closes without saving.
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
        // The effect object is disposed when the using block ends, after the ODBC form has closed.
        using (new TransparentWindowEffect(Handle, 0))
        {
            // The ODBC form edits this settings object; its values reach the field only if that
            // form returns true.
            var lookup_settings = KfiOdbc.CreateFieldOdbcValidationSettings(_currentField);

            var form_settings = new KfiOdbc_Form.FormSettings
            {
                FormTitle = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - KFI ODBC Settings for Field {_currentField.Index + 1} ({_currentField.Name})",
                EnableLookupTypes =
                [
                    OdbcLookupTypes.None,
                    OdbcLookupTypes.ImageAndData,
                    OdbcLookupTypes.DataOnly
                ]
            };

            using (var form = new KfiOdbc_Form(_appContext, _eventNotifier, _logger))
            {
                _logger.LogInformation("Opening KFI ODBC Form");

                if (form.ShowOdbcForm(this, _kfi, _currentField, lookup_settings, form_settings, _placeholderReplacer, _itemProgressFactory))
                {
                    SaveOdbcValidationSettings(lookup_settings);
                }

                _logger.LogInformation("Closing KFI ODBC form");
            }
        }
    }

    /// <summary>
    /// Writes the ODBC lookup into the field and saves application settings immediately,
    /// independent of this dialog's OK button. The data source is deep-cloned so the field does not
    /// share an object with lookup_settings. Exceptions are logged only.
    /// </summary>
    private void SaveOdbcValidationSettings(OdbcLookupSettings lookup_settings)
    {
        try
        {
            _currentField.ValidateDataSource = lookup_settings.DataSource.DeepClone();
            _currentField.ValidateOdbcSQLStatement = lookup_settings.SqlStatement;
            _currentField.RebuildValidateOdbcLookupList = lookup_settings.LookupType;
            _currentField.ValidateOdbcImageRetrievalOption = lookup_settings.ImageReturnType;

            SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    private void Zone_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        //build the delimited system text and insert it at the cursor
        if (Zone_ComboBox.SelectedIndex > -1)
        {
            string tmp_zone;
            // Indices below the system entry count are system placeholders; later indices are
            // numbered field names.
            if (Zone_ComboBox.SelectedIndex < _systemNonOutputPlaceholders?.Length)
            {
                tmp_zone = "<<" + Zone_ComboBox.Text + ">>";//system placeholder
            }
            else
            {
                // Keeps the text after the first ". " separator, so an entry "3. Amount" becomes
                // "<<Amount>>"; an entry without that separator would throw here.
                tmp_zone = "<<" + Zone_ComboBox.Text.Split(new[] { ". " }, StringSplitOptions.None)[1] + ">>";//user fieldname
            }

            // Tokens are kept separated by semicolons. With token "<<X>>" and text "abc": caret at
            // 0 gives "<<X>>;abc", caret at end gives "abc;<<X>>", caret after "a" gives
            // "a;<<X>>;bc". Empty text is caught by the first branch, so Text[^1] below always has
            // a character.
            if (FieldValue_Textbox.SelectionStart == 0)
            {
                //insert at start
                if (FieldValue_Textbox.Text.Length == 0)
                {
                    FieldValue_Textbox.Text = tmp_zone;
                }
                else
                {
                    FieldValue_Textbox.Text = tmp_zone + ";" + FieldValue_Textbox.Text;
                }
            }
            else if (FieldValue_Textbox.SelectionStart == FieldValue_Textbox.Text.Length)
            {
                //append at end
                if (FieldValue_Textbox.Text[^1] == ';')
                {
                    FieldValue_Textbox.Text += tmp_zone;
                }
                else
                {
                    FieldValue_Textbox.Text += ";" + tmp_zone;
                }
            }
            else
            {
                //insert in middle
                FieldValue_Textbox.Text = FieldValue_Textbox.Text.Insert(FieldValue_Textbox.SelectionStart, ";" + tmp_zone + ";");
            }
        }
    }

    /// <summary>
    /// Built fresh on every call, tied to this form as owner window and progress host, with the
    /// field's plugin system properties attached as ad hoc settings.
    /// </summary>
    private IntegrationContext CreateIntegrationContext()
    {
        return new IntegrationContext(_appContext, new WrappedWindowReference(this), new WinFormsItemProgressFactory(WinFormsProgressManager.Instance, this, _logger),
            _placeholderReplacer, false)
        {
            PluginAdhocSettings = _currentField.PluginSettings.SystemProperties
        };
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout; it also attaches every event handler, so the handlers are live from the
    /// constructor on and _isLoading is what keeps them inert during LoadSettings.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        var resources = new ComponentResourceManager(typeof(KfiFieldValidation_Form));
        ValidationSettings_GroupBox = new GroupBox();
        Main_TabControl = new TabControl();
        ODBC_TabPage = new TabPage();
        ODBCSettings_GroupBox = new GroupBox();
        ODBC_TableLayoutPanel = new TableLayoutPanel();
        OdbcValidationErrorSubstitutionText_TextBox = new TextBox();
        OdbcValidationErrorMessage_TextBox = new TextBox();
        ODBC_Button = new Button();
        EnableOdbcValidationErrorSubstitutionText_CheckBox = new CheckBox();
        OdbcValidationErrorMessage_Label = new Label();
        UseOdbcValidation_CheckBox = new CheckBox();
        Comparison_TabPage = new TabPage();
        ComparisonSettings_GroupBox = new GroupBox();
        Comparison_TableLayoutPanel = new TableLayoutPanel();
        CustomComparisonErrorMessage_TextBox = new TextBox();
        CustomComparisonErrorMessage_Label = new Label();
        Zone_ComboBox = new ComboBox();
        ComparisonOperator_ComboBox = new ComboBox();
        ComparisonOperator_Label = new Label();
        FieldValue_Textbox = new TextBox();
        UseComparisonValidation_CheckBox = new CheckBox();
        Plugin_TabPage = new TabPage();
        PluginSettings_GroupBox = new GroupBox();
        tableLayoutPanel1 = new TableLayoutPanel();
        PluginValidationErrorSubstitutionText_TextBox = new TextBox();
        PluginValidationErrorMessage_TextBox = new TextBox();
        EnablePluginValidationErrorSubstitutionText_CheckBox = new CheckBox();
        PluginValidationErrorMessage_Label = new Label();
        UsePluginValidation_CheckBox = new CheckBox();
        Plugin_PropertyGrid = new PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid();
        Buttons_FlowLayoutPanel = new FlowLayoutPanel();
        Cancel_Button = new Button();
        OK_Button = new Button();
        Main_ToolTip = new ToolTip(components);
        Main_TableLayoutPanel = new TableLayoutPanel();
        ValidationSettings_GroupBox.SuspendLayout();
        Main_TabControl.SuspendLayout();
        ODBC_TabPage.SuspendLayout();
        ODBCSettings_GroupBox.SuspendLayout();
        ODBC_TableLayoutPanel.SuspendLayout();
        Comparison_TabPage.SuspendLayout();
        ComparisonSettings_GroupBox.SuspendLayout();
        Comparison_TableLayoutPanel.SuspendLayout();
        Plugin_TabPage.SuspendLayout();
        PluginSettings_GroupBox.SuspendLayout();
        tableLayoutPanel1.SuspendLayout();
        Buttons_FlowLayoutPanel.SuspendLayout();
        Main_TableLayoutPanel.SuspendLayout();
        SuspendLayout();
        // 
        // ValidationSettings_GroupBox
        // 
        ValidationSettings_GroupBox.AutoSize = true;
        ValidationSettings_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ValidationSettings_GroupBox.Controls.Add(Main_TabControl);
        ValidationSettings_GroupBox.Dock = DockStyle.Fill;
        ValidationSettings_GroupBox.Location = new Point(3, 3);
        ValidationSettings_GroupBox.MinimumSize = new Size(538, 212);
        ValidationSettings_GroupBox.Name = "ValidationSettings_GroupBox";
        ValidationSettings_GroupBox.Size = new Size(538, 410);
        ValidationSettings_GroupBox.TabIndex = 0;
        ValidationSettings_GroupBox.TabStop = false;
        ValidationSettings_GroupBox.Text = "Validation Settings";
        // 
        // Main_TabControl
        // 
        Main_TabControl.Controls.Add(ODBC_TabPage);
        Main_TabControl.Controls.Add(Comparison_TabPage);
        Main_TabControl.Controls.Add(Plugin_TabPage);
        Main_TabControl.Dock = DockStyle.Fill;
        Main_TabControl.ItemSize = new Size(250, 18);
        Main_TabControl.Location = new Point(3, 17);
        Main_TabControl.MinimumSize = new Size(0, 120);
        Main_TabControl.Name = "Main_TabControl";
        Main_TabControl.SelectedIndex = 0;
        Main_TabControl.Size = new Size(532, 390);
        Main_TabControl.TabIndex = 0;
        // 
        // ODBC_TabPage
        // 
        ODBC_TabPage.Controls.Add(ODBCSettings_GroupBox);
        ODBC_TabPage.Location = new Point(4, 22);
        ODBC_TabPage.Name = "ODBC_TabPage";
        ODBC_TabPage.Padding = new Padding(3);
        ODBC_TabPage.Size = new Size(524, 364);
        ODBC_TabPage.TabIndex = 0;
        ODBC_TabPage.Text = "ODBC";
        ODBC_TabPage.UseVisualStyleBackColor = true;
        // 
        // ODBCSettings_GroupBox
        // 
        ODBCSettings_GroupBox.AutoSize = true;
        ODBCSettings_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ODBCSettings_GroupBox.Controls.Add(ODBC_TableLayoutPanel);
        ODBCSettings_GroupBox.Dock = DockStyle.Fill;
        ODBCSettings_GroupBox.Location = new Point(3, 3);
        ODBCSettings_GroupBox.Name = "ODBCSettings_GroupBox";
        ODBCSettings_GroupBox.Size = new Size(518, 358);
        ODBCSettings_GroupBox.TabIndex = 0;
        ODBCSettings_GroupBox.TabStop = false;
        ODBCSettings_GroupBox.Text = "ODBC Settings";
        // 
        // ODBC_TableLayoutPanel
        // 
        ODBC_TableLayoutPanel.AutoSize = true;
        ODBC_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ODBC_TableLayoutPanel.ColumnCount = 3;
        ODBC_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
        ODBC_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        ODBC_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        ODBC_TableLayoutPanel.Controls.Add(OdbcValidationErrorSubstitutionText_TextBox, 2, 1);
        ODBC_TableLayoutPanel.Controls.Add(OdbcValidationErrorMessage_TextBox, 1, 3);
        ODBC_TableLayoutPanel.Controls.Add(ODBC_Button, 2, 0);
        ODBC_TableLayoutPanel.Controls.Add(EnableOdbcValidationErrorSubstitutionText_CheckBox, 1, 1);
        ODBC_TableLayoutPanel.Controls.Add(OdbcValidationErrorMessage_Label, 1, 2);
        ODBC_TableLayoutPanel.Controls.Add(UseOdbcValidation_CheckBox, 0, 0);
        ODBC_TableLayoutPanel.Dock = DockStyle.Fill;
        ODBC_TableLayoutPanel.Location = new Point(3, 17);
        ODBC_TableLayoutPanel.Name = "ODBC_TableLayoutPanel";
        ODBC_TableLayoutPanel.RowCount = 4;
        ODBC_TableLayoutPanel.RowStyles.Add(new RowStyle());
        ODBC_TableLayoutPanel.RowStyles.Add(new RowStyle());
        ODBC_TableLayoutPanel.RowStyles.Add(new RowStyle());
        ODBC_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        ODBC_TableLayoutPanel.Size = new Size(512, 338);
        ODBC_TableLayoutPanel.TabIndex = 3;
        // 
        // OdbcValidationErrorSubstitutionText_TextBox
        // 
        OdbcValidationErrorSubstitutionText_TextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        OdbcValidationErrorSubstitutionText_TextBox.Enabled = false;
        OdbcValidationErrorSubstitutionText_TextBox.Location = new Point(283, 39);
        OdbcValidationErrorSubstitutionText_TextBox.Name = "OdbcValidationErrorSubstitutionText_TextBox";
        OdbcValidationErrorSubstitutionText_TextBox.Size = new Size(226, 21);
        OdbcValidationErrorSubstitutionText_TextBox.TabIndex = 1;
        Main_ToolTip.SetToolTip(OdbcValidationErrorSubstitutionText_TextBox, "Enter the text to substitute when an error occurs (resets the validation error flag)");
        // 
        // OdbcValidationErrorMessage_TextBox
        // 
        OdbcValidationErrorMessage_TextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        ODBC_TableLayoutPanel.SetColumnSpan(OdbcValidationErrorMessage_TextBox, 2);
        OdbcValidationErrorMessage_TextBox.Enabled = false;
        OdbcValidationErrorMessage_TextBox.Location = new Point(23, 84);
        OdbcValidationErrorMessage_TextBox.Margin = new Padding(3, 0, 3, 3);
        OdbcValidationErrorMessage_TextBox.Name = "OdbcValidationErrorMessage_TextBox";
        OdbcValidationErrorMessage_TextBox.Size = new Size(486, 21);
        OdbcValidationErrorMessage_TextBox.TabIndex = 1;
        Main_ToolTip.SetToolTip(OdbcValidationErrorMessage_TextBox, "Enter the text to display to the user when a validation error occurs");
        // 
        // ODBC_Button
        // 
        ODBC_Button.Anchor = AnchorStyles.Left;
        ODBC_Button.AutoSize = true;
        ODBC_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ODBC_Button.Enabled = false;
        ODBC_Button.Location = new Point(283, 3);
        ODBC_Button.MinimumSize = new Size(95, 30);
        ODBC_Button.Name = "ODBC_Button";
        ODBC_Button.Size = new Size(95, 30);
        ODBC_Button.TabIndex = 1;
        ODBC_Button.Text = "ODBC...";
        Main_ToolTip.SetToolTip(ODBC_Button, "Display the ODBC configuration form");
        ODBC_Button.UseVisualStyleBackColor = true;
        ODBC_Button.Click += ODBC_Button_Click;
        // 
        // EnableOdbcValidationErrorSubstitutionText_CheckBox
        // 
        EnableOdbcValidationErrorSubstitutionText_CheckBox.Anchor = AnchorStyles.Left;
        EnableOdbcValidationErrorSubstitutionText_CheckBox.AutoSize = true;
        EnableOdbcValidationErrorSubstitutionText_CheckBox.Enabled = false;
        EnableOdbcValidationErrorSubstitutionText_CheckBox.Location = new Point(23, 40);
        EnableOdbcValidationErrorSubstitutionText_CheckBox.Name = "EnableOdbcValidationErrorSubstitutionText_CheckBox";
        EnableOdbcValidationErrorSubstitutionText_CheckBox.Size = new Size(212, 19);
        EnableOdbcValidationErrorSubstitutionText_CheckBox.TabIndex = 0;
        EnableOdbcValidationErrorSubstitutionText_CheckBox.Text = "On error substitute field value with:";
        Main_ToolTip.SetToolTip(EnableOdbcValidationErrorSubstitutionText_CheckBox, "On error substitute field value with this text value");
        EnableOdbcValidationErrorSubstitutionText_CheckBox.UseVisualStyleBackColor = true;
        EnableOdbcValidationErrorSubstitutionText_CheckBox.CheckedChanged += EnableOdbcValidationErrorSubstitutionText_CheckBox_CheckedChanged;
        // 
        // OdbcValidationErrorMessage_Label
        // 
        OdbcValidationErrorMessage_Label.AutoSize = true;
        ODBC_TableLayoutPanel.SetColumnSpan(OdbcValidationErrorMessage_Label, 2);
        OdbcValidationErrorMessage_Label.Location = new Point(23, 66);
        OdbcValidationErrorMessage_Label.Margin = new Padding(3);
        OdbcValidationErrorMessage_Label.Name = "OdbcValidationErrorMessage_Label";
        OdbcValidationErrorMessage_Label.Size = new Size(190, 15);
        OdbcValidationErrorMessage_Label.TabIndex = 0;
        OdbcValidationErrorMessage_Label.Text = "Custom Validation Error Message";
        // 
        // UseOdbcValidation_CheckBox
        // 
        UseOdbcValidation_CheckBox.Anchor = AnchorStyles.Left;
        UseOdbcValidation_CheckBox.AutoSize = true;
        ODBC_TableLayoutPanel.SetColumnSpan(UseOdbcValidation_CheckBox, 2);
        UseOdbcValidation_CheckBox.Location = new Point(3, 8);
        UseOdbcValidation_CheckBox.Name = "UseOdbcValidation_CheckBox";
        UseOdbcValidation_CheckBox.Size = new Size(274, 19);
        UseOdbcValidation_CheckBox.TabIndex = 0;
        UseOdbcValidation_CheckBox.Text = "Validate the input data using an ODBC lookup";
        Main_ToolTip.SetToolTip(UseOdbcValidation_CheckBox, "Validate the input data using an ODBC lookup");
        UseOdbcValidation_CheckBox.UseVisualStyleBackColor = true;
        UseOdbcValidation_CheckBox.CheckedChanged += UseOdbcValidation_CheckBox_CheckedChanged;
        // 
        // Comparison_TabPage
        // 
        Comparison_TabPage.Controls.Add(ComparisonSettings_GroupBox);
        Comparison_TabPage.Location = new Point(4, 22);
        Comparison_TabPage.Name = "Comparison_TabPage";
        Comparison_TabPage.Padding = new Padding(3);
        Comparison_TabPage.Size = new Size(524, 365);
        Comparison_TabPage.TabIndex = 1;
        Comparison_TabPage.Text = "COMPARISON";
        Comparison_TabPage.UseVisualStyleBackColor = true;
        // 
        // ComparisonSettings_GroupBox
        // 
        ComparisonSettings_GroupBox.AutoSize = true;
        ComparisonSettings_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ComparisonSettings_GroupBox.Controls.Add(Comparison_TableLayoutPanel);
        ComparisonSettings_GroupBox.Dock = DockStyle.Fill;
        ComparisonSettings_GroupBox.Location = new Point(3, 3);
        ComparisonSettings_GroupBox.Name = "ComparisonSettings_GroupBox";
        ComparisonSettings_GroupBox.Size = new Size(518, 359);
        ComparisonSettings_GroupBox.TabIndex = 0;
        ComparisonSettings_GroupBox.TabStop = false;
        ComparisonSettings_GroupBox.Text = "Comparison Settings";
        // 
        // Comparison_TableLayoutPanel
        // 
        Comparison_TableLayoutPanel.AutoSize = true;
        Comparison_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Comparison_TableLayoutPanel.ColumnCount = 4;
        Comparison_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
        Comparison_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        Comparison_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        Comparison_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        Comparison_TableLayoutPanel.Controls.Add(CustomComparisonErrorMessage_TextBox, 1, 4);
        Comparison_TableLayoutPanel.Controls.Add(CustomComparisonErrorMessage_Label, 1, 3);
        Comparison_TableLayoutPanel.Controls.Add(Zone_ComboBox, 3, 1);
        Comparison_TableLayoutPanel.Controls.Add(ComparisonOperator_ComboBox, 2, 2);
        Comparison_TableLayoutPanel.Controls.Add(ComparisonOperator_Label, 1, 2);
        Comparison_TableLayoutPanel.Controls.Add(FieldValue_Textbox, 1, 1);
        Comparison_TableLayoutPanel.Controls.Add(UseComparisonValidation_CheckBox, 0, 0);
        Comparison_TableLayoutPanel.Dock = DockStyle.Fill;
        Comparison_TableLayoutPanel.Location = new Point(3, 17);
        Comparison_TableLayoutPanel.Name = "Comparison_TableLayoutPanel";
        Comparison_TableLayoutPanel.RowCount = 5;
        Comparison_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Comparison_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Comparison_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Comparison_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Comparison_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        Comparison_TableLayoutPanel.Size = new Size(512, 339);
        Comparison_TableLayoutPanel.TabIndex = 3;
        // 
        // CustomComparisonErrorMessage_TextBox
        // 
        CustomComparisonErrorMessage_TextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        Comparison_TableLayoutPanel.SetColumnSpan(CustomComparisonErrorMessage_TextBox, 3);
        CustomComparisonErrorMessage_TextBox.Enabled = false;
        CustomComparisonErrorMessage_TextBox.Location = new Point(23, 104);
        CustomComparisonErrorMessage_TextBox.Margin = new Padding(3, 0, 3, 3);
        CustomComparisonErrorMessage_TextBox.Name = "CustomComparisonErrorMessage_TextBox";
        CustomComparisonErrorMessage_TextBox.Size = new Size(486, 21);
        CustomComparisonErrorMessage_TextBox.TabIndex = 3;
        Main_ToolTip.SetToolTip(CustomComparisonErrorMessage_TextBox, "Enter the text to display to the user when a validation error occurs");
        // 
        // CustomComparisonErrorMessage_Label
        // 
        CustomComparisonErrorMessage_Label.AutoSize = true;
        Comparison_TableLayoutPanel.SetColumnSpan(CustomComparisonErrorMessage_Label, 3);
        CustomComparisonErrorMessage_Label.Location = new Point(23, 86);
        CustomComparisonErrorMessage_Label.Margin = new Padding(3);
        CustomComparisonErrorMessage_Label.Name = "CustomComparisonErrorMessage_Label";
        CustomComparisonErrorMessage_Label.Size = new Size(133, 15);
        CustomComparisonErrorMessage_Label.TabIndex = 2;
        CustomComparisonErrorMessage_Label.Text = "Custom Error Message";
        // 
        // Zone_ComboBox
        // 
        Zone_ComboBox.Anchor = AnchorStyles.Left;
        Zone_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        Zone_ComboBox.Enabled = false;
        Zone_ComboBox.FormattingEnabled = true;
        Zone_ComboBox.Location = new Point(339, 28);
        Zone_ComboBox.Name = "Zone_ComboBox";
        Zone_ComboBox.Size = new Size(170, 23);
        Zone_ComboBox.TabIndex = 1;
        Main_ToolTip.SetToolTip(Zone_ComboBox, "choose a system or KFI placeholder to compare against");
        Zone_ComboBox.SelectedIndexChanged += Zone_ComboBox_SelectedIndexChanged;
        // 
        // ComparisonOperator_ComboBox
        // 
        ComparisonOperator_ComboBox.Anchor = AnchorStyles.Left;
        Comparison_TableLayoutPanel.SetColumnSpan(ComparisonOperator_ComboBox, 2);
        ComparisonOperator_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        ComparisonOperator_ComboBox.Enabled = false;
        ComparisonOperator_ComboBox.FormattingEnabled = true;
        ComparisonOperator_ComboBox.Location = new Point(157, 57);
        ComparisonOperator_ComboBox.Name = "ComparisonOperator_ComboBox";
        ComparisonOperator_ComboBox.Size = new Size(100, 23);
        ComparisonOperator_ComboBox.TabIndex = 1;
        Main_ToolTip.SetToolTip(ComparisonOperator_ComboBox, "Select a comparison operator (Note: generates a validation error on failure)");
        // 
        // ComparisonOperator_Label
        // 
        ComparisonOperator_Label.Anchor = AnchorStyles.Left;
        ComparisonOperator_Label.AutoSize = true;
        ComparisonOperator_Label.Enabled = false;
        ComparisonOperator_Label.Location = new Point(23, 61);
        ComparisonOperator_Label.Name = "ComparisonOperator_Label";
        ComparisonOperator_Label.Size = new Size(128, 15);
        ComparisonOperator_Label.TabIndex = 0;
        ComparisonOperator_Label.Text = "Comparison Operator:";
        // 
        // FieldValue_Textbox
        // 
        FieldValue_Textbox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        Comparison_TableLayoutPanel.SetColumnSpan(FieldValue_Textbox, 2);
        FieldValue_Textbox.Enabled = false;
        FieldValue_Textbox.Location = new Point(23, 29);
        FieldValue_Textbox.Name = "FieldValue_Textbox";
        FieldValue_Textbox.Size = new Size(310, 21);
        FieldValue_Textbox.TabIndex = 0;
        Main_ToolTip.SetToolTip(FieldValue_Textbox, "enter a value, or choose a system or KFI placeholder to compare against");
        // 
        // UseComparisonValidation_CheckBox
        // 
        UseComparisonValidation_CheckBox.AutoSize = true;
        Comparison_TableLayoutPanel.SetColumnSpan(UseComparisonValidation_CheckBox, 4);
        UseComparisonValidation_CheckBox.Location = new Point(3, 3);
        UseComparisonValidation_CheckBox.Name = "UseComparisonValidation_CheckBox";
        UseComparisonValidation_CheckBox.Size = new Size(246, 19);
        UseComparisonValidation_CheckBox.TabIndex = 0;
        UseComparisonValidation_CheckBox.Text = "Validate the input data by comparing it to";
        Main_ToolTip.SetToolTip(UseComparisonValidation_CheckBox, "Validate the input data by comparing it to");
        UseComparisonValidation_CheckBox.UseVisualStyleBackColor = true;
        UseComparisonValidation_CheckBox.CheckedChanged += UseComparisonValidation_CheckBox_CheckedChanged;
        // 
        // Plugin_TabPage
        // 
        Plugin_TabPage.Controls.Add(PluginSettings_GroupBox);
        Plugin_TabPage.Location = new Point(4, 22);
        Plugin_TabPage.Name = "Plugin_TabPage";
        Plugin_TabPage.Padding = new Padding(3);
        Plugin_TabPage.Size = new Size(524, 364);
        Plugin_TabPage.TabIndex = 2;
        Plugin_TabPage.Text = "Plugin";
        Plugin_TabPage.UseVisualStyleBackColor = true;
        // 
        // PluginSettings_GroupBox
        // 
        PluginSettings_GroupBox.Controls.Add(tableLayoutPanel1);
        PluginSettings_GroupBox.Dock = DockStyle.Fill;
        PluginSettings_GroupBox.Location = new Point(3, 3);
        PluginSettings_GroupBox.Name = "PluginSettings_GroupBox";
        PluginSettings_GroupBox.Size = new Size(518, 358);
        PluginSettings_GroupBox.TabIndex = 0;
        PluginSettings_GroupBox.TabStop = false;
        PluginSettings_GroupBox.Text = "Plugin Settings";
        // 
        // tableLayoutPanel1
        // 
        tableLayoutPanel1.AutoSize = true;
        tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        tableLayoutPanel1.ColumnCount = 3;
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        tableLayoutPanel1.Controls.Add(PluginValidationErrorSubstitutionText_TextBox, 2, 2);
        tableLayoutPanel1.Controls.Add(PluginValidationErrorMessage_TextBox, 1, 4);
        tableLayoutPanel1.Controls.Add(EnablePluginValidationErrorSubstitutionText_CheckBox, 1, 2);
        tableLayoutPanel1.Controls.Add(PluginValidationErrorMessage_Label, 1, 3);
        tableLayoutPanel1.Controls.Add(UsePluginValidation_CheckBox, 0, 0);
        tableLayoutPanel1.Controls.Add(Plugin_PropertyGrid, 1, 1);
        tableLayoutPanel1.Dock = DockStyle.Fill;
        tableLayoutPanel1.Location = new Point(3, 17);
        tableLayoutPanel1.Name = "tableLayoutPanel1";
        tableLayoutPanel1.RowCount = 5;
        tableLayoutPanel1.RowStyles.Add(new RowStyle());
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        tableLayoutPanel1.RowStyles.Add(new RowStyle());
        tableLayoutPanel1.RowStyles.Add(new RowStyle());
        tableLayoutPanel1.RowStyles.Add(new RowStyle());
        tableLayoutPanel1.Size = new Size(512, 338);
        tableLayoutPanel1.TabIndex = 4;
        // 
        // PluginValidationErrorSubstitutionText_TextBox
        // 
        PluginValidationErrorSubstitutionText_TextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        PluginValidationErrorSubstitutionText_TextBox.Enabled = false;
        PluginValidationErrorSubstitutionText_TextBox.Location = new Point(294, 269);
        PluginValidationErrorSubstitutionText_TextBox.Name = "PluginValidationErrorSubstitutionText_TextBox";
        PluginValidationErrorSubstitutionText_TextBox.Size = new Size(215, 21);
        PluginValidationErrorSubstitutionText_TextBox.TabIndex = 1;
        Main_ToolTip.SetToolTip(PluginValidationErrorSubstitutionText_TextBox, "Enter the text to substitute when an error occurs (resets the validation error flag)");
        // 
        // PluginValidationErrorMessage_TextBox
        // 
        PluginValidationErrorMessage_TextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        tableLayoutPanel1.SetColumnSpan(PluginValidationErrorMessage_TextBox, 2);
        PluginValidationErrorMessage_TextBox.Enabled = false;
        PluginValidationErrorMessage_TextBox.Location = new Point(23, 314);
        PluginValidationErrorMessage_TextBox.Margin = new Padding(3, 0, 3, 3);
        PluginValidationErrorMessage_TextBox.Name = "PluginValidationErrorMessage_TextBox";
        PluginValidationErrorMessage_TextBox.Size = new Size(486, 21);
        PluginValidationErrorMessage_TextBox.TabIndex = 1;
        Main_ToolTip.SetToolTip(PluginValidationErrorMessage_TextBox, "Enter the text to display to the user when a validation error occurs");
        // 
        // EnablePluginValidationErrorSubstitutionText_CheckBox
        // 
        EnablePluginValidationErrorSubstitutionText_CheckBox.Anchor = AnchorStyles.Left;
        EnablePluginValidationErrorSubstitutionText_CheckBox.AutoSize = true;
        EnablePluginValidationErrorSubstitutionText_CheckBox.Enabled = false;
        EnablePluginValidationErrorSubstitutionText_CheckBox.Location = new Point(23, 270);
        EnablePluginValidationErrorSubstitutionText_CheckBox.Name = "EnablePluginValidationErrorSubstitutionText_CheckBox";
        EnablePluginValidationErrorSubstitutionText_CheckBox.Size = new Size(212, 19);
        EnablePluginValidationErrorSubstitutionText_CheckBox.TabIndex = 0;
        EnablePluginValidationErrorSubstitutionText_CheckBox.Text = "On error substitute field value with:";
        Main_ToolTip.SetToolTip(EnablePluginValidationErrorSubstitutionText_CheckBox, "On error substitute field value with this text value");
        EnablePluginValidationErrorSubstitutionText_CheckBox.UseVisualStyleBackColor = true;
        EnablePluginValidationErrorSubstitutionText_CheckBox.CheckedChanged += EnablePluginValidationErrorSubstitutionText_CheckBox_CheckedChanged;
        // 
        // PluginValidationErrorMessage_Label
        // 
        PluginValidationErrorMessage_Label.AutoSize = true;
        tableLayoutPanel1.SetColumnSpan(PluginValidationErrorMessage_Label, 2);
        PluginValidationErrorMessage_Label.Location = new Point(23, 296);
        PluginValidationErrorMessage_Label.Margin = new Padding(3);
        PluginValidationErrorMessage_Label.Name = "PluginValidationErrorMessage_Label";
        PluginValidationErrorMessage_Label.Size = new Size(190, 15);
        PluginValidationErrorMessage_Label.TabIndex = 0;
        PluginValidationErrorMessage_Label.Text = "Custom Validation Error Message";
        // 
        // UsePluginValidation_CheckBox
        // 
        UsePluginValidation_CheckBox.Anchor = AnchorStyles.Left;
        UsePluginValidation_CheckBox.AutoSize = true;
        tableLayoutPanel1.SetColumnSpan(UsePluginValidation_CheckBox, 2);
        UsePluginValidation_CheckBox.Location = new Point(3, 3);
        UsePluginValidation_CheckBox.Name = "UsePluginValidation_CheckBox";
        UsePluginValidation_CheckBox.Size = new Size(285, 19);
        UsePluginValidation_CheckBox.TabIndex = 0;
        UsePluginValidation_CheckBox.Text = "Validate the input data using an Integration lookup";
        Main_ToolTip.SetToolTip(UsePluginValidation_CheckBox, "Validate the input data using an Integration lookup");
        UsePluginValidation_CheckBox.UseVisualStyleBackColor = true;
        UsePluginValidation_CheckBox.CheckedChanged += UsePluginValidation_CheckBox_CheckedChanged;
        // 
        // Plugin_PropertyGrid
        // 
        Plugin_PropertyGrid.AutoAddMissingCategories = false;
        Plugin_PropertyGrid.AutoSize = true;
        Plugin_PropertyGrid.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        tableLayoutPanel1.SetColumnSpan(Plugin_PropertyGrid, 2);
        Plugin_PropertyGrid.Dock = DockStyle.Fill;
        Plugin_PropertyGrid.GridLinesColour = Color.FromArgb(241, 239, 226);
        Plugin_PropertyGrid.GridToTooltipRatio = new decimal(new int[] { 8, 0, 0, 65536 });
        Plugin_PropertyGrid.HeaderBackColour = Color.FromArgb(241, 239, 226);
        Plugin_PropertyGrid.HeaderForeColour = Color.FromArgb(113, 111, 100);
        Plugin_PropertyGrid.Location = new Point(26, 31);
        Plugin_PropertyGrid.Margin = new Padding(6);
        Plugin_PropertyGrid.Name = "Plugin_PropertyGrid";
        Plugin_PropertyGrid.ShowTooltipPopup = false;
        Plugin_PropertyGrid.Size = new Size(480, 229);
        Plugin_PropertyGrid.TabIndex = 2;
        Plugin_PropertyGrid.PropertyBrowsing += Plugin_PropertyGrid_PropertyBrowsing;
        Plugin_PropertyGrid.PropertyChanging += Plugin_PropertyGrid_PropertyChanging;
        Plugin_PropertyGrid.PropertyChanged += Plugin_PropertyGrid_PropertyChanged;
        // 
        // Buttons_FlowLayoutPanel
        // 
        Buttons_FlowLayoutPanel.Anchor = AnchorStyles.Right;
        Buttons_FlowLayoutPanel.AutoSize = true;
        Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
        Buttons_FlowLayoutPanel.Controls.Add(OK_Button);
        Buttons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
        Buttons_FlowLayoutPanel.Location = new Point(339, 419);
        Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
        Buttons_FlowLayoutPanel.Size = new Size(202, 36);
        Buttons_FlowLayoutPanel.TabIndex = 1;
        Buttons_FlowLayoutPanel.WrapContents = false;
        // 
        // Cancel_Button
        // 
        Cancel_Button.Anchor = AnchorStyles.Left;
        Cancel_Button.AutoSize = true;
        Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Cancel_Button.DialogResult = DialogResult.Cancel;
        Cancel_Button.Location = new Point(104, 3);
        Cancel_Button.MinimumSize = new Size(95, 30);
        Cancel_Button.Name = "Cancel_Button";
        Cancel_Button.Size = new Size(95, 30);
        Cancel_Button.TabIndex = 1;
        Cancel_Button.Text = "&Cancel";
        Main_ToolTip.SetToolTip(Cancel_Button, "Ignore changes, close this screen");
        Cancel_Button.UseVisualStyleBackColor = true;
        // 
        // OK_Button
        // 
        OK_Button.Anchor = AnchorStyles.Left;
        OK_Button.AutoSize = true;
        OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        OK_Button.Location = new Point(3, 3);
        OK_Button.MinimumSize = new Size(95, 30);
        OK_Button.Name = "OK_Button";
        OK_Button.Size = new Size(95, 30);
        OK_Button.TabIndex = 0;
        OK_Button.Text = "&OK";
        Main_ToolTip.SetToolTip(OK_Button, "Accept the changes, close this screen");
        OK_Button.UseVisualStyleBackColor = true;
        OK_Button.Click += OK_Button_Click;
        // 
        // Main_TableLayoutPanel
        // 
        Main_TableLayoutPanel.AutoSize = true;
        Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.ColumnCount = 1;
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        Main_TableLayoutPanel.Controls.Add(ValidationSettings_GroupBox, 0, 0);
        Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 1);
        Main_TableLayoutPanel.Dock = DockStyle.Fill;
        Main_TableLayoutPanel.Location = new Point(0, 0);
        Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        Main_TableLayoutPanel.RowCount = 2;
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.Size = new Size(544, 458);
        Main_TableLayoutPanel.TabIndex = 2;
        // 
        // KfiFieldValidation_Form
        // 
        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        ClientSize = new Size(544, 458);
        Controls.Add(Main_TableLayoutPanel);
        Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        Icon = (Icon)resources.GetObject("$this.Icon");
        MaximizeBox = false;
        MinimizeBox = false;
        MinimumSize = new Size(550, 288);
        Name = "KfiFieldValidation_Form";
        Text = "KFI Field Validation Settings";
        ValidationSettings_GroupBox.ResumeLayout(false);
        Main_TabControl.ResumeLayout(false);
        ODBC_TabPage.ResumeLayout(false);
        ODBC_TabPage.PerformLayout();
        ODBCSettings_GroupBox.ResumeLayout(false);
        ODBCSettings_GroupBox.PerformLayout();
        ODBC_TableLayoutPanel.ResumeLayout(false);
        ODBC_TableLayoutPanel.PerformLayout();
        Comparison_TabPage.ResumeLayout(false);
        Comparison_TabPage.PerformLayout();
        ComparisonSettings_GroupBox.ResumeLayout(false);
        ComparisonSettings_GroupBox.PerformLayout();
        Comparison_TableLayoutPanel.ResumeLayout(false);
        Comparison_TableLayoutPanel.PerformLayout();
        Plugin_TabPage.ResumeLayout(false);
        PluginSettings_GroupBox.ResumeLayout(false);
        PluginSettings_GroupBox.PerformLayout();
        tableLayoutPanel1.ResumeLayout(false);
        tableLayoutPanel1.PerformLayout();
        Buttons_FlowLayoutPanel.ResumeLayout(false);
        Buttons_FlowLayoutPanel.PerformLayout();
        Main_TableLayoutPanel.ResumeLayout(false);
        Main_TableLayoutPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
