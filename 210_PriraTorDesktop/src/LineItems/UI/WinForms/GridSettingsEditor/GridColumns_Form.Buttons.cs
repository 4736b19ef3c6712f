/*
 * Handles the grid settings editor's buttons, tab switches and name edits. The editor works over
 * two view-model lists, `_inputDocuments` and `_outputDocuments`, and one document of each kind is
 * being edited at a time (`_currentInputDocument`, `_currentOutputDocument`). Each input column
 * maps to an output column through `OutputColumnIndex`, where -1 means unmapped. That mapping is
 * shown through `_outputColumnIndexTable`, which `RefreshOutputColumnList` rebuilds. Flags such as
 * `_loadingItem`, `_loadingOutputReferences` and `_refreshingInputDocumentList` are raised while
 * the code itself updates controls, so change handlers that check them do not treat those updates
 * as user edits. `SaveAllSettings` commits the open documents and then copies every control value
 * into `_kfiField`.
 */
using Drarivan.ImagXpress13;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Logging;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.LineItems.ViewModels;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;
using static PriraTor.Configuration.Models.GridOutputDocumentConfiguration;

namespace PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;

internal partial class GridColumns_Form : FenveTia, IGridColumnsEditorPresenter
{
    /// <summary>
    /// Commits the visible input and output documents to their view models first, so validation and
    /// the bulk saves also see edits still held in the controls. If `ValidateSettings` fails,
    /// nothing is written to `_kfiField` and the method returns false.
    /// </summary>
    private bool SaveAllSettings()
    {
        SaveCurrentInputDocumentSettings();
        SaveCurrentOutputDocumentSettings();

        if (ValidateSettings())
        {
            SaveAllOutputDocumentSettings();
            SaveAllInputDocumentSettings();

            _kfiField.GridBottomWhitespace = Whitespace_UpDown.Value;
            // A checked box limits the search to `DiscoveryAreas.ProcessPage`; an unchecked box
            // searches `DiscoveryAreas.All`.
            if (SearchPage_CheckBox.Checked)
            {
                _kfiField.GridSearchArea = DiscoveryAreas.ProcessPage;
            }
            else
            {
                _kfiField.GridSearchArea = DiscoveryAreas.All;
            }
            _kfiField.AutoMergeOrphans = AutoMerge_CheckBox.Checked;
            // Inverted on purpose: the box allows ignoring validation, while the field records
            // whether fixes are forced.
            _kfiField.GridForceValidationFixes = !AllowIgnore_CheckBox.Checked;
            // These casts truncate the up/down's decimal value, unlike the `Convert.ToInt32` calls
            // further down, which round.
            _kfiField.GridMinPageCount = (int)MinPageCount_UpDown.Value;
            _kfiField.GridMaxPageCount = (int)MaxPageCount_UpDown.Value;
            _kfiField.GridAutoProcess = AutoProcessing_CheckBox.Checked;
            _kfiField.GridPerformAutoEnhancement = PerformAutoEnhancement_CheckBox.Checked;
            // Keywords are separated by '|', so "a|b" becomes two keywords, and an empty box gives
            // a list holding one empty string.
            _kfiField.GridHeaderKeywords = [.. GridHeaderKeywords_TextBox.Text.Split('|')];
            _kfiField.GridShowNewMapPrompt = ShowNewMapPrompt_CheckBox.Checked;
            _kfiField.GridInputDefaultName = DefaultInputName_TextBox.Text;
            _kfiField.GridDefaultFilterTag = DefaultFilterTag_TextBox.Text;
            // The combo's item order must match the `GridFilterSources` values, because the
            // selected position is cast straight to the enum.
            _kfiField.GridFilterMode = (GridFilterSources)TemplateFilter_ComboBox.SelectedIndex;
            // With no default output document chosen, an empty reference is stored instead of
            // null.
            _kfiField.GridDefaultPromptOutput = _defaultOutputDocument != null ? _defaultOutputDocument.ToNamedReference().AsType<GridOutputDocumentConfiguration>() : NamedObjectReference<GridOutputDocumentConfiguration>.EmptyReference;
            // Looked up by the combo's display text, so the mapper's keys must match the combo
            // item texts exactly.
            _kfiField.GridDataRowsInclusionMode = _dataInclusionMapper[DataRowInclusion_ComboBox.Text];

            // Only the secondary OCR switch is set here; starting from `None` clears any other
            // flag bits that were stored before.
            SecondaryOcrFlags flags = SecondaryOcrFlags.None;
            if (SecondaryOcr_CheckBox.Checked) flags |= SecondaryOcrFlags.EnableSecondaryOcr;
            _kfiField.GridSecondaryOcrFlags = flags;
            

            _kfiField.UseGridIntegerCleanUp = UseIntegerRegex_CheckBox.Checked;
            // Each text box is parsed into replace pairs by `RegexUtil`; the `Use...CleanUp` flags
            // are saved on their own, so pairs are kept even when a clean-up is switched off.
            _kfiField.GridIntegerReplaceRegexes = RegexUtil.RegexPairsFromString(IntegerReplaceRegexes_TextBox.Text).ToList();
            _kfiField.UseGridDecimalCleanUp = UseDecimalRegex_CheckBox.Checked;
            _kfiField.GridDecimalReplaceRegexes = RegexUtil.RegexPairsFromString(DecimalReplaceRegexes_TextBox.Text).ToList();
            _kfiField.UseGridCurrencyCleanUp = UseCurrencyRegex_CheckBox.Checked;
            _kfiField.GridCurrencyReplaceRegexes = RegexUtil.RegexPairsFromString(CurrencyReplaceRegexes_TextBox.Text).ToList();
            _kfiField.UseGridDateCleanUp = UseDateRegex_CheckBox.Checked;
            _kfiField.GridDateReplaceRegexes = RegexUtil.RegexPairsFromString(DateReplaceRegexes_TextBox.Text).ToList();
            // `Convert.ToInt32` rounds to the nearest integer, with halves going to the even
            // value, so 2.5 gives 2 and 3.5 gives 4.
            _kfiField.GridDataFontScale = Convert.ToInt32(DataFont_ScaleUpDown.Value);
            _kfiField.GridMaxColumnCharacters = Convert.ToInt32(MaxColumnChars_UpDown.Value);
            _kfiField.GridWrapLongText = WrapLongColumnText_CheckBox.Checked;
            // Each checked box adds one bit; for example, Totals and Differences checked gives
            // `ShowTotals | ShowDifferences`.
            GridSummaryRowFlags viz_flags = GridSummaryRowFlags.None;
            if (ShowTotals_CheckBox.Checked) viz_flags |= GridSummaryRowFlags.ShowTotals;
            if (ShowChecks_CheckBox.Checked) viz_flags |= GridSummaryRowFlags.ShowChecks;
            if (ShowDifferences_CheckBox.Checked) viz_flags |= GridSummaryRowFlags.ShowDifferences;
            if (ShowOutputTo_CheckBox.Checked) viz_flags |= GridSummaryRowFlags.ShowOutputDocumentName;

            _kfiField.GridVisibleSummaryRows = viz_flags;
            _kfiField.GridHighlightHighConfOcr = HighlightHighConfOcr_CheckBox.Checked;
            _kfiField.GridOutputColumnDelimiter = GridColumnDelimiter_TextBox.Text;
            _kfiField.GridOutputRowDelimiter = GridRowDelimiter_TextBox.Text;
            _kfiField.GridOutputHeaderNames = GridOutputHeaders_CheckBox.Checked;
            _kfiField.GridOutputToSeparateFile = GridToSeparateOutputFile_CheckBox.Checked;
            _kfiField.GridOutputFormat = GridFileFormatFromName(GridOutputFormat_ComboBox.Text);
            // The file name is trimmed, while the path on the next line is stored as typed.
            _kfiField.GridOutputSeparateFileName = GridFileName_TextBox.Text.Trim();
            _kfiField.GridOutputSeparateFilePath = GridSeparateOutputPath_TextBox.Text;
            _kfiField.GridOutputRowsOnNewLine = GridRowsOnNewLine_CheckBox.Checked;
            _kfiField.GridOutputRemoveRowDelimiters = GridRemoveOutputRowDelimiters_CheckBox.Checked;
            _kfiField.GridQuoteOutput = QuoteOutput_CheckBox.Checked;

            return true;
        }
        return false;
    }

