/*
 * Backs the grid column settings editor form, which edits input documents, output documents and
 * their columns through data grids and a property grid. It checks the whole configuration before a
 * save and stops at the first problem, showing the matching tab and control. Row-enter handlers
 * save the properties of the column being left and then load those of the column entered, while
 * the move buttons reorder grid rows and model columns together. For output columns it also keeps
 * input-to-output mappings in step when the order changes. Property grid events show or hide
 * dependent properties, and they rebuild the integration wrapper, provider and settings when a
 * column's source changes.
 */
#nullable disable
using PriraTor.Core.Integrations;
using PriraTor.Core.LineItems;
using PriraTor.Desktop.Common;
using PriraTor.Configuration;
using PriraTor.Desktop.Integrations;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.LineItems;
using PriraTor.Desktop.Settings;
using PriraTor.Desktop.Settings.Providers;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor
{
    partial class GridColumns_Form : FenveTia, IGridColumnsEditorPresenter
    {
        #region Data Validation

        /// <summary>
        /// Validate the settings, returns <see langword="true"/> if there are no validation errors that must be corrected
        /// </summary>
        private bool ValidateSettings()
        {
            //Validate that each input document contains at least one column
            if (Grid_TabControl.TabIsVisible(InputDocuments_TabPage))
            { 
                // Runs only when the input documents tab is visible. It stops at the first input
                // document with no columns, or at the first bad output mapping, and focuses the
                // control that fixes it.
                for (int i = 0; i < _inputDocuments.Count; i++)
                { 
                    if (_inputDocuments[i].Columns == null || !_inputDocuments[i].Columns.Any())
                    { 
                        Grid_TabControl.SelectedTab = InputDocuments_TabPage;
                        FormUtil.SafeComboBoxTextSelect(InputDocument_ComboBox, _inputDocuments[i].Name, 0);
                        AddInputColumn_Button.Focus();
                        LoggingNotification.LogWarningAndShowUser("There are no columns defined for the '" + _inputDocuments[i].Name + "' input document", "Save Aborted");

                        return false;
                    }

                    // Ensure Output Document column mappings for each Input Column are unique

                    if (_inputDocuments[i].OutputDocument != null)
                    { 
                        // The output column count is the upper bound for mappings: a mapping index
                        // must be less than this count.
                        int column_count = _inputDocuments[i].OutputDocument.Columns.Count();

                        // Holds the output column indexes already claimed by earlier input columns
                        // of this document, so that a second input column mapped to the same
                        // output column is rejected.
                        List<int> columns_used = new List<int>();

                        for (int j = 0; j < _inputDocuments[i].Columns.Count; j++)
                        { 
                            int output_column_index = _inputDocuments[i].Columns[j].OutputColumnIndex;

                            // A negative index means the input column is not mapped, so the range
                            // and duplicate checks are skipped.
                            if (output_column_index > -1)
                            { 
                                bool show_error = false;
                                string error_message = string.Empty;

                                // Reports the index one-based. With 3 output columns, an index of
                                // 3 fails here and the message names output column 4.
                                if (output_column_index >= column_count)
                                { 
                                    error_message = $"The output column {output_column_index + 1} is not valid for the input column '{_inputDocuments[i].Columns[j].Name}'.";
                                    show_error = true;
                                }
                                else if (columns_used.Contains(output_column_index))
                                { 
                                    // The duplicate case is the only one that names the output
                                    // column. The index is known to be in range because the
                                    // previous branch did not match.
                                    error_message = $"The output column '{_inputDocuments[i].OutputDocument.Columns[output_column_index].Name}' is not valid for the input column '{_inputDocuments[i].Columns[j].Name}' as it has already been used";
                                    show_error = true;
                                }
                                else
                                { 
                                    columns_used.Add(output_column_index);
                                }

                                if (show_error)
                                { 
                                    Grid_TabControl.SelectedTab = InputDocuments_TabPage;
                                    FormUtil.SafeComboBoxTextSelect(InputDocument_ComboBox, _inputDocuments[i].Name, 0);
                                    InputColumns_DataGridView.Focus();

                                    // Only moves the current cell when the grid has a row for this
                                    // column. A validated document may not be the one shown in the
                                    // grid, so it can have fewer rows than j.
                                    if (InputColumns_DataGridView.Rows.Count > j)
                                    { 
                                        InputColumns_DataGridView.CurrentCell = InputColumns_DataGridView[_inputColumnOutputMapColumn, j];                                    
                                    }

                                    LoggingNotification.LogWarningAndShowUser(error_message, "Save Aborted");

                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            if (Grid_TabControl.TabIsVisible(OutputDocuments_TabPage))
            { 
                // Each output document must have at least one column. When rows are aggregated,
                // every column must also have an aggregate method.
                for (int i = 0; i < _outputDocuments.Count; i++)
                {
                    GridOutputDocumentViewModel output_document = _outputDocuments[i];

                    if (output_document.Columns == null || !output_document.Columns.Any())
                    { 
                        LoggingNotification.LogWarningAndShowUser("There are no columns defined for the '" + output_document.Name + "' output document", "Save Aborted");

                        Grid_TabControl.SelectedTab = OutputDocuments_TabPage;
                        FormUtil.SafeComboBoxTextSelect(OutputDocument_ComboBox, output_document.Name, -1);
                        AddOutputColumn_Button.Focus();
                        return false;
                    }

                    // All columns without a method are gathered so a single message can list every
                    // one, such as 'Total', 'Code', instead of stopping at the first.
                    if (output_document.AggregateRows && output_document.Columns != null && output_document.Columns.Any())
                    { 
                        var unset_aggregate_columns_query = from c in output_document.Columns
                                                            where c.AggregateMethod == GridAggregateMethods.NotSet
                                                            select c;

                        if (unset_aggregate_columns_query.Any())
                        { 
                            var unset_column_names = unset_aggregate_columns_query.Select(c => "'" + c.Name + "'");
                            LoggingNotification.LogWarningAndShowUser("All columns must have an aggregate method set when aggregating output rows for the '" + output_document.Name + "' output document. The following columns need an aggregate method to be set - "
                                                                        + string.Join(", ", unset_column_names), "Save Aborted");

                            Grid_TabControl.SelectedTab = OutputDocuments_TabPage;
                            FormUtil.SafeComboBoxTextSelect(OutputDocument_ComboBox, output_document.Name, -1);
                            AggregateRows_CheckBox.Focus();
                            return false;
                        }
                    }
                }
            }

            // Checked last, so document problems are reported before the page count.
            if (MinPageCount_UpDown.Value == 0)
            { 
                LoggingNotification.LogWarningAndShowUser("The minimum page count must not be 0", "Save Aborted");

                Grid_TabControl.SelectedTab = Processing_TabPage;
                MinPageCount_UpDown.Focus();
                return false;                
            }

            return true;
        }

        #endregion

        #region Generate Output Documents

        /// <summary>
        /// The current input document's edits are saved first, so the generated output document
        /// reflects what is on screen.
        /// </summary>
        private void GenerateOutputDocument_Button_Click(object sender, EventArgs e)
        {
            SaveCurrentInputDocumentSettings();

            // Nothing is generated when no input document is selected in the combo box.
            if (InputDocument_ComboBox.SelectedIndex > -1)
            { 
                GenerateOutputDocumentFromInputDocument(_currentInputDocument);
            }
        }

        #endregion

        #region Input Columns

        /// <summary>
        /// Order matters here. The save runs while _currentInputColumn still holds the row being
        /// left; only then is the index moved and the entered row's properties loaded.
        /// </summary>
        private void InputColumns_DataGridView_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Moving a row removes and re-inserts it, which can enter rows. SwapInputColumns saves
            // properties itself and sets the index afterwards, so this handler does nothing while
            // the flag is set.
            if (_swappingColumns)
            { 
                //Suspend loading/saving while swapping columns
                return;
            }

            SaveCurrentInputColumnProperties(_currentInputDocument);

            EnableMoveInputColumnButtons(e.RowIndex);

            _currentInputColumn = e.RowIndex;

            LoadCurrentInputColumnProperties(_currentInputDocument);                
        }

        /// <summary>
        /// Depends on the combo box items being in the same order as _inputDocuments. Returns null
        /// when nothing is selected.
        /// </summary>
        private GridInputDocumentViewModel SelectedInputDocument
        { 
            get
            { 
                if (InputDocument_ComboBox.SelectedIndex > -1)
                { 
                    return _inputDocuments[InputDocument_ComboBox.SelectedIndex];
                }

                return null;
            }
        }

        /// <summary>
        /// Finds the output document whose name matches the reference combo box text, ignoring case
        /// under the current culture. Returns null when no name matches.
        /// </summary>
        private GridOutputDocumentViewModel SelectedOutputDocumentReference
        {
            get
            {
                return _outputDocuments.FirstOrDefault(document => document.Name.Equals(OutputDocumentReference_ComboBox.Text, StringComparison.CurrentCultureIgnoreCase));
            }
        }

        /// <summary>
        /// Returns the output document linked to the current input document, or null when there is
        /// no current input document.
        /// </summary>
        private GridOutputDocumentViewModel CurrentOutputDocumentReference
        { 
            get
            { 
                if (_currentInputDocument != null)
                { 
                    return _currentInputDocument.OutputDocument;
                }

                return null;
            } 
        }

        #endregion

        #region Output Documents

        /// <summary>
        /// Follows the same save, index, load order as the input handler, using the output document
        /// and _currentOutputColumn.
        /// </summary>
        private void OutputColumns_DataGridView_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (_swappingColumns)
            { 
                //Suspend loading/saving while swapping columns
                return;
            }

            SaveCurrentOutputColumnProperties(_currentOutputDocument);

            EnableMoveOutputColumnButtons(e.RowIndex);

            _currentOutputColumn = e.RowIndex;

            LoadCurrentOutputColumnProperties(_currentOutputDocument);
        }

        /// <summary>
        /// Relies on the output combo box items being in the same order as _outputDocuments.
        /// Returns null when nothing is selected.
        /// </summary>
        private GridOutputDocumentViewModel SelectedOutputDocument
        { 
            get
            { 
                if (OutputDocument_ComboBox.SelectedIndex > -1)
                { 
                    return _outputDocuments[OutputDocument_ComboBox.SelectedIndex];
                }

                return null;
            }
        }

        /// <summary>
        /// Returns -1 when _defaultOutputDocument is not in _outputDocuments.
        /// </summary>
        private int SelectedDefaultOutputMapIndex
        {
            get
            {
                return _outputDocuments.IndexOf(_defaultOutputDocument);
            }
        }

        #endregion

        #region Plugins

        // Returns the names of the scanning integrations, excluding the KFI integration
        private List<string> GetPluginNames()
        {
            // When no scanning integrations exist, the list holds only the "(none)" entry.
            // Otherwise the entry is inserted at the top after sorting, so it always comes first.
            // For example, names B and A give "(none)", A, B.
            List<string> integration_ids = _appContext.Integrations.IntegrationNamesFiltered(IntegrationFilters.Scanning).ToList();

            if (integration_ids.Count <= 0)
            {
                return new List<string>(new string[] { "(none)" });
            }

            // Remove the KFI Integration
            if (!string.IsNullOrEmpty(_kfi.EdrmsIntegrationType) && !string.Equals(_kfi.EdrmsIntegrationType, "(none)", StringComparison.OrdinalIgnoreCase))
            {
                // The configured integration type is an id, but the list holds names, so it is
                // converted to a name before it is removed.
                string edrms_name = _appContext.Integrations.IdToName(_kfi.EdrmsIntegrationType);
                integration_ids.Remove(edrms_name);
            }

            integration_ids.Sort();

            integration_ids.Insert(0, "(none)");

            return integration_ids;
        }

        #endregion

        #region Source Property Methods

        /// <summary>
        /// Turns a source into the display text used in the property grid. KfiField and any other
        /// unlisted value show as "(none)", which AlternateSourceFromName maps back to KfiField.
        /// </summary>
        private string AlternateSourceToName(CellValueSources source)
        {
            switch (source)
            { 
                case CellValueSources.StaticValue:
                    return STATIC_VALUE_ID;

                case CellValueSources.ListLookup:
                    return "List Lookup";

                case CellValueSources.QueryResult:
                    return "Query Result";

                case CellValueSources.SearchForm:
                    return "Search Form";

                case CellValueSources.KfiSearch:
                    return "Search KFI Integration";

                case CellValueSources.PluginSearch:
                    return "Search Alternate Integration";

                default:
                    return "(none)";
            }
        }

        /// <summary>
        /// Matches ignoring case by upper-casing the name, so the name must not be null. Any text
        /// not listed, including "(none)", gives KfiField.
        /// </summary>
        private CellValueSources AlternateSourceFromName(string name)
        {
            switch (name.ToUpperInvariant())
            { 
                case "STATIC VALUE":
                    return CellValueSources.StaticValue;

                case "LIST LOOKUP":
                    return CellValueSources.ListLookup;

                case "QUERY RESULT":
                    return CellValueSources.QueryResult;

                case "SEARCH FORM":
                    return CellValueSources.SearchForm;

                case "SEARCH KFI INTEGRATION":
                    return CellValueSources.KfiSearch;

                case "SEARCH ALTERNATE INTEGRATION":
                    return CellValueSources.PluginSearch;

                default:
                    return CellValueSources.KfiField;
            }
        }

        #endregion

        #region Format Property Methods

        /// <summary>
        /// When the format type is about to change away from Custom, the regex typed in the grid is
        /// copied into the current column's model first. UpdateOutputValidationProperties then
        /// overwrites the grid field with a preset, and the stored regex is restored if the user
        /// switches back to Custom. The copy is skipped while a column is loading, because those
        /// changes are not user edits.
        /// </summary>
        private void OutputColumn_PropertyGrid_PropertyChanging(string property_id, ref string new_value, string previous_value, ref bool cancel_change)
        {
            if (property_id == FORMAT_TYPE_ID && !_loadingOutputColumn)
            {
                //If the existing type is custom we need to save the existing regex before switched away
                if (CellFormatTypeFromName(previous_value) == CellFormatTypes.Custom)
                { 
                    _currentOutputDocument.Columns[_currentOutputColumn].FormatType.ValidationRegex = OutputColumn_PropertyGrid[FORMAT_REGEX_ID].Value;
                }
            }
        }

        /// <summary>
        /// First refreshes which dependent properties are visible, then handles changes that must
        /// rebuild model state. Visibility is updated even while a column is loading, but the model
        /// rebuild below is not.
        /// </summary>
        private void OutputColumn_PropertyGrid_PropertyChanged(string property_id, string new_value)
        {
            if (_addingOutputProperties)
            {
                //The edit events fire while adding property grid buttons, for which we have no need to update the interface
                //so just return
                return;
            }

            if (property_id == ALTERNATE_SOURCE_ID)
            {
                SetOutputSourcePropertiesVisible();
            }
            else if (property_id == FORMAT_TYPE_ID)
            {
                UpdateOutputValidationProperties();
            }
            else if (property_id == TOTAL_VALIDATION_TYPE_ID || property_id == VALUE_VALIDATION_TYPE_ID)
            { 
                SetOutputTotalValidationPropertiesVisible();
            }
            else if (property_id == AGGREGATE_METHOD_ID)
            { 
                SetOutputAggregatePropertiesVisible();
            }

            // Changing the source or the alternate integration discards the column's integration
            // wrapper and settings and builds them again, so settings from the previous
            // integration are not kept.
            if (property_id == ALTERNATE_SOURCE_ID || property_id == ALTERNATE_EDRMS_ID)
            {
                if (_loadingOutputColumn)
                {
                    //The column is still being loaded, so its data is not ready yet
                    return;
                }

                // The source is read back from the grid text, because new_value belongs to
                // whichever of the two properties changed.
                _currentOutputDocument.Columns[_currentOutputColumn].Source = AlternateSourceFromName(OutputColumn_PropertyGrid[ALTERNATE_SOURCE_ID].Value);
                SaveOutputColumnAlternateEdrmsName(_currentOutputDocument, _currentOutputColumn);
                _currentOutputDocument.Columns[_currentOutputColumn].IntegrationWrapper = null;
                _currentOutputDocument.Columns[_currentOutputColumn].IntegrationConnectionSettings = null;
                _currentOutputDocument.Columns[_currentOutputColumn].IntegrationBrowseSettings = null;

                string integration_id = GetIntegrationId(_currentOutputDocument.Columns[_currentOutputColumn]);

                if (!string.IsNullOrEmpty(integration_id))
                { 
                    // Load the connection settings for the current integration
                    if (_appContext.Integrations.IntegrationExistsFiltered(integration_id, IntegrationFilters.Scanning))
                    { 
                        IntegrationContext context = new IntegrationContext(_appContext, new WrappedWindowReference(this), _itemProgressFactory, _placeholderReplacer, false);
                        IIntegrationWrapper integration = _appContext.Integrations.GetIntegration(_appContext, integration_id, context, IntegrationFilters.Scanning);
                        string browse_action_name = _currentOutputDocument.Columns[_currentOutputColumn].ConnectorBrowseActionId;
                        // The browse provider is chosen by the action id already stored on the
                        // column.
                        IIntegrationKfiBrowseProvider browse_provider = IntegrationManager.GetActionProviderByName<IIntegrationKfiBrowseProvider>(integration.KfiBrowseProviders, ref browse_action_name, _logger);

                        // Default connection settings are created only for an alternate (plugin)
                        // integration search. A KFI integration search does not keep its own
                        // connection settings on the column.
                        if (_currentOutputDocument.Columns[_currentOutputColumn].Source == CellValueSources.PluginSearch)
                        {
                            _logger.LogInformation("Loading connection settings for integration '{integration_id:l}'. Output column index = {currentOutputColumn}", integration_id, _currentOutputColumn);
                            _currentOutputDocument.Columns[_currentOutputColumn].IntegrationConnectionSettings = integration.DefaultConnectionSettings(context, true);
                        }

                        if (browse_provider != null)
                        { 
                            // Default browse settings are created only when a provider was found
                            // and the source is one of the two integration searches.
                            if (_currentOutputDocument.Columns[_currentOutputColumn].Source == CellValueSources.KfiSearch || _currentOutputDocument.Columns[_currentOutputColumn].Source == CellValueSources.PluginSearch)
                            { 
                                _logger.LogInformation("Loading browse settings for integration '{integration_id:l}'. Output column index = {currentOutputColumn}", integration_id, _currentOutputColumn);
                                _currentOutputDocument.Columns[_currentOutputColumn].IntegrationBrowseSettings = browse_provider.DefaultSettings(context, true);
                            }
                        }

                        _currentOutputDocument.Columns[_currentOutputColumn].IntegrationWrapper = integration;
                        _currentOutputDocument.Columns[_currentOutputColumn].IntegrationBrowseProvider = browse_provider;
                    }
                    else
                    { 
                        _logger.LogWarning("Integration '{integration_id:l}' is missing or unlicensed. Output column index = {_currentOutputColumn}", integration_id, _currentOutputColumn);
                    }
                }

                LoadOutputColumnIntegrationSettings(_currentOutputDocument.Columns[_currentOutputColumn]);
            }
            else if (property_id == BROWSE_ACTION_TYPE_ID)
            {
                IIntegrationWrapper integration = _currentOutputDocument.Columns[_currentOutputColumn].IntegrationWrapper;

                // With no integration loaded there is no provider to switch to, and the change is
                // ignored.
                if (integration != null)
                { 
                    // The edits in the grid are saved into the old settings before the provider is
                    // replaced, so they are not lost when the settings are reloaded below.
                    SaveOutputColumnIntegrationSettings(_currentOutputDocument, _currentOutputColumn);

                    IIntegrationKfiBrowseProvider browse_provider = IntegrationManager.GetActionProviderByName<IIntegrationKfiBrowseProvider>(integration.KfiBrowseProviders, ref new_value, _logger);                    
                    _currentOutputDocument.Columns[_currentOutputColumn].IntegrationBrowseProvider = browse_provider;

                    if (browse_provider != null)
                    { 
                        if (_currentOutputDocument.Columns[_currentOutputColumn].Source == CellValueSources.KfiSearch || _currentOutputDocument.Columns[_currentOutputColumn].Source == CellValueSources.PluginSearch)
                        {
                            _logger.LogInformation("Loading browse settings for provider '{browse_provider_Id:l}'. Output column index = {currentOutputColumn}", browse_provider.Id, _currentOutputColumn);
                            IntegrationContext cntxt = new IntegrationContext(_appContext, new WrappedWindowReference(this), _itemProgressFactory, _placeholderReplacer, false);
                            _currentOutputDocument.Columns[_currentOutputColumn].IntegrationBrowseSettings = browse_provider.DefaultSettings(cntxt, true);
                        }
                    }

                    LoadOutputColumnIntegrationSettings(_currentOutputDocument.Columns[_currentOutputColumn]);
                }                
            }
        }

        /// <summary>
        /// Set which other properties are visible for Alternate Sources
        /// </summary>
        private void SetOutputSourcePropertiesVisible()
        {
            // Visibility follows the source chosen in the grid. For example, SearchForm shows the
            // lookup data source, SQL query, blank references, search settings and default value,
            // and the query is captioned as a table. ListLookup shows the same set without search
            // settings. KfiSearch shows only the default value. PluginSearch shows the default
            // value and the alternate integration choice. StaticValue shows only the static value.
            CellValueSources source = AlternateSourceFromName(OutputColumn_PropertyGrid[ALTERNATE_SOURCE_ID].Value);

            bool lookup_visible = source == CellValueSources.QueryResult || source == CellValueSources.ListLookup || source == CellValueSources.SearchForm;
            bool search_form_visible = source == CellValueSources.ListLookup || source == CellValueSources.SearchForm || source == CellValueSources.KfiSearch || source == CellValueSources.PluginSearch;
            bool search_table_visible = source == CellValueSources.SearchForm;

            OutputColumn_PropertyGrid[STATIC_VALUE_ID].Visible = source == CellValueSources.StaticValue;
            OutputColumn_PropertyGrid[ALLOW_BLANK_REFERENCES_ID].Visible = lookup_visible;
            _lookupDataSourcePresenter.Visible = lookup_visible;
            OutputColumn_PropertyGrid[SQL_QUERY_ID].Visible = lookup_visible;
            OutputColumn_PropertyGrid[SEARCH_SETTINGS_ID].Visible = search_table_visible;
            OutputColumn_PropertyGrid[DEFAULT_VALUE_ID].Visible = search_form_visible;

            //Set the Sql Query caption
            string sql_query_caption = SQL_QUERY_ID;

            if (search_table_visible)
            {
                // The same property holds a table name instead of a query when a search form is
                // used, so only its caption changes.
                sql_query_caption = TABLE_CAPTION;
            }

            OutputColumn_PropertyGrid[SQL_QUERY_ID].DisplayName = sql_query_caption;

            OutputColumn_PropertyGrid[ALTERNATE_EDRMS_ID].Visible = (source == CellValueSources.PluginSearch);
        }

        /// <summary>
        /// Set which other properties are visible for Aggregate Properties
        /// </summary>
        private void SetOutputAggregatePropertiesVisible()
        {
            // Both aggregate properties hide when rows are not aggregated. The concat text is
            // shown only when the chosen method, looked up from its display text in
            // _aggregateMethodsMapper, is Concat.
            bool enable_aggregates = AggregateRows_CheckBox.Checked;

            OutputColumn_PropertyGrid[AGGREGATE_METHOD_ID].Visible = enable_aggregates;
            OutputColumn_PropertyGrid[AGGREGATE_CONCAT_TEXT_ID].Visible = (enable_aggregates && _aggregateMethodsMapper[OutputColumn_PropertyGrid[AGGREGATE_METHOD_ID].Value] == GridAggregateMethods.Concat);
        }

        /// <summary>
        /// Set which other properties are visible for Validation Types
        /// </summary>
        private void SetOutputTotalValidationPropertiesVisible()
        {
            // The total and value validations are handled separately. Each shows a text field for
            // StaticText or a query field for QueryResult, and neither field for any other type.
            ColumnValidationTypes total_validation_type = ColumnValidationTypeFromName(OutputColumn_PropertyGrid[TOTAL_VALIDATION_TYPE_ID].Value);

            bool total_validation_text_visible = total_validation_type == ColumnValidationTypes.StaticText;
            OutputColumn_PropertyGrid[TOTAL_VALIDATION_TEXT_ID].Visible = total_validation_text_visible;

            bool total_validation_query_visible = total_validation_type == ColumnValidationTypes.QueryResult;
            OutputColumn_PropertyGrid[TOTAL_VALIDATION_QUERY_ID].Visible = total_validation_query_visible;

            ColumnValidationTypes value_validation_type = ColumnValidationTypeFromName(OutputColumn_PropertyGrid[VALUE_VALIDATION_TYPE_ID].Value);

            bool value_validation_text_visible = value_validation_type == ColumnValidationTypes.StaticText;
            OutputColumn_PropertyGrid[VALUE_VALIDATION_TEXT_ID].Visible = value_validation_text_visible;

            bool value_validation_query_visible = value_validation_type == ColumnValidationTypes.QueryResult;
            OutputColumn_PropertyGrid[VALUE_VALIDATION_QUERY_ID].Visible = value_validation_query_visible;

            // Both validations share one data source presenter, so it stays visible while either
            // one uses a query.
            bool show_validation_lookup_datasource = (total_validation_type == ColumnValidationTypes.QueryResult || value_validation_type == ColumnValidationTypes.QueryResult);
            _validationDataSourcePresenter.Visible = show_validation_lookup_datasource;
        }


        /// <summary>
        /// Correctly sets regex based on format type, and sort out which properties are valid for the chosen format type
        /// <para>Used in the event that format type changes, or the output columns are added / removed</para>
        /// </summary>
        private void UpdateOutputValidationProperties()
        {
            // Get the FormatType from the PropertyGrid

            CellFormatTypes format_type = CellFormatTypeFromName(OutputColumn_PropertyGrid[FORMAT_TYPE_ID].Value);

            //Enable/Disable the regex editor
            bool enable_regex = (format_type == CellFormatTypes.Custom);
            // The regex can be edited only for Custom. Every other format type shows a read-only
            // preset.
            OutputColumn_PropertyGrid[FORMAT_REGEX_ID].Enabled = enable_regex;

            if (format_type != CellFormatTypes.Custom)
            { 
                // For a preset format, the regex shown is the one GridProcessingTable gives for
                // that type.
                OutputColumn_PropertyGrid[FORMAT_REGEX_ID].Value = GridProcessingTable.GetColumnValidationRegex(format_type, string.Empty);
            }
            else
            { 
                // For Custom, the regex saved in the model, for example by the PropertyChanging
                // handler, is restored. When it is empty, the grid field keeps its current value.
                string current_validation_regex = _currentOutputDocument.Columns[_currentOutputColumn].FormatType.ValidationRegex;

                if (!string.IsNullOrEmpty(current_validation_regex))
                { 
                    OutputColumn_PropertyGrid[FORMAT_REGEX_ID].Value = current_validation_regex;
                }
            }

            //Enable/Disable the decimal places selector
            bool enable_numeric = (format_type == CellFormatTypes.Numeric);
            // Decimal places apply only to the Numeric format.
            OutputColumn_PropertyGrid[FORMAT_DECIMALS_ID].Visible = enable_numeric;
        }

        #endregion

        #region XML Output

        private void XmlFormat_Button_Click(object sender, EventArgs e)
        {
            // Needs a selected output document. The editor works on _currentOutputDocument's XML
            // lines, not on SelectedOutputDocument.
            if (OutputDocument_ComboBox.SelectedIndex > -1)
            { 
                using (var custom_xml_dialog = new CustomXml_Dialog(_appContext, _logger))
                { 
                    List<string> lines = _currentOutputDocument.XmlOutputFormat;
                    lines = custom_xml_dialog.ShowXmlEditor(lines, this, true);

                    // The edited lines are stored only when the dialog closes with OK, so
                    // cancelling keeps the previous format.
                    if (custom_xml_dialog.DialogResult == DialogResult.OK)
                    {
                        _currentOutputDocument.XmlOutputFormat = lines;
                    }
                }
            }

        }

        #endregion

        #region Column Ordering
        
        /// <summary>
        /// The first row cannot move up and the last cannot move down. With 3 rows, row 0 enables
        /// only Down and row 2 enables only Up.
        /// </summary>
        private void EnableMoveInputColumnButtons(int row_index)
        {
            MoveUpInputColumn_Button.Enabled = row_index > 0;
            MoveDownInputColumn_Button.Enabled = row_index < InputColumns_DataGridView.RowCount - 1;
        }

        /// <summary>
        /// Passes the current row and the row above it. SwapInputColumns moves the row above to
        /// below the current one, which exchanges the two.
        /// </summary>
        private void MoveUpInputColumn_Button_Click(object sender, EventArgs e)
        {
            SwapInputColumns(InputColumns_DataGridView.CurrentRow.Index, InputColumns_DataGridView.CurrentRow.Index - 1);
        }

        private void MoveDownInputColumn_Button_Click(object sender, EventArgs e)
        {
            SwapInputColumns(InputColumns_DataGridView.CurrentRow.Index, InputColumns_DataGridView.CurrentRow.Index + 1);
        }

        /// <summary>
        /// Exchanges two adjacent rows by removing the target row and inserting it at the selected
        /// position, and it does the same to the model's column list so grid rows and columns keep
        /// the same order. For example, with selected 2 and target 1, row 1 is removed, the old row
        /// 2 drops to index 1, and row 1 goes in at index 2. The flag stops the RowEnter handler
        /// from saving and loading while rows move. Returns false, with the flag cleared, when
        /// there are fewer than two rows or an exception is logged.
        /// </summary>
        private bool SwapInputColumns(int selected_position, int target_position)
        {
            _swappingColumns = true;

            try
            {
                if (InputColumns_DataGridView.Rows.Count > 1 && InputColumns_DataGridView.CurrentRow.Index > -1)
                {
                    // Saves the current column's edits before the list is reordered, while
                    // _currentInputColumn still points at that column.
                    SaveCurrentInputColumnProperties(_currentInputDocument);

                    var row = InputColumns_DataGridView.Rows[target_position];

                    //Remove the row
                    InputColumns_DataGridView.Rows.RemoveAt(target_position);

                    //Insert the row at the new position
                    InputColumns_DataGridView.Rows.Insert(selected_position, row);

                    var column = _currentInputDocument.Columns[target_position];
                    _currentInputDocument.Columns.RemoveAt(target_position);
                    _currentInputDocument.Columns.Insert(selected_position, column);

                    // The column the user was on now sits at the target position, so the current
                    // index follows it there.
                    _currentInputColumn = target_position;

                    _swappingColumns = false;

                    //Enable/Disable the column order buttons correctly
                    EnableMoveInputColumnButtons(target_position);

                    return true;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            _swappingColumns = false;
            return false;
        }


        /// <summary>
        /// Same rule as the input buttons, applied to the output column grid.
        /// </summary>
        private void EnableMoveOutputColumnButtons(int row_index)
        {
            MoveUpOutputColumn_Button.Enabled = row_index > 0;
            MoveDownOutputColumn_Button.Enabled = row_index < OutputColumns_DataGridView.RowCount - 1;
        }

        private void MoveUpOutputColumn_Button_Click(object sender, EventArgs e)
        {
            SwapOutputColumns(OutputColumns_DataGridView.CurrentRow.Index, OutputColumns_DataGridView.CurrentRow.Index - 1);
        }


        private void MoveDownOutputColumn_Button_Click(object sender, EventArgs e)
        {
            SwapOutputColumns(OutputColumns_DataGridView.CurrentRow.Index, OutputColumns_DataGridView.CurrentRow.Index + 1);
        }

        /// <summary>
        /// Reorders output rows and columns the same way SwapInputColumns does, then fixes the
        /// input mappings that point at the two moved positions. Returns false when there are fewer
        /// than two rows or an exception is logged.
        /// </summary>
        private bool SwapOutputColumns(int selected_position, int target_position)
        {
            _swappingColumns = true;

            try
            {
                if (OutputColumns_DataGridView.Rows.Count > 1 && OutputColumns_DataGridView.CurrentRow.Index > -1)
                {
                    // Saves the current output column's edits while _currentOutputColumn still
                    // points at it.
                    SaveCurrentOutputColumnProperties(_currentOutputDocument);

                    var row = OutputColumns_DataGridView.Rows[target_position];

                    // Remove the row
                    OutputColumns_DataGridView.Rows.RemoveAt(target_position);

                    // Insert the row at the new position
                    OutputColumns_DataGridView.Rows.Insert(selected_position, row);

                    var column = _currentOutputDocument.Columns[target_position];
                    _currentOutputDocument.Columns.RemoveAt(target_position);
                    _currentOutputDocument.Columns.Insert(selected_position, column);

                    _currentOutputColumn = target_position;

                    // Check if the new position of the output column affects any other input columns
                    // By swapping (as we've already swapped the columns we swap the mappings for any input columns using the selected / target position) indexs they will then match correctly
                    for (int i = 0; i < _inputDocuments.Count; i++)
                    { 
                        // Only input documents linked to this output document hold indexes into
                        // its column list.
                        if (_inputDocuments[i].OutputDocument == _currentOutputDocument)
                        { 
                            for (int j = 0; j < _inputDocuments[i].Columns.Count; j++)
                            {
                                int input_column_output_index = _inputDocuments[i].Columns[j].OutputColumnIndex;

                                // The two positions trade places. With selected 2 and target 1, a
                                // mapping to 2 becomes 1 and a mapping to 1 becomes 2, so each
                                // input column still points at the same output column. Mappings to
                                // any other index stay unchanged.
                                if (input_column_output_index == selected_position)
                                {
                                    _inputDocuments[i].Columns[j].OutputColumnIndex = target_position;

                                    //Update the Input Column dataGrid display combo box if it is visible 
                                    if (_inputDocuments[i] == _currentInputDocument)
                                    { 
                                        // When the input document is shown in the input grid, its
                                        // mapping cell is updated too, so the grid matches the
                                        // model.
                                        InputColumns_DataGridView[_inputColumnOutputMapColumn, j].Value = target_position;
                                    }
                                }
                                else if (input_column_output_index == target_position)
                                {
                                    _inputDocuments[i].Columns[j].OutputColumnIndex = selected_position;
                                    
                                    //Update the Input Column dataGrid display combo box
                                    if (_inputDocuments[i] == _currentInputDocument)
                                    { 
                                        InputColumns_DataGridView[_inputColumnOutputMapColumn, j].Value = selected_position;
                                    }
                                }
                            }
                        }
                    }

                    // The flag is cleared before the buttons are refreshed. The failure path below
                    // also clears it, so RowEnter does not stay disabled after an error.
                    _swappingColumns = false;

                    //Enable/Disable the column order buttons correctly
                    EnableMoveOutputColumnButtons(target_position);

                    return true;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            _swappingColumns = false;
            return false;
        }
        #endregion
    }
}
