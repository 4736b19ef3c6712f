/*
 * Lets the user set up a database search: which table columns can be searched on, shown and
 * returned, plus each column's display name, operator, default value, state, case handling and
 * order, and some search-wide options. ShowDialog stores the settings and a placeholder replacer,
 * then LoadSettings builds the grid with one row per settings column, querying the data source
 * first if the list is empty. An unlabelled position column holds each row's 1-based index into
 * the settings column list, and ExtractSettingsFromForm uses it to write grid edits back to the
 * right column. OK and Test both check that at least one column is searchable, displayed and
 * returned, then copy the grid and controls into the settings; Test then runs the search. Requery
 * reloads the columns from the data source and keeps the settings of columns that still match.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Collections;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Desktop.Logging;
using PriraTor.Kfis.Data;
using PriraTor.Core.Kfis.Odbc;
using PriraTor.Windows.Native;
using PriraTor.Placeholders;
using PriraTor.Core.Data;
using PriraTor.Primitives;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class DbSearchConfig_Form : FenveTia
    {
        /// <summary>
        /// Converts column states to the text shown in the State combo cells and back again. The
        /// enum indexer fills cells and the string indexer reads them on save. It is built in
        /// LoadSettings, so it is null until that has run.
        /// </summary>
        ValueMapper<DbColumnStates, string> _dbColumnStatesMapper;

        /// <summary>
        /// Display texts for the case types, used in the Column Case combo cells. CaseTypeToString
        /// and CaseTypeFromString convert in both directions through these same constants, so
        /// changing one text changes both sides together.
        /// </summary>
        private const string CASE_TYPE_DEFAULT = "(default)";
        private const string CASE_TYPE_ALL_LOWER = "Ignore (Lower)";
        private const string CASE_TYPE_ALL_UPPER = "Ignore (Upper)";
        private const string CASE_TYPE_USER_LOWER = "Entry to Lower";
        private const string CASE_TYPE_USER_UPPER = "Entry to Upper";

        /// <summary>
        /// The settings being edited. Grid and control values are written into this object on OK
        /// and on Test, and MoveCurrentRow reorders its Columns list directly.
        /// </summary>
        private DbSearchSettings _searchSettings;
        private PlaceholderReplacer _placeholderReplacer;

        /// <summary>
        /// Grid column indices for each field, taken from the return value of Columns.Add in
        /// LoadSettings. They all start at 0 until that runs, and ApplyColumnsToDataGridView must
        /// add its cells in the same order that the columns were added.
        /// </summary>
        private int _nameIndex = 0;
        private int _displayNameIndex = 0;
        private int _operatorIndex = 0;
        private int _defaultValueIndex = 0;
        private int _stateIndex = 0;
        private int _columnCaseIndex = 0;
        private int _allowSearchingIndex = 0;
        private int _showInResultsIndex = 0;
        private int _includeInOutputIndex = 0;
        private int _tablePositionIndex = 0;

        public DbSearchConfig_Form(AppContext app_context, ILogger logger)
            : base(app_context, logger)
        {
            InitializeComponent();
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            // Commits any cell that is still being edited, so the values read below include the
            // user's last change.
            Columns_DataGridView.EndEdit(DataGridViewDataErrorContexts.CurrentCellChange);

            // Settings are only saved after validation passes. If SaveSettings fails, the dialog
            // stays open.
            if (ValidColumnSelection() &&
                SaveSettings())
            {
                DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();
            }
        }

        private void Test_Button_Click(object sender, EventArgs e)
        {
            // Passed by ref to the search dialog, which can fill it; the result is logged
            // afterwards.
            var outputPath = String.Empty;

            Columns_DataGridView.EndEdit(DataGridViewDataErrorContexts.CurrentCellChange);

            // Saves the current grid into _searchSettings first, so the test search runs with what
            // is on screen.
            if (ValidColumnSelection() &&
                SaveSettings())
            {
                _logger.LogInformation("Opening DB Search Form");

                // Both objects are disposed when the search dialog returns. The returned DataTable
                // is not kept, so it is disposed at once.
                using (var _ = new TransparentWindowEffect(this.Handle, 0))
                using (var dbsearchform = new DbSearch_Form(_appContext, _logger))
                {
                    dbsearchform.ShowSearchDialog(_owner, _searchSettings, true, _placeholderReplacer, ref outputPath, out System.Data.DataTable current_search_response);
                    current_search_response?.Dispose();
                }

                _logger.LogInformation(outputPath);
            }
        }

        private void Print_Button_Click(object sender, EventArgs e)
        {
            FormPrinter.PrintForm(this, _logger);
        }

        private void MaxQueryRows_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The true argument is passed through to FormUtil.AllowDigitsOnly. Filtering key
            // presses limits what can be typed, and ToInt32 still falls back to 0 for any text
            // that does not parse.
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        internal DialogResult ShowDialog(IWin32Window owner, DbSearchSettings search_settings, PlaceholderReplacer placeholder_replacer, AppContext app_context)
        {
            // Both values must be set before the dialog shows, because LoadSettings and
            // CreateDataSourceLookupHandler read them.
            _searchSettings = search_settings;
            _placeholderReplacer = placeholder_replacer;

            // LoadSettings is handed to the base dialog helper as a callback, together with its
            // true/false result.
            return ShowOIDialog(owner, LoadSettings);
        }

        /// <summary>
        /// Builds a new lookup handler factory on each call, tied to this form for any UI it needs.
        /// Both LoadSettings and the Requery button use it.
        /// </summary>
        private IDataSourceLookupHandlerFactory CreateDataSourceLookupHandler() => _appContext.ConnectorServices.CreateDataSourceLookupHandlerFactory(_placeholderReplacer, WinFormsConnectorUIContextFactory.Create(this, _logger));

        private bool LoadSettings()
        {
            bool load_ok = true;

            try
            {
                Text = PriraTor.Core.Common.ApplicationInstance.ApplicationInfo.ApplicationName + " - KFI ODBC Search";

                // Input is shown with the same "(default)" text that the case column uses as its
                // default.
                _dbColumnStatesMapper = new ValueMapper<DbColumnStates, string>()
                    .Add(DbColumnStates.Input, CASE_TYPE_DEFAULT)
                    .Add(DbColumnStates.Retain, "retain")
                    .Add(DbColumnStates.Locked, "locked");

                // A search with no saved columns is filled by reading the column info of the
                // configured table. If that also returns nothing, the else branch below logs a
                // warning and reports failure.
                if (_searchSettings.Columns.Count == 0)
                {
                    _searchSettings.Columns = KfiOdbc.ExtractDbColumnInfoFromTable(CreateDataSourceLookupHandler(), _searchSettings, _logger);
                }

                if (_searchSettings.Columns.Count > 0)
                {
                    SearchTitle_TextBox.Text = _searchSettings.SearchTitle ?? string.Empty;

                    Columns_DataGridView.Columns.Clear();

                    // The position column is added first, so it sits at grid index 0. Its cells
                    // hold the 1-based index of each row's entry in _searchSettings.Columns.
                    _tablePositionIndex = Columns_DataGridView.Columns.Add("TablePosition", string.Empty);
                    Columns_DataGridView.Columns[_nameIndex].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    Columns_DataGridView.Columns[_operatorIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
                    Columns_DataGridView.Columns[_nameIndex].ReadOnly = true;
                    Columns_DataGridView.Columns[_nameIndex].SortMode = DataGridViewColumnSortMode.NotSortable;

                    _nameIndex = Columns_DataGridView.Columns.Add("Name_Column", "Column Name");
                    Columns_DataGridView.Columns[_nameIndex].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    Columns_DataGridView.Columns[_nameIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    Columns_DataGridView.Columns[_nameIndex].ReadOnly = true;
                    Columns_DataGridView.Columns[_nameIndex].SortMode = DataGridViewColumnSortMode.NotSortable;

                    _displayNameIndex = Columns_DataGridView.Columns.Add("DisplayName_Column", "Display Name");
                    Columns_DataGridView.Columns[_displayNameIndex].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    Columns_DataGridView.Columns[_displayNameIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    Columns_DataGridView.Columns[_displayNameIndex].SortMode = DataGridViewColumnSortMode.NotSortable;

                    _operatorIndex = Columns_DataGridView.Columns.Add("Operator_Column", string.Empty);
                    Columns_DataGridView.Columns[_operatorIndex].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    Columns_DataGridView.Columns[_operatorIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    Columns_DataGridView.Columns[_operatorIndex].SortMode = DataGridViewColumnSortMode.NotSortable;

                    _defaultValueIndex = Columns_DataGridView.Columns.Add("DefaultValue_Column", "Default");
                    Columns_DataGridView.Columns[_defaultValueIndex].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    Columns_DataGridView.Columns[_defaultValueIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    Columns_DataGridView.Columns[_defaultValueIndex].SortMode = DataGridViewColumnSortMode.NotSortable;

                    _stateIndex = Columns_DataGridView.Columns.Add("State_Column", "State");
                    Columns_DataGridView.Columns[_stateIndex].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    Columns_DataGridView.Columns[_stateIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    Columns_DataGridView.Columns[_stateIndex].SortMode = DataGridViewColumnSortMode.NotSortable;

                    _columnCaseIndex = Columns_DataGridView.Columns.Add("Case_Column", "Column Case");
                    Columns_DataGridView.Columns[_columnCaseIndex].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    Columns_DataGridView.Columns[_columnCaseIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    Columns_DataGridView.Columns[_columnCaseIndex].SortMode = DataGridViewColumnSortMode.NotSortable;

                    _allowSearchingIndex = Columns_DataGridView.Columns.Add("Searchable_Column", "Searchable");
                    Columns_DataGridView.Columns[_allowSearchingIndex].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    Columns_DataGridView.Columns[_allowSearchingIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    Columns_DataGridView.Columns[_allowSearchingIndex].SortMode = DataGridViewColumnSortMode.NotSortable;

                    _showInResultsIndex = Columns_DataGridView.Columns.Add("Display_Column", "Display");
                    Columns_DataGridView.Columns[_showInResultsIndex].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    Columns_DataGridView.Columns[_showInResultsIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    Columns_DataGridView.Columns[_showInResultsIndex].SortMode = DataGridViewColumnSortMode.NotSortable;

                    _includeInOutputIndex = Columns_DataGridView.Columns.Add("Return_Column", "Return");
                    Columns_DataGridView.Columns[_includeInOutputIndex].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    Columns_DataGridView.Columns[_includeInOutputIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    Columns_DataGridView.Columns[_includeInOutputIndex].SortMode = DataGridViewColumnSortMode.NotSortable;

                    // Builds the rows only after every column exists, because each row must supply
                    // one cell per column in this order.
                    ApplyColumnsToDataGridView();

                    HideSearchCriteria_CheckBox.Checked = _searchSettings.HideSearchCriteriaAndRunSearch;
                    ResultsInDisplayOrder_CheckBox.Checked = _searchSettings.ResultsInSearchOrder;
                    AllowMultiSelect_CheckBox.Checked = _searchSettings.AllowMultiSelect;
                    AllowEditCellValues_CheckBox.Checked = _searchSettings.AllowEditCellValues;
                    HideLocked_CheckBox.Checked = _searchSettings.HideLockedSearchCriteria;
                    MaxQueryRows_TextBox.Text = string.Empty;

                    // MaxRows values of 0 or 1 leave the box blank. For example, a saved 500 shows
                    // as "500", while a saved 1 shows blank, and saving a blank box later stores
                    // 0.
                    if (_searchSettings.MaxRows > 1)
                    {
                        MaxQueryRows_TextBox.Text = _searchSettings.MaxRows.ToString();
                    }

                    ColumnDelimiter_TextBox.Text = _searchSettings.ColumnDelimiter;
                    RowDelimiter_TextBox.Text = _searchSettings.RowDelimiter;
                    DateDelimiter_TextBox.Text = _searchSettings.DateDelimiter;
                }
                else
                {
                    _logger.LogWarning("Unable to retrieve column info using supplied table/view name.");
                    load_ok = false;
                }
            }
            catch (Exception ex)
            {
                // Any failure while building the form is logged and reported as false instead of
                // being thrown.
                _logger.LogError("{ex}", ex);
                load_ok = false;
            }

            return load_ok;
        }

        private bool ApplyColumnsToDataGridView()
        {
            try
            {
                // Clears the rows so Requery can rebuild the grid from a replaced column list.
                Columns_DataGridView.Rows.Clear();
                // Lists the texts for the three states in this order for the State combo. The
                // Input text is the combo's default.
                var cell_states = _dbColumnStatesMapper.Lookup(DbColumnStates.Input, DbColumnStates.Retain, DbColumnStates.Locked).ToArray();
                var default_state = _dbColumnStatesMapper[DbColumnStates.Input];

                for (var i = 0; i < _searchSettings.Columns.Count; i++)
                {
                    var column = _searchSettings.Columns[i];
                    var grid_row = new DataGridViewRow();
                    var grid_position_cell = new DataGridViewTextBoxCell();
                    // Stores the 1-based list index. For example, the third column in
                    // _searchSettings.Columns gets position 3, and ExtractSettingsFromForm later
                    // reads it back as list index 2.
                    grid_position_cell.Value = i + 1;
                    grid_row.Cells.Add(grid_position_cell);
                    var grid_name_cell = new DataGridViewTextBoxCell();
                    grid_name_cell.Value = column.Name;
                    grid_row.Cells.Add(grid_name_cell);
                    var grid_display_name_cell = new DataGridViewTextBoxCell();
                    grid_display_name_cell.Value = column.DisplayName;
                    grid_row.Cells.Add(grid_display_name_cell);
                    var grid_operator_cell = new DataGridViewComboBoxCell();
                    // The operator choices depend on the column's data type.
                    var valid_operators = DbDataType.ValidOperatorsForDbDataType(column.Type);
                    grid_operator_cell.Items.AddRange(valid_operators);
                    var current_operator = column.Operator;

                    // A saved operator is kept only if it is valid for the column's type.
                    // Otherwise the type's default operator is selected, so the combo value is
                    // always one of its items.
                    if (grid_operator_cell.Items.Contains(current_operator))
                    {
                        grid_operator_cell.Value = current_operator;
                    }
                    else
                    {
                        grid_operator_cell.Value = DbDataType.DefaultOperatorForDbDataType(column.Type);
                    }
                    grid_row.Cells.Add(grid_operator_cell);
                    var grid_default_value_cell = new DataGridViewTextBoxCell();
                    grid_default_value_cell.Value = column.Value;
                    grid_row.Cells.Add(grid_default_value_cell);
                    var grid_state_cell = new DataGridViewComboBoxCell();
                    // Gives the State combo its items and default text; the column's saved state
                    // is then selected.
                    grid_state_cell.FillCellComboBox(cell_states, default_state, _logger);
                    grid_state_cell.Value = _dbColumnStatesMapper[column.State];
                    grid_row.Cells.Add(grid_state_cell);

                    var grid_case_type_cell = new DataGridViewComboBoxCell();
                    grid_case_type_cell.FillCellComboBox(GetCaseTypeNames(), CASE_TYPE_DEFAULT, _logger);
                    // Selects the text for the column's case type; a case type with no matching
                    // text shows as "(default)".
                    grid_case_type_cell.Value = CaseTypeToString(column.CaseType);
                    grid_row.Cells.Add(grid_case_type_cell);
                    var grid_allow_searching_cell = new DataGridViewCheckBoxCell();
                    grid_allow_searching_cell.Value = column.AllowSearching;
                    grid_row.Cells.Add(grid_allow_searching_cell);
                    var grid_show_in_result_cell = new DataGridViewCheckBoxCell();
                    grid_show_in_result_cell.Value = column.ShowInResults;
                    grid_row.Cells.Add(grid_show_in_result_cell);
                    var grid_include_in_output_cell = new DataGridViewCheckBoxCell();
                    grid_include_in_output_cell.Value = column.IncludeInOutput;
                    grid_row.Cells.Add(grid_include_in_output_cell);
                    Columns_DataGridView.Rows.Add(grid_row);
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return false;
        }

        private bool ExtractSettingsFromForm()
        {
            try
            {
                _logger.LogDebug("Extracting Settings from grid");

                // Rows can be in a different order from the list, so each row finds its column
                // through the position cell and not through its row index.
                for (int row = 0; row < Columns_DataGridView.RowCount; row++)
                {
                    // The position cell is 1-based, hence the minus 1. For example, a row whose
                    // position cell holds 4 updates _searchSettings.Columns[3].
                    var column = _searchSettings.Columns[(int)Columns_DataGridView[_tablePositionIndex, row].Value - 1];
                    column.AllowSearching = (bool)Columns_DataGridView[_allowSearchingIndex, row].Value;
                    column.ShowInResults = (bool)Columns_DataGridView[_showInResultsIndex, row].Value;
                    column.IncludeInOutput = (bool)Columns_DataGridView[_includeInOutputIndex, row].Value;
                    column.DisplayName = Columns_DataGridView[_displayNameIndex, row].Value.ToNonNullString();
                    // Turns the combo text back into the enum. Text that matches none of the case
                    // names becomes Default.
                    column.CaseType = CaseTypeFromString(Columns_DataGridView[_columnCaseIndex, row].Value.ToString());
                    column.Operator = Columns_DataGridView[_operatorIndex, row].Value.ToString();
                    column.Value = Columns_DataGridView[_defaultValueIndex, row].Value.ToNonNullString();
                    // Looks up the state enum from its combo text with the string indexer.
                    column.State = _dbColumnStatesMapper[Columns_DataGridView[_stateIndex, row].Value.ToString()];
                    // The search order is taken from the grid only when rows are unsorted or
                    // sorted by position. In that case a row's grid index becomes the column's
                    // SearchPosition, from 0 at the top.
                    if (Columns_DataGridView.SortedColumn == null || Columns_DataGridView.SortedColumn.Index == _tablePositionIndex)
                    {
                        column.SearchPosition = row;
                    }
                }

                _logger.LogDebug("Extracting Settings from controls");

                _searchSettings.ResultsInSearchOrder = ResultsInDisplayOrder_CheckBox.Checked;
                _searchSettings.SearchTitle = SearchTitle_TextBox.Text;
                _searchSettings.HideSearchCriteriaAndRunSearch = HideSearchCriteria_CheckBox.Checked;
                _searchSettings.AllowMultiSelect = AllowMultiSelect_CheckBox.Checked;
                _searchSettings.AllowEditCellValues = AllowEditCellValues_CheckBox.Checked;
                _searchSettings.HideLockedSearchCriteria = HideLocked_CheckBox.Checked;
                // Blank or non-numeric text becomes 0, and negative numbers are raised to 0. For
                // example, "" gives 0, "250" gives 250, and "-5" gives 0.
                _searchSettings.MaxRows = Math.Max(0, ToInt32(MaxQueryRows_TextBox.Text, 0));
                _searchSettings.ColumnDelimiter = ColumnDelimiter_TextBox.Text;
                _searchSettings.DateDelimiter = DateDelimiter_TextBox.Text;
                _searchSettings.RowDelimiter = RowDelimiter_TextBox.Text;

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return false;
        }

        /// <summary>
        /// Returns default_value instead of throwing on blank, non-numeric or out-of-range text,
        /// because int.TryParse fails on each of these.
        /// </summary>
        private int ToInt32(string value, int default_value)
        {
            if (!int.TryParse(value, out var int_value))
            {
                return default_value;
            }

            return int_value;
        }

        private bool SaveSettings()
        {
            try
            {
                _logger.LogInformation("Saving Settings");
                // ExtractSettingsFromForm catches and logs its own exceptions and returns false,
                // and that result does not change what this method returns.
                ExtractSettingsFromForm();
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return false;
        }

        /// <summary>
        /// Counts the ticked checkbox cells in one grid column. An index outside the grid's columns
        /// gives 0, and cells that are not checkbox cells are skipped.
        /// </summary>
        private int CheckedItemsInColumn(DataGridView target_grid, int column_index)
        {
            int count = 0;

            if (column_index > -1 &&
                column_index < target_grid.ColumnCount)
            {
                for (int row = 0; row < target_grid.RowCount; row++)
                {
                    if (target_grid.Rows[row].Cells[column_index].GetType() == typeof(DataGridViewCheckBoxCell))
                    {
                        // The cell value is cast to bool, so a checkbox cell is expected to hold
                        // true or false.
                        if ((bool)((DataGridViewCheckBoxCell)target_grid.Rows[row].Cells[column_index]).Value == true)
                        {
                            count++;
                        }
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Checks the three requirements in order: searchable, then displayed, then returned. Only
        /// the first one that fails is shown to the user, and the result is true only when each of
        /// the three columns has at least one tick.
        /// </summary>
        private bool ValidColumnSelection()
        {
            bool valid = false;

            try
            {
                if (CheckedItemsInColumn(Columns_DataGridView, _allowSearchingIndex) > 0)
                {
                    if (CheckedItemsInColumn(Columns_DataGridView, _showInResultsIndex) > 0)
                    {
                        if (CheckedItemsInColumn(Columns_DataGridView, _includeInOutputIndex) > 0)
                        {
                            valid = true;
                        }
                        else
                        {
                            LoggingNotification.LogWarningAndShowUser("Please select at least 1 column to return.");
                        }
                    }
                    else
                    {
                        LoggingNotification.LogWarningAndShowUser("Please select at least 1 column to display.");
                    }
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser("Please select at least 1 column to search on.");
                }

                return valid;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        private void MoveUp_Button_Click(object sender, EventArgs e)
        {
            MoveCurrentRow(true);
        }

        private void MoveCurrentRow(bool move_up)
        {
            // The index of the row with the current cell; the row moves one place up or down from
            // here.
            int current_row_index = Columns_DataGridView.CurrentRow.Index;

            if (current_row_index > -1)
            {
                int target_row_index;

                if (move_up)
                {
                    // The first row cannot move up and the last row cannot move down, so the
                    // method returns without changing anything.
                    if (current_row_index == 0)
                    {
                        return;
                    }

                    target_row_index = current_row_index - 1;
                }
                else
                {
                    if (current_row_index == (Columns_DataGridView.RowCount - 1))
                    {
                        return;
                    }

                    target_row_index = current_row_index + 1;
                }

                // Swaps the two position values, so each row still points to its list entry once
                // the list entries are swapped below. For example, moving row index 2 up gives
                // target 1: the moved row's position becomes 2, the other row's becomes 3, and
                // list entries 1 and 2 trade places.
                Columns_DataGridView[_tablePositionIndex, current_row_index].Value = target_row_index + 1;
                Columns_DataGridView[_tablePositionIndex, target_row_index].Value = current_row_index + 1;

                // Update the grid
                var grid_row = Columns_DataGridView.Rows[current_row_index];
                // Moves the row object itself, so all its cells and values move together.
                Columns_DataGridView.Rows.Remove(grid_row);
                Columns_DataGridView.Rows.Insert(target_row_index, grid_row);

                // Update settings
                (_searchSettings.Columns[current_row_index], _searchSettings.Columns[target_row_index]) = (_searchSettings.Columns[target_row_index], _searchSettings.Columns[current_row_index]);

                Columns_DataGridView.ClearSelection();
                // Puts the current cell on the moved row, in the same grid column, so pressing the
                // button again keeps moving that row.
                Columns_DataGridView.CurrentCell = Columns_DataGridView[(int)Columns_DataGridView.CurrentCell.ColumnIndex, target_row_index];
            }
        }

        private void MoveDown_Button_Click(object sender, EventArgs e)
        {
            MoveCurrentRow(false);
        }

        /// <summary>
        /// Builds the combo items from every DbCaseTypes value, in enum order, through
        /// CaseTypeToString.
        /// </summary>
        private static string[] GetCaseTypeNames() => ((DbCaseTypes[])typeof(DbCaseTypes).GetEnumValues()).Select(case_type => CaseTypeToString(case_type)).ToArray();

        /// <summary>
        /// Any value not listed in the switch falls back to the "(default)" text.
        /// </summary>
        private static string CaseTypeToString(DbCaseTypes case_type)
        {
            switch (case_type)
            {
                case DbCaseTypes.Default:
                    {
                        return CASE_TYPE_DEFAULT;
                    }
                case DbCaseTypes.AllLower:
                    {
                        return CASE_TYPE_ALL_LOWER;
                    }
                case DbCaseTypes.AllUpper:
                    {
                        return CASE_TYPE_ALL_UPPER;
                    }
                case DbCaseTypes.UserLower:
                    {
                        return CASE_TYPE_USER_LOWER;
                    }
                case DbCaseTypes.UserUpper:
                    {
                        return CASE_TYPE_USER_UPPER;
                    }
            }

            return CASE_TYPE_DEFAULT;
        }

        /// <summary>
        /// The reverse of CaseTypeToString. Unknown text falls back to DbCaseTypes.Default.
        /// </summary>
        private static DbCaseTypes CaseTypeFromString(string string_value)
        {
            switch (string_value)
            {
                case CASE_TYPE_DEFAULT:
                    {
                        return DbCaseTypes.Default;
                    }
                case CASE_TYPE_ALL_LOWER:
                    {
                        return DbCaseTypes.AllLower;
                    }
                case CASE_TYPE_ALL_UPPER:
                    {
                        return DbCaseTypes.AllUpper;
                    }
                case CASE_TYPE_USER_LOWER:
                    {
                        return DbCaseTypes.UserLower;
                    }
                case CASE_TYPE_USER_UPPER:
                    {
                        return DbCaseTypes.UserUpper;
                    }
            }

            return DbCaseTypes.Default;
        }

        private void Columns_DataGridView_Sorted(object sender, EventArgs e)
        {
            // True when the grid is unsorted or sorted by the position column. Only then does each
            // row's index match its list index, which is what MoveCurrentRow needs.
            var grid_view_sorted = (Columns_DataGridView.SortedColumn == null || Columns_DataGridView.SortedColumn.Index == _tablePositionIndex);
            var control_enable_status = MoveUp_Button.Enabled;

            // Sets Enabled only when it has to change, for each of the two move buttons
            // separately.
            if (control_enable_status != grid_view_sorted)
            {
                MoveUp_Button.Enabled = grid_view_sorted;
            }

            control_enable_status = MoveDown_Button.Enabled;

            if (control_enable_status != grid_view_sorted)
            {
                MoveDown_Button.Enabled = grid_view_sorted;
            }
        }

        private void Requery_Button_Click(object sender, EventArgs e)
        {
            try
            {
                // Queries the table's current columns with the current settings, such as the table
                // name.
                var query_columns = KfiOdbc.ExtractDbColumnInfoFromTable(CreateDataSourceLookupHandler(), _searchSettings, _logger);
                if (query_columns.Count > 0)
                {
                    var new_columns = 0;
                    for (int i = 0; i < query_columns.Count; i++)
                    {
                        // A queried column matches a saved one when the names are equal ignoring
                        // case and the types are the same. For example, saved "custid" matches
                        // queried "CustID" of the same type, but not one of a different type.
                        var existing_column = _searchSettings.Columns
                            .FirstOrDefault(column => string.Equals(column.Name, query_columns[i].Name, StringComparison.CurrentCultureIgnoreCase) && column.Type == query_columns[i].Type);

                        if (existing_column != null)
                        {
                            // The matched column keeps all its saved settings and takes the name
                            // as the table now spells it. It then replaces the fresh entry in the
                            // list.
                            existing_column.Name = query_columns[i].Name;
                            query_columns[i] = existing_column;
                        }
                        else
                        {
                            new_columns++;
                        }

                        // Records each column's place in the query result, counting from 0, for
                        // both matched and new columns.
                        query_columns[i].DeclaredPosition = i;
                    }
                    
                    // Saved columns that are no longer in the table are dropped, since only the
                    // queried list is kept. It is sorted with DbColumnInfo.SortInDisplayOrder
                    // before the grid is rebuilt.
                    query_columns.Sort(DbColumnInfo.SortInDisplayOrder);
                    _searchSettings.Columns = query_columns;
                    ApplyColumnsToDataGridView();
                }
                else
                {
                    // An empty result leaves the current columns and grid unchanged and tells the
                    // user which table failed.
                    LoggingNotification.LogWarningAndShowUser($"Failed to query the table '{_searchSettings.TableName}'", "Requery Failed");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }
    }
}