    /// <summary>
    /// Closes with a `Cancel` result and saves nothing.
    /// </summary>
    private void Cancel_Button_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    /// <summary>
    /// Stops at the last document. Only the combo's selection changes here; switching to the next
    /// document is left to the combo's own selection handling.
    /// </summary>
    private void InputNext_Button_Click(object sender, EventArgs e)
    {
        if (InputDocument_ComboBox.SelectedIndex < _inputDocuments.Count - 1)
        {
            InputDocument_ComboBox.SelectedIndex = InputDocument_ComboBox.SelectedIndex + 1;
        }
    }

    private void OutputNext_Button_Click(object sender, EventArgs e)
    {
        if (OutputDocument_ComboBox.SelectedIndex < _outputDocuments.Count - 1)
        {
            OutputDocument_ComboBox.SelectedIndex = OutputDocument_ComboBox.SelectedIndex + 1;
        }
    }

    /// <summary>
    /// Stops at the first document, index 0.
    /// </summary>
    private void InputPrevious_Button_Click(object sender, EventArgs e)
    {
        if (InputDocument_ComboBox.SelectedIndex > 0)
        {
            InputDocument_ComboBox.SelectedIndex = InputDocument_ComboBox.SelectedIndex - 1;
        }
    }

    private void OutputPrevious_Button_Click(object sender, EventArgs e)
    {
        if (OutputDocument_ComboBox.SelectedIndex > 0)
        {
            OutputDocument_ComboBox.SelectedIndex = OutputDocument_ComboBox.SelectedIndex - 1;
        }
    }

