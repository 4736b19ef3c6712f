/*
 * Runs the grid processing form's find-and-replace over the results grid, its right-click context
 * menu, zooming of the image view and the cell-selection rectangle on the annotation overlay. Find
 * and replace works through the shared `_currentCell` position: `SelectCell` moves it,
 * `FindNextInstance` walks the grid from it with wrap-around, and the replace methods build on
 * that walk. The dialog values `_replaceMode`, `_findString`, `_replaceString`, `_matchCase`,
 * `_matchWholeWord` and `_searchUp` are fields passed by reference, so each opening of the dialog
 * starts from the previous search. `CreateGridMenu` must run before the first right click. It
 * builds the menu items and the grouping lists `_copyCellMenuItems`, `_rowMenuItems` and
 * `_columnMenuItems`, and the click handler then shows or hides those items for the clicked header
 * or cell.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.LineItems;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Drawing.Extensions;
using PriraTor.Primitives.Extensions;
using Microsoft.Extensions.Logging;

using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Desktop.LineItems.UI.WinForms
{
    internal partial class GridProcessing_Form : FenveTia
    {
        #region Keydown

        /// <summary>
        /// Converts the stored table position back to annotation-grid coordinates and redraws it,
        /// so the highlight follows `_selectedCell` after the grid or document changes.
        /// </summary>
        private void RedrawCellSelectRectangle()
            => DrawCellSelectRectangle(_gridDocument.Current.ConvertTableToAnnotationGridPosition(_selectedCell));

        /// <summary>
        /// Clamps the position to the recognition result's bounds and stores the clamped result
        /// back into `_selectedCell` in table coordinates before drawing. Any exception is logged
        /// and not rethrown.
        /// </summary>
        private void DrawCellSelectRectangle(AnnotationCellPosition position)
        {
            try
            {
                // With no annotation there is nothing to draw, and `_selectedCell` keeps its old
                // value.
                if (_gridAnnotation == null)
                {
                    return;
                }
                // Clamping keeps an out-of-range position, such as after a keyboard move past the
                // last column, on the nearest edge cell: column 7 with a column count of 5 becomes
                // 4.
                int col_index = position.ColumnIndex.Value.Clamp(0, _gridDocument.Current.RecognitionResult.ColumnCount - 1);
                int row_index = position.RowIndex.Value.Clamp(0, _gridDocument.Current.RecognitionResult.RowCount - 1);
                position = new AnnotationCellPosition(new AnnotationGridColumnIndex(col_index), new AnnotationGridRowIndex(row_index));
                // The clamped position is stored first, so later navigation starts from a cell
                // that exists even if drawing fails.
                _selectedCell = _gridDocument.Current.ConvertAnnotationGridToTablePosition(position);

                _gridAnnotation.DrawSelectedCell(position);
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);
            }
        }

        #endregion KeyDown

        #region Find and Replace

        private void FindReplace_Button_Click(object sender, EventArgs e)
        {
            ShowFindReplaceDialog();
        }

        /// <summary>
        /// Shows the dialog again after each single Find or Replace, so the user can step through
        /// matches one by one. The loop ends after Close, FindAll or ReplaceAll.
        /// </summary>
        private void ShowFindReplaceDialog()
        {
            // One dialog instance is reused for every pass of the loop and disposed once the loop
            // ends.
            using (var form = new FindAndReplace_Dialog(_appContext, _logger))
            {
                FindReplaceResults results;

                do
                {
                    _logger.LogInformation("Showing Find and replace dialog");
                    // The ref arguments write the user's choices back into the form fields, which
                    // are then used for the search below and prefill the next opening.
                    results = form.ShowDialog(this, ref _replaceMode, ref _findString, 
                                                ref _replaceString, ref _matchCase, 
                                                ref _matchWholeWord, ref _searchUp);

                    FindAndReplace(_findString, _replaceString, _matchCase, 
                                                _matchWholeWord, _searchUp, results);
                }
                while (results != FindReplaceResults.Close 
                        && results != FindReplaceResults.FindAll 
                        && results != FindReplaceResults.ReplaceAll);
            }
        }

        /// <summary>
        /// Dispatches the dialog result to the matching search or replace method. Single find and
        /// replace show their "not found" message, because they pass false for message suppression.
        /// </summary>
        private void FindAndReplace(string find_string, string replace_string, bool match_case,
                                        bool match_whole_word, bool search_up, 
                                        FindReplaceResults find_replace_type)
        {
            switch (find_replace_type)
            {
                case FindReplaceResults.Find:
                    FindNextInstance(find_string, search_up, match_case, match_whole_word, false);
                    break;
                case FindReplaceResults.FindAll:
                    // FindReplace scenario
                    FindAllInstances(find_string, match_case, match_whole_word);
                    break;
                case FindReplaceResults.Replace:
                    ReplaceNextInstance(find_string, replace_string, search_up, match_case, match_whole_word, false);
                    break;
                case FindReplaceResults.ReplaceAll:
                    // FindReplace scenario - should replace all matching cells
                    ReplaceAllInstances(find_string, replace_string, match_case, match_whole_word);
                    break;
                case FindReplaceResults.Close:
                    break;
            }
        }

        /// <summary>
        /// Scans every cell in row-major order and adds each match to the grid selection. It
        /// returns the number of matching cells, not the number of occurrences: a cell containing
        /// the term twice counts once.
        /// </summary>
        private int FindAllInstances(string search_string, bool match_case, bool match_whole_word)
        {
            StringComparison string_comparison;
            bool resultsfound = false;
            int results_count = 0;
            string? cell_value;

            // The selection is cleared first, because `SelectCell` with multi-select keeps
            // whatever is already selected.
            Results_DataGridView.ClearSelection();

            // Ordinal culture rules are not used; the invariant culture compares with or without
            // case depending on Match Case.
            if (match_case)
            {
                string_comparison = StringComparison.InvariantCulture;
            }
            else
            {
                string_comparison = StringComparison.InvariantCultureIgnoreCase;
            }

            for (int rows = 0; rows < Results_DataGridView.RowCount; rows++)
            {
                for (int cols = 0; cols < Results_DataGridView.ColumnCount; cols++)
                {
                    // Searches the displayed text, so formatting applied by the grid is what gets
                    // matched. A null formatted value is treated as empty.
                    cell_value = Results_DataGridView.Rows[rows].Cells[cols].FormattedValue?.ToString() ?? string.Empty;

                    // Whole-word matching only treats spaces as word boundaries. For "ab", the
                    // cells "ab", "ab cd", "cd ab" and "x ab y" match, but "abc" and "ab," do not.
                    if (match_whole_word)
                    {
                        if (cell_value.Equals(search_string, string_comparison)
                            || cell_value.StartsWith(search_string + " ", string_comparison)
                            || cell_value.EndsWith(" " + search_string, string_comparison)
                            || cell_value.IndexOf(" " + search_string + " ", string_comparison) > -1)
                        {
                            // Each hit leaves `_currentCell` on that cell, so after the scan it
                            // points to the last match found.
                            SelectCell(new DataGridColumnIndex(cols), new DataGridRowIndex(rows), true);
                            resultsfound = true;
                            results_count++;
                        }
                    }
                    else if (cell_value.IndexOf(search_string, string_comparison) > -1)
                    {
                        SelectCell(new DataGridColumnIndex(cols), new DataGridRowIndex(rows), true);
                        resultsfound = true;
                        results_count++;
                    }
                }
            }

            if (!resultsfound)
            {
                LoggingNotification.LogWarningAndShowUser($"No instances of the term '{search_string}' were found", ApplicationInstance.ApplicationInfo.ApplicationName);
            }

            return results_count;
        }

        /// <summary>
        /// Moves to the next match with `FindNextInstance`, then rewrites that one cell's value. It
        /// returns true only when a replacement was made; on any exception it logs and returns
        /// false.
        /// </summary>
        private bool ReplaceNextInstance(string search_string, string replace_string, bool search_up, bool match_case, bool match_whole_word, bool suppress_message)
        {
            string strSelectedText = string.Empty;
            StringComparison string_comparison;
            bool bMatch = false;

            try
            {
                if (match_case)
                {
                    string_comparison = StringComparison.InvariantCulture;
                }
                else
                {
                    string_comparison = StringComparison.InvariantCultureIgnoreCase;
                }

                FindNextInstance(search_string, search_up, match_case, match_whole_word, suppress_message);

                // Proceeds only when the search left exactly one cell selected. If nothing was
                // found and several cells are still selected, for example from a Find All, nothing
                // is replaced.
                if (Results_DataGridView.SelectedCells.Count == 1 && !string.IsNullOrEmpty(search_string))
                {
                    bMatch = false;
                    // The cell is checked again here because the find step can leave the previous
                    // selection unchanged when it finds nothing.
                    strSelectedText = Results_DataGridView.SelectedCells[0].FormattedValue?.ToString() ?? string.Empty;

                    if (match_whole_word)
                    {
                        if (strSelectedText.Equals(search_string, string_comparison)
                           || strSelectedText.StartsWith(search_string + " ", string_comparison)
                           || strSelectedText.EndsWith(" " + search_string, string_comparison)
                           || strSelectedText.IndexOf(" " + search_string + " ", string_comparison) > -1)
                        {
                            // Rewrites only the part of the value that matched. With search "ab"
                            // and replacement "XY": "ab" becomes "XY", "ab cd" becomes "XY cd",
                            // and "cd ab" keeps its first 3 characters "cd " and becomes "cd XY".
                            if (strSelectedText.Equals(search_string, string_comparison))
                            {
                                strSelectedText = replace_string;
                            }
                            else if (strSelectedText.StartsWith(search_string + " ", string_comparison))
                            {
                                strSelectedText = replace_string + strSelectedText.Substring(search_string.Length);
                            }
                            else if (strSelectedText.EndsWith(" " + search_string, string_comparison))
                            {
                                strSelectedText = strSelectedText.Substring(0, strSelectedText.Length - search_string.Length) + replace_string;
                            }
                            else
                            {
                                // For a match in the middle, every space-delimited occurrence in
                                // the cell is replaced in one call.
                                strSelectedText = strSelectedText.Replace(" " + search_string + " ", " " + replace_string + " ", string_comparison);
                            }

                            Results_DataGridView.SelectedCells[0].Value = strSelectedText;
                            // Deselecting the cell after writing leaves `_currentCell` on it, so
                            // the next search starts after this cell.
                            Results_DataGridView.SelectedCells[0].Selected = false;
                            bMatch = true;
                        }
                    }
                    else
                    {
                        if (strSelectedText.IndexOf(search_string, string_comparison) > -1)
                        {
                            // Without whole-word matching, every occurrence inside this cell is
                            // replaced, including occurrences inside longer words.
                            strSelectedText = strSelectedText.Replace(search_string, replace_string, string_comparison);
                            Results_DataGridView.SelectedCells[0].Value = strSelectedText;
                            Results_DataGridView.SelectedCells[0].Selected = false;
                            bMatch = true;
                        }
                    }
                }

                return bMatch;
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);
                return false;
            }
        }

        /// <summary>
        /// Counts the matches first, then replaces one cell at a time by searching downward with
        /// messages suppressed. At the end it reports how many cells were changed.
        /// </summary>
        private void ReplaceAllInstances(string search_string, string replace_string, bool match_case, bool match_whole_word)
        {
            // FindReplace scenario - should replace all matching cells
            int counter = -1;
            // Besides counting, this selects every match and shows a warning if there are none.
            // The first `ReplaceNextInstance` call below then narrows the selection to a single
            // cell.
            int instance_count = FindAllInstances(search_string, match_case, match_whole_word);   // Replacement always searches down
            // The counter starts at -1 and is increased before each attempt, so it ends equal to
            // the number of successful replacements. With 2 matches the counter goes 0 (replace),
            // 1 (replace), 2 (nothing found) and the loop exits with 2.
            do
            {
                _logger.LogTrace($"Counter: {counter} Max: {instance_count}");

                ++counter;
            }
            while (ReplaceNextInstance(search_string, replace_string, false, match_case, match_whole_word, true) && counter <= instance_count);

            LoggingNotification.LogInformationAndShowUser($"Search complete - {counter} instance(s) replaced.", ApplicationInstance.ApplicationInfo.ApplicationName);
        }

        /// <summary>
        /// Walks the grid one cell at a time from `_currentCell`, wrapping from the last cell to
        /// the first (or the reverse when searching up), until a cell matches or the walk returns
        /// to the start. A match is selected as the only selected cell.
        /// </summary>
        private void FindNextInstance(string search_string, bool search_up, bool match_case, bool match_whole_word, bool suppress_message)
        {
            StringComparison string_comparison;
            string? cell_value = string.Empty;

            if (match_case)
            {
                string_comparison = StringComparison.InvariantCulture;
            }
            else
            {
                string_comparison = StringComparison.InvariantCultureIgnoreCase;
            }

            bool results_found = false;
            // An empty grid has no cells to step through, so the method returns at once, showing
            // the message only when messages are not suppressed.
            if (Results_DataGridView.RowCount == 0 || Results_DataGridView.ColumnCount == 0)
            {
                if (suppress_message == false)
                {
                    LoggingNotification.LogInformationAndShowUser($"No instances of '{search_string}' found in results", ApplicationInstance.ApplicationInfo.ApplicationName);
                }
                return;
            }
            var current_column_index = _currentCell.ColumnIndex;
            var current_row_index = _currentCell.RowIndex;

            do
            {
                // increase/decrease cell counter
                if (search_up)
                {
                    // Searching up moves left, and from column 0 moves to the last column of the
                    // previous row. From row 0 it wraps to the last row: in a 2-row, 3-column
                    // grid, going up from (col 0, row 0) lands on (col 2, row 1).
                    if (current_column_index.Value > 0)
                    {
                        current_column_index = current_column_index.Previous();
                    }
                    else
                    {
                        current_row_index.Value = (current_row_index.Value - 1);
                        if (current_row_index.Value < 0)
                        {
                            current_row_index = new DataGridRowIndex(Results_DataGridView.RowCount - 1);
                        }
                        current_column_index = new DataGridColumnIndex(Results_DataGridView.ColumnCount - 1);
                    }
                }
                else
                {
                    // Searching down moves right, and past the last column moves to column 0 of
                    // the next row, wrapping from the last row to row 0. In a 2-row, 3-column
                    // grid, going down from (col 2, row 1) lands on (col 0, row 0).
                    if (current_column_index.Value < (Results_DataGridView.ColumnCount - 1))
                    {
                        current_column_index = current_column_index.Next();
                    }
                    else
                    {
                        current_row_index = current_row_index.Next();
                        if (current_row_index.Value >= Results_DataGridView.RowCount)
                        {
                            current_row_index = new DataGridRowIndex(0);
                        }
                        current_column_index = new DataGridColumnIndex(0);
                    }
                }

                cell_value = Results_DataGridView.Rows[current_row_index.Value].Cells[current_column_index.Value].FormattedValue?.ToString() ?? string.Empty;

                // do we have a match?
                if (match_whole_word)
                {
                    results_found = (cell_value.Equals(search_string, string_comparison)
                                        || cell_value.StartsWith(search_string + " ", string_comparison)
                                        || cell_value.EndsWith(" " + search_string, string_comparison)
                                        || cell_value.IndexOf(" " + search_string + " ", string_comparison) > -1);
                }
                else
                {
                    results_found = (cell_value.IndexOf(search_string, string_comparison) > -1);
                }

                // The start cell is only reached after every other cell has been checked. Reaching
                // it ends the walk whether or not it matches.
                if (current_row_index.Value == _currentCell.RowIndex.Value && current_column_index.Value == _currentCell.ColumnIndex.Value)
                {
                    break;
                }
            }
            while (results_found == false);           // selection reverted to original search cell - no results

            // Ending on the start cell is treated as "nothing found", so a match only in the start
            // cell is not selected again.
            if (current_row_index.Value == _currentCell.RowIndex.Value && current_column_index.Value == _currentCell.ColumnIndex.Value)
            {
                if (suppress_message == false)
                {
                    LoggingNotification.LogInformationAndShowUser($"No instances of '{search_string}' found in results", ApplicationInstance.ApplicationInfo.ApplicationName);
                }
            }
            else
            {
                SelectCell(current_column_index, current_row_index, false);
            }
        }

        /// <summary>
        /// Visits every cell, making the given cell selected. With multi-select, cells that are
        /// already selected stay selected; otherwise every other cell is deselected. `_currentCell`
        /// is set to the given position.
        /// </summary>
        private void SelectCell(DataGridColumnIndex column_index, DataGridRowIndex row_index, bool multi_select)
        {
            foreach (DataGridViewRow row in Results_DataGridView.Rows)
            {
                foreach (DataGridViewCell cell in row.Cells)
                {
                    // The given position is compared with each cell's own indexes, so an
                    // out-of-range position selects nothing new.
                    cell.Selected = (multi_select && cell.Selected) || (cell.RowIndex == row_index.Value && cell.ColumnIndex == column_index.Value);

                    if (cell.Selected)
                    {
                        _currentCell = new DataGridCellPosition(column_index, row_index);
                    }
                }
            }
        }
        #endregion

        private void GridProcessing_Form_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape cancels a grid line drag that is in progress.
            if (e.KeyCode == Keys.Escape)
            {
                CancelGridLineDrag();
            }
        }

        private void ZoomIn_ToolStripButton_Click(object sender, EventArgs e)
        {
            ZoomIn();
        }

        private void ZoomOut_ToolStripButton_Click(object sender, EventArgs e)
        {
            ZoomOut();
        }

        /// <summary>
        /// Switches to centered fit-to-control auto-resize with both scroll bars, then multiplies
        /// the current zoom by 1.25.
        /// </summary>
        private void ZoomIn()
        {
            Main_ImageXView.AutoResize = AutoResizeType.FitToControlHeightAndWidthCentered;
            Main_ImageXView.ScrollBars = ScrollBars.Both;
            Main_ImageXView.ZoomFactor *= 1.25;
        }

        /// <summary>
        /// Zoom out multiplies by 0.75, which is not the inverse of 1.25: one zoom in followed by
        /// one zoom out leaves 1.25 × 0.75 = 0.9375 of the starting zoom.
        /// </summary>
        private void ZoomOut()
        {
            Main_ImageXView.AutoResize = AutoResizeType.FitToControlHeightAndWidthCentered;
            Main_ImageXView.ScrollBars = ScrollBars.Both;
            Main_ImageXView.ZoomFactor *= 0.75;
        }

        /// <summary>
        /// Handles right clicks on cells and headers of a non-empty grid. It works out where to
        /// show the context menu and which items fit the clicked area and the document's source
        /// type, then shows the menu.
        /// </summary>
        private void Results_DataGridView_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Check if this is the right mouse button
            if (e.Button == MouseButtons.Right && Results_DataGridView.RowCount > 0 && Results_DataGridView.ColumnCount > 0)
            {
                // Commits any pending edit first, so the menu actions work on the value the user
                // typed.
                Results_DataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);

                // The raw indexes are kept in `_mouseCell` for the menu handlers, where -1 means a
                // header was clicked. Clamped copies are used only for layout and selection.
                _mouseCell = new DataGridCellPosition(new DataGridColumnIndex(e.ColumnIndex), new DataGridRowIndex(e.RowIndex));
                var clamped_column_index = new DataGridColumnIndex(e.ColumnIndex.Clamp(0, Results_DataGridView.ColumnCount - 1));
                var clamped_row_index = new DataGridRowIndex(e.RowIndex.Clamp(0, Results_DataGridView.RowCount - 1));

                //  Calculate context menu position
                Point location;

                // A row index of -1 is a click on a column header, and a column index of -1 is a
                // click on a row header. A click on the top-left corner has both at -1 and is
                // handled as a column header at column 0.
                if (e.RowIndex < 0)
                {
                    location = new Point(Results_DataGridView.GetColumnDisplayRectangle(clamped_column_index.Value, false).X, Results_DataGridView.GetColumnDisplayRectangle(clamped_column_index.Value, false).Y);
                    Results_DataGridView.CurrentCell = null;
                }
                else if (e.ColumnIndex < 0)
                {
                    location = new Point(Results_DataGridView.GetRowDisplayRectangle(clamped_row_index.Value, false).X, Results_DataGridView.GetRowDisplayRectangle(clamped_row_index.Value, false).Y);
                    Results_DataGridView.CurrentCell = null;
                }
                else
                {
                    location = new Point(Results_DataGridView.GetCellDisplayRectangle(clamped_column_index.Value, clamped_row_index.Value, false).X, Results_DataGridView.GetCellDisplayRectangle(clamped_column_index.Value, clamped_row_index.Value, false).Y);
                    SelectCell(clamped_column_index, clamped_row_index);
                }

                // The click location in the event is relative to the clicked cell, so adding the
                // cell's top-left corner gives a point in grid coordinates for showing the menu.
                location.Offset(e.Location);

                //Calculate context menu options
                var table_column_index = _gridDocument.Current.ConvertDataGridToTableColumn(new DataGridColumnIndex(e.ColumnIndex));
                // True when the column header row was clicked.
                var show_row_specific_items = e.RowIndex < 0;
                var show_row_specific_last_items = (e.RowIndex == Results_DataGridView.RowCount - 1);
                var _data_columns_count = _gridDocument.Current.DataColumnsCount;
                var allow_recognition_changes = _gridDocument.SourceType.IsRecognitionSource();
                var allow_row_insertion_deletion = _gridDocument.SourceType.IsDataSource();

                var show_column_specific_items = e.ColumnIndex < 0;
                var show_skip_columns_min_col_index_items = (e.ColumnIndex == _gridDocument.DataGridViewColumnsToSkip && _data_columns_count > 0);
                // These flags compare the table column with the data column count. With 4 data
                // columns, table column 3 is the last data column, 4 is the first column after the
                // data, and 4 or more counts as beyond the data columns.
                var show_column_specific_all_cells_items = ((table_column_index.Value == _data_columns_count - 1) && !show_column_specific_items);
                var show_column_specific_all_row_identifier_items = (table_column_index.Value == _data_columns_count && !show_column_specific_items);
                var show_row_specific_all_cells_items = table_column_index.Value >= _data_columns_count && !show_column_specific_items;
                var show_individual_cell_columns_items = e.ColumnIndex >= 0 && table_column_index.Value < 0;
                // Single-cell items apply only to a real data cell: not a row header, not a column
                // that maps to no table column, and not a column at or after the data column
                // count.
                var show_individual_cell_items = !(show_row_specific_all_cells_items | show_individual_cell_columns_items | show_column_specific_items);
                var allow_column_changes = AllowColumnChanges;
                // Format types are offered only for data cells whose column allows its input
                // format type to be set.
                var enable_format_types = show_individual_cell_items && _gridDocument.Current.ColumnDetails(table_column_index).CanSetInputFormatType;
                var show_cells = !(show_column_specific_items | show_row_specific_items | show_individual_cell_columns_items);

                _copyCellToEmpty_MenuItem.Visible = show_cells;
                _copyCellToAll_MenuItem.Visible = show_cells;
                _copySeparator_MenuItem.Visible = show_cells;
                _cellReset_MenuItem.Visible = show_cells;
                _rowReset_MenuItem.Visible = show_cells;

                _cellResetSeparator_MenuItem.Visible = show_cells;

                // The checks are refreshed before the submenu is shown, so it reflects the
                // column's current format.
                if (enable_format_types)
                {
                    SetCheckedFormatTypeMenuItem(table_column_index);
                }

                _columnFormatType_MenuItem.Visible = enable_format_types;

                //header less menu item
                _headerlessSeparator_MenuItem.Visible = show_row_specific_items && _gridDocument.SourceType.IsDocumentRecognitionSource();
                _headerless_MenuItem.Visible = show_row_specific_items && _gridDocument.SourceType.IsDocumentRecognitionSource();
                // If `Current` is null the item is unchecked, because the fallback treats the
                // table as having a header.
                _headerless_MenuItem.Checked = !(_gridDocument.Current?.HasHeader ?? true);

                _cellValidation_MenuItem.Visible = show_individual_cell_items;
                _insertRowAbove_MenuItem.Visible = allow_recognition_changes & show_row_specific_items;
                _insertRowBelow_MenuItem.Visible = allow_recognition_changes & show_row_specific_last_items;
                _splitRow_MenuItem.Visible = allow_recognition_changes;
                _duplicateRow_MenuItem.Visible = allow_row_insertion_deletion && !show_row_specific_items;
                // Merging needs at least 2 rows in the recognition result; a missing result counts
                // as 0 rows and hides the item.
                _mergeRowAbove_MenuItem.Visible = allow_recognition_changes && !show_row_specific_items && (_gridDocument.Current.RecognitionResult?.RowCount ?? 0) > 1; // Must be >1 otherwise we will end up deleting the row;
                _mergeRowBelow_MenuItem.Visible = allow_recognition_changes && !show_row_specific_last_items && (_gridDocument.Current.RecognitionResult?.RowCount ?? 0) > 1;
                _ignoreRow_MenuItem.Visible = allow_recognition_changes && !show_row_specific_items;
                _deleteRow_MenuItem.Visible = allow_recognition_changes && (show_row_specific_items | show_row_specific_last_items) && (_gridDocument.Current.RecognitionResult?.RowCount ?? 0) > 1; // Only allow if there are more than 1 rows
                _clearRow_MenuItem.Visible = allow_recognition_changes && !show_row_specific_items;

                _rowColumnSeparator_MenuItem.Visible = allow_recognition_changes;

                // Column inserts are offered at the edges of the data columns: left at the first
                // grid column after the skipped columns, right at the last data column or on a row
                // header.
                _insertColumnLeft_MenuItem.Visible = allow_column_changes && ((show_skip_columns_min_col_index_items) || show_column_specific_all_row_identifier_items);
                _insertColumnRight_MenuItem.Visible = allow_column_changes && ((show_column_specific_items) || show_column_specific_all_cells_items);

                _splitColumn_MenuItem.Visible = allow_column_changes & show_individual_cell_items;
                _mergeColumnLeft_MenuItem.Visible = allow_column_changes & show_individual_cell_items && !show_skip_columns_min_col_index_items && (_gridDocument.Current.RecognitionResult?.ColumnCount ?? 0) > 1; // Must be >1 otherwise we will end up deleting the column;
                _mergeColumnRight_MenuItem.Visible = allow_column_changes & show_individual_cell_items && !show_column_specific_all_cells_items && (_gridDocument.Current.RecognitionResult?.ColumnCount ?? 0) > 1;
                _deleteColumn_MenuItem.Visible = allow_column_changes && ((show_skip_columns_min_col_index_items) || show_column_specific_all_cells_items) && (_gridDocument.Current.RecognitionResult?.ColumnCount ?? 0) > 1; // Only allow if there are more than 1 columns
                _clearColumn_MenuItem.Visible = allow_recognition_changes && !show_column_specific_items;

                // `Available` holds the state just assigned even while the menu is closed, whereas
                // `Visible` reads false for an item that is not on screen. That makes `Available`
                // the property to count here.
                int cell_items = _copyCellMenuItems.Count((menu) => menu.Available);
                int row_items = _rowMenuItems.Count((menu) => menu.Available);
                int column_items = _columnMenuItems.Count((menu) => menu.Available);
                // This overrides the earlier assignment: the copy separator only shows when copy
                // items are visible and something follows them.
                _copySeparator_MenuItem.Visible = cell_items > 0 && (enable_format_types || (row_items + column_items) > 0);

                _columnFormatTypeSeparator_MenuItem.Visible = show_individual_cell_items;
                // Also overrides the earlier assignment, showing the divider only when both row
                // and column items are visible.
                _rowColumnSeparator_MenuItem.Visible = row_items > 0 && column_items > 0;
                _rowsSeparator_MenuItem.Visible = allow_recognition_changes;
                _deleteTrailingDataRows_MenuItem.Visible = allow_recognition_changes;

                _gridMenu.Show(Results_DataGridView, location);
            }
        }

        /// <summary>
        /// Checks the submenu item for the column's current input data type and unchecks the rest.
        /// A type outside these five leaves all five unchecked.
        /// </summary>
        private void SetCheckedFormatTypeMenuItem(TableColumnIndex column_index)
        {
            CellFormatTypes format_type = _gridDocument.Current.ColumnDetails(column_index).InputFormat.DataType;

            _anyFormatType_MenuItem.Checked = format_type == CellFormatTypes.Any;
            _currencyFormatType_MenuItem.Checked = format_type == CellFormatTypes.Currency;
            _dateFormatType_MenuItem.Checked = format_type == CellFormatTypes.Date;
            _decimalFormatType_MenuItem.Checked = format_type == CellFormatTypes.Decimal;
            _integerFormatType_MenuItem.Checked = format_type == CellFormatTypes.Integer;
        }

        /// <summary>
        /// Builds the context menu once, in display order, and records the copy, format-type, row
        /// and column items in lists that the right-click handler uses to count visible items per
        /// group.
        /// </summary>
        private void CreateGridMenu()
        {
            _copyCellToEmpty_MenuItem = _gridMenu.Items.Add("Copy cell value to empty cells in this column", null, CopyCellToEmpty_Click);
            _copyCellMenuItems.Add(_copyCellToEmpty_MenuItem);
            _copyCellToAll_MenuItem = _gridMenu.Items.Add("Copy cell value to all cells in this column", null, CopyCellToAll_Click);
            _copyCellMenuItems.Add(_copyCellToAll_MenuItem);
            // A "-" string adds a separator item.
            _copySeparator_MenuItem = _gridMenu.Items.Add("-");

            _cellReset_MenuItem = _gridMenu.Items.Add("Reset Cell Value", null, CellReset_Click);
            _rowReset_MenuItem = _gridMenu.Items.Add("Reset Row Values", null, RowReset_Click);

            _cellResetSeparator_MenuItem = _gridMenu.Items.Add("-");

            // The context menu's `Add` returns its items as menu items, and the cast gives access
            // to the drop-down list and the `Checked` property.
            _columnFormatType_MenuItem = (ToolStripMenuItem)_gridMenu.Items.Add("Column Format");
            _anyFormatType_MenuItem = (ToolStripMenuItem)_columnFormatType_MenuItem.DropDownItems.Add("Any", null, AnyFormatType_Click);
            _columnFormatTypeMenuItems.Add(_anyFormatType_MenuItem);
            _currencyFormatType_MenuItem = (ToolStripMenuItem)_columnFormatType_MenuItem.DropDownItems.Add("Currency", null, CurrencyFormatType_Click);
            _columnFormatTypeMenuItems.Add(_currencyFormatType_MenuItem);
            _dateFormatType_MenuItem = (ToolStripMenuItem)_columnFormatType_MenuItem.DropDownItems.Add("Date", null, DateFormatType_Click);
            _columnFormatTypeMenuItems.Add(_dateFormatType_MenuItem);
            _decimalFormatType_MenuItem = (ToolStripMenuItem)_columnFormatType_MenuItem.DropDownItems.Add("Decimal", null, DecimalFormatType_Click);
            _columnFormatTypeMenuItems.Add(_decimalFormatType_MenuItem);
            _integerFormatType_MenuItem = (ToolStripMenuItem)_columnFormatType_MenuItem.DropDownItems.Add("Integer", null, IntegerFormatType_Click);
            _columnFormatTypeMenuItems.Add(_integerFormatType_MenuItem);

            _cellValidation_MenuItem = _gridMenu.Items.Add("Cell Validation...", null, CellValidation_Click);
            _headerlessSeparator_MenuItem = _gridMenu.Items.Add("-");
            _headerless_MenuItem = (ToolStripMenuItem)_gridMenu.Items.Add("Headerless", null, Headerless_Click);
            _columnFormatTypeSeparator_MenuItem = _gridMenu.Items.Add("-");
            _insertRowAbove_MenuItem = _gridMenu.Items.Add("Insert row above", null, InsertRowAbove_Click);
            _rowMenuItems.Add(_insertRowAbove_MenuItem);
            _insertRowBelow_MenuItem = _gridMenu.Items.Add("Insert row below", null, InsertRowBelow_Click);
            _rowMenuItems.Add(_insertRowBelow_MenuItem);
            _splitRow_MenuItem = _gridMenu.Items.Add("Split row", null, SplitRow_Click);
            _rowMenuItems.Add(_splitRow_MenuItem);
            _duplicateRow_MenuItem = _gridMenu.Items.Add("Duplicate row", null, DuplicateRow_Click);
            _rowMenuItems.Add(_duplicateRow_MenuItem);
            _mergeRowAbove_MenuItem = _gridMenu.Items.Add("Merge with row above", null, MergeRowAbove_Click);
            _rowMenuItems.Add(_mergeRowAbove_MenuItem);
            _mergeRowBelow_MenuItem = _gridMenu.Items.Add("Merge with row below", null, MergeRowBelow_Click);
            _rowMenuItems.Add(_mergeRowBelow_MenuItem);
            _ignoreRow_MenuItem = _gridMenu.Items.Add(IGNORE_ROW_TEXT, null, IgnoreRow_Click);
            _deleteRow_MenuItem = _gridMenu.Items.Add("Delete row", null, DeleteRow_Click);
            _rowMenuItems.Add(_deleteRow_MenuItem);
            _clearRow_MenuItem = _gridMenu.Items.Add("Clear row", null, ClearRow_Click);
            _rowMenuItems.Add(_clearRow_MenuItem);
            _rowColumnSeparator_MenuItem = _gridMenu.Items.Add("-");
            _insertColumnLeft_MenuItem = _gridMenu.Items.Add("Insert column left", null, InsertColumnLeft_Click);
            _columnMenuItems.Add(_insertColumnLeft_MenuItem);
            _insertColumnRight_MenuItem = _gridMenu.Items.Add("Insert column right", null, InsertColumnRight_Click);
            _columnMenuItems.Add(_insertColumnRight_MenuItem);
            _splitColumn_MenuItem = _gridMenu.Items.Add("Split column", null, SplitColumn_Click);
            _columnMenuItems.Add(_splitColumn_MenuItem);
            _mergeColumnLeft_MenuItem = _gridMenu.Items.Add("Merge with column to the left", null, MergeColumnLeft_Click);
            _columnMenuItems.Add(_mergeColumnLeft_MenuItem);
            _mergeColumnRight_MenuItem = _gridMenu.Items.Add("Merge with column to the right", null, MergeColumnRight_Click);
            _columnMenuItems.Add(_mergeColumnRight_MenuItem);
            _deleteColumn_MenuItem = _gridMenu.Items.Add("Delete column", null, DeleteColumn_Click);
            _columnMenuItems.Add(_deleteColumn_MenuItem);
            _clearColumn_MenuItem = _gridMenu.Items.Add("Clear column", null, ClearColumn_Click);
            _columnMenuItems.Add(_clearColumn_MenuItem);
            _rowsSeparator_MenuItem = _gridMenu.Items.Add("-");
            _deleteTrailingDataRows_MenuItem = _gridMenu.Items.Add("Delete rows to bottom", null, DeleteTrailingDataRows_Click);
            // The check margin is needed for the check marks on the format types and the
            // Headerless item.
            _gridMenu.ShowCheckMargin = true;
            _gridMenu.ShowImageMargin = false;
        }

        /// <summary>
        /// Duplicates the row that was right-clicked, taken from the raw mouse position stored when
        /// the menu opened.
        /// </summary>
        private void DuplicateRow_Click(object sender, EventArgs e)
        {
            DuplicateRow(_mouseCell.RowIndex);
        }

        /// <summary>
        /// Make a copy of a row data.
        /// </summary>
        private bool DuplicateRow(DataGridRowIndex grid_row)
        {
            try
            {
                // Pending grid edits are finished first, so the copy includes the latest typed
                // values.
                FinishUpGridEditing();

                // The grid row is converted to a table row, because the document's rows and the
                // grid's rows are numbered differently.
                var table_row = _gridDocument.Current.ConvertDataGridToTableRow(grid_row);
                _gridDocument.Current.DuplicateDataRow(table_row);
                return true;
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);
                return false;
            }
        }

        /// <summary>
        /// Resets the value of the current cell when the matching context menu item is clicked.
        /// </summary>
        private void CellReset_Click(object sender, EventArgs e)
        {
            ResetCurrentCell();
        }
   }
}
