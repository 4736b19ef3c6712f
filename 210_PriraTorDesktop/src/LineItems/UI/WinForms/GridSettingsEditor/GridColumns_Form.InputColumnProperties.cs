/*
 * Handles the grid columns editor's property-grid events for input and output columns, plus the
 * input source and output file controls. Browse handlers choose an editor dialog or an integration
 * callback from the property id. Edited text goes back through the ref current_value, and
 * cancel_change is set when a regex or validation dialog is cancelled. Name/enum converter pairs
 * translate between the strings shown in combo boxes and grid rows and the underlying enums. The
 * handlers share state: _currentInputDocument/_currentInputColumn and
 * _currentOutputDocument/_currentOutputColumn select the column being edited, and the
 * _loadingInputColumn, _addingInputProperties and _loadingDefaultMap flags make some handlers do
 * nothing while controls are being filled.
 */
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.LineItems;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.Kfis.UI.WinForms;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Kfis.Data;
using Microsoft.Extensions.Logging;
using System.Collections.Specialized;
using PriraTor.Desktop.UI.WinForms;
using PropertyGrid = PriraTor.Desktop.UI.WinForms.Controls.PropertyGrid;


namespace PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;

internal partial class GridColumns_Form : FenveTia, IGridColumnsEditorPresenter
{
    /// <summary>
    /// Chooses an editor for an output column grid row from property_id. On return, current_value
    /// holds the text the row should show, and cancel_change set to true rejects the edit. Ids that
    /// match no branch leave both arguments unchanged.
    /// </summary>
    private void OutputColumn_PropertyGrid_PropertyBrowsing(string property_id, ref string current_value, ref bool cancel_change)
    {
        if ( property_id == REPLACE_REGEXES_ID ) {
            EditRegex(OutputColumn_PropertyGrid, USE_REPLACE_REGEXES_ID, "Output Column", ref current_value, ref cancel_change);
        }
        else if ( property_id == SEARCH_SETTINGS_ID ) {
            // The dialog works on a clone, which replaces the column's settings only when OK is
            // returned, so a cancelled dialog leaves the stored settings as they were.
            DbSearchSettings search_settings = _currentOutputDocument.Columns[_currentOutputColumn].SearchSettings.Clone();
            // The data source and table name come from the current, possibly unsaved, state of the
            // lookup presenter and the SQL query row, not from the stored settings.
            search_settings.DataSource = _lookupDataSourcePresenter.Save();
            search_settings.TableName = OutputColumn_PropertyGrid[SQL_QUERY_ID].Value;

            _appContext.ConnectorServices.CreateConnectorActionExecutorFactory();

            using( DbSearchConfig_Form settings_form = new DbSearchConfig_Form(_appContext, _logger) ) {
                DialogResult result = settings_form.ShowDialog(this, search_settings, _placeholderReplacer, _appContext);
                if( DialogResult.OK == result ) {
                    _currentOutputDocument.Columns[_currentOutputColumn].SearchSettings = search_settings;
                    // The row caption only reports whether any search columns exist: zero columns
                    // shows UNSET_CAPTION, one or more shows SET_CAPTION.
                    if( search_settings.Columns.Count > 0 ) {
                        current_value = SET_CAPTION;
                    }
                    else {
                        current_value = UNSET_CAPTION;
                    }
                }
                else if( DialogResult.Retry == result ) {
                    MessageBox.Show("Unable to display the Configure Search page. \n\nPlease check the supplied table name and ODBC settings.",
                        "Invalid Table/View", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
        else if ( property_id == VALUE_VALIDATION_TEXT_ID || property_id == VALUE_VALIDATION_QUERY_ID ||
                  property_id == TOTAL_VALIDATION_TEXT_ID || property_id == TOTAL_VALIDATION_QUERY_ID ) {
            string column_name = _currentOutputDocument.Columns[_currentOutputColumn].Name;
            // All four ids share one dialog, and the labels come from the id. For
            // TOTAL_VALIDATION_QUERY_ID on a column named Amount: validation_property_id is
            // TOTAL_VALIDATION_TYPE_ID, is_text is "Total", is_query is false, and the title is
            // "Edit Total Validation Query for 'Amount'". VALUE_VALIDATION_TEXT_ID gives "Edit
            // Value Validation Calculation for ...".
            string validation_property_id = property_id == VALUE_VALIDATION_TEXT_ID || property_id == VALUE_VALIDATION_QUERY_ID ? VALUE_VALIDATION_TYPE_ID : TOTAL_VALIDATION_TYPE_ID;
            string is_text = property_id == VALUE_VALIDATION_TEXT_ID || property_id == VALUE_VALIDATION_QUERY_ID ? "Value" : "Total";
            bool   is_query = property_id == VALUE_VALIDATION_TEXT_ID || property_id == TOTAL_VALIDATION_TEXT_ID;
            string text_or_query = is_query ? "Calculation" : "Query";
            string text = $"Edit {is_text} Validation {text_or_query} for '{column_name}'";
            // Placeholders are built from every output column name in order, with "GO" passed as
            // the prefix argument.
            OrderedDictionary placeholder_names = GridValidationEdit_Form.GetPlaceholderNames(_currentOutputDocument.Columns.Select(c => c.Name).ToList(), _kfi, "GO");

            using( GridValidationEdit_Form validation_form = new GridValidationEdit_Form(_appContext, placeholder_names, is_query, _logger) ) {
                // Only total queries get an extra first placeholder, "GT" plus the 1-based column
                // position. The third column (index 2) gives "GT3" described as "(Total) name". It
                // is added after the form is constructed but before the dialog is shown.
                if( property_id == TOTAL_VALIDATION_QUERY_ID ) {
                    placeholder_names.Insert(0, "GT" + (_currentOutputColumn + 1), "(Total) " + column_name);
                }

                if( validation_form.ShowGridValidationEditDialog(text, true, current_value, this) == DialogResult.OK ) {
                    // When the user turns validation off, the matching validation type row is
                    // reset to the None name, "(none)". The edited text is still stored below.
                    if( !validation_form.EnableValidation ) {
                        OutputColumn_PropertyGrid[validation_property_id].Value =
                            ColumnValidationTypeToName(ColumnValidationTypes.None);
                    }

                    current_value = validation_form.ValidationText;
                }
                else {
                    cancel_change = true;
                }
            }
        }
        else if ( property_id.StartsWith(CONNECTION_SETTING_PREFIX) ) {
            try {
            // The integration sees only the part of the id after the prefix. For example, the
            // prefix followed by Server gives the setting id "Server".
            string setting_id = property_id.Substring(CONNECTION_SETTING_PREFIX.Length);
            IntegrationContext context = new(_appContext, new WrappedWindowReference(this), _itemProgressFactory, _placeholderReplacer);
            // get current connection settings
            IIntegrationWrapper integration = _currentOutputDocument.Columns[_currentOutputColumn].IntegrationWrapper;
            IIntegrationSettings connection_settings = _currentOutputDocument.Columns[_currentOutputColumn].IntegrationConnectionSettings;
            // Unsaved grid values are copied into the column's connection settings first, so the
            // integration browses with what the user currently sees. Afterwards the possibly
            // changed settings are written back to the grid, with the index of the browsed setting
            // passed along.
            IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(OutputColumn_PropertyGrid, connection_settings, _logger, CONNECTION_SETTING_PREFIX);
            _logger.LogInformation("Browsing output column integration connection settings '{setting_id:l}'", setting_id);
                integration.ConnectionSettingBrowsing(context, connection_settings, setting_id, ref current_value, ref cancel_change);
                IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(OutputColumn_PropertyGrid, connection_settings, _logger, CONNECTION_SETTING_PREFIX, connection_settings.IndexOf(setting_id));
            }
            catch( Exception ex ) {
                _logger.LogError("{ex}", ex);
            }
        }
        else if ( property_id.StartsWith(BROWSE_SETTING_PREFIX) ) {
            try {
                GridOutputColumnViewModel column_model = _currentOutputDocument.Columns[_currentOutputColumn];


                IIntegrationWrapper integration = column_model.IntegrationWrapper;
                IIntegrationKfiBrowseProvider? provider = column_model.IntegrationBrowseProvider;

                // Without a browse provider for this column, browsing does nothing and the row
                // value is unchanged.
                if( provider != null ) {
                    string setting_id = property_id.Substring(BROWSE_SETTING_PREFIX.Length);

                    IntegrationContext context =
                        new(_appContext, new WrappedWindowReference(this), _itemProgressFactory, _placeholderReplacer);

                    // The column's integration settings are saved before they are read back below,
                    // so the provider works from saved values.
                    SaveOutputColumnIntegrationSettings(_currentOutputDocument, _currentOutputColumn);

                    // get current (saved) connection settings
                    IIntegrationSettings? connection_settings;
                    // Columns whose values come from an integration query use their own connection
                    // settings, refreshed from the grid. Other sources use the KFI-level
                    // connection settings, which can be null.
                    if( column_model.Source == CellValueSources.IntegrationQuery ) {
                        connection_settings = column_model.IntegrationConnectionSettings;
                        IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(OutputColumn_PropertyGrid, connection_settings, _logger,
                            CONNECTION_SETTING_PREFIX);
                    }
                    else {
                        connection_settings = GetKfiIntegrationConnectionSettings(context, integration);
                    }

                    // get browse settings from property grid
                    IIntegrationSettings browse_settings = column_model.IntegrationBrowseSettings;
                    // Browse settings are refreshed from the grid rows carrying
                    // BROWSE_SETTING_PREFIX. They are written back after the provider returns, so
                    // values it changes appear in the grid.
                    IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(OutputColumn_PropertyGrid, browse_settings, _logger,
                        BROWSE_SETTING_PREFIX);

                    _logger.LogInformation("Browsing output column integration browse settings '{setting_id:l}'", setting_id);

                    provider.OnSettingBrowsing(context, connection_settings, browse_settings, null as object, setting_id, ref current_value, ref cancel_change);

                    IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(OutputColumn_PropertyGrid, browse_settings, _logger,
                        BROWSE_SETTING_PREFIX, browse_settings.IndexOf(setting_id));

                }

            }
            catch( Exception ex ) {
                _logger.LogError("{ex}", ex);
            }
        }
    }

    /// <summary>
    /// Uses the owning KfiField_Form's in-memory settings when this form was opened by one, so
    /// unsaved KFI edits are seen. Otherwise the settings are loaded through IntegrationManager for
    /// _kfi. The result may be null.
    /// </summary>
    private IIntegrationSettings? GetKfiIntegrationConnectionSettings(IntegrationContext context, IIntegrationWrapper integration)
    {
        if( Owner is KfiField_Form kfi_form ) {
            return kfi_form.GetIntegrationConnectionSettings();
        }

        return IntegrationManager.LoadKfiConnectionSettings(context, integration, _kfi, _logger);
    }

    /// <summary>
    /// Inverse of CellFormatTypeFromName for the six listed types. Any other value gives an empty
    /// string, which CellFormatTypeFromName turns into Custom.
    /// </summary>
    private string CellFormatTypeToName(CellFormatTypes cell_type)
    {
        switch( cell_type ) {
            case CellFormatTypes.Any:
                return "Any";
            case CellFormatTypes.Custom:
                return "Custom";
            case CellFormatTypes.Integer:
                return "Integer";
            case CellFormatTypes.Currency:
                return "Currency";
            case CellFormatTypes.Decimal:
                return "Decimal";
            case CellFormatTypes.Date:
                return "Date";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// The match is exact and case-sensitive. Any unrecognised name, including an empty string,
    /// falls back to Custom.
    /// </summary>
    private CellFormatTypes CellFormatTypeFromName(string format_name)
    {
        switch( format_name ) {
            case "Any":
                return CellFormatTypes.Any;
            case "Custom":
                return CellFormatTypes.Custom;
            case "Integer":
                return CellFormatTypes.Integer;
            case "Currency":
                return CellFormatTypes.Currency;
            case "Decimal":
                return CellFormatTypes.Decimal;
            case "Date":
                return CellFormatTypes.Date;
            default:
                return CellFormatTypes.Custom;
        }
    }

    /// <summary>
    /// Runs before the format type changes. When the previous type was Custom, or any unrecognised
    /// name (which also maps to Custom), the regex row's text is saved into the column's
    /// FormatType. UpdateInputValidationProperties can then restore it if Custom is chosen again.
    /// This is skipped while an input column is being loaded.
    /// </summary>
    private void InputColumn_PropertyGrid_PropertyChanging(string property_id, ref string new_value, string previous_value, ref bool cancel_change)
    {
        if ( property_id == FORMAT_TYPE_ID && !_loadingInputColumn ) {
            CellFormatTypes old_type = CellFormatTypeFromName(previous_value);
            if( old_type == CellFormatTypes.Custom ) {
                _currentInputDocument.Columns[_currentInputColumn].FormatType.ValidationRegex = InputColumn_PropertyGrid[FORMAT_REGEX_ID].Value;
            }
        }
    }

    private void InputColumn_PropertyGrid_PropertyChanged(string property_id, string new_value)
    {
        // Changes raised while input properties are being added are ignored, so filling the grid
        // does not trigger the updates below.
        if( _addingInputProperties == true ) {
            return;
        }

        if( property_id == FORMAT_TYPE_ID ) {
            UpdateInputValidationProperties();
        }
        else if( property_id == VALUE_VALIDATION_TYPE_ID ) {
            SetInputValidationPropertiesVisible();
        }
    }

    /// <summary>
    /// Syncs the dependent rows with the selected format type. Only Custom makes the regex row
    /// editable. Other types overwrite it with GridProcessingTable's regex for that type, while
    /// Custom restores the column's stored regex unless it is empty, in which case the row keeps
    /// its current text.
    /// </summary>
    private void UpdateInputValidationProperties()
    {
        var new_type = CellFormatTypeFromName(InputColumn_PropertyGrid[FORMAT_TYPE_ID].Value);
        bool custom = new_type == CellFormatTypes.Custom;

        InputColumn_PropertyGrid[FORMAT_REGEX_ID].Enabled = custom;

        if( new_type != CellFormatTypes.Custom ) {
            InputColumn_PropertyGrid[FORMAT_REGEX_ID].Value = GridProcessingTable.GetColumnValidationRegex(new_type, string.Empty);
        }
        else {
            string regex = _currentInputDocument.Columns[_currentInputColumn].FormatType.ValidationRegex;
            if( string.IsNullOrEmpty(regex) == false ) {
                InputColumn_PropertyGrid[FORMAT_REGEX_ID].Value = regex;
            }
        }

        // The decimals row is shown only for Currency. Integer, Decimal and the other types hide
        // it.
        InputColumn_PropertyGrid[FORMAT_DECIMALS_ID].Visible = new_type == CellFormatTypes.Currency;
    }

    private void SetInputValidationPropertiesVisible()
    {
        // The validation text row is shown only when the selected validation type maps to Static.
        bool show_static_value = ColumnValidationTypeFromName(InputColumn_PropertyGrid[VALUE_VALIDATION_TYPE_ID].Value) == ColumnValidationTypes.Static;
        InputColumn_PropertyGrid[VALUE_VALIDATION_TEXT_ID].Visible = show_static_value;
    }

    /// <summary>
    /// Gives the grid's display name for a validation type. Values not listed give an empty string.
    /// </summary>
    private string ColumnValidationTypeToName(ColumnValidationTypes cell_type)
    {
        switch( cell_type ) {
            case ColumnValidationTypes.None:
                return "(none)";
            case ColumnValidationTypes.Static:
                return STATIC_VALUE_ID;
            case ColumnValidationTypes.Query:
                return "Data Source Query";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Both "Any" and any unrecognised name, including "(none)" and an empty string, map to None.
    /// Only the static and "Data Source Query" names select another type.
    /// </summary>
    private ColumnValidationTypes ColumnValidationTypeFromName(string validation_type)
    {
        switch( validation_type ) {
            case "Any":
                return ColumnValidationTypes.None;
            case STATIC_VALUE_ID:
                return ColumnValidationTypes.Static;
            case "Data Source Query":
                return ColumnValidationTypes.Query;
            default:
                return ColumnValidationTypes.None;
        }
    }

    /// <summary>
    /// The four clean-up regex buttons share one EditRegex overload and differ only in their
    /// checkbox, text box and title word.
    /// </summary>
    private void IntegerRegexBrowse_Button_Click(object sender, EventArgs e)
    {
        EditRegex(UseIntegerRegex_CheckBox, IntegerReplaceRegexes_TextBox, "Integer");
    }

    private void DecimalRegexBrowse_Button_Click(object sender, EventArgs e)
    {
        EditRegex(UseDecimalRegex_CheckBox, DecimalReplaceRegexes_TextBox, "Decimal");
    }

    private void CurrencyRegexBrowse_Button_Click(object sender, EventArgs e)
    {
        EditRegex(UseCurrencyRegex_CheckBox, CurrencyReplaceRegexes_TextBox, "Currency");
    }

    private void DateRegexBrowse_Button_Click(object sender, EventArgs e)
    {
        EditRegex(UseDateRegex_CheckBox, DateReplaceRegexes_TextBox, "Date");
    }

    /// <summary>
    /// Parses the text box into regex pairs and opens the editor on an options object. After OK it
    /// reads the checkbox state and the pairs back from that same object and writes them to the
    /// checkbox and the text box. Cancelling leaves both controls untouched.
    /// </summary>
    private void EditRegex(CheckBox use_regex_checkbox, TextBox regex_textbox, string regex_name)
    {
        RegexEditOptions options = new RegexEditOptions(RegexModes.InputReplace, String.Empty, use_regex_checkbox.Checked,
            RegexUtil.RegexPairsFromString(regex_textbox.Text).ToList(), LineEndings.CRLF);

        using( RegexEdit_Form regex_form = new RegexEdit_Form(_appContext, options, _logger) ) {
            string title = ApplicationInstance.ApplicationInfo.ApplicationName + " - Edit " + regex_name + " Clean-up Regex";
            if( regex_form.ShowRegexEditor(this, title) == DialogResult.OK ) {
                use_regex_checkbox.Checked = options.UseRegexChecked;
                regex_textbox.Text = RegexUtil.RegexPairsToString(options.ReplaceRegexPairs);
            }
        }
    }

    /// <summary>
    /// Property-grid form of EditRegex. It reads the pairs from current_value and the checkbox
    /// state from use_regex_property_id's row. OK writes both back, and cancel sets cancel_change
    /// so the row keeps its old text.
    /// </summary>
    private void EditRegex(PropertyGrid property_grid, string use_regex_property_id, string regex_name, ref string current_value, ref bool cancel_change)
    {
        RegexEditOptions options = new RegexEditOptions(RegexModes.InputReplace, String.Empty, property_grid[use_regex_property_id].Checked,
            RegexUtil.RegexPairsFromString(current_value).ToList(), LineEndings.CRLF);

        using( RegexEdit_Form regex_form = new RegexEdit_Form(_appContext, options, _logger) ) {
            string title = ApplicationInstance.ApplicationInfo.ApplicationName + " - Edit " + regex_name + " Clean-up Regex";
            if( regex_form.ShowRegexEditor(this, title) == DialogResult.OK ) {
                property_grid[use_regex_property_id].Checked = options.UseRegexChecked;
                current_value = RegexUtil.RegexPairsToString(options.ReplaceRegexPairs);
            }
            else {
                cancel_change = true;
            }
        }
    }

    /// <summary>
    /// Input column counterpart of the output browse handler. It handles only the value validation
    /// text, which always opens in calculation mode with the "GI" prefix, and the clean-up regex
    /// row. Other ids leave the value unchanged.
    /// </summary>
    private void InputColumn_PropertyGrid_PropertyBrowsing(string property_id, ref string current_value, ref bool cancel_change)
    {
        if( property_id == VALUE_VALIDATION_TEXT_ID ) {
            var placeholder_names = GridValidationEdit_Form.GetPlaceholderNames(_currentInputDocument.Columns.Select(c => c.Name).ToList(), _kfi,
                "GI");
                
            using( GridValidationEdit_Form validation_form = new GridValidationEdit_Form(_appContext, placeholder_names, true, _logger) ) {

                string column_name = _currentInputDocument.Columns[_currentInputColumn].Name;
                string text = "Edit Value Validation Calculation for " + column_name;

                if( validation_form.ShowGridValidationEditDialog(text, true, current_value, this) == DialogResult.OK ) {
                    // Turning validation off in the dialog resets the input validation type row to
                    // "(none)" while still keeping the edited text.
                    if( !validation_form.EnableValidation ) {
                        InputColumn_PropertyGrid[VALUE_VALIDATION_TYPE_ID].Value =
                            ColumnValidationTypeToName(ColumnValidationTypes.None);
                    }

                    current_value = validation_form.ValidationText;
                }
                else {
                    cancel_change = true;
                }
            }
        }
        else if( property_id == REPLACE_REGEXES_ID ) {
            EditRegex(InputColumn_PropertyGrid, USE_REPLACE_REGEXES_ID, "Input Column", ref current_value, ref cancel_change);
        }
    }

    private void InputColumns_DataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
    {
        // Grid data errors are only logged. Events without an exception are ignored.
        if( e.Exception != null ) {
            _logger.LogError("{ex}", e.Exception);
        }
    }

    private void GridColumns_Form_Shown(object sender, EventArgs e)
    {
        // Repaints the input property grid and its child controls once the form is first shown.
        InputColumn_PropertyGrid.Invalidate(true);
    }

    private void InputColumns_DataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
    {
        // Only combo box editors are affected: their cell background is set to the grid's default
        // back color.
        if( InputColumns_DataGridView.EditingControl is ComboBox combo_box ) {
            e.CellStyle.BackColor = InputColumns_DataGridView.DefaultCellStyle.BackColor;
        }
    }

    /// <summary>
    /// Grid types that count as a data source enable the source config button and show the display
    /// name row. The manual-data controls are then updated separately.
    /// </summary>
    private void UpdateGridSourceControlsState(GridTypes grid_type)
    {
        bool transitory_data_is_source = grid_type.IsDataSource();
        InputSourceConfig_Button.Enabled = transitory_data_is_source;
        InputColumn_PropertyGrid[DISPLAY_NAME_ID].Visible = transitory_data_is_source;
        UpdateManualControlsState(grid_type);
    }

    private void UpdateManualControlsState(GridTypes grid_type)
    {
        // Max rows and remember rows are enabled only for GridTypes.Manual, shown as "Manual
        // Data", and not for ManualEntry, shown as "Manual".
        MaxRows_UpDown.Enabled = RememberRows_CheckBox.Enabled = (grid_type == GridTypes.Manual);
    }

    private void DefaultOutputMap_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        if( _loadingDefaultMap == false ) {
            // Index 0 or no selection (-1) clears the default map. Otherwise the first output
            // document whose name equals the combo text is used, or null if none matches.
            if( DefaultOutputMap_ComboBox.SelectedIndex < 1 ) {
                _defaultOutputDocument = null;
            }
            else {
                _defaultOutputDocument = _outputDocuments.FirstOrDefault(d => d.Name == DefaultOutputMap_ComboBox.Text);
            }
        }
    }

    /// <summary>
    /// Display name for each grid type. The default branch returns "OCR", so Ocr and any other
    /// unlisted value both show as OCR.
    /// </summary>
    private string GridTypeToName(GridTypes grid_type)
    {
        switch( grid_type ) {
            case GridTypes.None:
                return "(none)";
            case GridTypes.Manual:
                return "Manual Data";
            case GridTypes.Odbc:
                return "ODBC";
            case GridTypes.Xml:
                return XML_FILE;
            case GridTypes.KfiConnector:
                return "KFI Connector";
            case GridTypes.AlternativeConnector:
                return "Alternative Connector";
            case GridTypes.ManualEntry:
                return "Manual";
            default:
                return "OCR";
        }
    }

    /// <summary>
    /// The match ignores case under the current culture. "Manual Data" and "Manual" are separate
    /// exact matches, so they never collide. An unknown name logs a warning and yields None.
    /// </summary>
    private GridTypes GridTypeFromName(string name)
    {
        if( string.Equals(name, "OCR", StringComparison.CurrentCultureIgnoreCase) ) {
            return GridTypes.Ocr;
        }

        if( string.Equals(name, "ODBC", StringComparison.CurrentCultureIgnoreCase) ) {
            return GridTypes.Odbc;
        }

        if( string.Equals(name, XML_FILE, StringComparison.CurrentCultureIgnoreCase) ) {
            return GridTypes.Xml;
        }

        if( string.Equals(name, "KFI Connector", StringComparison.CurrentCultureIgnoreCase) ) {
            return GridTypes.KfiConnector;
        }

        if( string.Equals(name, "Alternative Connector", StringComparison.CurrentCultureIgnoreCase) ) {
            return GridTypes.AlternativeConnector;
        }

        if( string.Equals(name, "Manual Data", StringComparison.CurrentCultureIgnoreCase) ) {
            return GridTypes.Manual;
        }

        if( string.Equals(name, "Manual", StringComparison.CurrentCultureIgnoreCase) ) {
            return GridTypes.ManualEntry;
        }

        if( string.Equals(name, "(none)", StringComparison.CurrentCultureIgnoreCase) ) {
            return GridTypes.None;
        }

        _logger.LogWarning("Name '{name:l}' is not a valid grid type", name);
        return GridTypes.None;
    }

    private void InputSource_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        UpdateGridSourceControlsState(GridTypeFromName(InputSource_ComboBox.Text));
    }

    private void InputSourceConfig_Button_Click(object sender, EventArgs e)
    {
        // Opens the configuration dialog that fits the selected source. Types with no case here,
        // such as None, Manual and OCR, do nothing. Each dialog edits a separate config object,
        // and the input document changes only when the dialog is accepted.
        GridTypes selected_source = GridTypeFromName(InputSource_ComboBox.Text);

        KfiConfiguration config = _kfi;

        switch( selected_source ) {
            case GridTypes.Odbc:
                using( DbQueryConfig_Form form = new DbQueryConfig_Form(_appContext, _logger) ) {
                    // The data source is deep-cloned so a cancelled dialog leaves the document's
                    // data source unchanged. A null query is shown as empty and stored back as
                    // empty.
                    var config_new = new DbQueryConfig_Form.DbQueryConfig() {DataSource = _currentInputDocument.LookupDataSource.DeepClone(),
                                                                      Query = _currentInputDocument.SqlQuery ?? string.Empty};

                    if( form.ShowDialog(this, config, config_new, "'" + _kfiField.Name + "' ODBC Settings", _placeholderReplacer) ) {
                        _currentInputDocument.LookupDataSource = config_new.DataSource;
                        _currentInputDocument.SqlQuery = config_new.Query ?? string.Empty;
                    }
                }

                break;
            case GridTypes.Xml:
                GridXmlInput_Form.XmlConfig config_xml = new GridXmlInput_Form.XmlConfig() {
                    FilePath = _currentInputDocument.XmlFilePath, XPath = _currentInputDocument.XmlXPath
                };

                using( GridXmlInput_Form form = new GridXmlInput_Form(_appContext, config_xml, _logger) ) {
                    if( form.ShowGridXmlInputDialog(this) == DialogResult.OK ) {
                        _currentInputDocument.XmlFilePath = config_xml.FilePath;
                        _currentInputDocument.XmlXPath = config_xml.XPath;
                    }
                }

                break;
            case GridTypes.KfiConnector:
                // A KFI connector needs the KFI's integration type to be set and not "(none)" in
                // any letter case. Otherwise the user is warned and nothing opens.
                if( string.IsNullOrEmpty(config.EdrmsIntegrationType) || string.Equals(config.EdrmsIntegrationType, "(none)", StringComparison.OrdinalIgnoreCase) ) {
                    LoggingNotification.LogWarningAndShowUser("KFI has no Integration configured.", string.Empty);
                    return;
                }

                // KFi connector
                GridInputConnector_Form.ConnectorQueryConfig connector_config_kfi = new GridInputConnector_Form.ConnectorQueryConfig() {
                    ConnectorId = config.EdrmsIntegrationType, ActionId = _currentInputDocument.ConnectorActionId, ConnectionProfileReference = config.ConnectionProfileReference.DeepClone()
                };
                using( GridInputConnector_Form form = new GridInputConnector_Form(_appContext, GridInputConnector_Form.ConnectorGridTypes.KfiConnector, 
                    connector_config_kfi, _placeholderReplacer, _appContext.Integrations, _logger) ) {
                    // Connection settings come from the KFI and query settings from the input
                    // document. On OK only the action id and query settings are saved; the
                    // document's connector settings are cleared first, so removed entries do not
                    // linger.
                    config.ConnectorSettings.CopyItemsTo(connector_config_kfi.ConnectionSettings);
                    _currentInputDocument.ConnectorSettings.CopyItemsTo(connector_config_kfi.QuerySettings);

                    if( form.ShowGridInputConnectorDialog(this) == DialogResult.OK ) {
                        _currentInputDocument.ConnectorActionId = connector_config_kfi.ActionId;
                        _currentInputDocument.ConnectorSettings.Clear();
                        connector_config_kfi.QuerySettings.CopyItemsTo(_currentInputDocument.ConnectorSettings, true);
                    }
                }

                break;
            case GridTypes.AlternativeConnector:
                // Alternative Connector
                GridInputConnector_Form.ConnectorQueryConfig connector_config = new GridInputConnector_Form.ConnectorQueryConfig() {
                    ConnectorId = _currentInputDocument.AlternativeConnectorId, ActionId = _currentInputDocument.ConnectorActionId, 
                    ConnectionProfileReference = _currentInputDocument.ConnectionProfileReference.DeepClone()
                };
                using( GridInputConnector_Form form = new GridInputConnector_Form(_appContext, GridInputConnector_Form.ConnectorGridTypes.AlternativeConnector, 
                    connector_config, _placeholderReplacer, _appContext.Integrations, _logger) ) {
                    // The alternative connector keeps everything on the input document. Its
                    // connector settings seed both the connection and query lists. On OK the
                    // connector id, action, profile reference and both lists are stored, the lists
                    // merged into the cleared settings. A null profile reference stays null.
                    _currentInputDocument.ConnectorSettings.CopyItemsTo(connector_config.ConnectionSettings);
                    _currentInputDocument.ConnectorSettings.CopyItemsTo(connector_config.QuerySettings);

                    if( form.ShowGridInputConnectorDialog(this) == DialogResult.OK ) {
                        _currentInputDocument.AlternativeConnectorId = connector_config.ConnectorId;
                        _currentInputDocument.ConnectorActionId = connector_config.ActionId;
                        _currentInputDocument.ConnectionProfileReference = connector_config.ConnectionProfileReference?.DeepClone();
                        _currentInputDocument.ConnectorSettings.Clear();
                        connector_config.ConnectionSettings.CopyItemsTo(_currentInputDocument.ConnectorSettings, true);
                        connector_config.QuerySettings.CopyItemsTo(_currentInputDocument.ConnectorSettings, true);
                    }
                }

                break;
        }
    }

    private void GridToSeparateOutputFile_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        // The separate-output-file format, name and path controls are enabled exactly when the
        // checkbox is checked.
        GridOutputFormat_ComboBox.Enabled = GridToSeparateOutputFile_CheckBox.Checked;
        GridFileName_Label.Enabled = GridToSeparateOutputFile_CheckBox.Checked;
        GridFileName_TextBox.Enabled = GridToSeparateOutputFile_CheckBox.Checked;
        GridSeparateOutputPath_Label.Enabled = GridToSeparateOutputFile_CheckBox.Checked;
        GridSeparateOutputPath_TextBox.Enabled = GridToSeparateOutputFile_CheckBox.Checked;
    }
}