    /// <summary>
    /// The count before adding, which is the new item's index, goes to `CreateNew`, along with the
    /// current default output document. The list is then refreshed and the new document selected by
    /// its name.
    /// </summary>
    private void InputAdd_Button_Click(object sender, EventArgs e)
    {
        _inputDocuments.Add(GridInputDocumentViewModel.CreateNew(_inputDocuments.Count, _defaultOutputDocument));
        RefreshInputDocumentList(_inputDocuments.Last().Name, false);
        // Always true after an add; the call re-enables controls that were disabled while the list
        // was empty.
        EnableInputControls(_inputDocuments.Count > 0);
    }

    private void OutputAdd_Button_Click(object sender, EventArgs e)
    {
        // Given the current count, which is the index the new document will have once added.
        GridOutputDocumentViewModel newOutput = GridOutputDocumentViewModel.CreateNew(_outputDocuments.Count);
        _outputDocuments.Add(newOutput);
        RefreshOutputDocumentList(null);
        OutputDocument_ComboBox.SafeComboBoxTextSelect(newOutput.Name, -1);
        EnableOutputControls(_outputDocuments.Count > 0);
    }

    private void OutputCopy_Button_Click(object sender, EventArgs e)
    {
        // Saved first so that the clone includes edits not yet written back from the controls.
        SaveCurrentOutputDocumentSettings();

        if (_currentOutputDocument != null)
        {
            var newOutput = _currentOutputDocument.CloneAsNew();
            // The copy starts from the source's name, and `VersionOutputName` then derives the
            // copy's name from it.
            newOutput.Name = _currentOutputDocument.Name;
            newOutput.Name = VersionOutputName(newOutput);

            _outputDocuments.Add(newOutput);
            RefreshOutputDocumentList(null);
            OutputDocument_ComboBox.SafeComboBoxTextSelect(newOutput.Name, -1);
            EnableOutputControls(_outputDocuments.Count > 0);
        }
    }

