/*
 * Moves the grid editor's input and output document settings between their view models and the
 * form controls. When a document combo box changes selection, the handler first writes the control
 * values back into the outgoing document and then fills the controls from the newly selected one.
 * Document names are kept unique by adding or raising a trailing number, and the user is warned
 * whenever a name is changed this way. Column-level properties are copied from the property grids
 * only while a current column index (above -1) is set. `_loadingItem` is raised while controls are
 * filled from a document and lowered afterwards. Apply and OK both run SaveAllSettings, and OK
 * closes the form only when that returns true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Common;
using PriraTor.Configuration;
using PriraTor.Configuration.Models;
using PriraTor.Data.Lookups;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.LookupSources.UI;
using PriraTor.Desktop.UI.WinForms;

namespace PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor
{
    internal partial class GridColumns_Form : FenveTia, IGridColumnsEditorPresenter
    {
        /// <summary>
        /// Rebuilds the item list only when the caller's dirty flag is set. The flag is passed by
        /// ref so the caller's own field is cleared. Item 0 is always "(as input)" and output
        /// document i sits at item i+1. For example, outputs "A" and "B" give "(as input)", "A",
        /// "B".
        /// </summary>
        private void RefreshOutputComboBox(ComboBox combo_box, ref bool dirty_flag)
        {
            if (dirty_flag)
            {
                try
                {
                    // Raised while the items are replaced and lowered in the finally block, so it
                    // falls back even when an exception is logged.
                    _refreshingOutputDocuments = true;

                    var document_names = _outputDocuments.Select(document => document.Name).ToArray();

                    combo_box.Items.Clear();
                    combo_box.Items.Add("(as input)");
                    combo_box.Items.AddRange(document_names);
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);
                }
                finally
                {
                    _refreshingOutputDocuments = false;
                    // Cleared even when the rebuild failed, so a failed list is not rebuilt again
                    // until the flag is set once more.
                    dirty_flag = false;
                }
            }
        }

        /// <summary>
        /// Ignored while the input list is being refreshed. The outgoing document is saved first,
        /// while the controls still hold its values. Reloading the controls before that would drop
        /// the user's edits.
        /// </summary>
        private void InputDocument_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_refreshingInputDocumentList)
            {
                if (_currentInputDocument != null)
                {
                    SaveInputDocumentSettings(_currentInputDocument);

                    // After the save, the stored name differs from the text box only when
                    // VersionInputName replaced a blank or duplicate name.
                    if (_currentInputDocument.Name != InputName_TextBox.Text) // The document name was changed, update the list so the item has the correct name.
                    {
                        RefreshInputDocumentList(InputDocument_ComboBox.Text, false);
                    }

                    // Resets the column index so the next column save cannot write property-grid
                    // values into a column of the newly selected document.
                    _currentInputColumn = -1;
                }

                _currentInputDocument = SelectedInputDocument;

                LoadCurrentInputDocumentSettings();

                // Previous is off on the first item and Next is off on the last. With three
                // documents and index 2, only Previous is enabled.
                InputPrevious_Button.Enabled = InputDocument_ComboBox.SelectedIndex > 0;
                InputNext_Button.Enabled = InputDocument_ComboBox.SelectedIndex < _inputDocuments.Count - 1;
            }
        }

        /// <summary>
        /// Mirrors the input handler but also handles an empty selection (-1). In that case it
        /// shows blank settings and clears the current output document.
        /// </summary>
        private void OutputDocument_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_refreshingOutputDocumentList)
            {
                if (_currentOutputDocument != null)
                {
                    SaveOutputDocumentSettings(_currentOutputDocument);

                    if (_currentOutputDocument.Name != OutputName_TextBox.Text) // Update the list and columns in the input combobox.
                    {
                        RefreshOutputDocumentList(null);
                    }

                    // Reset so that property-grid values for the old document's column are not
                    // saved into the next document.
                    _currentOutputColumn = -1;
                }

                if (OutputDocument_ComboBox.SelectedIndex > -1)
                {
                    _currentOutputDocument = SelectedOutputDocument;

                    LoadCurrentOutputDocumentSettings();
                }
                else
                {
                    // The blank settings are loaded before the current document is cleared, so no
                    // later save targets the old document with emptied controls.
                    LoadBlankOutputDocumentSettings();

                    _currentOutputDocument = null;
                }

                OutputPrevious_Button.Enabled = OutputDocument_ComboBox.SelectedIndex > 0;
                OutputNext_Button.Enabled = OutputDocument_ComboBox.SelectedIndex < _outputDocuments.Count - 1;
            }
        }

        /// <summary>
        /// Writes the controls back only while a document is selected. It then copies any versioned
        /// name into the text box so the box and the stored name agree. Unlike the selection
        /// handler, this does not refresh the document list.
        /// </summary>
        private void SaveCurrentInputDocumentSettings()
        {
            if (InputDocument_ComboBox.SelectedIndex > -1)
            {
                SaveInputDocumentSettings(_currentInputDocument);

                if (_currentInputDocument.Name != InputName_TextBox.Text) // The document name was changed, update the text box so it shows the correct name.
                {
                    InputName_TextBox.Text = _currentInputDocument.Name;
                }
            }
        }

        /// <summary>
        /// Returns a name that no other input document uses, compared case-insensitively. A blank
        /// name starts as "Blank". While the name clashes, any trailing number is removed and the
        /// next number is appended after a space. For example, with "Invoice" and "Invoice 2"
        /// taken, "Invoice" becomes "Invoice 2" and then "Invoice 3". "Doc1" becomes "Doc 2".
        /// </summary>
        private string VersionInputName(GridInputDocumentViewModel document)
        {
            var name = document.Name;

            if (string.IsNullOrWhiteSpace(name))
            {
                name = "Blank";
            }

            while (DuplicateInputNameExists(document, name))
            {
                var number_text = Regex.Match(name, @"\d+$").Value ?? string.Empty; // Get the trailing number if there is one.

                name = name.Substring(0, name.Length - number_text.Length).TrimEnd(); // Remove the number from the name.
                // A missing or unparsable number counts as 1, so the first suffix is 2. A number
                // too large for Int32 also restarts at 2.
                name = $"{name} {ToInt32(number_text, 1) + 1}"; // Add the next number in the sequence.
            }

            return name;
        }

        /// <summary>
        /// Returns the default for null, empty, non-numeric or out-of-range text. For example, ""
        /// gives the default and "7" gives 7.
        /// </summary>
        private int ToInt32(string value, int default_value)
        {
            if (!Int32.TryParse(value, out var result))
            {
                return default_value;
            }

            return result;
        }

        /// <summary>
        /// Same numbering rules as VersionInputName, but checked against the output documents. A
        /// clashing "Totals" becomes "Totals 2".
        /// </summary>
        private string VersionOutputName(GridOutputDocumentViewModel document)
        {
            var name = document.Name;

            if (string.IsNullOrWhiteSpace(name))
            {
                name = "Blank";
            }

            while (DuplicateOutputNameExists(document, name))
            {
                var number_text = Regex.Match(name, @"\d+$").Value ?? string.Empty; // Get the trailing number if there is one.

                name = name.Substring(0, name.Length - number_text.Length).TrimEnd(); // Remove the number from the name.
                name = $"{name} {ToInt32(number_text, 1) + 1}"; // Add the next number in the sequence.
            }

            return name;
        }

        /// <summary>
        /// The document itself is excluded by reference, so its own current name never counts as a
        /// clash. The comparison ignores case under the current culture, so "invoice" clashes with
        /// "Invoice".
        /// </summary>
        private bool DuplicateInputNameExists(GridInputDocumentViewModel document, string name)
        {
            return _inputDocuments.Any(d => d != document && string.Equals(name, d.Name, StringComparison.CurrentCultureIgnoreCase));
        }

        private bool DuplicateOutputNameExists(GridOutputDocumentViewModel document, string name)
        {
            return _outputDocuments.Any(d => d != document && string.Equals(name, d.Name, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Copies every input control into the document, versions the name, and then either updates
        /// the existing columns or rebuilds them from the grid. Column properties are saved last,
        /// after the Columns list has its final shape.
        /// </summary>
        private void SaveInputDocumentSettings(GridInputDocumentViewModel document)
        {
            // Commits a cell that is still being edited, so the grid values read below include the
            // user's last keystrokes.
            InputColumns_DataGridView.EndEdit(DataGridViewDataErrorContexts.Commit); // https://msdn.microsoft.com/en-au/library/system.windows.forms.datagridview.endedit(v=vs.110).aspx

            // The typed text is stored first so that VersionInputName starts from it and the
            // duplicate check skips this document's own entry.
            document.Name = InputName_TextBox.Text;
            document.Name = VersionInputName(document);

            // True only when the name was blank or already used, so the warning fires only for an
            // automatic rename.
            if (document.Name != InputName_TextBox.Text)
            {
                if (string.IsNullOrWhiteSpace(InputName_TextBox.Text))
                {
                    LoggingNotification.LogWarningAndShowUser("Input document name can not be blank, renaming this document to '" + document.Name + "'", ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser($"Input document name '{InputName_TextBox.Text}' has already been used, renaming this document to '{document.Name}'", ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                }
            }

            document.Description = InputDescription_TextBox.Text;
            document.FilterTag = FilterTag_TextBox.Text;
            document.RememberColumns = RememberColumns_CheckBox.Checked;

            // Unchecking the option discards the stored column locations, replacing them with an
            // empty list.
            if (!document.RememberColumns)
            {
                document.ColumnLocations = new List<decimal>();
            }

            document.RememberRows = RememberRows_CheckBox.Checked;

            // Likewise discards stored row distances when rows are no longer remembered.
            if (!document.RememberRows)
            {
                document.RowDistances = new List<int>();
            }

            document.AutoMergeTemplateMode = _autoMergeRowsMapper[AutoMergeRowTemplateMode_ComboBox.Text];
            // Convert.ToInt32 rounds a decimal to the nearest integer, using banker's rounding on
            // halves.
            document.SkipStartPages = Convert.ToInt32(SkipStartPages_UpDown.Value);
            document.SkipEndPages = Convert.ToInt32(SkipEndPages_UpDown.Value);
            document.MaxRows = Convert.ToInt32(MaxRows_UpDown.Value);

            var grid_type = GridTypeFromName(InputSource_ComboBox.Text);
            if (grid_type == GridTypes.Undetermined)
            {
                grid_type = GridTypes.Invisible; // Create a new invisible grid if we don't already have one.
            }

            document.GridType = grid_type;
            document.GridBottomPattern = GridBottomPattern_TextBox.Text;
            document.GridBottomWhitespace = InputDocumentWhitespace_UpDown.Value;
            document.IgnoreRowPattern = IgnoreRowPattern_TextBox.Text;
            document.LastPagePattern = LastPagePattern_TextBox.Text;

            // A null Columns list also takes the rebuild branch, because null compared with the
            // row count is false. For example, 3 stored columns against 4 grid rows triggers a
            // rebuild.
            if (document.Columns?.Count == InputColumns_DataGridView.RowCount) // Only update the name and output column references if the number of columns has not changed - otherwise the merging of all column settings is too confusing.
            {
                for (var i = 0; i < document.Columns.Count; i++)
                {
                    document.Columns[i].Name = InputColumns_DataGridView[_inputColumnNameColumn, i].Value as string;
                    // The cast requires each output-map cell to hold a boxed int.
                    document.Columns[i].OutputColumnIndex = (int)InputColumns_DataGridView[_inputColumnOutputMapColumn, i].Value;
                }
            }
            else
            {
                // Rebuilt columns start with text format, an empty validation regex and no word
                // locations. Any earlier per-column properties are lost.
                document.Columns = InputColumns_DataGridView.Rows.Cast<DataGridViewRow>()
                    .Select(row => new GridInputColumnViewModel
                    {
                        Name = (string)row.Cells[_inputColumnNameColumn].Value,
                        FormatType = new GridCellFormatViewModel() { CellFormatType = CellFormatTypes.Text, ValidationRegex = string.Empty},
                        OutputColumnIndex = (int)row.Cells[_inputColumnOutputMapColumn].Value,
                        WordLocations = new List<decimal>()
                    }).ToList();
            }

            // Runs after the Columns list is final, so the current column index refers to the
            // saved list.
            SaveCurrentInputColumnProperties(document);
        }

        /// <summary>
        /// -1 means no column is selected in the grid, so nothing is written.
        /// </summary>
        private void SaveCurrentInputColumnProperties(GridInputDocumentViewModel document)
        {
            if (_currentInputColumn > -1)
            {
                SaveInputColumnProperties(document, _currentInputColumn);
            }
        }

        /// <summary>
        /// Copies the property grid into one column. Any exception is logged and swallowed, so a
        /// failure partway leaves the earlier properties written and the later ones unchanged.
        /// </summary>
        private void SaveInputColumnProperties(GridInputDocumentViewModel document, int column_index)
        {
            try
            {
                document.Columns[column_index].Description = InputColumn_PropertyGrid[DESCRIPTION_ID].Value;
                document.Columns[column_index].DisplayName = InputColumn_PropertyGrid[DISPLAY_NAME_ID].Value;
                document.Columns[column_index].GridBottomPattern = InputColumn_PropertyGrid[GRID_BOTTOM_PATTERN].Value;
                document.Columns[column_index].UseReplaceRegexes = InputColumn_PropertyGrid[USE_REPLACE_REGEXES_ID].Checked;
                document.Columns[column_index].ReplaceRegexes = InputColumn_PropertyGrid[REPLACE_REGEXES_ID].Value;

                var new_cell_format_type = CellFormatTypeFromName(InputColumn_PropertyGrid[FORMAT_TYPE_ID].Value);
                // The regex from the grid is used only for the Regex format. Any other format
                // keeps the column's previous regex, so switching back later restores it.
                var new_regex = new_cell_format_type == CellFormatTypes.Regex ? InputColumn_PropertyGrid[FORMAT_REGEX_ID].Value : document.Columns[column_index].FormatType.ValidationRegex;

                // Decimal places are read only for the Number format. Any other format, or text
                // that does not parse, gives 0. For example, "2" gives 2 and "abc" gives 0.
                var decimal_places = new_cell_format_type == CellFormatTypes.Number && Int32.TryParse(InputColumn_PropertyGrid[FORMAT_DECIMALS_ID].Value, out var temp)
                    ? temp : 0;

                // A new format object replaces the old one rather than being changed in place.
                document.Columns[column_index].FormatType = new GridCellFormatViewModel() { CellFormatType = new_cell_format_type, ValidationRegex = new_regex, DecimalPlaces = decimal_places };

                document.Columns[column_index].ValueValidationType = ColumnValidationTypeFromName(InputColumn_PropertyGrid[VALUE_VALIDATION_TYPE_ID].Value);
                document.Columns[column_index].ValueValidationText = InputColumn_PropertyGrid[VALUE_VALIDATION_TEXT_ID].Value;

                document.Columns[column_index].IgnoreRowPattern = InputColumn_PropertyGrid[IGNORE_ROW_PATTERN].Value;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Output counterpart of SaveCurrentInputDocumentSettings. It keeps the text box in step
        /// with a versioned name.
        /// </summary>
        private void SaveCurrentOutputDocumentSettings()
        {
            if (OutputDocument_ComboBox.SelectedIndex > -1)
            {
                SaveOutputDocumentSettings(_currentOutputDocument);

                if (_currentOutputDocument.Name != OutputName_TextBox.Text) // The document name was changed, update the text box so it shows the correct name.
                {
                    OutputName_TextBox.Text = _currentOutputDocument.Name;
                }
            }
        }

        /// <summary>
        /// Output counterpart of SaveInputDocumentSettings. Columns are never rebuilt here; only
        /// their names and the current column's properties are written.
        /// </summary>
        private void SaveOutputDocumentSettings(GridOutputDocumentViewModel document)
        {
            // Commits any pending cell edit before the names are read from the grid.
            OutputColumns_DataGridView.EndEdit(DataGridViewDataErrorContexts.Commit); // https://msdn.microsoft.com/en-au/library/system.windows.forms.datagridview.endedit(v=vs.110).aspx

            document.Name = OutputName_TextBox.Text;
            document.Name = VersionOutputName(document);
            if (document.Name != OutputName_TextBox.Text)
            {
                RefreshOutputDocumentList(null); // Regardless of whether the name is empty or not, the output document list needs refreshing.

                if (string.IsNullOrWhiteSpace(OutputName_TextBox.Text))
                {
                    LoggingNotification.LogWarningAndShowUser("Output document name can not be blank, renaming this document to '" + document.Name + "'", ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser($"Output document name '{OutputName_TextBox.Text}' has already been used, renaming this document to '{document.Name}'", ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                }
            }

            document.Description = OutputDescription_TextBox.Text;
            document.AggregateRows = AggregateRows_CheckBox.Checked;

            // Indexes document.Columns by grid row, so Columns must have at least as many entries
            // as the grid has rows.
            for (var i = 0; i < OutputColumns_DataGridView.Rows.Count; i++)
            {
                // Grid column 0 holds the output column name.
                document.Columns[i].Name = (string)OutputColumns_DataGridView[0, i].Value;
            }

            SaveCurrentOutputColumnProperties(document);
        }

        private void SaveCurrentOutputColumnProperties(GridOutputDocumentViewModel document)
        {
            if (_currentOutputColumn > -1)
            {
                SaveOutputColumnProperties(document, _currentOutputColumn);
            }
        }

        /// <summary>
        /// Copies the output property grid into one column. An exception anywhere, including in the
        /// integration settings, is logged and leaves the later properties unchanged.
        /// </summary>
        private void SaveOutputColumnProperties(GridOutputDocumentViewModel document, int column_index)
        {
            try
            {
                document.Columns[column_index].Description = OutputColumn_PropertyGrid[DESCRIPTION_ID].Value;
                document.Columns[column_index].ReadOnly = OutputColumn_PropertyGrid[READONLY_ID].Checked;
                document.Columns[column_index].AllowMapping = OutputColumn_PropertyGrid[ALLOW_MAPPING_ID].Checked;
                document.Columns[column_index].StaticValue = OutputColumn_PropertyGrid[STATIC_VALUE_ID].Value;
                document.Columns[column_index].DisplayedCheckValue = OutputColumn_PropertyGrid[DISPLAYED_CHECK_VALUE_ID].Value;
                document.Columns[column_index].Source = AlternateSourceFromName(OutputColumn_PropertyGrid[ALTERNATE_SOURCE_ID].Value);
                document.Columns[column_index].AllowBlankReferences = OutputColumn_PropertyGrid[ALLOW_BLANK_REFERENCES_ID].Checked;
                // The lookup source comes from its own presenter's Save result rather than from
                // the property grid.
                document.Columns[column_index].LookupDataSource = _lookupDataSourcePresenter.Save();

                document.Columns[column_index].SqlQuery = OutputColumn_PropertyGrid[SQL_QUERY_ID].Value;

                document.Columns[column_index].DefaultValue = OutputColumn_PropertyGrid[DEFAULT_VALUE_ID].Value;
                document.Columns[column_index].UseReplaceRegexes = OutputColumn_PropertyGrid[USE_REPLACE_REGEXES_ID].Checked;
                document.Columns[column_index].ReplaceRegexes = OutputColumn_PropertyGrid[REPLACE_REGEXES_ID].Value;

                var new_cell_format_type = CellFormatTypeFromName(OutputColumn_PropertyGrid[FORMAT_TYPE_ID].Value);
                // As for input columns, the grid regex is used only for the Regex format; any
                // other format keeps the column's previous regex.
                var new_regex = new_cell_format_type == CellFormatTypes.Regex ? OutputColumn_PropertyGrid[FORMAT_REGEX_ID].Value : document.Columns[column_index].FormatType.ValidationRegex;

                // Decimals are parsed only for the Number format and fall back to 0.
                var decimal_places = new_cell_format_type == CellFormatTypes.Number && Int32.TryParse(OutputColumn_PropertyGrid[FORMAT_DECIMALS_ID].Value, out var temp)
                    ? temp : 0;

                document.Columns[column_index].FormatType = new GridCellFormatViewModel() { CellFormatType = new_cell_format_type, ValidationRegex = new_regex, DecimalPlaces = decimal_places };

                document.Columns[column_index].TotalValidationType = ColumnValidationTypeFromName(OutputColumn_PropertyGrid[TOTAL_VALIDATION_TYPE_ID].Value);
                document.Columns[column_index].TotalValidationText = OutputColumn_PropertyGrid[TOTAL_VALIDATION_TEXT_ID].Value;
                document.Columns[column_index].TotalValidationQuery = OutputColumn_PropertyGrid[TOTAL_VALIDATION_QUERY_ID].Value;

                document.Columns[column_index].ValueValidationType = ColumnValidationTypeFromName(OutputColumn_PropertyGrid[VALUE_VALIDATION_TYPE_ID].Value);
                document.Columns[column_index].ValueValidationText = OutputColumn_PropertyGrid[VALUE_VALIDATION_TEXT_ID].Value;
                document.Columns[column_index].ValueValidationQuery = OutputColumn_PropertyGrid[VALUE_VALIDATION_QUERY_ID].Value;
                // The validation source also comes from its own presenter rather than from the
                // property grid.
                document.Columns[column_index].ValidationDataSource = _validationDataSourcePresenter.Save();

                document.Columns[column_index].Hide = OutputColumn_PropertyGrid[HIDE_ID].Checked;
                document.Columns[column_index].AllowCalculations = OutputColumn_PropertyGrid[ALLOW_CALCULATIONS_ID].Checked;
              
                // Both values are stored by looking up the grid's display text in the form's
                // mappers.
                document.Columns[column_index].IgnoreConfidence = _ignoreConfidenceMapper[OutputColumn_PropertyGrid[IGNORE_CONFIDENCE_ID].Value];
                document.Columns[column_index].AggregateMethod = _aggregateMethodsMapper[OutputColumn_PropertyGrid[AGGREGATE_METHOD_ID].Value];
                document.Columns[column_index].AggregateConcatenationText = OutputColumn_PropertyGrid[AGGREGATE_CONCAT_TEXT_ID].Value;

                SaveOutputColumnIntegrationSettings(document, column_index);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Writes the alternate name, the browse action, and the two integration setting sets for
        /// one column.
        /// </summary>
        private void SaveOutputColumnIntegrationSettings(GridOutputDocumentViewModel document, int column_index)
        {
            SaveOutputColumnAlternateEdrmsName(document, column_index);

            document.Columns[column_index].ConnectorBrowseActionId = OutputColumn_PropertyGrid[BROWSE_ACTION_TYPE_ID].Value;

            // One property grid holds both setting sets. The prefixes decide which entries go into
            // the connection settings and which into the browse settings.
            IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(OutputColumn_PropertyGrid, document.Columns[column_index].IntegrationConnectionSettings, _logger, CONNECTION_SETTING_PREFIX);
            IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(OutputColumn_PropertyGrid, document.Columns[column_index].IntegrationBrowseSettings, _logger, BROWSE_SETTING_PREFIX);
        }

        /// <summary>
        /// The id is computed for every name, but "(none)" is stored as an empty string instead of
        /// its id.
        /// </summary>
        private void SaveOutputColumnAlternateEdrmsName(GridOutputDocumentViewModel document, int column_index)
        {
            var edrms_name = OutputColumn_PropertyGrid[ALTERNATE_EDRMS_ID].Value;
            var edrms_id = _appContext.Integrations.NameToId(edrms_name);
            if (edrms_name != "(none)")
            {
                document.Columns[column_index].AlternateEdrmsId = edrms_id;
            }
            else
            {
                document.Columns[column_index].AlternateEdrmsId = string.Empty;
            }
        }

        private void LoadCurrentInputDocumentSettings()
        {
            if (InputDocument_ComboBox.SelectedIndex > -1)
            {
                LoadInputDocumentSettings(_currentInputDocument);
            }
        }

        /// <summary>
        /// Fills every input control from the document. Column rows are added only after the output
        /// column list has been sized.
        /// </summary>
        private void LoadInputDocumentSettings(GridInputDocumentViewModel document)
        {
            // Set while the controls are filled, and cleared at the end of this method.
            _loadingItem = true;

            InputName_TextBox.Text = document.Name;
            InputDescription_TextBox.Text = document.Description;
            FilterTag_TextBox.Text = document.FilterTag;
            RememberColumns_CheckBox.Checked = document.RememberColumns;
            RememberRows_CheckBox.Checked = document.RememberRows;
            AutoMergeRowTemplateMode_ComboBox.Text = _autoMergeRowsMapper[document.AutoMergeTemplateMode];
            // If the grid type's name is not an item in the combo box, the Invisible name is
            // passed as the fallback selection.
            FormUtil.SafeComboBoxTextSelect(InputSource_ComboBox, GridTypeToName(document.GridType), _logger, GridTypeToName(GridTypes.Invisible));
            SkipStartPages_UpDown.Value = document.SkipStartPages;
            SkipEndPages_UpDown.Value = document.SkipEndPages;
            MaxRows_UpDown.Value = document.MaxRows;
            GridBottomPattern_TextBox.Text = document.GridBottomPattern;
            InputDocumentWhitespace_UpDown.Value = document.GridBottomWhitespace;

            IgnoreRowPattern_TextBox.Text = document.IgnoreRowPattern;
            LastPagePattern_TextBox.Text = document.LastPagePattern;

            // Raised only around the change of the reference combo box selection.
            _loadingOutputReferences = true;

            if (document.OutputDocument != null)
            {
                FormUtil.SafeComboBoxTextSelect(OutputDocumentReference_ComboBox, document.OutputDocument.Name);
            }
            else
            {
                // With no linked output document, the first item is selected.
                OutputDocumentReference_ComboBox.SelectedIndex = 0;
            }

            _loadingOutputReferences = false;

            // The old rows are cleared first so the columns below are not appended to the previous
            // document's rows.
            InputColumns_DataGridView.Rows.Clear();

            // The count is stretched to cover the highest output index used. For example, indices
            // 0, 4 and 1 give max(3, 4+1) = 5. An empty list stays at 0, which also avoids calling
            // Max on an empty sequence.
            var column_count = document.Columns.Count;

            if (column_count > 0)
            {
                column_count = Math.Max(column_count, document.Columns.Max(c => c.OutputColumnIndex) + 1);
            }

            // Sized with this count before the column rows are added.
            RefreshOutputColumnList(column_count, document.OutputDocument);

            foreach (var column in document.Columns)
            {
                InputColumns_DataGridView.Rows.Add(column.Name, column.OutputColumnIndex);
            }

            _loadingItem = false;
        }

        private void LoadCurrentOutputDocumentSettings()
        {
            if (OutputDocument_ComboBox.SelectedIndex > -1)
            {
                LoadOutputDocumentSettings(_currentOutputDocument);
            }
        }

        /// <summary>
        /// Fills the output controls from the document, adding one grid row per column name.
        /// </summary>
        private void LoadOutputDocumentSettings(GridOutputDocumentViewModel document)
        {
            _loadingItem = true;

            OutputName_TextBox.Text = document.Name;
            OutputDescription_TextBox.Text = document.Description;
            AggregateRows_CheckBox.Checked = document.AggregateRows;

            OutputColumns_DataGridView.Rows.Clear();

            foreach (var column in document.Columns)
            {
                OutputColumns_DataGridView.Rows.Add(column.Name);
            }

            _loadingItem = false;
        }

        /// <summary>
        /// Default values for a new input document: both remember boxes checked, auto-merge
        /// Disabled, page counts and the row limit 0, and an Invisible grid source. The output
        /// reference combo box is left unchanged.
        /// </summary>
        private void LoadBlankInputDocumentSettings()
        {
            _loadingItem = true;

            InputName_TextBox.Text = string.Empty;
            InputDescription_TextBox.Text = string.Empty;
            FilterTag_TextBox.Text = string.Empty;
            RememberColumns_CheckBox.Checked = true;
            RememberRows_CheckBox.Checked = true;
            AutoMergeRowTemplateMode_ComboBox.Text = _autoMergeRowsMapper[GridAutoMergeTemplateMode.Disabled];
            SkipStartPages_UpDown.Value = 0;
            SkipEndPages_UpDown.Value = 0;
            MaxRows_UpDown.Value = 0;
            FormUtil.SafeComboBoxTextSelect(InputSource_ComboBox, GridTypeToName(GridTypes.Invisible), _logger, GridTypeToName(GridTypes.Invisible));
            GridBottomPattern_TextBox.Text = string.Empty;
            InputDocumentWhitespace_UpDown.Value = 0;

            IgnoreRowPattern_TextBox.Text = string.Empty;
            LastPagePattern_TextBox.Text = string.Empty;

            InputColumns_DataGridView.Rows.Clear();

            _loadingItem = false;
        }

        /// <summary>
        /// Clears only the name, the description and the column rows; AggregateRows keeps its last
        /// value.
        /// </summary>
        private void LoadBlankOutputDocumentSettings()
        {
            _loadingItem = true;

            OutputName_TextBox.Text = string.Empty;
            OutputDescription_TextBox.Text = string.Empty;
            OutputColumns_DataGridView.Rows.Clear();

            _loadingItem = false;
        }

        /// <summary>
        /// Turns the input controls on or off as a group, with extra conditions on some of them.
        /// </summary>
        private void EnableInputControls(bool enable)
        {
            InputDocument_ComboBox.Enabled = enable;
            InputName_TextBox.Enabled = enable;
            InputDescription_TextBox.Enabled = enable;
            FilterTag_TextBox.Enabled = enable;
            RememberColumns_CheckBox.Enabled = enable;
            InputSource_ComboBox.Enabled = enable;

            // The remember-rows and row-limit controls are enabled only when the source is a
            // visible grid.
            var input_grid_enabled = GridTypeFromName(InputSource_ComboBox.Text) == GridTypes.Visible;

            RememberRows_CheckBox.Enabled = enable && input_grid_enabled;
            AutoMergeRowTemplateMode_ComboBox.Enabled = enable;
            SkipStartPages_UpDown.Enabled = enable;
            SkipEndPages_UpDown.Enabled = enable;
            MaxRows_UpDown.Enabled = enable && input_grid_enabled;
            GridBottomPattern_TextBox.Enabled = enable;
            InputDocumentWhitespace_UpDown.Enabled = enable;

            IgnoreRowPattern_TextBox.Enabled = enable;
            LastPagePattern_TextBox.Enabled = enable;

            InputColumns_DataGridView.Enabled = enable;
            AddInputColumn_Button.Enabled = enable;
            // Needs more than one row, so the remove button cannot delete the last input column.
            RemoveInputColumn_Button.Enabled = enable && InputColumns_DataGridView.RowCount > 1;

            OutputDocumentReference_ComboBox.Enabled = enable;

            InputColumn_PropertyGrid.Enabled = enable;
            GenerateOutputDocument_Button.Enabled = enable;

            // The same first/last rules as the selection handler, combined with the enable flag.
            InputPrevious_Button.Enabled = enable && InputDocument_ComboBox.SelectedIndex > 0;
            InputNext_Button.Enabled = enable && InputDocument_ComboBox.SelectedIndex < _inputDocuments.Count - 1;
            InputDelete_Button.Enabled = enable;
        }
        
        /// <summary>
        /// Output counterpart of EnableInputControls.
        /// </summary>
        private void EnableOutputControls(bool enable)
        {
            OutputDocument_ComboBox.Enabled = enable;
            OutputName_TextBox.Enabled = enable;
            OutputDescription_TextBox.Enabled = enable;
            AggregateRows_CheckBox.Enabled = enable;
            // The XML format button is enabled only while the output format is XML_FILE.
            XmlFormat_Button.Enabled = enable && GridOutputFormat_ComboBox.Text == XML_FILE;
            OutputColumns_DataGridView.Enabled = enable;
            AddOutputColumn_Button.Enabled = enable;
            // Needs more than one row, so the remove button cannot delete the last output column.
            RemoveOutputColumn_Button.Enabled = enable && OutputColumns_DataGridView.RowCount > 1;
            OutputColumn_PropertyGrid.Enabled = enable;

            OutputPrevious_Button.Enabled = enable && OutputDocument_ComboBox.SelectedIndex > 0;
            OutputNext_Button.Enabled = enable && OutputDocument_ComboBox.SelectedIndex < _outputDocuments.Count - 1;
            OutputCopy_Button.Enabled = enable;
            OutputDelete_Button.Enabled = enable;
        }

        /// <summary>
        /// The result is ignored, so the form stays open whether or not the save succeeds.
        /// </summary>
        private void Apply_Button_Click(object sender, EventArgs e)
        {
            SaveAllSettings();
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            // A false result keeps the form open with no dialog result set.
            if (SaveAllSettings())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }
}
