/*
 * Shows a modal search dialog with a grid of search criteria, one row for each search column in
 * the DbSearchSettings. It runs a generated SELECT against the configured data source through a
 * connector lookup handler, then lets the user pick one or more result rows. ShowSearchDialog
 * stores the settings and keeps a clone as defaults, then shows the form with SetupFormAndSearch
 * as its setup step, which rebuilds the criteria grid and may search at once. RunSearch checks the
 * criteria with ReadyToSearch, and PerformSearch then builds and executes the SQL and binds the
 * returned DataTable to the results grid. Grid row i always stands for ColumnsToSearch()[i], and
 * several methods rely on that pairing.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions.DataSource;
using PriraTor.Core.Common;
using PriraTor.Core.Data;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Connectors.Commands;
using PriraTor.Core.Kfis.Data;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Kfis.Data;
using PriraTor.Placeholders;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Dialogs
{
    /// <summary>
    /// The form's state lives in the fields below. Each run reads the current grid cells rather
    /// than cached values, so the grid is the working copy of the criteria until it is written back
    /// into _searchSettings.
    /// </summary>
    internal class DBSearch_Form : FenveTia
    {
        /// <summary>
        /// Name of the boolean check-box column added to result tables in multi-select mode.
        /// RemoveUnselectedRows, IsResultGridViewRowSelected and GetSelectedRows find it by this
        /// name, and GetSelectedRows removes it before rows go back to the caller.
        /// </summary>
        private const string SELECTED_COLUMN = "Selected";

        /// <summary>
        /// The caller's own settings object, not a copy. SaveSearchColumnChanges and
        /// BuildSQLStatement write grid values and operators into its search columns, so the caller
        /// sees those edits after the dialog closes.
        /// </summary>
        private DbSearchSettings _searchSettings;
        /// <summary>
        /// Taken once when the dialog is shown. Reset copies its search values and operators back
        /// into _searchSettings, which drops the values and operators written in by searches and OK.
        /// </summary>
        private DbSearchSettings _defaultSettings;
        /// <summary>
        /// When true, criteria cells show values with placeholders left in, a value holding a
        /// &lt;&lt;...&gt;&gt; placeholder blocks the search, and the hide-criteria auto-run is
        /// skipped.
        /// </summary>
        private bool _editMode;
        /// <summary>
        /// Used by ReplacePlaceholders on displayed criteria values, on values checked by
        /// CheckCriteria and on the finished SQL statement.
        /// </summary>
        private PlaceholderReplacer _placeholderReplacer;
        /// <summary>
        /// Column positions in Search_DataGridView, assigned by ResetSearchParametersGrid. Because
        /// the grid is cleared first, they come out as name 0, operator 1, value 2 and original
        /// name 3, the same order in which AddRow adds cells.
        /// </summary>
        private int _searchNameIndex;
        private int _searchOperatorIndex;
        private int _searchValueIndex;
        private int _searchOriginalNameIndex;
        /// <summary>
        /// Owns the ToolTip created in InitializeComponent and is disposed in Dispose.
        /// </summary>
        private IContainer? components;
        private GroupBox SearchCriteria_GroupBox;
        private DataGridView Search_DataGridView;
        private GroupBox SearchResults_GroupBox;
        private Label WarningStatus_Label;
        private DataGridView Results_DataGridView;
        private Button Cancel_Button;
        private Button OK_Button;
        private Button Reset_Button;
        private TableLayoutPanel Main_TableLayoutPanel;
        private FlowLayoutPanel Buttons_FlowLayoutPanel;
        private TableLayoutPanel SearchResults_TableLayoutPanel;
        private ToolTip Main_ToolTip;
        private Button Search_Button;
        private Label Selection_Label;
        private Label Results_Label;

        /// <summary>
        /// Only builds the controls; the dialog gets its settings and mode later, in
        /// ShowSearchDialog.
        /// </summary>
        public DBSearch_Form(AppContext app_context, ILogger logger) : base(app_context, logger)
        {
            InitializeComponent();
        }

        //***********************************************************************************
        //Events
        //***********************************************************************************
        private void Search_Button_Click(object sender, EventArgs e)
        {
            RunSearch();
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            // Writes the edited criteria into the settings before closing, so the caller keeps
            // them even when no search ran after the last edit.
            SaveSearchColumnChanges();

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Pairs grid row i with ColumnsToSearch()[i] and copies value and operator for unlocked
        /// rows only; locked rows keep what the settings already hold. The literal column indexes 2
        /// and 1 are the value and operator positions that ResetSearchParametersGrid creates.
        /// </summary>
        private void SaveSearchColumnChanges()
        {
            List<DbColumnInfo> search_columns = _searchSettings.ColumnsToSearch();
            
            for (int i = 0; i < Search_DataGridView.RowCount; i++)
            { 
                DbColumnInfo column_info = search_columns[i];
                if (column_info.State == DbColumnStates.Unlocked)
                {
                    column_info.Value = Search_DataGridView[2, i].Value.ToNonNullString();
                    column_info.Operator = Search_DataGridView[1, i].FormattedValue.ToString();
                }
            }
        }

        /// <summary>
        /// Handling this event keeps the grid from showing its own error box for a bad cell value;
        /// the problem is only logged with its row and column.
        /// </summary>
        private void Results_DataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            _logger.LogError(string.Format("A Data Error at row {0} & column {1}: {2}",e.RowIndex, e.ColumnIndex, e.Exception.Message));
        }

        /// <summary>
        /// Accepts the dialog on double-click. In multi-select mode the first highlighted row is
        /// ticked as well, so it is returned along with any rows already ticked. Unlike OK and
        /// Enter, this path does not copy the criteria grid back into the settings.
        /// </summary>
        private void Results_DataGridView_DoubleClick(object sender, EventArgs e)
        {
            if (_searchSettings.AllowMultiSelect && Results_DataGridView.SelectedRows.Count > 0)
            {
                //Double-click to select one line (in multi-select mode)
                Results_DataGridView.SelectedRows[0].Cells[SELECTED_COLUMN].Value = true;
                
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void Results_DataGridView_Click(object sender, EventArgs e)
        {
            // Refreshes the "Result Value" label after the highlight may have moved.
            UpdateSelectedValueMessage();
        }

        /// <summary>
        /// For the value column only, converts typed characters to upper or lower case according to
        /// the row's CaseType. The grid can reuse one editing TextBox across cells, so both
        /// handlers are removed first; without that, a box opened on an upper-case row would keep
        /// converting on later rows or get the handler twice.
        /// </summary>
        private void Search_DataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (Search_DataGridView.CurrentCell.ColumnIndex == _searchValueIndex)
            {
                if (e.Control is TextBox textBox)
                {
                    textBox.KeyPress -= UpperTextBox_KeyPress;
                    textBox.KeyPress -= LowerTextBox_KeyPress;

                    // The current row's index doubles as the index into ColumnsToSearch, because
                    // rows were added in that order.
                    DbCaseTypes caseType = _searchSettings.ColumnsToSearch()[Search_DataGridView.CurrentRow.Index].CaseType;

                    // Any other case type attaches no handler, so text is kept as typed.
                    switch (caseType)
                    {
                        case DbCaseTypes.UpperInsensitive:
                        case DbCaseTypes.UpperSensitive:
                            {
                                textBox.KeyPress += UpperTextBox_KeyPress;
                                break;
                            }
                        case DbCaseTypes.LowerInsensitive:
                        case DbCaseTypes.LowerSensitive:
                            {
                                textBox.KeyPress += LowerTextBox_KeyPress;
                                break;
                            }
                    }
                }
            }
        }

        private void UpperTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Replacing KeyChar changes the character the TextBox inserts.
            e.KeyChar = char.ToUpper(e.KeyChar);
        }

        private void LowerTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.KeyChar = char.ToLower(e.KeyChar);
        }

        /// <summary>
        /// KeyPreview is on, so F5 reaches the form even while a grid has focus. EndEdit commits
        /// the cell being typed in; without it the search would read the value from before the
        /// current edit.
        /// </summary>
        private void DBSearch_Form_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F5)
            {
                Search_DataGridView.EndEdit(DataGridViewDataErrorContexts.Commit);
                RunSearch();
            }
        }

        //***********************************************************************************
        //Private Methods
        //***********************************************************************************
        internal bool ShowSearchDialog(IWin32Window owner, DbSearchSettings search_settings, bool edit_mode, PlaceholderReplacer placeholder_replacer, ref string results_value, out DataTable data_table)
        {
            // Entry point for callers. The clone taken here is what Reset restores. On OK,
            // data_table and results_value are built from the selected rows; on any other result
            // data_table is null and results_value keeps its incoming value.
            _searchSettings = search_settings;
            _defaultSettings = search_settings.Clone();
            _editMode = edit_mode;
            _placeholderReplacer = placeholder_replacer;

            // SetupFormAndSearch is handed to ShowOIDialog, and only an OK result counts as
            // success.
            bool return_ok = ShowOIDialog(owner, SetupFormAndSearch) == DialogResult.OK;

            if (return_ok)
            {
                // GetSelectedRows returns null when the grid was never bound to a DataTable or
                // copying fails; GetSelectedValue then yields an empty string.
                data_table = GetSelectedRows();
                results_value = GetSelectedValue(data_table);
            }
            else
            {
                data_table = null;
            }
            return return_ok;
        }

        /// <summary>
        /// Returns true once the grid is built (and any auto-run search has finished), and false if
        /// a step throws. The exception is logged but not shown to the user.
        /// </summary>
        private bool SetupFormAndSearch()
        {
            try
            {
                _logger.LogDebug("Setting up DB Search form");

                Text = _searchSettings.SearchTitle ?? string.Empty; 
                Selection_Label.Text = string.Empty;

                // Restores default values, then rebuilds one grid row per search column, so
                // search_columns[i] below matches grid row i.
                ResetSearchParametersGrid();

                //Read-only and hide rows
                List<DbColumnInfo> search_columns = _searchSettings.ColumnsToSearch();
                
                if (search_columns != null)
                {
                    for (int i = 0; i < Search_DataGridView.RowCount; i++)
                    {
                        // Locked rows get gray, read-only operator and value cells, and are hidden
                        // when HideLockedSearchCriteria is set. BuildSQLStatement reads every grid
                        // row, hidden ones included, so their values still become conditions.
                        if (search_columns[i].State == DbColumnStates.Locked)
                        {
                            //Set column to Read-only - should come after setting the default value
                            Search_DataGridView[_searchOperatorIndex, i].ReadOnly = true;
                            Search_DataGridView[_searchOperatorIndex, i].Style.ForeColor = Color.Gray;
                            Search_DataGridView[_searchValueIndex, i].ReadOnly = true;
                            Search_DataGridView[_searchValueIndex, i].Style.ForeColor = Color.Gray;
                            Search_DataGridView.Rows[i].Visible = ! _searchSettings.HideLockedSearchCriteria;
                        }

                        // Hides the criteria and stretches the results box up to the criteria
                        // box's top while its bottom edge stays put. With the designer values
                        // (criteria top 2, results top 274, height 232, bottom 506) the results
                        // box becomes top 2, height 504.
                        if (!_editMode && _searchSettings.HideSearchCriteriaAndRunSearch)
                        {
                            //Run the search if the hide search criteria option is true and we're not editing the settings.
                            SearchCriteria_GroupBox.Visible = false;
                            Search_Button.Visible = false;

                            int bottom = SearchResults_GroupBox.Top + SearchResults_GroupBox.Height;
                            SearchResults_GroupBox.Top = SearchCriteria_GroupBox.Top;
                            SearchResults_GroupBox.Height = bottom - SearchResults_GroupBox.Top;

                            Results_DataGridView.Top = SearchResults_GroupBox.Top + 23;
                            Results_DataGridView.Height = SearchResults_GroupBox.Height - 70;
                            
                            RunSearch();
                        }
                    }
                }
                return true;
            }
            catch (Exception exc)
            {
                _logger.LogError(exc, exc.ToString());
            }
            return false;
        }

        /// <summary>
        /// Clears labels from the previous run, then searches only if every criteria row passes
        /// ReadyToSearch. Otherwise the user sees a general warning and the detailed errors go to
        /// the log.
        /// </summary>
        private void RunSearch()
        {
            string return_error = string.Empty;
            WarningStatus_Label.Visible = false;
            Selection_Label.Text = string.Empty;
            Results_Label.Text = string.Empty;

            if (ReadyToSearch(out return_error))
            {
                // The cursor is restored straight after PerformSearch, since PerformSearch catches
                // its own exceptions and always returns here.
                this.Cursor = Cursors.WaitCursor;
                PerformSearch();
                this.Cursor = Cursors.Default;

                // PerformSearch ends by deselecting every row, so the first row is highlighted
                // again here. In multi-select mode that only moves the highlight, because
                // selection there is read from the Selected column.
                if (Results_DataGridView.RowCount > 0)
                {
                    Results_DataGridView.Rows[0].Selected = true;
                    UpdateSelectedValueMessage();
                    Results_DataGridView.Focus();
                }
            }
            else
            {
                UpdateWarningLabel("Invalid search criteria");
                _logger.LogWarning("Invalid Search Criteria: " + return_error);
            }
        }

        /// <summary>
        /// Rebinds Results_DataGridView to a new search. The grid is unbound before the query so
        /// the old table can be merged or disposed. If the query fails, the grid stays unbound and
        /// error_message carries the reason. The grid is made editable so check boxes work;
        /// ConfigureSearchResultsColumns then decides whether data cells stay editable.
        /// </summary>
        private bool SetupAndFillSearchResultsGridView(DataSourceConnectionSettings data_source, out string error_message)
        {
            try
            {
                Results_DataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
                Results_DataGridView.ReadOnly = false;
                Results_DataGridView.MultiSelect = false;

                DataTable previous_search_results = (DataTable) Results_DataGridView.DataSource;
                Results_DataGridView.DataSource = null;

                (DataTable? search_results, string? return_error) = PerformSearchCore();
                 
                 if (search_results == null)
                 {
                     error_message = return_error;
                     return false;
                 }

                // Multi-select keeps ticked rows from earlier searches and appends the new rows;
                // single-select replaces the previous table.
                if (_searchSettings.AllowMultiSelect)
                {
                    Results_DataGridView.DataSource = ApplyResultsForMultiSelect(previous_search_results, search_results);
                }
                else
                {
                    Results_DataGridView.DataSource = ApplyResultsForSingleSelect(previous_search_results, search_results);
                }
                Results_DataGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
                // Must run after binding, because it finds grid columns by the DataTable column
                // names.
                ConfigureSearchResultsColumns();
                error_message = null;
                return true;
            }
            catch (Exception ex)
            {
                error_message = ex.Message; 
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Creates a lookup handler for the configured data source, builds the SQL and executes it.
        /// Returns the result table with a null error, or null with the message from whichever step
        /// failed: creating the query builder or running the lookup.
        /// </summary>
        private (DataTable search_results, string? return_error) PerformSearchCore()
        {
            // The connector UI context is built around this form and the logger, and is passed to
            // the lookup handler factory.
            ConnectorUIContext connector_ui_context = WinFormsConnectorUIContextFactory.Create(this, _logger);

            IDataSourceLookupHandlerFactory lookup_handler_factory = _appContext.ConnectorServices.CreateDataSourceLookupHandlerFactory(_placeholderReplacer, connector_ui_context);
            
            IDataSourceLookupHandler search_lookup_handler = lookup_handler_factory.Create(_searchSettings.DataSource);

            //Get sql
            (bool getSqlStatement, string search_query, string return_error_message) = GetSqlStatement(search_lookup_handler);
            
            if (!getSqlStatement)
            {
                return (null, return_error_message);
            }

            _logger.LogInformation("SQL Query = " + search_query);

            //Get search results
            DataSourceQueryLookupResult search_lookup_result = search_lookup_handler.ExecuteLookup(null, search_query, null);
            
            if (search_lookup_result.Result != ActionProviderResult.Success)
            {
                return (null, search_lookup_result.ErrorMessage);
            }

            return (search_lookup_result.DataTable, null);
        }

        /// <summary>
        /// The old table is no longer bound, so it is disposed and the new table returned as is.
        /// </summary>
        private DataTable ApplyResultsForSingleSelect(DataTable previous_search_results, DataTable new_search_results)
        {
            previous_search_results?.Dispose();

            return new_search_results;
        }

        /// <summary>
        /// Drops unticked rows from the previous table, gives the new rows a Selected column (false
        /// by default) at position 0, then imports them into the previous table. Ticked rows thus
        /// survive a new search. Example: previous 3 rows with 1 ticked, new search 5 rows gives a
        /// 6-row table with 1 ticked. An empty new result returns the ticked rows only, and a
        /// previous table left without rows is replaced by the new table.
        /// </summary>
        private DataTable ApplyResultsForMultiSelect(DataTable previous_search_results, DataTable new_search_results)
        {
            if (previous_search_results != null)
            {
                //Remove unselected rows
                RemoveUnselectedRows(previous_search_results);
            }

            if (new_search_results == null || new_search_results.Rows.Count == 0)
            {
                return previous_search_results;
            }

            foreach (DataColumn dataColumn in new_search_results.Columns)
            {
                dataColumn.SetOrdinal(dataColumn.Ordinal);
            }

            // Serves both as the user's check box and as the target column when ImportRow later
            // copies values across by column name.
            DataColumn selected_column = new DataColumn()
            {
                ColumnName = SELECTED_COLUMN,
                DataType = typeof(bool),
                DefaultValue = false,
                ReadOnly = false
            };
            new_search_results.Columns.Add(selected_column);

            //Set the selected field as the first column
            new_search_results.Columns[SELECTED_COLUMN].SetOrdinal(0);

            if (previous_search_results == null || previous_search_results.Rows.Count == 0)
            {
                previous_search_results?.Dispose();
                return new_search_results;
            }

            foreach (DataRow row in new_search_results.Rows)
            {
                previous_search_results.ImportRow(row);
            }

            // Its rows now live in the previous table, which is what gets bound.
            new_search_results.Dispose();

            return previous_search_results;
        }

        /// <summary>
        /// Walks backwards so that removing a row never shifts rows not yet visited. A row goes
        /// when its Selected value is DBNull or false.
        /// </summary>
        private void RemoveUnselectedRows(DataTable data_table)
        {
            int selected_column_index = data_table.Columns.IndexOf(SELECTED_COLUMN);

            for (int i = data_table.Rows.Count - 1; i >= 0; i--)
            {
                DataRow row = data_table.Rows[i];
                if (row.IsNull(selected_column_index) || !((bool) row.ItemArray[selected_column_index]))
                {
                    data_table.Rows.Remove(row);
                }
            }
        }

        /// <summary>
        /// For each selected column, sets the header to FinalName, hides it unless ShowInResults,
        /// and makes it read-only unless AllowEditCellValues. Grid columns are found by Name, which
        /// matches the column names in the SELECT list.
        /// </summary>
        private void ConfigureSearchResultsColumns()
        {
            foreach (DbColumnInfo column_info in _searchSettings.ColumnsToSelect())
            {
                DataGridViewColumn dataGridViewColumn = Results_DataGridView.Columns[column_info.Name];

                //Header text is overridden with the appropriate name if provided
                dataGridViewColumn.HeaderText = column_info.FinalName;
                dataGridViewColumn.Visible = column_info.ShowInResults;
                dataGridViewColumn.ReadOnly = !_searchSettings.AllowEditCellValues;

            }
        }

        /// <summary>
        /// Update Warning Label
        /// </summary>
        /// <param name="warning_message"></param>
        private void UpdateWarningLabel(string warning_message)
        {
            // Any later call overwrites the text; RunSearch hides the label at its start.
            WarningStatus_Label.Text = warning_message;
            WarningStatus_Label.Visible = true;
        }

        /// <summary>
        /// Perform search and store results in a grid view
        /// </summary>
        private void PerformSearch()
        {
            // Any failure from building or running the query is raised as an exception and shown
            // in a message box. The dialog stays open, so the user can change criteria, retry or
            // cancel.
            try
            {
                string error_message;
                //Setup and fill results gridview using tablenames of searchGridView
                if (!SetupAndFillSearchResultsGridView(_searchSettings.DataSource, out error_message))
                {
                        throw new ArgumentException(error_message);
                }

                // Example: 1 row gives "1 result returned", 3 rows give "3 results returned".
                Results_Label.Text = string.Format("{0} result{1} returned", Results_DataGridView.RowCount,Results_DataGridView.RowCount == 1 ? string.Empty : "s");
                Results_Label.Visible = true;

                // Zero rows shows a warning and one row enables OK. With more rows, a warning
                // appears once the count reaches MaxRows, because the SQL row limit stops at
                // exactly that many. With MaxRows 100, 100 rows warn and 99 do not; MaxRows 0
                // means no limit and no warning.
                switch (Results_DataGridView.RowCount)
                {
                    case 0:
                        UpdateWarningLabel("Search returned no results");
                        break;
                    case 1:
                        //Select row to finish search
                        Results_DataGridView.Rows[0].Selected = true;
                        OK_Button.Enabled = true;
                        Results_DataGridView.Focus();

                        break;
                    default:
                        if (_searchSettings.MaxRows>0 && Results_DataGridView.RowCount >= _searchSettings.MaxRows)
                        {
                            UpdateWarningLabel(string.Format("Warning: Search limit reached. Only the first {0} results shown. You may need to refine your search.", _searchSettings.MaxRows));
                        }
                        break;
                }

                //Deselect all rows
                foreach (DataGridViewRow row_to_select in Results_DataGridView.Rows)
                {
                    row_to_select.Selected = false;
                }

                //Now the results are in, make the selection label visible again
                Selection_Label.Visible = true;

                //Auto resize results columns to the size of the results
                Results_DataGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
            }
            catch (Exception ex) //We want to show the user that the search failed, so they have a chance to cancel or retry
            {
                _logger.LogError(ex, ex.ToString());
                MessageBox.Show("Search failed with error: " + ex.Message, ApplicationInstance.ApplicationInfo.ApplicationName);
            }
        }

        /// <summary>
        /// Returns success, the SQL with placeholders replaced, and the query builder's error when
        /// it can't be created. The builder is disposed when the using block ends.
        /// </summary>
        private (bool Result, string? Statement, string Error) GetSqlStatement(IDataSourceLookupHandler data_source_handler)
        {
           DataSourceQueryBuilderResult query_result = data_source_handler.CreateSearchQueryBuilder();

           if (query_result.Result != ActionProviderResult.Success)
           {
               return (false, null, query_result.ErrorMessage);
           }

            using (ISearchQueryBuilder search_query_builder = query_result.QueryBuilder)
            {
                //Create the SQL
                string valid_table_name = _searchSettings.TableName ?? string.Empty;

                // Quoting follows the data source's rules, as QuoteColumnName does for the
                // selected columns.
                valid_table_name = search_query_builder.QuoteTableName(valid_table_name);

                string sql = BuildSQLStatement(search_query_builder, valid_table_name, _searchSettings.MaxRows,
                    _searchSettings.DateDelimiter ?? string.Empty);

                //Apply the placeholders
                sql = ReplacePlaceholders(sql);

                _logger.LogInformation("Search statement: " + sql);

                return (true, sql, null);
            }
        }

        /// <summary>
        /// Builds "Select [Top n ]columns From table[ Where c1 And c2 ...][ Limit n]". It also
        /// writes each row's value and operator into the settings, locked rows included. Example:
        /// two conditions, a Limit-style builder and max_rows 50 give "Select a, b From t Where c1
        /// And c2 Limit 50". Returns an empty string when no columns are selected or a step throws.
        /// </summary>
        private string BuildSQLStatement(ISearchQueryBuilder search_query_builder, string table_name, int max_rows, string date_delimiter)
        {
            try
            {
                List<string> conditions = new List<string>();
                List<DbColumnInfo> search_columns = _searchSettings.ColumnsToSearch();

                for (int i = 0; i < Search_DataGridView.RowCount; i++)
                {
                    DbColumnInfo search_column = search_columns[i];

                    search_column.Value = Search_DataGridView[_searchValueIndex, i].Value.ToNonNullString();
                    search_column.Operator = Search_DataGridView[_searchOperatorIndex, i].Value.ToString();

                    //Create search conditions by considering populated values only, or for multi-params WHERE IS NULL clauses
                    if (!string.IsNullOrEmpty(search_column.Value) || (DbDataType.IsStringDBType(search_column.Type) && search_column.Operator == "="))
                    {
                        DbSearchConditionBuilder condition_builder = new DbSearchConditionBuilder();

                        conditions.Add(condition_builder.CreateCondition(search_query_builder, search_column.Name, search_column.Type, search_column.Operator, search_column.Value, search_column.CaseType, date_delimiter));
                    }
                }
                    
                string top_command = string.Empty;
                string limit_command = string.Empty;

                //Limit number of rows returned
                if (max_rows > 0)
                {
                    // Top goes right after Select and Limit at the very end; any other keyword
                    // adds neither, so the SQL itself has no row cap.
                    switch (search_query_builder.RowLimitingKeyword)
                    {
                        case RowLimitingKeywords.Top:
                            top_command = string.Format("Top {0} ", max_rows);
                            break;
                        case RowLimitingKeywords.Limit:
                            limit_command = string.Format(" Limit {0}", max_rows);
                            break;
                    }
                }

                List<DbColumnInfo> htmlColumnInfo = _searchSettings.ColumnsToSelect();
                
                // Columns are quoted in ColumnsToSelect order, which also fixes the order of
                // columns in the results.
                List<string> squareBracketedNames = htmlColumnInfo.Select((c) => search_query_builder.QuoteColumnName(c.Name)).ToList();

                if (squareBracketedNames.Count == 0)
                {
                    // The user is warned, and the empty statement is still handed back to
                    // GetSqlStatement.
                    LoggingNotification.LogWarningAndShowUser("No column names have beed defined.", ApplicationInstance.ApplicationInfo.ApplicationName);
                    return string.Empty;
                }

                string columns = string.Join(", ", squareBracketedNames);

                string where_condition = conditions.Count==0?string.Empty:" Where " + string.Join(" And ", conditions);
                
                string view_and_conditions = "Select " + top_command + columns + " From " + table_name + where_condition + limit_command;

                return view_and_conditions;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return string.Empty;
            }
        }

       
        /// <summary>
        /// Checks every criteria row and returns false if any fails. Type errors from CheckCriteria
        /// are joined with newlines into return_error. Rows keep being checked after a failure, so
        /// all errors are collected in one pass.
        /// </summary>
        private bool ReadyToSearch(out string return_error)
        {
            bool return_ok = true;
            
            return_error = string.Empty;

            List<DbColumnInfo> searchColumnInfoArray = _searchSettings.ColumnsToSearch();

            //Could be more than one error so build a list of strings
            List<string> collectedSearchparametersErrorStrings = new List<string>(searchColumnInfoArray.Count);
            
            for (int i = 0; i < Search_DataGridView.RowCount; i++)
            {
                DataGridViewRow row = Search_DataGridView.Rows[i];

                //Criteria is the value cell
                string criteria_text = row.Cells[_searchValueIndex].Value.ToNonNullString();

                // The pattern needs at least one character between the brackets: "<<Customer>>"
                // matches, "<<>>" does not. The warning box is shown once for each matching row.
                if (_editMode && RegexUtil.IsMatchNoThrow(criteria_text, @"<<.+>>", RegexOptions.IgnoreCase, _logger))
                {
                    //Unable to test in Edit mode because replacements still to be made
                    LoggingNotification.LogWarningAndShowUser("Unable to test with a placeholder value in the SQL statement.\nTemporarily replace it with a real value and test, \nthen if that works put your placeholder back into the SQL statement.", string.Empty);
                    return_ok = false;
                }
                else
                {   
                    string error = string.Empty;
                    // The name cell holds FinalName, so error text uses the name the user sees.
                    string field_name = row.Cells[_searchNameIndex].FormattedValue.ToString();
                    string operator_string = row.Cells[_searchOperatorIndex].FormattedValue.ToString();

                    if (CheckOperator(field_name, operator_string, criteria_text, out error))
                    {
                        // The type comes from searchColumnInfoArray[i], relying on grid rows
                        // matching the ColumnsToSearch order.
                        if (!CheckCriteria(field_name, operator_string, criteria_text, searchColumnInfoArray[i].Type, ref collectedSearchparametersErrorStrings))
                        {
                            return_ok = false;
                        }
                    }
                    else
                    {
                        return_ok = false;
                    }
                }
                // Rebuilt after each row, so the last value holds every error collected.
                if (collectedSearchparametersErrorStrings.Count > 0)
                {
                    return_error = string.Join("\n", collectedSearchparametersErrorStrings);
                }
            }
            return return_ok;
        }

        /// <summary>
        /// Replaces placeholders first, so a value is checked as its replacement. Empty values pass
        /// for every type, and types other than integer, numeric and date are not checked. A
        /// positive-integer column rejects "0" and "-5". Errors are appended to return_errors and
        /// never cleared here.
        /// </summary>
        private bool CheckCriteria(string field_name, string operator_string, string criteria_text, DbDataTypes field_type,
            ref List<string> return_errors)
        {
            bool valid_values = true;
            //Check the number of Between params are correct
            criteria_text = ReplacePlaceholders(criteria_text);

            // For Between, each part is checked by a recursive call with an empty operator, which
            // sends it through the type checks. "1 and 10" on an integer column passes, while "1
            // and x" reports 'x'.
            if (operator_string == "Between")
            {
                // At most two parts, split at the first " and ": "1 and 2 and 3" gives "1" and "2
                // and 3", and the second fails an integer check. Empty parts are dropped, so "5
                // and " leaves one part and gets the missing-word error.
                string[] rangeCheck = criteria_text.Split(new[] {" and "}, 2, StringSplitOptions.RemoveEmptyEntries);

                if (rangeCheck.Length < 2)
                {
                    return_errors.Add(field_name + " requires the word ' and ' between the two search values.");
                    return false;
                }

                if (!CheckCriteria(field_name, string.Empty, rangeCheck[0], field_type, ref return_errors))
                {
                    valid_values = false;
                }

                if (!CheckCriteria(field_name, string.Empty, rangeCheck[1], field_type, ref return_errors))
                {
                    valid_values = false;
                }
            }
            else
            {
                //Check that populated search paramters are good values for each column type
                int intCheck;
                string type = "Unknown";

                if (DbDataType.IsIntegerDBType(field_type))
                {
                    valid_values = string.IsNullOrEmpty(criteria_text) || Int32.TryParse(criteria_text, out intCheck);
                    type = "Integer";
                }
                else if (DbDataType.IsPositiveIntegerDBType(field_type))
                {
                    intCheck = 0;
                    valid_values = string.IsNullOrEmpty(criteria_text) || (Int32.TryParse(criteria_text, out intCheck) && intCheck > 0);
                    type = "Integer";
                }
                else if (DbDataType.IsNumericDBType(field_type))
                {
                    double numberValue;
                    valid_values = string.IsNullOrEmpty(criteria_text) || double.TryParse(criteria_text, out numberValue);
                    type = "Number";
                }
                else if (DbDataType.IsDateDBType(field_type))
                {
                    DateTime dateValue;
                    // Parses with the current culture's date formats.
                    valid_values = string.IsNullOrEmpty(criteria_text) || DateTime.TryParse(criteria_text, out dateValue);
                    type = "Date";
                }
                if (!valid_values)
                {
                    return_errors.Add(string.Format("The search value '{0}' is invalid for the field {1} which requires a type of {2}", criteria_text,field_name, type));
                }
            }
            return valid_values;
        }

        /// <summary>
        /// Only Between is checked, for the text " and "; every other operator passes.
        /// CheckCriteria repeats the split on the placeholder-replaced text.
        /// </summary>
        private bool CheckOperator(string field_name, string operator_string, string criteria_text, out string return_error)
        {
            bool valid_values = true;
            return_error = string.Empty;

            //Check the number of Between params are correct
            if (operator_string == "Between")
            {
                valid_values = criteria_text.Contains(" and ");
                if (!valid_values)
                {
                    return_error = field_name + " requires the word ' and ' between the two search values.";
                }
            }
            return valid_values;
        }

        /// <summary>
        /// Discards all edits by copying back the default values and operators and rebuilding the
        /// columns, which reassigns the four index fields.
        /// </summary>
        private void ResetSearchParametersGrid()
        {
            // Values and operators pair up by position, and only as many as both lists hold are
            // copied.
            List<DbColumnInfo> default_columns = _defaultSettings.ColumnsToSearch();
            List<DbColumnInfo> search_columns = _searchSettings.ColumnsToSearch();
            for (int i = 0; i < search_columns.Count && i < default_columns.Count; i++)
            {
                search_columns[i].Value = default_columns[i].Value;
                search_columns[i].Operator = default_columns[i].Operator;
            }

            _logger.LogDebug("Resetting Grid");

            Search_DataGridView.AllowUserToAddRows = false;

            // Rebuilt on every reset; Columns.Add returns each new column's index, which is 0 to 3
            // after clearing.
            Search_DataGridView.Columns.Clear();
            Search_DataGridView.Rows.Clear();

            //Add the columns
            _searchNameIndex = Search_DataGridView.Columns.Add("ColumnName_Column", "Column");
            Search_DataGridView.Columns[_searchNameIndex].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            Search_DataGridView.Columns[_searchNameIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;

            _searchOperatorIndex = Search_DataGridView.Columns.Add("Operator_Column", "Operator");
            Search_DataGridView.Columns[_searchOperatorIndex].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            Search_DataGridView.Columns[_searchOperatorIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;

            _searchValueIndex = Search_DataGridView.Columns.Add("Values_Column", "Value(s)");
            Search_DataGridView.Columns[_searchValueIndex].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            Search_DataGridView.Columns[_searchValueIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            // Hidden column holding each row's raw column Name next to the displayed FinalName.
            _searchOriginalNameIndex = Search_DataGridView.Columns.Add("OriginalColumnName_Column", "Value(s)");
            Search_DataGridView.Columns[_searchOriginalNameIndex].Visible = false;

            //Check there is at least one search field
            if (search_columns.Count > 0)
            {
                foreach (DbColumnInfo search_column in search_columns)
                {
                    //Check we have a valid operator
                    if (!DbDataType.ValidOperatorsForDbDataType(search_column.Type).Any(v =>
                            string.Equals(v, search_column.Operator, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        search_column.Operator = DbDataType.DefaultOperatorForDbDataType(search_column.Type);
                    }

                    AddRow(search_column);
                }
            }
            else //no search fields defined
            {
                UpdateWarningLabel("No searchable columns defined");
                Search_DataGridView.Rows.Clear();
            }

            if (Search_DataGridView.RowCount > 0)
            {
                //Locked values/Search settings have a read-only value so preselect the unlocked value
                Search_DataGridView.CurrentCell = Search_DataGridView[_searchValueIndex, 0];
            }
        }

        /// <summary>
        /// Adds cells in the same order as the grid's columns: name, operator, value, original
        /// name. The operator combo lists only operators valid for the type, with the current one
        /// chosen. In run mode the value cell shows the replaced text, so OK writes replaced values
        /// back into the settings; edit mode keeps the raw text, which the placeholder check in
        /// ReadyToSearch relies on.
        /// </summary>
        private void AddRow(DbColumnInfo search_column)
        {
            DataGridViewRow selectionRow = new DataGridViewRow();
            
            //Column
            DataGridViewTextBoxCell columnTextBoxCell = new DataGridViewTextBoxCell {Value = search_column.FinalName};
            
            selectionRow.Cells.Add(columnTextBoxCell);
            columnTextBoxCell.ReadOnly = true;

            //Operator
            DataGridViewComboBoxCell operatorCell = new DataGridViewComboBoxCell();
            
            FormUtil.FillCellComboBox(operatorCell, DbDataType.ValidOperatorsForDbDataType(search_column.Type), search_column.Operator, _logger);
            selectionRow.Cells.Add(operatorCell);

            //Value
            DataGridViewTextBoxCell valueTextBoxCell = new DataGridViewTextBoxCell();
            if (_editMode)
            {
                //Edit mode - just use the string
                valueTextBoxCell.Value = search_column.Value;
            }
            else
            {
                //Run mode - replace the string
                valueTextBoxCell.Value = ReplacePlaceholders(search_column.Value);
            }
            selectionRow.Cells.Add(valueTextBoxCell);

            //OriginalColumnName
            DataGridViewTextBoxCell originalColumnNameTextBoxCell = new DataGridViewTextBoxCell
            {
                Value = search_column.Name,
            };
            selectionRow.Cells.Add(originalColumnNameTextBoxCell);

            originalColumnNameTextBoxCell.ReadOnly = true;

            Search_DataGridView.Rows.Add(selectionRow);
        }

        /// <summary>
        /// Joins fields with IncludeInOutput, in ColumnsToSelect order. With Id 42 and Name "Red"
        /// and delimiter "," the result is "42,Red".
        /// </summary>
        private string GetRowOutputValue(DataRow row, string delimiter)
        {   
            var row_fields = _searchSettings.ColumnsToSelect()
                .Where(c => c.IncludeInOutput)
                .Select(c => row[c.Name].ToNonNullString())
                .ToList();

            return string.Join(delimiter, row_fields);
        }

        private int ResultsGridViewSelectedRowCount()
        {
            // Counts ticked rows in multi-select mode and highlighted rows otherwise.
            return Results_DataGridView.Rows
                .Cast<DataGridViewRow>()
                .Count(r => IsResultGridViewRowSelected(r));
        }

        private void UpdateSelectedValueMessage()
        {
            if (ResultsGridViewSelectedRowCount() > 0)
            {
                // The temporary copy of the selected rows is disposed once the label text is
                // built.
                using (DataTable selected_rows = GetSelectedRows())
                {
                    Selection_Label.Text = "Result Value: " + GetSelectedValue(selected_rows);
                }
            }
            else
            {
                Selection_Label.Text = "(nothing selected)";
            }
        }

        /// <summary>
        /// Multi-select reads the row's Selected cell; single-select uses the grid highlight.
        /// </summary>
        private bool IsResultGridViewRowSelected(DataGridViewRow row)
        {
            bool selected = false; 
            if (_searchSettings.AllowMultiSelect)
            {
                if (row.Cells[SELECTED_COLUMN] != null)
                {
                    selected = (bool)row.Cells[SELECTED_COLUMN].Value;
                }
            }
            else
            {
                return row.Selected;
            }

            return selected;
        }

        /// <summary>
        /// Rows "1,A" and "2,B" with RowDelimiter ";" give "1,A;2,B"; a null table gives an empty
        /// string.
        /// </summary>
        private string GetSelectedValue(DataTable selected_rows)
        {   
            IEnumerable<string> selectedRowsFormattedValues = 
                selected_rows?.Rows.Cast<DataRow>().Select(row => GetRowOutputValue(row, _searchSettings.ColumnDelimiter));

            return string.Join(_searchSettings.RowDelimiter, selectedRowsFormattedValues ?? Array.Empty<string>());
        }

        /// <summary>
        /// Copies the selected rows into a table with the bound table's schema (Clone copies no
        /// rows), in grid display order. In multi-select mode the Selected column is removed, so
        /// the caller gets data columns only. Returns null when the grid isn't bound to a DataTable
        /// or copying throws.
        /// </summary>
        private DataTable GetSelectedRows()
        {
            try
            {
                if (Results_DataGridView.DataSource is DataTable dataTable)
                {
                    DataTable selectedRows = dataTable.Clone();

                    foreach (DataGridViewRow row in Results_DataGridView.Rows)
                    {
                        if (IsResultGridViewRowSelected(row))
                        {
                            _logger.LogDebug(string.Format("Selected row: {0}", row.Index));

                            // Values are copied from ItemArray, so the returned table is separate
                            // from the bound one.
                            selectedRows.Rows.Add(((DataRowView)row.DataBoundItem).Row.ItemArray);
                        }
                    }

                    if (_searchSettings.AllowMultiSelect)
                    {
                        try
                        {
                            // A failure here is only logged; the table is still returned.
                            selectedRows.Columns.Remove(SELECTED_COLUMN);
                        }
                        catch (Exception exc)
                        {
                            _logger.LogError(exc, exc.ToString());
                        }
                    }

                    return selectedRows;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }

            return null;
        }

        private string ReplacePlaceholders(string text)
        {
            // Replaced values are escaped for single quotes; the third argument is passed as null.
            return _placeholderReplacer.Replace(text, PlaceholderEscapes.SingleQuotes, null);
        }

        //***********************************************************************************
        // Results part only
        //***********************************************************************************
        private void Results_DataGridView_KeyUp(object sender, KeyEventArgs e)
        {
            //Keyup so just to stop errors being popped up.
            UpdateSelectedValueMessage();
        }

        /// <summary>
        /// Enter accepts the dialog only when at least one row is selected, saving the criteria
        /// first as OK does. Handled stops the grid from also acting on the key.
        /// </summary>
        private void Results_DataGridView_KeyDown(object sender, KeyEventArgs e)
        {
            //Keydown handles the enter key press
            if (e.KeyCode == Keys.Return && ResultsGridViewSelectedRowCount() > 0)
            {
                SaveSearchColumnChanges();
                e.Handled = true;
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        //***********************************************************************************
        // Buttons part only
        //***********************************************************************************
        private void Reset_Button_Click(object sender, EventArgs e)
        {
            // Clears the results, which loses any ticked rows, then rebuilds the criteria grid
            // from the defaults taken in ShowSearchDialog.
            ClearResultsTable();
            ResetSearchParametersGrid();
        }

        /// <summary>
        /// Clear removes rows but leaves the table and its columns bound to the grid. Only the
        /// warning text is emptied; its visibility is unchanged.
        /// </summary>
        private void ClearResultsTable()
        {   
            DataTable data_table = (DataTable)Results_DataGridView.DataSource;
            if (data_table != null)
            {
                data_table.Clear();
            }
            WarningStatus_Label.Text = string.Empty;
        }

        /// <summary>
        /// Updates the selection label when a Selected check box changes; edits to other columns do
        /// not affect it.
        /// </summary>
        private void Results_DataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (Results_DataGridView.Columns[e.ColumnIndex].Name == SELECTED_COLUMN)
            {
                UpdateSelectedValueMessage();
            }
        }

        /// <summary>
        /// Disposes components, which owns the tooltip, before the base form cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. KeyPreview lets the form see F5, CancelButton with DialogResult.Cancel
        /// closes on Esc, and AcceptButton points at OK. The results grid starts read-only until
        /// the first search makes it editable.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DBSearch_Form));
            this.SearchCriteria_GroupBox = new GroupBox();
            this.Search_DataGridView = new DataGridView();
            this.SearchResults_GroupBox = new GroupBox();
            this.SearchResults_TableLayoutPanel = new TableLayoutPanel();
            this.Selection_Label = new Label();
            this.Results_DataGridView = new DataGridView();
            this.WarningStatus_Label = new Label();
            this.Cancel_Button = new Button();
            this.OK_Button = new Button();
            this.Reset_Button = new Button();
            this.Main_TableLayoutPanel = new TableLayoutPanel();
            this.Buttons_FlowLayoutPanel = new FlowLayoutPanel();
            this.Results_Label = new Label();
            this.Search_Button = new Button();
            this.Main_ToolTip = new ToolTip(this.components);
            this.SearchCriteria_GroupBox.SuspendLayout();
            ((ISupportInitialize)(this.Search_DataGridView)).BeginInit();
            this.SearchResults_GroupBox.SuspendLayout();
            this.SearchResults_TableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)(this.Results_DataGridView)).BeginInit();
            this.Main_TableLayoutPanel.SuspendLayout();
            this.Buttons_FlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // SearchCriteria_GroupBox
            // 
            this.Main_TableLayoutPanel.SetColumnSpan(this.SearchCriteria_GroupBox, 2);
            this.SearchCriteria_GroupBox.Controls.Add(this.Search_DataGridView);
            this.SearchCriteria_GroupBox.Dock = DockStyle.Fill;
            this.SearchCriteria_GroupBox.Location = new Point(2, 2);
            this.SearchCriteria_GroupBox.Margin = new Padding(2);
            this.SearchCriteria_GroupBox.Name = "SearchCriteria_GroupBox";
            this.SearchCriteria_GroupBox.Padding = new Padding(2);
            this.SearchCriteria_GroupBox.Size = new Size(497, 268);
            this.SearchCriteria_GroupBox.TabIndex = 0;
            this.SearchCriteria_GroupBox.TabStop = false;
            this.SearchCriteria_GroupBox.Text = "Search Criteria";
            // 
            // Search_DataGridView
            // 
            this.Search_DataGridView.AllowUserToAddRows = false;
            this.Search_DataGridView.AllowUserToDeleteRows = false;
            this.Search_DataGridView.AllowUserToResizeRows = false;
            this.Search_DataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.Search_DataGridView.Dock = DockStyle.Fill;
            this.Search_DataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
            this.Search_DataGridView.Location = new Point(2, 16);
            this.Search_DataGridView.Margin = new Padding(2);
            this.Search_DataGridView.MultiSelect = false;
            this.Search_DataGridView.Name = "Search_DataGridView";
            this.Search_DataGridView.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            this.Search_DataGridView.RowHeadersVisible = false;
            this.Search_DataGridView.RowTemplate.Height = 24;
            this.Search_DataGridView.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.Search_DataGridView.Size = new Size(493, 250);
            this.Search_DataGridView.TabIndex = 0;
            this.Search_DataGridView.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.Search_DataGridView_EditingControlShowing);
            // 
            // SearchResults_GroupBox
            // 
            this.SearchResults_GroupBox.AutoSize = true;
            this.Main_TableLayoutPanel.SetColumnSpan(this.SearchResults_GroupBox, 3);
            this.SearchResults_GroupBox.Controls.Add(this.SearchResults_TableLayoutPanel);
            this.SearchResults_GroupBox.Dock = DockStyle.Fill;
            this.SearchResults_GroupBox.Location = new Point(2, 274);
            this.SearchResults_GroupBox.Margin = new Padding(2);
            this.SearchResults_GroupBox.Name = "SearchResults_GroupBox";
            this.SearchResults_GroupBox.Padding = new Padding(2);
            this.SearchResults_GroupBox.Size = new Size(596, 232);
            this.SearchResults_GroupBox.TabIndex = 2;
            this.SearchResults_GroupBox.TabStop = false;
            this.SearchResults_GroupBox.Text = "Search Results";
            // 
            // SearchResults_TableLayoutPanel
            // 
            this.SearchResults_TableLayoutPanel.ColumnCount = 1;
            this.SearchResults_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.SearchResults_TableLayoutPanel.Controls.Add(this.Selection_Label, 0, 2);
            this.SearchResults_TableLayoutPanel.Controls.Add(this.Results_DataGridView, 0, 0);
            this.SearchResults_TableLayoutPanel.Controls.Add(this.WarningStatus_Label, 0, 1);
            this.SearchResults_TableLayoutPanel.Dock = DockStyle.Fill;
            this.SearchResults_TableLayoutPanel.Location = new Point(2, 16);
            this.SearchResults_TableLayoutPanel.Name = "SearchResults_TableLayoutPanel";
            this.SearchResults_TableLayoutPanel.RowCount = 3;
            this.SearchResults_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.SearchResults_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.SearchResults_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.SearchResults_TableLayoutPanel.Size = new Size(592, 214);
            this.SearchResults_TableLayoutPanel.TabIndex = 0;
            // 
            // Selection_Label
            // 
            this.Selection_Label.AutoSize = true;
            this.Selection_Label.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.Selection_Label.ForeColor = Color.Blue;
            this.Selection_Label.Location = new Point(2, 190);
            this.Selection_Label.Margin = new Padding(2, 9, 2, 9);
            this.Selection_Label.Name = "Selection_Label";
            this.Selection_Label.Size = new Size(123, 15);
            this.Selection_Label.TabIndex = 2;
            this.Selection_Label.Text = "(nothing selected)";
            this.Selection_Label.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // Results_DataGridView
            // 
            this.Results_DataGridView.AllowUserToAddRows = false;
            this.Results_DataGridView.AllowUserToDeleteRows = false;
            this.Results_DataGridView.AllowUserToResizeRows = false;
            this.Results_DataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.Results_DataGridView.Dock = DockStyle.Fill;
            this.Results_DataGridView.Location = new Point(2, 2);
            this.Results_DataGridView.Margin = new Padding(2);
            this.Results_DataGridView.Name = "Results_DataGridView";
            this.Results_DataGridView.ReadOnly = true;
            this.Results_DataGridView.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            this.Results_DataGridView.RowHeadersVisible = false;
            this.Results_DataGridView.RowTemplate.Height = 24;
            this.Results_DataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.Results_DataGridView.Size = new Size(588, 144);
            this.Results_DataGridView.TabIndex = 0;
            this.Results_DataGridView.CellValueChanged += new DataGridViewCellEventHandler(this.Results_DataGridView_CellValueChanged);
            this.Results_DataGridView.DataError += new DataGridViewDataErrorEventHandler(this.Results_DataGridView_DataError);
            this.Results_DataGridView.Click += new EventHandler(this.Results_DataGridView_Click);
            this.Results_DataGridView.DoubleClick += new EventHandler(this.Results_DataGridView_DoubleClick);
            this.Results_DataGridView.KeyDown += new KeyEventHandler(this.Results_DataGridView_KeyDown);
            this.Results_DataGridView.KeyUp += new KeyEventHandler(this.Results_DataGridView_KeyUp);
            // 
            // WarningStatus_Label
            // 
            this.WarningStatus_Label.AutoSize = true;
            this.WarningStatus_Label.Dock = DockStyle.Fill;
            this.WarningStatus_Label.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.WarningStatus_Label.ForeColor = Color.Red;
            this.WarningStatus_Label.Location = new Point(2, 157);
            this.WarningStatus_Label.Margin = new Padding(2, 9, 2, 9);
            this.WarningStatus_Label.Name = "WarningStatus_Label";
            this.WarningStatus_Label.Size = new Size(588, 15);
            this.WarningStatus_Label.TabIndex = 1;
            this.WarningStatus_Label.Text = "Warning: Search limit reached! Only the first N results shown. Please refine your search.";
            this.WarningStatus_Label.TextAlign = ContentAlignment.MiddleLeft;
            this.WarningStatus_Label.Visible = false;
            // 
            // Cancel_Button
            // 
            this.Cancel_Button.AutoSize = true;
            this.Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Cancel_Button.DialogResult = DialogResult.Cancel;
            this.Cancel_Button.Location = new Point(395, 2);
            this.Cancel_Button.Margin = new Padding(2);
            this.Cancel_Button.MinimumSize = new Size(95, 30);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new Size(95, 30);
            this.Cancel_Button.TabIndex = 2;
            this.Cancel_Button.Text = "&Cancel";
            this.Main_ToolTip.SetToolTip(this.Cancel_Button, "Cancel changes and close the form");
            this.Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            this.OK_Button.AutoSize = true;
            this.OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.OK_Button.Location = new Point(296, 2);
            this.OK_Button.Margin = new Padding(2);
            this.OK_Button.MinimumSize = new Size(95, 30);
            this.OK_Button.Name = "OK_Button";
            this.OK_Button.Size = new Size(95, 30);
            this.OK_Button.TabIndex = 1;
            this.OK_Button.Text = "&OK";
            this.Main_ToolTip.SetToolTip(this.OK_Button, "Keep the search and result settings and close the form");
            this.OK_Button.UseVisualStyleBackColor = true;
            this.OK_Button.Click += new EventHandler(this.OK_Button_Click);
            // 
            // Reset_Button
            // 
            this.Reset_Button.Anchor = AnchorStyles.Left;
            this.Reset_Button.AutoSize = true;
            this.Reset_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Reset_Button.Location = new Point(197, 2);
            this.Reset_Button.Margin = new Padding(2);
            this.Reset_Button.MinimumSize = new Size(95, 30);
            this.Reset_Button.Name = "Reset_Button";
            this.Reset_Button.Size = new Size(95, 30);
            this.Reset_Button.TabIndex = 0;
            this.Reset_Button.Text = "&Reset";
            this.Main_ToolTip.SetToolTip(this.Reset_Button, "Run Search (F5)");
            this.Reset_Button.UseVisualStyleBackColor = true;
            this.Reset_Button.Click += new EventHandler(this.Reset_Button_Click);
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.ColumnCount = 3;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.Main_TableLayoutPanel.Controls.Add(this.SearchCriteria_GroupBox, 0, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.SearchResults_GroupBox, 0, 1);
            this.Main_TableLayoutPanel.Controls.Add(this.Buttons_FlowLayoutPanel, 1, 2);
            this.Main_TableLayoutPanel.Controls.Add(this.Results_Label, 0, 2);
            this.Main_TableLayoutPanel.Controls.Add(this.Search_Button, 2, 0);
            this.Main_TableLayoutPanel.Dock = DockStyle.Fill;
            this.Main_TableLayoutPanel.Location = new Point(0, 0);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.RowCount = 3;
            this.Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.Main_TableLayoutPanel.Size = new Size(600, 548);
            this.Main_TableLayoutPanel.TabIndex = 0;
            // 
            // Buttons_FlowLayoutPanel
            // 
            this.Buttons_FlowLayoutPanel.AutoSize = true;
            this.Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.SetColumnSpan(this.Buttons_FlowLayoutPanel, 2);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Cancel_Button);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.OK_Button);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Reset_Button);
            this.Buttons_FlowLayoutPanel.Dock = DockStyle.Bottom;
            this.Buttons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
            this.Buttons_FlowLayoutPanel.Location = new Point(105, 511);
            this.Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            this.Buttons_FlowLayoutPanel.Size = new Size(492, 34);
            this.Buttons_FlowLayoutPanel.TabIndex = 3;
            this.Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // Results_Label
            // 
            this.Results_Label.Anchor = AnchorStyles.Left;
            this.Results_Label.AutoSize = true;
            this.Results_Label.Location = new Point(7, 520);
            this.Results_Label.Margin = new Padding(7, 0, 3, 0);
            this.Results_Label.Name = "Results_Label";
            this.Results_Label.Size = new Size(92, 15);
            this.Results_Label.TabIndex = 3;
            this.Results_Label.Text = "0 rows returned";
            this.Results_Label.Visible = false;
            // 
            // Search_Button
            // 
            this.Search_Button.Anchor = AnchorStyles.Left;
            this.Search_Button.AutoSize = true;
            this.Search_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Search_Button.Location = new Point(503, 121);
            this.Search_Button.Margin = new Padding(2);
            this.Search_Button.MinimumSize = new Size(95, 30);
            this.Search_Button.Name = "Search_Button";
            this.Search_Button.Size = new Size(95, 30);
            this.Search_Button.TabIndex = 1;
            this.Search_Button.Text = "&Search";
            this.Main_ToolTip.SetToolTip(this.Search_Button, "Run Search (F5)");
            this.Search_Button.UseVisualStyleBackColor = true;
            this.Search_Button.Click += new EventHandler(this.Search_Button_Click);
            // 
            // DBSearch_Form
            // 
            this.AcceptButton = this.OK_Button;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.Cancel_Button;
            this.ClientSize = new Size(600, 548);
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Margin = new Padding(2);
            this.MinimumSize = new Size(616, 586);
            this.Name = "DBSearch_Form";
            this.Text = "DB Search Form";
            this.KeyDown += new KeyEventHandler(this.DBSearch_Form_KeyDown);
            this.SearchCriteria_GroupBox.ResumeLayout(false);
            ((ISupportInitialize)(this.Search_DataGridView)).EndInit();
            this.SearchResults_GroupBox.ResumeLayout(false);
            this.SearchResults_TableLayoutPanel.ResumeLayout(false);
            this.SearchResults_TableLayoutPanel.PerformLayout();
            ((ISupportInitialize)(this.Results_DataGridView)).EndInit();
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            this.Buttons_FlowLayoutPanel.ResumeLayout(false);
            this.Buttons_FlowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