    /// <summary>
    /// Builds an output document shaped by an input document's mappings, links the input document
    /// to it and selects it. Example: input columns mapped to 0, 2 and -1 give three output
    /// columns. Columns 0 and 2 take the names of the input columns mapped to them, and column 1
    /// gets "Column 2".
    /// </summary>
    private void GenerateOutputDocumentFromInputDocument(GridInputDocumentViewModel input_document)
    {
        GridOutputDocumentViewModel newOutput = GridOutputDocumentViewModel.CreateNew(_outputDocuments.Count);
        newOutput.Name = input_document.Name;
        int columnCount = 0;
        for (int i = 0; i < input_document.Columns.Count; i++)
        {
            // The same as `OutputColumnIndex >= columnCount`, so `columnCount` ends as the highest
            // mapped index plus one. Unmapped (-1) columns never raise it, and if nothing is
            // mapped it stays 0.
            if (input_document.Columns[i].OutputColumnIndex > columnCount - 1)
            {
                columnCount = input_document.Columns[i].OutputColumnIndex + 1;
            }
        }

        newOutput.Columns = [.. Enumerable.Range(0, columnCount).Select(i => GridOutputColumnViewModel.CreateNew(i))];

        for (int i = 0; i < input_document.Columns.Count; i++)
        {
            if (input_document.Columns[i].OutputColumnIndex > -1)
            {
                // When several input columns map to the same output column, the last one's name
                // wins.
                newOutput.Columns[input_document.Columns[i].OutputColumnIndex].Name = input_document.Columns[i].Name;
            }
        }

        for (int i = 0; i < columnCount; i++)
        {
            // Fills output columns that no input column maps to with a 1-based default name.
            if (string.IsNullOrEmpty(newOutput.Columns[i].Name))
            {
                newOutput.Columns[i].Name = $"Column {i + 1}";
            }
        }

        _outputDocuments.Add(newOutput);
        RefreshOutputDocumentList(null);
        OutputDocument_ComboBox.SafeComboBoxTextSelect(_outputDocuments.Last().Name, -1);
        // `Last()` is the document just added. The input settings are then reloaded so their
        // controls show the new link.
        input_document.OutputDocument = _outputDocuments.Last();
        LoadInputDocumentSettings(input_document);
        EnableOutputControls(_outputDocuments.Count > 0);
    }

    private void InputDelete_Button_Click(object sender, EventArgs e)
    {
        if (InputDocument_ComboBox.SelectedIndex < 0)
        {
            return;
        }

        _inputDocuments.Remove(_currentInputDocument);
        _currentInputDocument = null;

        if (_inputDocuments.Count > 0)
        {
            // Picks the item after the deleted one, or the one before it when the last item was
            // deleted. The combo still lists the deleted entry at this point, so the value is an
            // index into the old list.
            int newIndex = InputDocument_ComboBox.SelectedIndex + 1 < InputDocument_ComboBox.Items.Count ? InputDocument_ComboBox.SelectedIndex + 1 : InputDocument_ComboBox.SelectedIndex - 1;
            // Example: with items [A, B, C] and C, at index 2, deleted, `newIndex` is 1 and B is
            // reselected by name. The deleted entry's name is never picked, because `newIndex`
            // always differs from the selected index.
            RefreshInputDocumentList(InputDocument_ComboBox.Items[newIndex].ToNonNullString(), false);
        }
        else
        {
            // The flag is raised around `Clear` so that the resulting selection change is ignored
            // by code that checks it.
            _refreshingInputDocumentList = true;
            InputDocument_ComboBox.Items.Clear();
            _refreshingInputDocumentList = false;
            LoadBlankInputDocumentSettings();
        }
        
        EnableInputControls(_inputDocuments.Count > 0);
    }

    private void OutputDelete_Button_Click(object sender, EventArgs e)
    {
        if (OutputDocument_ComboBox.SelectedIndex < 0)
        {
            return;
        }

        // Every input document pointing at the output document being deleted is unlinked. The
        // visible input document is then reloaded so its reference shows the change.
        for (int i = 0; i < _inputDocuments.Count; i++)
        {
            if (_inputDocuments[i].OutputDocument == _currentOutputDocument)
            {
                _inputDocuments[i].OutputDocument = null;
            }
        }
        LoadCurrentInputDocumentSettings();

        _outputDocuments.Remove(_currentOutputDocument);
        _currentOutputDocument = null;

        if (_outputDocuments.Count > 0)
        {
            // The combo still lists the deleted entry here, so `Items.Count - 2` is the last valid
            // index once the list is rebuilt. Example: deleting index 1 of three gives 1, the
            // former third item; deleting index 2 of three also gives 1.
            int newIndex = Math.Min(OutputDocument_ComboBox.Items.Count - 2, OutputDocument_ComboBox.SelectedIndex + 1);
            RefreshOutputDocumentList(null);
            OutputDocument_ComboBox.SelectedIndex = newIndex;
        }
        else
        {
            RefreshOutputDocumentList(null);
        }

        EnableOutputControls(_outputDocuments.Count > 0);
    }

