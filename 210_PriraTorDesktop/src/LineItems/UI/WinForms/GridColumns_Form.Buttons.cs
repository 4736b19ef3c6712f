/*
 * Edits grid-processing settings for a profile field: named input layouts, the output layouts they
 * map onto, and processing and output options. Edits go into in-memory view model lists
 * (_inputDocuments, _outputDocuments), and SaveAllSettings copies everything onto _kfiField only
 * after validation passes. The _loadingItem, _loadingOutputReferences and
 * _refreshingInputDocumentList flags are raised while the form sets controls itself, so change
 * handlers do not write those values back. An input layout's output mapping is an index into its
 * linked output layout's columns; the add, remove and delete handlers keep those indexes in step.
 */
using PriraTor.Collections;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.LineItems;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Primitives;
using PriraTor.Settings;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Desktop.LineItems.UI.WinForms
{
    internal partial class GridColumns_Form : FenveTia, GridSettingsEditor.IGridColumnsEditorPresenter
    {
        /// <summary>
        /// Returns false and leaves _kfiField untouched when ValidateSettings fails. Otherwise it
        /// writes every option and returns true.
        /// </summary>
        private bool SaveAllSettings()
        {
            // The layouts open in the editors are saved into their view models first, so that
            // validation and the bulk saves below see the latest edits.
            SaveCurrentInputDocumentSettings();
            SaveCurrentOutputDocumentSettings();
            if (ValidateSettings())
            {
                SaveAllOutputDocumentSettings();
                SaveAllInputDocumentSettings();

                _kfiField.GridBottomWhitespace = Whitespace_UpDown.Value;
                if (SearchPage_CheckBox.Checked)
                    _kfiField.GridSearchArea = DiscoveryAreas.EveryPage;
                else
                    _kfiField.GridSearchArea = DiscoveryAreas.PageHeader;
                _kfiField.AutoMergeOrphans = AutoMerge_CheckBox.Checked;
                _kfiField.GridForceValidationFixes = !(AllowIgnore_CheckBox.Checked);
                _kfiField.GridMinPageCount = (int)MinPageCount_UpDown.Value;
                _kfiField.GridMaxPageCount = (int)MaxPageCount_UpDown.Value;
                _kfiField.GridAutoProcess = AutoProcessing_CheckBox.Checked;
                _kfiField.GridPerformAutoEnhancement = PerformAutoEnhancement_CheckBox.Checked;
                // Keywords are stored as one '|'-separated string. An empty box yields a list
                // holding a single empty string, because String.Split returns one element for
                // empty input.
                _kfiField.GridHeaderKeywords = GridHeaderKeywords_TextBox.Text.Split('|').ToList();
                _kfiField.GridShowNewMapPrompt = ShowNewMapPrompt_CheckBox.Checked;
                _kfiField.GridInputDefaultName = DefaultInputName_TextBox.Text;
                _kfiField.GridDefaultFilterTag = DefaultFilterTag_TextBox.Text;
                // The cast relies on the combo box items being in the same order as the
                // GridFilterSources values.
                _kfiField.GridFilterMode = ((GridFilterSources)TemplateFilter_ComboBox.SelectedIndex);
                var output_docs = _profileManager.OutputDocuments.ToArray();

                // With no default output layout chosen, the empty reference is stored rather than
                // null.
                _kfiField.GridDefaultPromptOutput = _defaultOutputDocument != null ?
                    _defaultOutputDocument.ToNamedReference().AsType<GridOutputDocumentConfiguration>() :
                    NamedObjectReference<GridOutputDocumentConfiguration>.EmptyReference;

                // The combo box's display text is used as the key, so each item text must be a key
                // of _dataInclusionMapper.
                _kfiField.GridDataRowsInclusionMode = _dataInclusionMapper[DataRowInclusion_ComboBox.Text];


                // Only the Enabled bit is set from this form. With the box unchecked the flags
                // stay None.
                SecondaryOcrFlags secondary_ocr_flags = SecondaryOcrFlags.None;
                if (SecondaryOcr_CheckBox.Checked)
                    secondary_ocr_flags |= SecondaryOcrFlags.Enabled;
                _kfiField.GridSecondaryOcrFlags = secondary_ocr_flags;

                _kfiField.UseGridIntegerCleanUp = UseIntegerRegex_CheckBox.Checked;
                _kfiField.GridIntegerReplaceRegexes = RegexUtil.RegexPairsFromString(IntegerReplaceRegexes_TextBox.Text).ToList();
                _kfiField.UseGridDecimalCleanUp = UseDecimalRegex_CheckBox.Checked;
                _kfiField.GridDecimalReplaceRegexes = RegexUtil.RegexPairsFromString(DecimalReplaceRegexes_TextBox.Text).ToList();
                _kfiField.UseGridCurrencyCleanUp = UseCurrencyRegex_CheckBox.Checked;
                _kfiField.GridCurrencyReplaceRegexes = RegexUtil.RegexPairsFromString(CurrencyReplaceRegexes_TextBox.Text).ToList();
                _kfiField.UseGridDateCleanUp = UseDateRegex_CheckBox.Checked;
                _kfiField.GridDateReplaceRegexes = RegexUtil.RegexPairsFromString(DateReplaceRegexes_TextBox.Text).ToList();

                // Convert.ToInt32 on a decimal rounds to the nearest integer, with halves going to
                // even, where the casts above truncate. The two agree for whole-number up-downs.
                _kfiField.GridDataFontScale = Convert.ToInt32(DataFont_ScaleUpDown.Value);
                _kfiField.GridMaxColumnCharacters = Convert.ToInt32(MaxColumnChars_UpDown.Value);
                _kfiField.GridWrapLongText = WrapLongColumnText_CheckBox.Checked;
                // Each checked box ORs in one flag. For example, Totals and Differences checked
                // gives Totals | Differences. All unchecked leaves None.
                GridSummaryRowFlags summary_rows = GridSummaryRowFlags.None;
                if (ShowTotals_CheckBox.Checked)
                    summary_rows |= GridSummaryRowFlags.Totals;
                if (ShowChecks_CheckBox.Checked)
                    summary_rows |= GridSummaryRowFlags.Verified;
                if (ShowDifferences_CheckBox.Checked)
                    summary_rows |= GridSummaryRowFlags.Differences;
                if (ShowOutputTo_CheckBox.Checked)
                    summary_rows |= GridSummaryRowFlags.OutputTo;
                _kfiField.GridVisibleSummaryRows = summary_rows;

                _kfiField.GridHighlightHighConfOcr = HighlightHighConfOcr_CheckBox.Checked;
                _kfiField.GridOutputColumnDelimiter = GridColumnDelimiter_TextBox.Text;
                _kfiField.GridOutputRowDelimiter = GridRowDelimiter_TextBox.Text;
                _kfiField.GridOutputHeaderNames = GridOutputHeaders_CheckBox.Checked;
                _kfiField.GridOutputToSeparateFile = GridToSeparateOutputFile_CheckBox.Checked;
                _kfiField.GridOutputFormat = GridFileFormatFromName(GridOutputFormat_ComboBox.Text);
                // Only the file name is trimmed. The path is stored exactly as typed.
                _kfiField.GridOutputSeparateFileName = GridFileName_TextBox.Text.Trim();
                _kfiField.GridOutputSeparateFilePath = GridSeparateOutputPath_TextBox.Text;
                _kfiField.GridOutputRowsOnNewLine = GridRowsOnNewLine_CheckBox.Checked;
                _kfiField.GridOutputRemoveRowDelimiters = GridRemoveOutputRowDelimiters_CheckBox.Checked;
                _kfiField.GridQuoteOutput = QuoteOutput_CheckBox.Checked;

                return true;
            }
            else
                return false;
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            // The dialog result is set before Close, so the caller sees Cancel.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void InputNext_Button_Click(object sender, EventArgs e)
        {
            // Assumes the combo box items line up with _inputDocuments. Changing SelectedIndex
            // raises SelectedIndexChanged, which does the actual switch of layout.
            if (InputDocument_ComboBox.SelectedIndex < _inputDocuments.Count - 1)
                InputDocument_ComboBox.SelectedIndex++;
        }

        private void OutputNext_Button_Click(object sender, EventArgs e)
        {
            if (OutputDocument_ComboBox.SelectedIndex < _outputDocuments.Count - 1)
                OutputDocument_ComboBox.SelectedIndex++;
        }

        private void InputPrevious_Button_Click(object sender, EventArgs e)
        {
            // Stops at the first item, so no wrap-around happens.
            if (InputDocument_ComboBox.SelectedIndex > 0)
                InputDocument_ComboBox.SelectedIndex--;
        }

        private void OutputPrevious_Button_Click(object sender, EventArgs e)
        {
            if (OutputDocument_ComboBox.SelectedIndex > 0)
                OutputDocument_ComboBox.SelectedIndex--;
        }

        private void InputAdd_Button_Click(object sender, EventArgs e)
        {
            // The current count is passed as the new layout's index: with three layouts the new
            // one gets index 3. It starts linked to the default output layout.
            _inputDocuments.Add(GridInputDocumentViewModel.CreateNew(_inputDocuments.Count, _defaultOutputDocument));
            // The refresh selects the new layout by its name, so it becomes the one being edited.
            RefreshInputDocumentList(_inputDocuments.Last().Name, false);
            EnableInputControls(_inputDocuments.Count > 0);
        }

        private void OutputAdd_Button_Click(object sender, EventArgs e)
        {
            // Created from the current count, like input layouts, and then selected by name after
            // the list is rebuilt.
            GridOutputDocumentViewModel new_document = GridOutputDocumentViewModel.CreateNew(_outputDocuments.Count);
            _outputDocuments.Add(new_document);
            RefreshOutputDocumentList(null);
            FormUtil.SafeComboBoxTextSelect(OutputDocument_ComboBox, new_document.Name, -1);
            EnableOutputControls(_outputDocuments.Count > 0);
        }

        private void OutputCopy_Button_Click(object sender, EventArgs e)
        {
            // Pending edits are saved first so the clone includes them.
            SaveCurrentOutputDocumentSettings();

            if (_currentOutputDocument != null)
            {
                GridOutputDocumentViewModel new_document = _currentOutputDocument.CloneAsNew();
                // The source name is copied in first because VersionOutputName derives the copy's
                // name from the document it is given.
                new_document.Name = _currentOutputDocument.Name;
                new_document.Name = VersionOutputName(new_document);
                _outputDocuments.Add(new_document);
                RefreshOutputDocumentList(null);
                FormUtil.SafeComboBoxTextSelect(OutputDocument_ComboBox, new_document.Name, -1);
                EnableOutputControls(_outputDocuments.Count > 0);
            }
        }

        /// <summary>
        /// Builds an output layout sized to the highest output index used by the input layout's
        /// columns, names each slot after the input column mapped to it, and links the input layout
        /// to the result.
        /// </summary>
        private void GenerateOutputDocumentFromInputDocument(GridInputDocumentViewModel input_document)
        {
            GridOutputDocumentViewModel document = GridOutputDocumentViewModel.CreateNew(_outputDocuments.Count);
            document.Name = input_document.Name;
            // The loop keeps the largest OutputColumnIndex plus one. For indexes 0, 2 and -1 the
            // result is 3. If every column is unmapped (-1), the count stays 0 and the layout has
            // no columns.
            int column_count = 0;

            for (int i = 0; i < input_document.Columns.Count; i++)
                if (input_document.Columns[i].OutputColumnIndex > column_count - 1)
                    column_count = input_document.Columns[i].OutputColumnIndex + 1;

            document.Columns = Enumerable.Range(0, column_count).Select(i => GridOutputColumnViewModel.CreateNew(i)).ToList();
            // When two input columns map to the same slot, the later one's name wins.
            for (int i = 0; i < input_document.Columns.Count; i++)
                if (input_document.Columns[i].OutputColumnIndex > -1)
                    document.Columns[input_document.Columns[i].OutputColumnIndex].Name = input_document.Columns[i].Name;

            // Slots no input column maps to get a numbered name. With indexes 0 and 2, slot 1
            // becomes "Column 2".
            for (int i = 0; i < column_count; i++)
                if (string.IsNullOrEmpty(document.Columns[i].Name))
                    document.Columns[i].Name = $"Column {i + 1}";

            _outputDocuments.Add(document);

            RefreshOutputDocumentList(null);
            FormUtil.SafeComboBoxTextSelect(OutputDocument_ComboBox, _outputDocuments.Last().Name, -1);
            // The input layout is linked to the new output before its settings are reloaded, so
            // the editor shows the new link and its column names.
            input_document.OutputDocument = _outputDocuments.Last();
            LoadInputDocumentSettings(input_document);
            EnableOutputControls(_outputDocuments.Count > 0);
        }

        private void InputDelete_Button_Click(object sender, EventArgs e)
        {
            // Nothing is selected, so there is nothing to delete.
            if (InputDocument_ComboBox.SelectedIndex < 0) return;

            _inputDocuments.Remove(_currentInputDocument);
            _currentInputDocument = null;
            if (_inputDocuments.Count > 0)
            {
                // The index is taken from the combo box items before the refresh, when they still
                // include the deleted layout. When the last item was deleted, the one before it is used.
                int next_selected_index = InputDocument_ComboBox.SelectedIndex + 1 < InputDocument_ComboBox.Items.Count ? InputDocument_ComboBox.SelectedIndex + 1 : InputDocument_ComboBox.SelectedIndex - 1;
                // Selecting by the neighbour's name lets the refresh re-select it in the rebuilt
                // list.
                RefreshInputDocumentList(ObjectConverter.ToNonNullString(InputDocument_ComboBox.Items[next_selected_index]), false);
            }
            else
            {
                // The flag is held true only while Clear runs, so handlers that check it can tell
                // the list is being emptied by the form.
                _refreshingInputDocumentList = true;
                InputDocument_ComboBox.Items.Clear();
                _refreshingInputDocumentList = false;
                // With no layouts left, the editor is reset to blank values and its controls are
                // disabled below.
                LoadBlankInputDocumentSettings();
            }
            EnableInputControls(_inputDocuments.Count > 0);
        }

        private void OutputDelete_Button_Click(object sender, EventArgs e)
        {
            if (OutputDocument_ComboBox.SelectedIndex < 0) return;

            // Input layouts that pointed at the deleted output are unlinked before it is removed,
            // so none keeps a reference to a layout no longer in the list.
            for (int i = 0; i < _inputDocuments.Count; i++)
                if (_inputDocuments[i].OutputDocument == _currentOutputDocument)
                    _inputDocuments[i].OutputDocument = null;
            // Reloads the current input layout so its reference box and mapping choices drop the
            // deleted output.
            LoadCurrentInputDocumentSettings();
            _outputDocuments.Remove(_currentOutputDocument);
            _currentOutputDocument = null;
            if (_outputDocuments.Count > 0)
            {
                // Items.Count still includes the deleted layout at this point. With three items
                // and the last one deleted, min(1, 3) = 1, which is the last remaining entry.
                int next_selected_index = Math.Min(OutputDocument_ComboBox.Items.Count - 2, OutputDocument_ComboBox.SelectedIndex + 1);
                RefreshOutputDocumentList(null);
                OutputDocument_ComboBox.SelectedIndex = next_selected_index;
            }
            else
            {
                RefreshOutputDocumentList(null);
            }
            EnableOutputControls(_outputDocuments.Count > 0);
        }

        /// <summary>
        /// The indexes returned by Columns.Add are kept in fields. Later code addresses cells and
        /// repaints the mapping column through them, so this must run before any call to
        /// RefreshOutputColumnList.
        /// </summary>
        private void SetupInputColumnsGrid()
        {
            DataGridViewTextBoxColumn name_column = new DataGridViewTextBoxColumn();
            name_column.Name = "InputColumnName";
            name_column.HeaderText = "Name";
            name_column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            name_column.SortMode = DataGridViewColumnSortMode.NotSortable;

            DataGridViewComboBoxColumn output_column_index_column = new DataGridViewComboBoxColumn();
            output_column_index_column.Name = "OutputColumnIndex";
            output_column_index_column.HeaderText = "Output Column";
            output_column_index_column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            // Mapping cells store ColumnIndex values from _outputColumnIndexTable and display its
            // ColumnName. A cell value missing from the table makes the DataGridView raise its
            // DataError event, which is why the table is resized as rows are added and removed.
            output_column_index_column.DataSource = _outputColumnIndexTable;
            output_column_index_column.DisplayMember = "ColumnName";
            output_column_index_column.ValueMember = "ColumnIndex";
            output_column_index_column.SortMode = DataGridViewColumnSortMode.NotSortable;

            _inputColumnNameColumn = InputColumns_DataGridView.Columns.Add(name_column);
            _inputColumnOutputMapColumn = InputColumns_DataGridView.Columns.Add(output_column_index_column);

            Spacer_Label.Visible = false;
        }

        /// <summary>
        /// Sets up the output layout grid with a single fill-width name column.
        /// </summary>
        private void SetupOutputColumnsGrid()
        {
            DataGridViewTextBoxColumn output_name_column = new DataGridViewTextBoxColumn();
            output_name_column.Name = "OutputColumnName";
            output_name_column.HeaderText = "Name";
            output_name_column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            output_name_column.SortMode = DataGridViewColumnSortMode.NotSortable;

            _outputColumnNameColumn = OutputColumns_DataGridView.Columns.Add(output_name_column);

            OutputColumns_DataGridView.AutoSize = true;
        }

        private void InputName_TextBox_TextChanged(object sender, EventArgs e)
        {
            // Skipped while a layout is being loaded, so filling the box does not rename anything.
            if (!_loadingItem)
            {
                _currentInputDocument.Name = InputName_TextBox.Text;
                // The list is rebuilt and re-selected under the new name, so the combo box entry
                // tracks the text as it is typed.
                RefreshInputDocumentList(InputName_TextBox.Text, true);
            }
        }

        private void OutputName_TextBox_TextChanged(object sender, EventArgs e)
        {
            if (!_loadingItem)
            {
                // Renames the current output layout and keeps it selected under its new name.
                _currentOutputDocument.Name = OutputName_TextBox.Text;
                RefreshOutputDocumentList(_currentOutputDocument.Name);
            }
        }

        private void InputColumns_DataGridView_RowsRemoved(object sender, System.Windows.Forms.DataGridViewRowsRemovedEventArgs e)
        {
            // While _swappingColumns is set, row removals are ignored, so the output choices are
            // not rebuilt partway through a swap.
            if (_swappingColumns)
                return;

            RefreshOutputColumnList(InputColumns_DataGridView.Rows.Count, CurrentOutputDocumentReference);
        }

        private void AddInputColumn_Button_Click(object sender, EventArgs e)
        {
            // The output choices are widened before the row is added. With two rows, the list is
            // refreshed for three, so the new row's value 2 already exists in the combo data
            // source.
            RefreshOutputColumnList(InputColumns_DataGridView.Rows.Count + 1, CurrentOutputDocumentReference);
            // The row count is read before the row is added, so the view model's index, the
            // generated name ("Column3" for two existing rows) and the mapping value all refer to
            // the new row's position.
            _currentInputDocument.Columns.Add(GridInputColumnViewModel.CreateNew(InputColumns_DataGridView.Rows.Count));
            InputColumns_DataGridView.Rows.Add($"Column{InputColumns_DataGridView.Rows.Count + 1}", InputColumns_DataGridView.Rows.Count);
            InputColumns_DataGridView.CurrentCell = InputColumns_DataGridView[0, InputColumns_DataGridView.Rows.Count - 1];
            RemoveInputColumn_Button.Enabled = InputColumns_DataGridView.RowCount > 1;
            InputColumns_DataGridView.Focus();
        }

        private void RemoveInputColumn_Button_Click(object sender, EventArgs e)
        {
            // At least one input column must remain. The button is disabled below once only one
            // row is left.
            if (InputColumns_DataGridView.Rows.Count > 1 && InputColumns_DataGridView.CurrentRow.Index > -1)
            {
                // The mappings are repaired while the row to remove is still in the grid, because
                // the repair reads every row by index.
                RepairMappedOutputColumns(InputColumns_DataGridView.CurrentRow.Index);
                _currentInputDocument.Columns.RemoveAt(InputColumns_DataGridView.CurrentRow.Index);
                _currentInputColumn = -1;
                // Removing the row raises RowsRemoved, which refreshes the output choices. The
                // list is then refreshed again for one more than the remaining rows.
                InputColumns_DataGridView.Rows.Remove(InputColumns_DataGridView.CurrentRow);
                RefreshOutputColumnList(InputColumns_DataGridView.Rows.Count + 1, CurrentOutputDocumentReference);
            }
            RemoveInputColumn_Button.Enabled = InputColumns_DataGridView.RowCount > 1;
        }

        private void AddOutputColumn_Button_Click(object sender, EventArgs e)
        {
            // The view model is added before the grid row, so the row count gives the new column's
            // index.
            _currentOutputDocument.Columns.Add(GridOutputColumnViewModel.CreateNew(OutputColumns_DataGridView.RowCount));
            OutputColumns_DataGridView.Rows.Add("Column " + (OutputColumns_DataGridView.Rows.Count + 1).ToString(), string.Empty, false, string.Empty);
            OutputColumns_DataGridView.CurrentCell = OutputColumns_DataGridView[0, OutputColumns_DataGridView.Rows.Count - 1];
            RemoveOutputColumn_Button.Enabled = OutputColumns_DataGridView.RowCount > 1;
            OutputColumns_DataGridView.Focus();
        }

        private void RemoveOutputColumn_Button_Click(object sender, EventArgs e)
        {
            try
            {
                if (OutputColumns_DataGridView.Rows.Count > 1 && OutputColumns_DataGridView.CurrentRow.Index > -1)
                {
                    int index = OutputColumns_DataGridView.CurrentRow.Index;
                    // Every input layout linked to this output is updated. A mapping to the
                    // removed column becomes -1, meaning unmapped, and higher mappings shift down.
                    // Removing index 1 turns 1 into -1 and 2 into 1, while 0 stays as it is.
                    for (int i = 0; i < _inputDocuments.Count; i++)
                    {
                        if (_inputDocuments[i].OutputDocument == _currentOutputDocument)
                        {
                            for (int j = 0; j < _inputDocuments[i].Columns.Count; j++)
                            {
                                if (_inputDocuments[i].Columns[j].OutputColumnIndex == index)
                                    _inputDocuments[i].Columns[j].OutputColumnIndex = -1;
                                else if (_inputDocuments[i].Columns[j].OutputColumnIndex > index)
                                    _inputDocuments[i].Columns[j].OutputColumnIndex--;
                            }
                        }
                    }

                    _currentOutputDocument.Columns.RemoveAt(index);
                    _currentOutputColumn = -1;
                    OutputColumns_DataGridView.Rows.Remove(OutputColumns_DataGridView.CurrentRow);

                    RemoveOutputColumn_Button.Enabled = OutputColumns_DataGridView.RowCount > 1;

                    // Reloads the current input layout when it is linked to this output, so its
                    // grid shows the shifted mappings.
                    if (_currentInputDocument != null && _currentInputDocument.OutputDocument == _currentOutputDocument)
                        LoadCurrentInputDocumentSettings();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so a failure leaves the form open.
                _logger.LogError(ex, ex.ToString());
            }
        }

        private void Grid_TabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_loadingItem)
            {
                // Whatever is open in the input and output editors is saved whenever its tab is
                // not the one being shown.
                if (Grid_TabControl.SelectedTab != InputDocuments_TabPage)
                    SaveCurrentInputDocumentSettings();
                if (Grid_TabControl.SelectedTab != OutputDocuments_TabPage)
                    SaveCurrentOutputDocumentSettings();

                if (Grid_TabControl.SelectedTab == InputDocuments_TabPage)
                {
                    RefreshOutputReferenceList();
                    // The flag makes OutputDocumentReference_ComboBox_SelectedIndexChanged ignore
                    // these selections, so showing the link does not rewrite it. Item 0 stands for
                    // no linked output.
                    _loadingOutputReferences = true;
                    if (_currentInputDocument?.OutputDocument == null)
                    {
                        if (OutputDocumentReference_ComboBox.SelectedIndex != 0)
                            OutputDocumentReference_ComboBox.SelectedIndex = 0;
                    }
                    else if (_currentInputDocument.OutputDocument.Name != OutputDocumentReference_ComboBox.Text)
                        FormUtil.SafeComboBoxTextSelect(OutputDocumentReference_ComboBox, _currentInputDocument.OutputDocument.Name, 0);
                    _loadingOutputReferences = false;

                    // When the linked output is the one last edited on the output tab, the mapping
                    // choices are refreshed to pick up column names or counts changed there.
                    if (CurrentOutputDocumentReference == _currentOutputDocument)
                        RefreshOutputColumnList(InputColumns_DataGridView.Rows.Count, CurrentOutputDocumentReference);
                }
                else if (Grid_TabControl.SelectedTab == Processing_TabPage)
                {
                    RefreshOutputDefaultList();
                    // Same pattern for the default output map, guarded by _loadingDefaultMap.
                    _loadingDefaultMap = true;
                    if (_defaultOutputDocument == null)
                    {
                        if (DefaultOutputMap_ComboBox.SelectedIndex != 0)
                            DefaultOutputMap_ComboBox.SelectedIndex = 0;
                    }
                    else if (_defaultOutputDocument.Name != DefaultOutputMap_ComboBox.Text)
                        FormUtil.SafeComboBoxTextSelect(DefaultOutputMap_ComboBox, _defaultOutputDocument.Name, 0);
                    _loadingDefaultMap = false;
                }
            }
        }

        /// <summary>
        /// Rebuilds _outputColumnIndexTable so that row i + 1 holds output column i. It uses the
        /// linked layout's column names, padded with numbers up to the input column count. Row 0 is
        /// left untouched, so the table must already hold it.
        /// </summary>
        private void RefreshOutputColumnList(int input_column_count, GridOutputDocumentViewModel output_document)
        {
            int output_column_count = 0;
            List<string> output_column_names = new List<string>(25);
            if (output_document != null)
            {
                foreach (var output_column in output_document.Columns)
                {
                    output_column_names.Add(output_column.Name);
                }
            }
            // For example, output columns A and B with three input columns give the names A, B and
            // "3".
            output_column_count = Math.Max(output_column_names.Count, input_column_count);

            while (output_column_names.Count < output_column_count)
            {
                output_column_names.Add((output_column_names.Count + 1).ToString());
            }

            // Extra rows are trimmed from the end, keeping the first row plus one row per choice.
            while (_outputColumnIndexTable.Rows.Count > output_column_count + 1)
            {
                _outputColumnIndexTable.Rows.RemoveAt(_outputColumnIndexTable.Rows.Count - 1);
            }

            for (int i = 0; i < output_column_count; i++)
            {
                // Rows are positional, so a column index is written only when its row is added.
                // Existing rows just get their names updated.
                if (_outputColumnIndexTable.Rows.Count < i + 2)
                    _outputColumnIndexTable.Rows.Add(output_column_names[i], i);
                else
                    _outputColumnIndexTable.Rows[i + 1][0] = output_column_names[i];
            }

            // The mapping column is repainted so its cells show the new names.
            InputColumns_DataGridView.InvalidateColumn(_inputColumnOutputMapColumn);
        }

        /// <summary>
        /// Shifts down the mapping values of the other input rows that point beyond the linked
        /// output's real columns. This matches those numbered choices shrinking by one when a row
        /// goes. Every mapping cell must hold an int.
        /// </summary>
        private void RepairMappedOutputColumns(int column_to_remove)
        {
            int output_count = 0;
            int input_count = InputColumns_DataGridView.RowCount;
            int existing_output = 0;
            GridOutputDocumentViewModel linked_output = CurrentOutputDocumentReference;
            if (linked_output != null)
            {
                output_count = linked_output.Columns.Count;
            }

            // existing_output is always 0, so this is the last real output column index, or 0 when
            // there is no link. For example, with a two-column output the limit is 1, and when row
            // 2 of rows mapped 0, 1, 2, 3 is removed, row 3 drops to 2.
            int max_before_repair = Math.Max(output_count - 1, existing_output);

            for (int i = 0; i < input_count; i++)
            {
                int val = (int)InputColumns_DataGridView[_inputColumnOutputMapColumn, i].Value;
                if (i != column_to_remove && val > max_before_repair)
                    InputColumns_DataGridView[_inputColumnOutputMapColumn, i].Value = val - 1;
            }
        }

        private void OutputDocumentReference_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The column-count check ensures the mapping column exists before the refresh repaints
            // it. The loading and refreshing flags stop selections made by the form from changing
            // the link.
            if (!_loadingItem && !_loadingOutputReferences && !_refreshingOutputDocuments && InputColumns_DataGridView.Columns.Count > _inputColumnOutputMapColumn)
            {
                if (_currentInputDocument != null)
                    _currentInputDocument.OutputDocument = SelectedOutputDocumentReference;

                // With no link (null), the choices are numbers only, one for each input row.
                RefreshOutputColumnList(InputColumns_DataGridView.Rows.Count, _currentInputDocument?.OutputDocument);
            }
        }
    }
}
