/*
 * Runs a modal database search dialog. The user fills a criteria grid built from the search
 * settings. The criteria are validated, turned into a single SELECT statement through the data
 * source's query builder, run through a connector lookup handler, and the rows are shown in a
 * results grid. ShowSearchDialog stores the settings and a pristine clone, and the setup callback
 * rebuilds the criteria grid from that clone and may run the search at once. In single-select mode
 * the highlighted row is the choice; in multi-select mode a Boolean "Selected" column is added,
 * and checked rows survive later searches. On OK the chosen rows are copied into a new table and
 * joined into a delimited string for the caller.
 */
namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    using PriraTor.Configuration.Models;
    using PriraTor.Connectors.Sdk.Client;
    using PriraTor.Connectors.Sdk.Client.Actions.DataSource;
    using PriraTor.Core.Common;
    using PriraTor.Core.Data;
    using PriraTor.Core.Integrations.Connectors;
    using PriraTor.Core.Kfis.Data;
    using PriraTor.Desktop.Common;
    using PriraTor.Desktop.Integrations.Connectors;
    using PriraTor.Desktop.Logging;
    using PriraTor.Desktop.UI.WinForms;
    using PriraTor.Kfis.Data;
    using PriraTor.Placeholders;
    using PriraTor.Primitives;
    using Microsoft.Extensions.Logging;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    internal partial class DbSearch_Form : FenveTia
    {
        /// <summary>
        /// Settings the dialog works on. ResetSearchParametersGrid replaces this with a fresh clone
        /// of _defaultSettings, so after setup it no longer refers to the object passed to
        /// ShowSearchDialog.
        /// </summary>
        private DbSearchSettings? _searchSettings;
        /// <summary>
        /// Untouched clone taken when the dialog opens; every reset of the criteria grid starts
        /// again from this copy.
        /// </summary>
        private DbSearchSettings? _defaultSettings;
        /// <summary>
        /// In edit mode placeholder text is shown unreplaced, searches with placeholder values are
        /// refused, and the hide-criteria-and-run option is ignored.
        /// </summary>
        private bool _editMode = false;
        private PlaceholderReplacer? _placeholderReplacer;
        /// <summary>
        /// Column positions in Search_DataGridView, -1 until ResetSearchParametersGrid adds the
        /// columns in the order name, operator, value, original name, which gives 0 to 3.
        /// </summary>
        private int _searchNameIndex = -1;
        private int _searchOperatorIndex = -1;
        private int _searchValueIndex = -1;
        private int _searchOriginalNameIndex = -1;
        /// <summary>
        /// Name of the Boolean check column added to results in multi-select mode; it decides which
        /// rows count as chosen and is removed again from the output table.
        /// </summary>
        private const string SELECTED_COLUMN = "Selected";

        /// <summary>
        /// Controls come from the designer part; the search settings are supplied later by
        /// ShowSearchDialog.
        /// </summary>
        public DbSearch_Form(PriraTor.Core.Common.AppContext app_context, ILogger logger)
            : base(app_context, logger)
        {
            InitializeComponent();
        }

        private void Search_Button_Click(object? sender, EventArgs e)
        {
            RunSearch();
        }

        private void OK_Button_Click(object? sender, EventArgs e)
        {
            // Criteria are copied back into _searchSettings before the dialog closes.
            SaveSearchColumnChanges();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Copies the Value cells (column 2) and Operator cells (column 1) back into the settings,
        /// relying on grid row i matching entry i of ColumnsToSearch(). Only SearchAndOutput
        /// columns are written. The operator is taken from FormattedValue, the text shown in the
        /// combo box.
        /// </summary>
        private void SaveSearchColumnChanges()
        {
            // Keep any changes to the search criteria
            List<DbColumnInfo> searchColumns = _searchSettings!.ColumnsToSearch();
            for (int i = 0; i < Search_DataGridView.RowCount; i++)
            {
                DbColumnInfo dbColumnData = searchColumns[i];
                if (dbColumnData.State == DbColumnStates.SearchAndOutput)
                {
                    dbColumnData.Value = Search_DataGridView[2, i].Value.ToNonNullString();
                    dbColumnData.Operator = Search_DataGridView[1, i].FormattedValue.ToString() ?? String.Empty;
                }
            }
        }

        private void Results_DataGridView_DataError(object? sender, DataGridViewDataErrorEventArgs e)
        {
            // With a handler attached the grid does not show its default error dialog, so a bad
            // cell value is only logged.
            this._logger.LogError($"A Data Error at row {e.RowIndex} & column {e.ColumnIndex}: {e.Exception?.Message}");
        }

        private void Results_DataGridView_DoubleClick(object? sender, EventArgs e)
        {
            // In multi-select mode the selected row's check box is ticked so that row becomes part
            // of the result even if it was never checked. The dialog then closes with OK in both
            // modes.
            if (_searchSettings!.AllowMultiSelect && Results_DataGridView.SelectedRows.Count > 0)
            {
                Results_DataGridView.SelectedRows[0].Cells[SELECTED_COLUMN].Value = true;
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void Results_DataGridView_Click(object? sender, EventArgs e)
        {
            UpdateSelectedValueMessage();
        }

        private void Search_DataGridView_EditingControlShowing(object? sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Handle case preference from DB column settings.
            if (Search_DataGridView.CurrentCell?.ColumnIndex == _searchValueIndex)
            {
                if (e.Control is TextBox tb)
                {
                    // The grid reuses its editing TextBox between cells, so both case handlers are
                    // removed first; otherwise they would pile up each time editing starts.
                    tb.KeyPress -= new KeyPressEventHandler(UpperTextBox_KeyPress);
                    tb.KeyPress -= new KeyPressEventHandler(LowerTextBox_KeyPress);
                    // The current row index maps straight to the ColumnsToSearch() entry,
                    // following the order in which AddRow built the rows.
                    DbCaseTypes dbCaseType = _searchSettings!.ColumnsToSearch()[Search_DataGridView.CurrentRow!.Index].CaseType;
                    switch (dbCaseType)
                    {
                        case DbCaseTypes.Uppercase:
                        case DbCaseTypes.Uppercase_accept_empty:
                            tb.KeyPress += new KeyPressEventHandler(UpperTextBox_KeyPress);
                            break;
                        case DbCaseTypes.Lowercase:
                        case DbCaseTypes.Lowercase_accept_empty:
                            tb.KeyPress += new KeyPressEventHandler(LowerTextBox_KeyPress);
                            break;
                    }
                }
            }
        }

        private void UpperTextBox_KeyPress(object? sender, KeyPressEventArgs e)
        {
            // Each typed character is converted as it is entered, using the current culture's
            // casing rules.
            e.KeyChar = char.ToUpper(e.KeyChar);
        }

        private void LowerTextBox_KeyPress(object? sender, KeyPressEventArgs e)
        {
            e.KeyChar = char.ToLower(e.KeyChar);
        }

        private void DBSearch_Form_KeyDown(object? sender, KeyEventArgs e)
        {
            // KeyPreview is set on the form, so F5 arrives here whichever control has focus.
            if (e.KeyCode == Keys.F5)
            {
                // Ending the edit first pushes text still in the editing box into the cell;
                // without it RunSearch would read the old value.
                Search_DataGridView.EndEdit(DataGridViewDataErrorContexts.Commit); // Committing a value
                RunSearch();
            }
        }

        /// <summary>
        /// Show This Dialog to request user selection
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="search_settings"></param>
        /// <param name="edit_mode"></param>
        /// <param name="placeholder_replacer"></param>
        /// <param name="results_value"></param>
        /// <returns>True if the user accepted the selection.</returns>
        internal bool ShowSearchDialog(IWin32Window owner, DbSearchSettings search_settings, bool edit_mode,
            PlaceholderReplacer placeholder_replacer, ref string results_value, out DataTable? data_table)
        {
            _searchSettings = search_settings;
            // The clone is the baseline for resets; SetupFormAndSearch soon replaces
            // _searchSettings with another clone of it.
            _defaultSettings = search_settings.Clone();
            _editMode = edit_mode;
            _placeholderReplacer = placeholder_replacer;

            // Show the form to the user.          
            if (ShowOIDialog(owner, SetupFormAndSearch) == DialogResult.OK)
            {
                // Selected rows are read only after the form closed with OK; on cancel
                // results_value keeps its incoming value.
                var selectedRows = GetSelectedRows();
                results_value = GetSelectedValue(selectedRows);
                // GetSelectedRows can return null when the grid holds no DataTable, so the caller
                // may get null here even on success.
                data_table = selectedRows;
                return true;
            }
            data_table = null;
            return false;
        }

        /// <summary>
        /// Setup callback handed to ShowOIDialog. It returns false, after logging, if any step
        /// throws.
        /// </summary>
        private bool SetupFormAndSearch()
        {
            try
            {
                _logger.LogDebug($"Setting up DB Search form");
                this.Text = _searchSettings!.SearchTitle ?? String.Empty;
                Selection_Label.Text = String.Empty;

                // Rebuilds the criteria grid from the defaults; the loop below relies on row i
                // matching entry i of ColumnsToSearch().
                ResetSearchParametersGrid();

                var searchColumns = _searchSettings.ColumnsToSearch();
                for (int i = 0; i < Search_DataGridView.RowCount; i++)
                {
                    // OutputOnly columns are shown for information only: operator and value are
                    // locked and greyed, and the row is hidden when HideLockedSearchCriteria is
                    // set.
                    if (searchColumns[i].State == DbColumnStates.OutputOnly)
                    {
                        Search_DataGridView[_searchOperatorIndex, i].ReadOnly = true;
                        Search_DataGridView[_searchOperatorIndex, i].Style.ForeColor = Color.Gray;
                        Search_DataGridView[_searchValueIndex, i].ReadOnly = true;
                        Search_DataGridView[_searchValueIndex, i].Style.ForeColor = Color.Gray;
                        Search_DataGridView.Rows[i].Visible = !_searchSettings.HideLockedSearchCriteria;
                    }
                }

                // Outside edit mode the criteria area can be skipped. It is hidden, the results
                // box is stretched up to where the criteria box started, and the search runs at
                // once with the stored values.
                if (!_editMode && _searchSettings!.HideSearchCriteriaAndRunSearch)
                {
                    SearchCriteria_GroupBox.Visible = false;
                    Search_Button.Visible = false;
                    // With the designer sizes (results top 274, height 232, criteria top 2) the
                    // bottom edge is 506. The results box becomes top 2, height 504, and the grid
                    // top 25, height 434.
                    var height = SearchResults_GroupBox.Top + SearchResults_GroupBox.Height;
                    SearchResults_GroupBox.Top = SearchCriteria_GroupBox.Top;
                    SearchResults_GroupBox.Height = height - SearchResults_GroupBox.Top;
                    Results_DataGridView.Top = SearchResults_GroupBox.Top + 23;
                    Results_DataGridView.Height = SearchResults_GroupBox.Height - 70;
                    RunSearch();
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return false;
        }

        /// <summary>
        /// Clears earlier messages, validates the criteria, then searches under a wait cursor. When
        /// rows come back, the first is highlighted and the grid focused so Enter can accept it.
        /// </summary>
        private void RunSearch()
        {
            var errorMessages = String.Empty;
            WarningStatus_Label.Visible = false;
            Selection_Label.Text = String.Empty;
            Results_Label.Text = String.Empty;
            if (ReadyToSearch(out errorMessages))
            {
                this.Cursor = Cursors.WaitCursor;
                PerformSearch();
                this.Cursor = Cursors.Default;
                if (Results_DataGridView.RowCount > 0)
                {
                    // PerformSearch deselects every row at its end, so the first row is
                    // re-selected here and the selection label refreshed.
                    Results_DataGridView.Rows[0].Selected = true;
                    UpdateSelectedValueMessage();
                    Results_DataGridView.Focus();
                }
            }
            else
            {
                // The detailed errors from ReadyToSearch go only to the log; the user sees this
                // short warning.
                UpdateWarningLabel("Invalid search criteria");
                _logger.LogWarning($"Invalid Search Criteria: {errorMessages}");
            }
        }
        /// <summary>
        /// Binds a new search result to the results grid. The grid is made editable here so
        /// multi-select check boxes can be toggled; ConfigureSearchResultsColumns then makes the
        /// data columns read-only unless AllowEditCellValues is set. The old table is detached
        /// first and restored if the search fails, so earlier results stay visible.
        /// </summary>
        private bool SetupAndFillSearchResultsGridView(out string error_message)
        {
            try
            {
                Results_DataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
                Results_DataGridView.ReadOnly = false;
                Results_DataGridView.MultiSelect = false;
                var previousSearchResults = Results_DataGridView.DataSource as DataTable;
                Results_DataGridView.DataSource = null;
                var (newDataTable, errorMsg) = PerformSearchCore();
                if (newDataTable == null)
                {
                    Results_DataGridView.DataSource = previousSearchResults;
                    error_message = errorMsg ?? string.Empty;
                    return false;
                }

                // Multi-select merges the checked rows of the previous table with the new rows.
                // Single-select replaces the old table and disposes it.
                if (_searchSettings!.AllowMultiSelect)
                {
                    Results_DataGridView.DataSource = ApplyResultsForMultiSelect(previousSearchResults, newDataTable);
                }
                else
                {
                    Results_DataGridView.DataSource = ApplyResultsForSingleSelect(previousSearchResults, newDataTable);
                }

                // All cells are measured here; PerformSearch later resizes again using displayed
                // cells only.
                Results_DataGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
                ConfigureSearchResultsColumns();

                error_message = String.Empty;
                return true;
            }
            catch (Exception ex)
            {
                error_message = ex.Message;
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Builds the connector lookup handler for the configured data source, gets the SQL text
        /// and runs it. It returns either the result table or an error message, never both.
        /// </summary>
        private (DataTable? DataTable, string? ErrorMessage) PerformSearchCore()
        {
            var connectorUIContext = WinFormsConnectorUIContextFactory.Create(this, _logger);
            var lookupHandler = _appContext.ConnectorServices.CreateDataSourceLookupHandlerFactory(_placeholderReplacer!, connectorUIContext)
                .Create(_searchSettings!.DataSource!);

            var sqlStatementResult = GetSqlStatement(lookupHandler);
            if (!sqlStatementResult.IsSuccess)
            {
                return (null, sqlStatementResult.ErrorMessage);
            }
            _logger.LogInformation("SQL Query = " + sqlStatementResult.SqlStatement);

            var lookupResult = lookupHandler.ExecuteLookup(String.Empty, sqlStatementResult.SqlStatement, null);
            if (lookupResult.Result != ActionProviderResult.Success)
            {
                return (null, lookupResult.ErrorMessage);
            }

            return (lookupResult.DataTable, null);
        }

        private DataTable? ApplyResultsForSingleSelect(DataTable? previous_search_results, DataTable new_search_results)
        {
            // The old table was already detached from the grid before the search, so it can be
            // disposed here.
            previous_search_results?.Dispose();
            return new_search_results;
        }

        /// <summary>
        /// Keeps the checked rows of the previous result and appends the new rows after them.
        /// Example: a previous table has three rows and one is checked, and the new search gives
        /// four rows. The two unchecked rows are removed, the four new rows are imported after the
        /// kept one, giving five rows, and the new table is disposed.
        /// </summary>
        private DataTable? ApplyResultsForMultiSelect(DataTable? previous_search_results, DataTable? new_search_results)
        {
            if (previous_search_results != null)
            {
                RemoveUnselectedRows(previous_search_results);
            }

            // An empty new result with a previous table present shows the trimmed previous table,
            // so checked rows are not lost.
            if (new_search_results == null || (new_search_results.Rows.Count == 0 && previous_search_results != null))
            {
                return previous_search_results;
            }

            foreach (DataColumn column in new_search_results.Columns)
            {
                column.SetOrdinal(column.Ordinal);
            }

            // New rows start unchecked. The column is moved to position 0 so the check box is the
            // first grid column.
            new_search_results.Columns.Add(new DataColumn()
            {
                ColumnName = SELECTED_COLUMN,
                DataType = typeof(bool),
                DefaultValue = false,
                ReadOnly = false
            });
            new_search_results.Columns[SELECTED_COLUMN]!.SetOrdinal(0);

            // On the first search, or when nothing was kept, the new table, which already has the
            // Selected column, becomes the source.
            if (previous_search_results == null || previous_search_results.Rows.Count == 0)
            {
                previous_search_results?.Dispose();
                return new_search_results;
            }

            // ImportRow copies values into the previous table's schema, matching columns by name,
            // so each imported row arrives with Selected set to false.
            foreach (DataRow row in new_search_results.Rows)
            {
                previous_search_results.ImportRow(row);
            }

            new_search_results.Dispose();

            return previous_search_results;
        }

        private void RemoveUnselectedRows(DataTable data_table)
        {
            int selectedColumnIndex = data_table.Columns.IndexOf(SELECTED_COLUMN);
            // Walks backwards so that removing a row does not shift rows still to be visited. A
            // null or false Selected value counts as unchecked.
            for (int i = data_table.Rows.Count - 1; i >= 0; i--)
            {
                var row = data_table.Rows[i];
                if (row.IsNull(selectedColumnIndex) || (bool)row.ItemArray[selectedColumnIndex]! == false)
                {
                    data_table.Rows.Remove(row);
                }
            }
        }

        /// <summary>
        /// Applies display names, visibility and editability from ColumnsToSelect() to the bound
        /// columns, looked up by their database names. The Selected column is not in that list and
        /// stays editable.
        /// </summary>
        private void ConfigureSearchResultsColumns()
        {
            var outputColumns = _searchSettings!.ColumnsToSelect();
            foreach (var col in outputColumns)
            {
                var column = Results_DataGridView.Columns[col.Name!];
                column.HeaderText = col.FinalName;
                column.Visible = col.ShowInResults;
                column.ReadOnly = !_searchSettings.AllowEditCellValues;
            }
        }

        private void UpdateWarningLabel(string warning_message)
        {
            WarningStatus_Label.Text = warning_message;
            WarningStatus_Label.Visible = true;
        }

        /// <summary>
        /// Fills the grid and sets the row-count label and warnings. Any failure, including the
        /// ArgumentException raised for a fill error, is logged and shown in a message box rather
        /// than passed on.
        /// </summary>
        private void PerformSearch()
        {
            try
            {
                if (!SetupAndFillSearchResultsGridView(out var error))
                {
                    throw new ArgumentException(error);
                }

                // For example 1 row gives "1 result returned" and 3 rows give "3 results
                // returned".
                Results_Label.Text = $"{Results_DataGridView.RowCount} result{(Results_DataGridView.RowCount == 1 ? string.Empty : "s")} returned";
                Results_Label.Visible = true;

                switch (Results_DataGridView.RowCount)
                {
                    case 0:
                        UpdateWarningLabel("Search returned no results");
                        break;
                    case 1:
                        Results_DataGridView.Rows[0].Selected = true;
                        OK_Button.Enabled = true;
                        Results_DataGridView.Focus();
                        break;
                    default:
                        // With MaxRows 100 and 100 rows shown, the warning appears because the
                        // query's row limit may have cut off further rows. In multi-select mode
                        // the count includes kept checked rows.
                        if (_searchSettings!.MaxRows > 0 && Results_DataGridView.RowCount >= _searchSettings.MaxRows)
                            UpdateWarningLabel($"Warning: Search limit reached. Only the first {_searchSettings.MaxRows} results shown. You may need to refine your search.");
                        break;
                }

                // Clears every highlight, including the one set for a single result; RunSearch
                // re-selects the first row afterwards.
                foreach (DataGridViewRow row in Results_DataGridView.Rows)
                {
                    row.Selected = false;
                }

                Selection_Label.Visible = true;
                Results_DataGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                MessageBox.Show("Search failed with error: " + ex.Message, ApplicationInstance.ApplicationInfo.ApplicationName);
            }
        }

        /// <summary>
        /// Gets a query builder from the handler, quotes the table name, builds the statement, and
        /// then replaces placeholders in the whole text. The builder is disposed when this method
        /// returns.
        /// </summary>
        private (bool IsSuccess, string SqlStatement, string ErrorMessage) GetSqlStatement(IDataSourceLookupHandler data_source_handler)
        {
            var queryResult = data_source_handler.CreateSearchQueryBuilder();
            if (queryResult.Result != ActionProviderResult.Success)
            {
                return (false, String.Empty, queryResult.ErrorMessage!);
            }

            using var queryBuilder = queryResult.QueryBuilder;
            var tableName = _searchSettings?.TableName ?? string.Empty;
            tableName = queryBuilder.QuoteTableName(tableName);

            var sqlStatement = BuildSQLStatement(queryBuilder, tableName, _searchSettings!.MaxRows, _searchSettings!.DateDelimiter ?? string.Empty);

            sqlStatement = ReplacePlaceholders(sqlStatement);

            _logger.LogInformation("Search statement: " + sqlStatement);

            return (true, sqlStatement, String.Empty);
        }


        /// <summary>
        /// Produces "Select [prefix]columns From table[ Where ...][suffix]". As a side effect each
        /// criteria row's value and operator are written into the matching ColumnsToSearch() entry.
        /// Returns an empty string when no output columns are defined or when anything throws.
        /// </summary>
        private string BuildSQLStatement(ISearchQueryBuilder search_query_builder, string table_name, int max_rows, string date_delimiter)
        {
            try
            {

                // Create the WHERE clause based on the user entered values in the DataGridViews.
                List<string> whereClause = new List<string>();
                var searchColumns = _searchSettings!.ColumnsToSearch();

                for (int i = 0; i < Search_DataGridView.RowCount; i++)
                {
                    var dbColumnData = searchColumns[i];
                    dbColumnData.Value = Search_DataGridView[_searchValueIndex, i].Value.ToNonNullString();
                    dbColumnData.Operator = Search_DataGridView[_searchOperatorIndex, i].Value.ToString();
                    // A condition is added when a value was entered. A string column with "=" also
                    // gets one when empty, so an empty string can be searched for; other empty
                    // rows are left out.
                    if (!String.IsNullOrEmpty(dbColumnData.Value) ||
                        (DbDataType.IsStringDBType(dbColumnData.Type) && dbColumnData.Operator == "="))
                    {
                        whereClause.Add(new DbSearchConditionBuilder().CreateCondition(search_query_builder, dbColumnData.Name, dbColumnData.Type, dbColumnData.Operator,
                            dbColumnData.Value, dbColumnData.CaseType, date_delimiter));
                    }
                }

                string maxReturnedRowsPrefix = string.Empty;
                string maxReturnedRowsSuffix = string.Empty;
                // The limit goes where the dialect wants it. With max_rows 50, a Limit builder
                // gives a " Limit 50" suffix and a Top builder gives "Top 50 " right after Select;
                // max_rows of 0 or less adds nothing.
                if (max_rows > 0)
                {
                    switch (search_query_builder.RowLimitingKeyword)
                    {
                        case RowLimitingKeywords.Limit:
                            maxReturnedRowsSuffix = $" Limit {max_rows}";
                            break;
                        case RowLimitingKeywords.Top:
                            maxReturnedRowsPrefix = $"Top {max_rows} ";
                            break;
                    }
                }

                // Build the column name part of the SQL statement and quote them.
                var outputColumns = _searchSettings!.ColumnsToSelect();
                if (outputColumns.Count == 0)
                {
                    LoggingNotification.LogWarningAndShowUser("No column names have beed defined.", ApplicationInstance.ApplicationInfo.ApplicationName);
                    return string.Empty;
                }
                string quotedColumnNames = String.Join(", ", outputColumns.Select(c => search_query_builder.QuoteColumnName(c.Name)));

                // Two conditions c1 and c2 give " Where c1 And c2". With no conditions there is no
                // Where clause, so the query returns all rows up to the limit.
                string whereClausePart = whereClause.Count == 0 ? string.Empty : " Where " + String.Join(" And ", whereClause);
                string returnString = $"Select {maxReturnedRowsPrefix}{quotedColumnNames} From {table_name}{whereClausePart}{maxReturnedRowsSuffix}";
                return returnString;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return String.Empty;
            }
        }

        /// <summary>
        /// Checks every criteria row and returns false if any row fails, collecting type errors
        /// into return_error joined by newlines. In edit mode a value holding a &lt;&lt;...&gt;&gt;
        /// placeholder blocks the search with a message to the user. A Between row must contain "
        /// and " before its values are type-checked.
        /// </summary>
        private bool ReadyToSearch(out string return_error)
        {
            var returnVal = true;
            return_error = String.Empty;
            var columnsToSearch = _searchSettings!.ColumnsToSearch();
            List<string> errorsList = new List<string>(columnsToSearch.Count);
            for (int i = 0; i < Search_DataGridView.RowCount; i++)
            {
                DataGridViewRow r = Search_DataGridView.Rows[i];
                string repCriteria = r.Cells[_searchValueIndex].Value.ToNonNullString(); // We need to replace placeholders before we test for ready to search
                if (_editMode && repCriteria.IsMatchNoThrow("<<.+>>", RegexOptions.IgnoreCase, this._logger))
                {
                    LoggingNotification.LogWarningAndShowUser("Unable to test with a placeholder value in the SQL statement.\n" +
                        "Temporarily replace it with a real value and test, \n" +
                        "then if that works put your placeholder back into the SQL statement.", String.Empty);
                    returnVal = false;
                }
                else
                {
                    string returnErrorString = String.Empty;
                    string fieldName = r.Cells[_searchNameIndex].FormattedValue.ToString() ?? String.Empty;
                    string fieldOperator = r.Cells[_searchOperatorIndex].FormattedValue.ToString() ?? String.Empty;

                    if (CheckOperator(fieldName, fieldOperator, repCriteria, out returnErrorString))
                    {
                        if (!CheckCriteria(fieldName, fieldOperator, repCriteria, columnsToSearch[i].Type, ref errorsList))
                            returnVal = false;
                    }
                    else
                        returnVal = false;
                }

                // Rebuilt after each row, so the final value holds every error collected so far.
                if (errorsList.Count > 0)
                    return_error = String.Join("\n", errorsList);
            }
            return returnVal;
        }

        /// <summary>
        /// Checks one criteria value against the column type after placeholder replacement. Empty
        /// values always pass, and types other than integer, positive integer, numeric or date are
        /// not checked. For Between the text is split and each half is checked recursively with an
        /// empty operator.
        /// </summary>
        private bool CheckCriteria(string field_name, string operator_string, string criteria_text, DbDataTypes field_type, ref List<string> return_errors)
        {
            var returnVal = true;
            criteria_text = ReplacePlaceholders(criteria_text);

            // Need to handle the special case of "Between" being the operator
            if (operator_string == "Between")
            {
                // Splits only at the first " and ", case-sensitive. "1 and 5" gives "1" and "5".
                // "1 and 5 and 7" gives "1" and "5 and 7", and the second half then fails an
                // integer check.
                string[] sSplitString = criteria_text.Split(new[] { " and " },
                    2, StringSplitOptions.RemoveEmptyEntries);

                if (sSplitString.Length < 2)
                {
                    return_errors.Add(field_name + " requires the word ' and ' between the two search values.");
                    return false;
                }

                if (!CheckCriteria(field_name, String.Empty, sSplitString[0], field_type, ref return_errors))
                {
                    returnVal = false;
                }
                if (!CheckCriteria(field_name, String.Empty, sSplitString[1], field_type, ref return_errors))
                {
                    returnVal = false;
                }
            }
            else
            {
                // All other search behaviours.
                int number;
                string fieldTypeValidation = "Unknown";
                if (DbDataType.IsIntegerDBType(field_type))
                {
                    returnVal = String.IsNullOrEmpty(criteria_text) || Int32.TryParse(criteria_text, out number);
                    fieldTypeValidation = "Integer";
                }
                else if (DbDataType.IsPositiveIntegerDBType(field_type))
                {
                    number = 0;
                    // Positive integer types reject zero and negatives: "0" fails and "12" passes.
                    returnVal = String.IsNullOrEmpty(criteria_text) || (Int32.TryParse(criteria_text, out number) && number > 0);
                    fieldTypeValidation = "Integer";
                }
                else if (DbDataType.IsNumericDBType(field_type))
                {
                    double temp;
                    returnVal = String.IsNullOrEmpty(criteria_text) || Double.TryParse(criteria_text, out temp);
                    fieldTypeValidation = "Number";
                }
                else if (DbDataType.IsDateDBType(field_type))
                {
                    DateTime dt;
                    // Parsed with the current culture's date formats.
                    returnVal = String.IsNullOrEmpty(criteria_text) || DateTime.TryParse(criteria_text, out dt);
                    fieldTypeValidation = "Date";
                }

                if (!returnVal)
                {
                    return_errors.Add($"The search value '{criteria_text}' is invalid for the field {field_name} which requires a type of {fieldTypeValidation}");
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Only Between is checked here: the text must contain " and " (case-sensitive), and any
        /// other operator passes.
        /// </summary>
        private bool CheckOperator(string field_name, string operator_string, string criteria_text, out string return_error)
        {
            var returnValue = true;
            return_error = string.Empty;

            // Need to handle the special case of "Between" being the operator
            if (operator_string == "Between")
            {
                returnValue = criteria_text.Contains(" and ");
                if (!returnValue)
                {
                    return_error = field_name + " requires the word ' and ' between the two search values.";
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Rebuilds the criteria grid. It restores the settings from the default clone, recreates
        /// the four columns, and adds one row per searchable column in list order, the order the
        /// rest of the form indexes by.
        /// </summary>
        private void ResetSearchParametersGrid()
        {
            _searchSettings = _defaultSettings!.Clone();
            var outputColumns = _searchSettings.ColumnsToSearch();

            _logger.LogDebug($"Resetting Grid");
            Search_DataGridView.AllowUserToAddRows = false;
            Search_DataGridView.Columns.Clear();
            Search_DataGridView.Rows.Clear();
            _searchNameIndex = Search_DataGridView.Columns.Add("ColumnName_Column", "Column");
            Search_DataGridView.Columns[_searchNameIndex].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            Search_DataGridView.Columns[_searchNameIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            _searchOperatorIndex = Search_DataGridView.Columns.Add("Operator_Column", "Operator");
            Search_DataGridView.Columns[_searchOperatorIndex].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            Search_DataGridView.Columns[_searchOperatorIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            _searchValueIndex = Search_DataGridView.Columns.Add("Values_Column", "Value(s)");
            Search_DataGridView.Columns[_searchValueIndex].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            Search_DataGridView.Columns[_searchValueIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // Hidden column holding each row's database column name.
            _searchOriginalNameIndex = Search_DataGridView.Columns.Add("OriginalColumnName_Column", "Value(s)");
            Search_DataGridView.Columns[_searchOriginalNameIndex].Visible = false;

            if (outputColumns.Count > 0)
            {
                foreach (var search_column in outputColumns)
                {
                    // If the operator saved for the column is invalid, use the default operator for that column type, which ensures
                    // that when the search criterias grid is displayed, all columns will contain valid values for their operator.
                    if (!DbDataType.ValidOperatorsForDbDataType(search_column.Type).Any(v => String.Equals(v, search_column.Operator, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        search_column.Operator = DbDataType.DefaultOperatorForDbDataType(search_column.Type);
                    }

                    AddRow(search_column);                          // Adding the Entry-Fields for the Database Search-Settings.
                }
            }
            else
            {
                UpdateWarningLabel("No searchable columns defined");
                Search_DataGridView.Rows.Clear();
            }

            if (Search_DataGridView.RowCount > 0)
            {
                // Set focus to first Criteria cell
                Search_DataGridView.CurrentCell = Search_DataGridView[_searchValueIndex, 0];
            }
        }

        /// <summary>
        /// Cells are added in the same order as the grid columns. Outside edit mode the
        /// placeholders in the stored value are replaced before display, so the user sees and edits
        /// the resolved value.
        /// </summary>
        private void AddRow(DbColumnInfo search_column)
        {
            DataGridViewRow row = new DataGridViewRow();
            DataGridViewTextBoxCell DgvTBC_Name = new DataGridViewTextBoxCell();
            DataGridViewComboBoxCell DgvCBC_Operator = new DataGridViewComboBoxCell();
            DataGridViewTextBoxCell DgvTBC_Value = new DataGridViewTextBoxCell();
            DataGridViewTextBoxCell DgvTBC_OriginalName = new DataGridViewTextBoxCell();

            DgvTBC_Name.Value = search_column.FinalName;
            row.Cells.Add(DgvTBC_Name);
            DgvTBC_Name.ReadOnly = true;

            // The combo box is filled with the operators valid for the column type and preset to
            // the stored operator. ResetSearchParametersGrid has already made sure that operator
            // is in the list.
            FormUtil.FillCellComboBox(DgvCBC_Operator, DbDataType.ValidOperatorsForDbDataType(search_column.Type), search_column.Operator, _logger);
            row.Cells.Add(DgvCBC_Operator);

            if (_editMode)
            {
                DgvTBC_Value.Value = search_column.Value;   // Prevents replacement of placeholders... This allows easier reediting.
            }
            else
            {
                DgvTBC_Value.Value = ReplacePlaceholders(search_column.Value);  // Search Value Text
            }
            row.Cells.Add(DgvTBC_Value);

            DgvTBC_OriginalName.Value = search_column.Name;    // Column Name in DB
            row.Cells.Add(DgvTBC_OriginalName);
            DgvTBC_OriginalName.ReadOnly = true;

            Search_DataGridView.Rows.Add(row);           //Store one Row of Information
        }

        /// <summary>
        /// Joins the IncludeInOutput columns of one row in ColumnsToSelect() order. For example,
        /// values 7 and Red with delimiter "," give "7,Red".
        /// </summary>
        private string GetRowOutputValue(DataRow row, string delimiter)
        {
            var outputValues = _searchSettings!.ColumnsToSelect()
                .Where(c => c.IncludeInOutput)
                .Select(c => ObjectConverter.ToNonNullString(row[c.Name!]))
                .ToList();
            return String.Join(delimiter, outputValues);
        }

        private int ResultsGridViewSelectedRowCount()
        {
            return Results_DataGridView.Rows.Cast<DataGridViewRow>().Count(r => IsResultGridViewRowSelected(r));
        }

        private void UpdateSelectedValueMessage()
        {
            if (ResultsGridViewSelectedRowCount() > 0)
            {
                // The temporary table from GetSelectedRows is disposed once the label text is
                // built.
                using (var dataTable = GetSelectedRows())
                {
                    Selection_Label.Text = "Result Value: " + GetSelectedValue(dataTable);
                }
            }
            else
            {
                Selection_Label.Text = "(nothing selected)";
            }
        }

        /// <summary>
        /// Multi-select counts a row as chosen only when its Selected check box is true;
        /// single-select uses the grid highlight.
        /// </summary>
        private bool IsResultGridViewRowSelected(DataGridViewRow row)
        {
            bool isSelected = false;
            if (_searchSettings!.AllowMultiSelect)
            {
                if (row.Cells[SELECTED_COLUMN] != null)
                {
                    isSelected = (bool)row.Cells[SELECTED_COLUMN].Value;
                }
            }
            else
            {
                return row.Selected;
            }
            return isSelected;
        }

        /// <summary>
        /// Joins the row strings with RowDelimiter; rows "7,Red" and "9,Blue" with ";" give
        /// "7,Red;9,Blue". A null table gives an empty string.
        /// </summary>
        private string GetSelectedValue(DataTable? selected_rows)
        {
            IEnumerable<string>? results = selected_rows?.Rows.Cast<DataRow>()
                .Select(row => GetRowOutputValue(row, _searchSettings!.ColumnDelimiter));
            return string.Join(_searchSettings!.RowDelimiter, results ?? []);
        }

        /// <summary>
        /// Copies the chosen rows into a new table with the source schema. In multi-select mode the
        /// Selected column is dropped so callers see only data columns. Returns null if the grid
        /// has no DataTable source or if copying throws.
        /// </summary>
        private DataTable? GetSelectedRows()
        {
            try
            {
                if (Results_DataGridView.DataSource is DataTable dataTable)
                {
                    DataTable outputTable = dataTable.Clone();
                    foreach (DataGridViewRow row in Results_DataGridView.Rows)
                    {
                        if (IsResultGridViewRowSelected(row))
                        {
                            _logger.LogDebug($"Selected row: {row.Index}");
                            outputTable.Rows.Add((row.DataBoundItem as DataRowView)!.Row.ItemArray);
                        }
                    }

                    if (_searchSettings!.AllowMultiSelect)
                    {
                        // Remove the 'Selected' column from the output table
                        try
                        {
                            outputTable.Columns.Remove(SELECTED_COLUMN);
                        }
                        catch (Exception ex)
                        {
                            _logger.LogError("{ex}", ex);
                        }
                    }

                    return outputTable;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return null;
        }

        private string ReplacePlaceholders(string text)
        {
            // Used for displayed values, validation and the final SQL text alike, always with the
            // SingleQuotes escape setting.
            return _placeholderReplacer!.Replace(text, PlaceholderEscapes.SingleQuotes);
        }

        private void Results_DataGridView_KeyUp(object? sender, KeyEventArgs e)
        {
            // Refreshes the selection label after any key is released, since keys can move the
            // highlight.
            UpdateSelectedValueMessage();
        }

        private void Results_DataGridView_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter with at least one chosen row saves the criteria and accepts the dialog.
            // Marking it handled stops the grid from also acting on the key.
            if (e.KeyCode == Keys.Enter)
            {
                if (ResultsGridViewSelectedRowCount() > 0)
                {
                    SaveSearchColumnChanges();

                    // Just consume this enter, do not want the form to close just yet.
                    e.Handled = true;
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
            }
        }

        private void Reset_Button_Click(object? sender, EventArgs e)
        {
            // Clears the shown results first, then rebuilds the criteria from the defaults.
            ClearResultsTable();
            ResetSearchParametersGrid();
        }

        private void ClearResultsTable()
        {
            // Empties the bound table but keeps it as the DataSource, so the column layout stays.
            // In multi-select mode this also drops checked rows.
            DataTable? dataTable = (DataTable?)Results_DataGridView.DataSource;
            if (dataTable != null)
            {
                dataTable.Clear();
            }
            WarningStatus_Label.Text = string.Empty;
        }

        private void Results_DataGridView_CellValueChanged(object? sender, DataGridViewCellEventArgs e)
        {
            // Only changes in the Selected check box refresh the selection label.
            if (Results_DataGridView.Columns[e.ColumnIndex].Name == SELECTED_COLUMN)
            {
                UpdateSelectedValueMessage();
            }
        }
    }
}