    /// <summary>
    /// Adds an editable name column and an output-column combo to the input grid. The combo is
    /// bound to `_outputColumnIndexTable`: it shows `ColumnName` and stores `ColumnIndex`, so each
    /// cell value is the mapped output index. `RepairMappedOutputColumns` reads that value back as
    /// an int.
    /// </summary>
    private void SetupInputColumnsGrid()
    {
        DataGridViewTextBoxColumn namesColumn = new()
        {
            Name = "InputColumnName",
            HeaderText = "Name",
            AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            SortMode = DataGridViewColumnSortMode.NotSortable
        };
        DataGridViewComboBoxColumn mapTypeColumn = new()
        {
            Name = "OutputColumnIndex",
            HeaderText = "Output Column",
            AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
            DataSource = _outputColumnIndexTable,
            DisplayMember = "ColumnName",
            ValueMember = "ColumnIndex",
            SortMode = DataGridViewColumnSortMode.NotSortable
        };

        // `Columns.Add` returns the new column's position; other methods use that stored position
        // to address cells.
        _inputColumnNameColumn = InputColumns_DataGridView.Columns.Add(namesColumn);
        _inputColumnOutputMapColumn = InputColumns_DataGridView.Columns.Add(mapTypeColumn);

        Spacer_Label.Visible = false;
    }

    /// <summary>
    /// Gives the output grid a single editable name column that fills the width.
    /// </summary>
    private void SetupOutputColumnsGrid()
    {
        DataGridViewTextBoxColumn namesColumn = new()
        {
            Name = "OutputColumnName",
            HeaderText = "Name",
            AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            SortMode = DataGridViewColumnSortMode.NotSortable
        };

        _outputColumnNameColumn = OutputColumns_DataGridView.Columns.Add(namesColumn);

        OutputColumns_DataGridView.AutoSize = true;
    }

    private void InputName_TextBox_TextChanged(object sender, EventArgs e)
    {
        // Skipped while a document is being loaded into the controls, so that loading the text
        // does not write it back into the view model.
        if (!_loadingItem)
        {
            _currentInputDocument.Name = InputName_TextBox.Text;
            RefreshInputDocumentList(InputName_TextBox.Text, true);
        }
    }

    private void OutputName_TextBox_TextChanged(object sender, EventArgs e)
    {
        if (!_loadingItem)
        {
            _currentOutputDocument.Name = OutputName_TextBox.Text;
            RefreshOutputDocumentList(_currentOutputDocument.Name);
        }
    }

    /// <summary>
    /// While `_swappingColumns` is set, row removals are ignored. Otherwise the output-column
    /// choices are resized to the remaining row count.
    /// </summary>
    private void InputColumns_DataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
    {
        if (_swappingColumns)
        {
            return;
        }
        RefreshOutputColumnList(InputColumns_DataGridView.Rows.Count, CurrentOutputDocumentReference);
    }

    private void AddInputColumn_Button_Click(object sender, EventArgs e)
    {
        // The choices are extended before the row exists, so the combo's data source already
        // contains the value the new row will hold.
        RefreshOutputColumnList(InputColumns_DataGridView.Rows.Count + 1, CurrentOutputDocumentReference);
        _currentInputDocument.Columns.Add(GridInputColumnViewModel.CreateNew(InputColumns_DataGridView.Rows.Count));

        // Both arguments read `Rows.Count` before the row is added. With two rows, the new row is
        // named "Column3" and mapped to output column 2, its own index; `CreateNew` above gets 2
        // as well.
        InputColumns_DataGridView.Rows.Add($"Column{InputColumns_DataGridView.Rows.Count + 1}", InputColumns_DataGridView.Rows.Count);

        InputColumns_DataGridView.CurrentCell = InputColumns_DataGridView[0, InputColumns_DataGridView.Rows.Count - 1];
        RemoveInputColumn_Button.Enabled = InputColumns_DataGridView.RowCount > 1;
        InputColumns_DataGridView.Focus();
    }

    private void RemoveInputColumn_Button_Click(object sender, EventArgs e)
    {
        // At least one input column must stay, so removal needs two or more rows.
        if (((InputColumns_DataGridView.Rows.Count > 1) && (InputColumns_DataGridView.CurrentRow.Index > -1)))
        {
            // Run before the row is removed, because it walks every current row and skips the one
            // being removed by index.
            RepairMappedOutputColumns(InputColumns_DataGridView.CurrentRow.Index);
            _currentInputDocument.Columns.RemoveAt(InputColumns_DataGridView.CurrentRow.Index);
            _currentInputColumn = -1;
            InputColumns_DataGridView.Rows.Remove(InputColumns_DataGridView.CurrentRow);
            // `Rows.Count + 1` after removal equals the row count before it.
            RefreshOutputColumnList(InputColumns_DataGridView.Rows.Count + 1, CurrentOutputDocumentReference);
        }

        RemoveInputColumn_Button.Enabled = InputColumns_DataGridView.RowCount > 1;
    }

    private void AddOutputColumn_Button_Click(object sender, EventArgs e)
    {
        // The view model gets the row count before the add, which is the new column's index.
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
            // At least one output column must stay.
            if (((OutputColumns_DataGridView.Rows.Count > 1) && (OutputColumns_DataGridView.CurrentRow.Index > -1)))
            {
                int column_index = OutputColumns_DataGridView.CurrentRow.Index;
                
                // Renumbers the mappings of every input document linked to this output document.
                // Example: removing column 1 turns mappings 0, 1, 2 into 0, -1, 1.
                for (int i = 0; i < _inputDocuments.Count; i++)
                {
                    if (_inputDocuments[i].OutputDocument == _currentOutputDocument)
                    {
                        for (int j = 0; j < _inputDocuments[i].Columns.Count; j++)
                        {
                            if (_inputDocuments[i].Columns[j].OutputColumnIndex == column_index)
                            {
                                _inputDocuments[i].Columns[j].OutputColumnIndex = -1;
                            }
                            else if (_inputDocuments[i].Columns[j].OutputColumnIndex > column_index)
                            {
                                _inputDocuments[i].Columns[j].OutputColumnIndex--;
                            }
                        }
                    }
                }

                _currentOutputDocument.Columns.RemoveAt(column_index);
                _currentOutputColumn = -1;
                OutputColumns_DataGridView.Rows.Remove(OutputColumns_DataGridView.CurrentRow);

                RemoveOutputColumn_Button.Enabled = OutputColumns_DataGridView.RowCount > 1;

                // The visible input document is reloaded only when it uses this output document,
                // so its grid shows the renumbered mappings.
                if (_currentInputDocument != null && _currentInputDocument.OutputDocument == _currentOutputDocument)
                {
                    LoadCurrentInputDocumentSettings();
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are logged and not rethrown, so the form stays open in whatever state the
            // removal reached.
            _logger.LogError("{ex}",ex);
        }
    }

    private void Grid_TabControl_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (!_loadingItem)
        {
            // Each document kind is saved whenever its own tab is not the one selected, which
            // includes moving between two other tabs.
            if (Grid_TabControl.SelectedTab != InputDocuments_TabPage)
            {
                SaveCurrentInputDocumentSettings();
            }
            if (Grid_TabControl.SelectedTab != OutputDocuments_TabPage)
            {
                SaveCurrentOutputDocumentSettings();
            }

            if (Grid_TabControl.SelectedTab == InputDocuments_TabPage)
            {
                RefreshOutputReferenceList();

                // Set while the reference combo is repositioned, so that
                // `OutputDocumentReference_ComboBox_SelectedIndexChanged` does not relink the
                // input document.
                _loadingOutputReferences = true;
                if (_currentInputDocument?.OutputDocument == null)
                {
                    // Index 0 is the choice used when the input document has no output document.
                    if (OutputDocumentReference_ComboBox.SelectedIndex != 0)
                    {
                        OutputDocumentReference_ComboBox.SelectedIndex = 0;
                    }
                }
                else if (_currentInputDocument.OutputDocument.Name != OutputDocumentReference_ComboBox.Text)
                {
                    OutputDocumentReference_ComboBox.SafeComboBoxTextSelect(_currentInputDocument.OutputDocument.Name, 0);
                }
                _loadingOutputReferences = false;

                // The output document being edited may have renamed or changed its columns, so the
                // mapping choices are rebuilt.
                if (CurrentOutputDocumentReference == _currentOutputDocument)
                {
                    RefreshOutputColumnList(InputColumns_DataGridView.Rows.Count, CurrentOutputDocumentReference);
                }
            }
            else if (Grid_TabControl.SelectedTab == Processing_TabPage)
            {
                RefreshOutputDefaultList();

                // Raised while the default map combo is repositioned; as with the reference combo,
                // index 0 stands for no default.
                _loadingDefaultMap = true;
                if (_defaultOutputDocument == null)
                {
                    if (DefaultOutputMap_ComboBox.SelectedIndex != 0)
                    {
                        DefaultOutputMap_ComboBox.SelectedIndex = 0;
                    }
                }
                else if (_defaultOutputDocument.Name != DefaultOutputMap_ComboBox.Text)
                {
                    DefaultOutputMap_ComboBox.SafeComboBoxTextSelect(_defaultOutputDocument.Name, 0);
                }
                _loadingDefaultMap = false;
            }
        }
    }

    /// <summary>
    /// Rebuilds the mapping choices in `_outputColumnIndexTable`. Row i+1 holds output column i,
    /// and row 0 is left as it is. The names come from the output document and are padded with
    /// 1-based numbers until there are as many as the input rows. Example: output columns [Qty,
    /// Price] with four input rows give Qty, Price, "3", "4", and the table ends with five rows.
    /// </summary>
    private void RefreshOutputColumnList(int input_column_count, GridOutputDocumentViewModel? output_document)
    {
        int columnCount = 0;
        List<string> columnNames = new(25);

        if (output_document != null)
        {
            foreach (var column in output_document.Columns)
            {
                columnNames.Add(column.Name);
            }
        }

        columnCount = Math.Max(columnNames.Count, input_column_count);

        while (columnNames.Count < columnCount)
        {
            columnNames.Add((columnNames.Count + 1).ToString());
        }
        // Drops rows beyond the needed count. Existing rows keep their index value and only have
        // their name replaced.
        while (_outputColumnIndexTable.Rows.Count > columnCount + 1)
        {
            _outputColumnIndexTable.Rows.RemoveAt(_outputColumnIndexTable.Rows.Count - 1);
        }
        for (int i = 0; i < columnCount; i++)
        {
            if (_outputColumnIndexTable.Rows.Count < i + 2)
            {
                _outputColumnIndexTable.Rows.Add(new Object[] { columnNames[i], i });
            }
            else
            {
                _outputColumnIndexTable.Rows[i + 1][0] = columnNames[i];
            }
        }

        // Repaints the combo column so cells show the updated names.
        InputColumns_DataGridView.InvalidateColumn(_inputColumnOutputMapColumn);
    }

    /// <summary>
    /// Pulls mappings back into range before an input column is removed. Every other row whose
    /// mapping exceeds the output column count minus one, or 0 when there is no output document, is
    /// decremented. Example: with three output columns the limit is 2, so a row mapped to 3 becomes
    /// 2.
    /// </summary>
    private void RepairMappedOutputColumns(int column_to_remove)
    {
        int outputColumnCount = 0;
        int inputColumnCount = InputColumns_DataGridView.RowCount;
        int defaultColumnCount = 0;
        if (CurrentOutputDocumentReference != null) outputColumnCount = CurrentOutputDocumentReference.Columns.Count;
        int columnCount = Math.Max(outputColumnCount - 1, defaultColumnCount);

        for (int i = 0; i < inputColumnCount; i++)
        {
            int outputMap = (int)InputColumns_DataGridView[_inputColumnOutputMapColumn, i].Value;
            if (i != column_to_remove && outputMap > columnCount)
            {
                InputColumns_DataGridView[_inputColumnOutputMapColumn, i].Value = outputMap - 1;
            }
        }
    }

    private void OutputDocumentReference_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Ignores changes made while loading a document, during either list refresh, and before
        // the mapping column has been added to the grid.
        if (!_loadingItem && !_loadingOutputReferences && !_refreshingOutputDocuments && InputColumns_DataGridView.Columns.Count > _inputColumnOutputMapColumn)
        {
            if (_currentInputDocument != null)
            {
                _currentInputDocument.OutputDocument = SelectedOutputDocumentReference;
            }

            // With no linked output document, the choices are only numbers, one for each input
            // row.
            RefreshOutputColumnList(InputColumns_DataGridView.Rows.Count, _currentInputDocument?.OutputDocument);
        }
    }
}
