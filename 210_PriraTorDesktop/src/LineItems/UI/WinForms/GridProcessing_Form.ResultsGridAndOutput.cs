/*
 * Handles the results and output half of the grid processing form: dragging grid lines on the
 * image, rebuilding the Results grid from the current grid document, the Output grid's summary
 * rows, the details log, test output and submit. LoadValuesIntoResultsGrid clears the grid down to
 * a hidden, frozen Include column, adds one column per header and one row per data row, then fills
 * values, status and column styles. A left-button mouse move drags the captured column or row
 * line, clamped to _dragBoundary, and any other move only sets the resize cursor. The counter
 * _ignoreColumnWidthChangeLocks and flags such as _loadingCellValue and
 * _updatingComboBoxListForCellBeginEdit are raised only around programmatic changes and lowered in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Primitives.Extensions;

namespace PriraTor.Desktop.LineItems.UI.WinForms
{
    internal partial class GridProcessing_Form : Desktop.UI.WinForms.FenveTia
    {
        /// <summary>
        /// -1 in both indexes means no drag is under way, so there is nothing to undo. Otherwise
        /// the lines go back to where they were, the selection is redrawn, and both indexes return
        /// to -1, which stops MouseMove from moving lines further.
        /// </summary>
        private void CancelGridLineDrag()
        {
            if (_dragGridColumn.Value == -1 && _dragGridRow.Value == -1) return;

            // Restore the line to it's original position
            _gridAnnotation.Reset();

            if (_selectedCell.IsValid)
            {
                // Draw the selection rectangle again
                DrawCellSelectRectangle(_gridDocument.Current.ConvertTableToAnnotationGridPosition(_selectedCell));
            }

            Cursor = Cursors.Default;
            _dragGridColumn = new Core.LineItems.AnnotationColumnLineIndex(-1);
            _dragGridRow = new Core.LineItems.AnnotationRowLineIndex(-1);
        }

        private void MouseMessageFilter_MouseMove(object? sender, MouseEventArgs e, out bool handled)
        {
            handled = false;

            // Moves over another control, or while IgnoreMouseEvents is set, are left alone;
            // handled stays false on every path.
            if (IgnoreMouseEvents || Main_ImageXView != sender) return;

            Point cursor = Main_ImageXView.ImageCursorPosition;
            if (e.Button == MouseButtons.Left)
            {
                // A drag is under way when either index is 0 or more, and the cursor shape is
                // refreshed on every move during it.
                if (_dragGridColumn.Value > -1 || _dragGridRow.Value > -1)
                {
                    SetGridDragCursor(_dragGridColumn, _dragGridRow);

                    // Clamping keeps lines inside _dragBoundary: with Top 100 and Bottom 400, a
                    // cursor at y 450 counts as 400.
                    int new_x = cursor.X.Clamp(_dragBoundary.Left, _dragBoundary.Right);
                    int new_y = cursor.Y.Clamp(_dragBoundary.Top, _dragBoundary.Bottom);
                    Point new_cursor_location = new Point(new_x, new_y);

                    // Deltas run from the last clamped position, not from where the drag began, so
                    // each move applies only its new offset. Once the cursor is pinned at a
                    // boundary the delta is zero and nothing moves.
                    if (!_dragCursorLocation.Equals(new_cursor_location))
                    {
                        int move_horz = new_cursor_location.X - _dragCursorLocation.X;
                        int move_vert = new_cursor_location.Y - _dragCursorLocation.Y;

                        // The line's table row decides whether the selected cell stretches. A
                        // selection in the previous row gets the delta as the second argument, a
                        // selection in that row gets it as the first, and any other selection is
                        // left alone. E.g. a line mapped to row 3 with move_vert 6 gives (0, 6)
                        // for a selection in row 2 and (6, 0) for one in row 3.
                        if (_dragGridRow.Value > -1 && move_vert != 0)
                        {
                            _gridAnnotation.MoveRow(_dragGridRow, move_vert);
                            var row_index = _gridDocument.Current.ConvertAnnotationRowLineToTableRow(_dragGridRow);
                            if (_selectedCell.RowIndex.Value == row_index.Previous().Value)
                            {
                                _gridAnnotation.StretchSelectedCellVertically(0, move_vert);
                            }
                            else if (_selectedCell.RowIndex.Value == row_index.Value)
                            {
                                _gridAnnotation.StretchSelectedCellVertically(move_vert, 0);
                            }
                        }

                        // Column lines follow the same rule horizontally, mapped through
                        // ConvertAnnotationColumnLineToTableRow.
                        if (_dragGridColumn.Value > -1 && move_horz != 0)
                        {
                            _gridAnnotation.MoveColumn(_dragGridColumn, move_horz);
                            var column_index = _gridDocument.Current.ConvertAnnotationColumnLineToTableRow(_dragGridColumn);
                            if (_selectedCell.ColumnIndex.Value == column_index.Previous().Value)
                            {
                                _gridAnnotation.StretchSelectedCellHorizontally(0, move_horz);
                            }
                            else if (_selectedCell.ColumnIndex.Value == column_index.Value)
                            {
                                _gridAnnotation.StretchSelectedCellHorizontally(move_horz, 0);
                            }
                        }

                        // Stored only after a real change, so the next delta starts from here.
                        _dragCursorLocation = new_cursor_location;
                    }
                }
            }
            else
            {
                // Without the left button nothing moves; the line under the cursor, if any, only
                // picks the cursor shape.
                _gridAnnotation.CursorIsOverLine(cursor, out Core.LineItems.AnnotationColumnLineIndex column_index, out Core.LineItems.AnnotationRowLineIndex row_index);
                SetGridDragCursor(column_index, row_index);
            }
        }

        /// <summary>
        /// -1 means no line under the cursor. A row line alone gives SizeNS and a column line alone
        /// gives SizeWE. Where both cross, an outer corner, with each index first or last, gives a
        /// diagonal, and any other crossing gives SizeAll.
        /// </summary>
        private void SetGridDragCursor(Core.LineItems.AnnotationColumnLineIndex over_column_line, Core.LineItems.AnnotationRowLineIndex over_row_line)
        {
            if (over_column_line.Value == -1 && over_row_line.Value == -1)
            {
                Cursor = Cursors.Default;
            }
            else if (over_column_line.Value == -1)
            {
                Cursor = Cursors.SizeNS;
            }
            else if (over_row_line.Value == -1)
            {
                Cursor = Cursors.SizeWE;
            }
            else if (
                (over_column_line.Value == 0 || over_column_line.Value == _gridAnnotation.ColumnLineCount - 1) &&
                (over_row_line.Value == 0 || over_row_line.Value == _gridAnnotation.RowLineCount - 1))
            {
                // Pairs (0, 0) and (last, last) give SizeNWSE, and the mixed corners give
                // SizeNESW. E.g. with 5 column lines and 4 row lines, (4, 0) gets SizeNESW and (4,
                // 3) gets SizeNWSE.
                if ((over_column_line.Value == 0 && over_row_line.Value == 0) ||
                    (over_column_line.Value > 0 && over_row_line.Value > 0))
                {
                    Cursor = Cursors.SizeNWSE;
                }
                else
                {
                    Cursor = Cursors.SizeNESW;
                }
            }
            else
            {
                Cursor = Cursors.SizeAll;
            }
        }

        private void ClearResultsGrid()
        {
            try
            {
                // A counter rather than a flag, so this can run inside LoadValuesIntoResultsGrid's
                // own increment; the finally lowers it even if the rebuild throws.
                _ignoreColumnWidthChangeLocks++;

                Results_DataGridView.Rows.Clear();
                Results_DataGridView.Columns.Clear();

                DataGridViewCheckBoxColumn include_column = new DataGridViewCheckBoxColumn(false)
                {
                    Name = "Include",
                    Frozen = true
                };
                // Add returns the new column's index, which is 0 after the clear; the Include
                // values are later written through it.
                _includeColumnIndex = Results_DataGridView.Columns.Add(include_column);
                include_column.Visible = false;
                // Matches the one leading Include column, which is hidden but still holds each
                // row's include flag.
                _gridDocument.DataGridViewColumnsToSkip = 1;

                Results_DataGridView.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.LightBlue;
                Results_DataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            }
            finally
            {
                _ignoreColumnWidthChangeLocks--;
            }
        }

        private void ResetInputDocument()
        {
            // Acts only when an item is selected. _isResettingInputDocument is true just while the
            // assignment below raises the combo's index change, and the remembered index goes to
            // -1 with it.
            if (InputDocument_ComboBox.SelectedIndex > -1)
            {
                // Set the combo box to blank if we need to start again from the scanned image
                _isResettingInputDocument = true;
                InputDocument_ComboBox.SelectedIndex = -1;
                _lastSelectedInputDocument = -1;
                _isResettingInputDocument = false;
            }
        }

        private bool OutputReportDetails(
            Core.LineItems.GridRecognitionResults grid_recognition_results)
        {
            WriteToDetailsInformation($"Grid Dimensions: L {grid_recognition_results.GridDimensions.Left}, T {grid_recognition_results.GridDimensions.Top}, R {grid_recognition_results.GridDimensions.Right}, B {grid_recognition_results.GridDimensions.Bottom}\r\n");
            // The #.00 format drops a leading zero, so 0.5 prints as .50 and 87.254 as 87.25.
            WriteToDetailsInformation($"Header Average Conf: {grid_recognition_results.AverageHeaderConfidence:#.00}%\r\n");
            WriteToDetailsInformation($"Header Words Found: {grid_recognition_results.HeaderWordCount}\r\n");
            WriteToDetailsInformation($"Header Dimensions: L {grid_recognition_results.HeaderDimensions.Left}, T {grid_recognition_results.HeaderDimensions.Top}, R {grid_recognition_results.HeaderDimensions.Right}, B {grid_recognition_results.HeaderDimensions.Bottom}\r\n");
            WriteToDetailsInformation($"Data Words Found: {grid_recognition_results.DataWordCount}\r\n");
            WriteToDetailsInformation($"Data Average Conf: {grid_recognition_results.AverageDataConfidence:#.00}%\r\n");
            WriteToDetailsDebug("Grid Words:\r\n-----------\r\n");

            string type = string.Empty;
            for (int i = 0; i < grid_recognition_results.GridWords.Length; i++)
            {
                var word = grid_recognition_results.GridWords[i];
                if (!string.IsNullOrEmpty(word.Text))
                {
                    // Words that CanDiscardWord accepts are Discarded. Others are Header when
                    // their Top is above the header's Bottom and Grid otherwise; e.g. with a
                    // header Bottom of 120, Top 110 is Header and Top 130 is Grid.
                    if (!grid_recognition_results.CanDiscardWord(word))
                    {
                        if (word.Top < grid_recognition_results.HeaderDimensions.Bottom)
                        {
                            type = "Header";
                        }
                        else
                        {
                            type = "Grid";
                        }
                    }
                    else
                    {
                        type = "Discarded";
                    }
                }

                // Numbered from 1 in the log, while GridWords is indexed from 0.
                WriteToDetailsDebug($"{type} Word {i + 1}: {word.Text} ({word.Confidence:0.00}%) (L {word.Left}, T {word.Top}, W {word.Width}, H {word.Height})\r\n");
            }

            WriteToDetailsInformation($"Min Avg Char Width: {grid_recognition_results.MinAverageCharWidth}\r\n");

            return true;
        }

        /// <summary>
        /// Both writers append to the details box whatever the logger's level, so debug lines show
        /// there even when the log drops them.
        /// </summary>
        private void WriteToDetailsInformation(string text)
        {
            _logger.LogInformation(text);
            Details_TextBox.Text += text;
        }

        private void WriteToDetailsDebug(string text)
        {
            _logger.LogDebug(text);
            Details_TextBox.Text += text;
        }

        private bool InitialiseResultsGrid()
        {
            try
            {
                Results_DataGridView.RowHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
                Results_DataGridView.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
                Results_DataGridView.DefaultCellStyle.Padding = new Padding(3);

                Results_DataGridView.ColumnHeadersVisible = true;
                Results_DataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
                Results_DataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

                // If the scale changed, the font refresh has already re-measured and the next call
                // finds nothing to do; that call matters when only the character limit changed.
                RefreshDataGridFontScale();
                RefreshMaxDataColumnWidth();

                Results_DataGridView.AllowUserToAddRows = false;

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        private bool InitialiseOutputGrid()
        {
            try
            {
                Output_DataGridView.RowHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
                Output_DataGridView.RowHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.TopLeft;
                Output_DataGridView.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
                Output_DataGridView.DefaultCellStyle.Padding = new Padding(3);
                Output_DataGridView.DefaultCellStyle.BackColor = GridColours.TotalBackground;
                Output_DataGridView.DefaultCellStyle.Alignment = DataGridViewContentAlignment.TopCenter;

                Output_DataGridView.ColumnHeadersVisible = false;
                Output_DataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
                Output_DataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

                Output_DataGridView.AllowUserToAddRows = false;
                Output_DataGridView.ReadOnly = true;
                Output_DataGridView.ScrollBars = ScrollBars.None;

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        private bool InitialiseOutputGridRows()
        {
            try
            {
                // Rows are added only when columns exist and no rows do yet, because a
                // DataGridView with no columns refuses new rows; a second call therefore adds
                // nothing. The four row indexes are kept for RefreshSummaryRowVisibility.
                if (Output_DataGridView.ColumnCount > 0 && Output_DataGridView.RowCount == 0)
                {
                    _totalsRow = Output_DataGridView.Rows.Add();
                    Output_DataGridView.Rows[_totalsRow].HeaderCell.Value = "Total";

                    _checkRow = Output_DataGridView.Rows.Add();
                    Output_DataGridView.Rows[_checkRow].HeaderCell.Value = "Compare to";

                    _differenceRow = Output_DataGridView.Rows.Add();
                    Output_DataGridView.Rows[_differenceRow].HeaderCell.Value = "Difference";

                    _outputHeadersRow = Output_DataGridView.Rows.Add();
                    Output_DataGridView.Rows[_outputHeadersRow].HeaderCell.Value = "Output To";

                    RefreshSummaryRowVisibility();
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Needs the row indexes set by InitialiseOutputGridRows. Each summary row shows when its
        /// flag is in GridVisibleSummaryRows, and the Output To row also shows while a new output
        /// mapping is being created. The grid itself hides when no row shows; e.g. Total |
        /// Difference shows two rows and keeps it visible.
        /// </summary>
        private void RefreshSummaryRowVisibility()
        {
            bool visible_totals_row = _currentField.GridVisibleSummaryRows.HasFlag(GridSummaryRows.Total);
            bool visible_compare_row = _currentField.GridVisibleSummaryRows.HasFlag(GridSummaryRows.CompareTo);
            bool visible_diff_row = _currentField.GridVisibleSummaryRows.HasFlag(GridSummaryRows.Difference);
            bool visible_output_headers = _currentField.GridVisibleSummaryRows.HasFlag(GridSummaryRows.OutputValues) || CreatingNewOutputMapping;

            Output_DataGridView.Rows[_totalsRow].Visible = visible_totals_row;
            Output_DataGridView.Rows[_checkRow].Visible = visible_compare_row;
            Output_DataGridView.Rows[_differenceRow].Visible = visible_diff_row;
            Output_DataGridView.Rows[_outputHeadersRow].Visible = visible_output_headers;

            Output_DataGridView.Visible = visible_totals_row || visible_compare_row || visible_diff_row || visible_output_headers;
        }

        /// <summary>
        /// Rebuilds the data font only when the field's percentage changed: the form's font size
        /// times scale / 100, so 9pt at 150 gives 13.5pt. Both grids take the new font before the
        /// old one is disposed, so neither is left holding a disposed font.
        /// </summary>
        private void RefreshDataGridFontScale()
        {
            if (_lastDataFontScale != _currentField.GridDataFontScale)
            {
                var old_data_font = _lastDataFont;
                _lastDataFont = new Font(
                            Font.Name,
                            Convert.ToSingle(Font.Size * (_currentField.GridDataFontScale / 100.0f)),
                            Font.Style,
                            Font.Unit,
                            Font.GdiCharSet,
                            Font.GdiVerticalFont);

                Results_DataGridView.Font = _lastDataFont;
                Output_DataGridView.Font = _lastDataFont;

                old_data_font?.Dispose();

                // Zeroing the cache forces a re-measure with the new font even if the character
                // limit is unchanged. The width is zeroed too, which is already the right value
                // for a limit of 0, where the refresh skips.
                _lastMaxColumnChars = 0;

                _maxDataColumnWidth = 0;
                RefreshMaxDataColumnWidth();

                _lastDataFontScale = _currentField.GridDataFontScale;
            }
        }

        /// <summary>
        /// Caches the pixel width of GridMaxColumnCharacters copies of 'W' in the results font,
        /// rounded half away from zero; a limit of 0 or less gives 0. It re-measures only when the
        /// limit differs from the last one seen, so callers reset _lastMaxColumnChars to force a
        /// new measure.
        /// </summary>
        private void RefreshMaxDataColumnWidth()
        {
            if (_lastMaxColumnChars != _currentField.GridMaxColumnCharacters)
            {
                if (_currentField.GridMaxColumnCharacters > 0)
                {
                    // The Graphics from CreateGraphics is disposed when this block ends.
                    using var gfx = Results_DataGridView.CreateGraphics();
                    _maxDataColumnWidth = Convert.ToInt32(
                        Math.Round(
                            gfx.MeasureString(new string('W', _currentField.GridMaxColumnCharacters), Results_DataGridView.Font).Width, MidpointRounding.AwayFromZero));
                }
                else
                {
                    _maxDataColumnWidth = 0;
                }

                _lastMaxColumnChars = _currentField.GridMaxColumnCharacters;
            }
        }

        private bool LoadValuesIntoResultsGrid()
        {
            try
            {
                // Held across ClearResultsGrid's own increment, so the count stays above zero for
                // the whole rebuild.
                _ignoreColumnWidthChangeLocks++;

                _logger.LogInformation("Loading Results to Grid");

                ClearResultsGrid();

                Results_DataGridView.Columns.AddRange(_gridDocument.Current.ColumnHeaders.Select(name => GenerateResultColumn(name)).ToArray());
                // One grid row fewer than the table's RowCount is added, e.g. RowCount 6 gives 5
                // rows; with RowCount 1 or less, only the columns are built.
                if (_gridDocument.Current.RowCount > 1)
                {
                    Results_DataGridView.Rows.Add(_gridDocument.Current.RowCount - 1);
                    RefreshRowLineNumbers(new Core.LineItems.DataGridRowIndex(0));
                    bool hide_rows = false;
                    // For each data row, visibility follows RowIgnored, the Include cell is set,
                    // and every column's value and status are refreshed through the table-to-grid
                    // mapping.
                    foreach (var annotation_row in _gridDocument.Current.DataRowIndexes())
                    {
                        var datagrid_row = _gridDocument.Current.ConvertTableToDataGridRow(annotation_row);
                        Results_DataGridView.Rows[datagrid_row.Value].Visible = !_gridDocument.Current.RowIgnored(annotation_row);
                        try
                        {
                            // Stop this from automatically adding complex grid processing states to the undo buffer as we are building the form
                            _loadingCellValue = true;

                            Results_DataGridView[_includeColumnIndex, datagrid_row.Value].Value = _gridDocument.Current.GetRowInclude(annotation_row);
                        }
                        finally
                        {
                            _loadingCellValue = false;
                        }

                        hide_rows |= _gridDocument.Current.RowIgnored(annotation_row);

                        for (int c = 0; c < _gridDocument.Current.ColumnCount; c++)
                        {
                            var annotation_cell = new Core.LineItems.TableCellPosition(new Core.LineItems.TableColumnIndex(c), annotation_row);
                            RefreshCellValue(annotation_cell, false);
                            RefreshCellStatus(annotation_cell);
                        }
                    }


                    // If any of the rows are set to be ignored, we need to re-number the first column cells a second time
                    if (hide_rows)
                    {
                        RefreshRowLineNumbers(new Core.LineItems.DataGridRowIndex(0));
                    }
                }

                // Runs after all rows exist and styles every row (target -1).
                RefreshColumnStyles();

                _logger.LogInformation("Results loaded");

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
            finally
            {
                _ignoreColumnWidthChangeLocks--;
            }
        }

        private bool RefreshColumnStyles() => RefreshColumnStyles(new Core.LineItems.DataGridRowIndex(-1)); // -1 means refresh all rows

        /// <summary>
        /// The column's search type picks the cell style and the minimum width: Lookup 150, Text
        /// and Numeric 5. Any other type keeps its current style and width. Read-only columns are
        /// greyed with ControlDark, and the method always returns true.
        /// </summary>
        private bool RefreshColumnStyles(Core.LineItems.DataGridRowIndex target_row)
        {
            for (int c = 0; c < _gridDocument.Current.ColumnCount; c++)
            {
                var column = new Core.LineItems.TableColumnIndex(c);
                var datagridview_column = _gridDocument.Current.ConvertTableToDataGridColumn(column);
                switch (_gridDocument.Current.ColumnDetails(column).SearchType)
                {
                    case Core.LineItems.CellSearchType.Text:
                        ApplyTextBoxCellStyleToColumn(datagridview_column, target_row);
                        Results_DataGridView.Columns[datagridview_column.Value].MinimumWidth = 5;
                        break;
                    case Core.LineItems.CellSearchType.Lookup:
                        ApplyLookupCellStyleToColumn(datagridview_column, target_row);
                        Results_DataGridView.Columns[datagridview_column.Value].MinimumWidth = 150;
                        break;
                    case Core.LineItems.CellSearchType.Numeric:
                        ApplyBrowseCellStyleToColumn(datagridview_column, target_row);
                        Results_DataGridView.Columns[datagridview_column.Value].MinimumWidth = 5;
                        break;
                }

                Results_DataGridView.Columns[datagridview_column.Value].ReadOnly = _gridDocument.Current.ColumnDetails(column).ReadOnly;
                // Editable columns get the grid's default fore colour back, so a column that stops
                // being read-only loses its grey.
                Results_DataGridView.Columns[datagridview_column.Value].DefaultCellStyle.ForeColor = _gridDocument.Current.ColumnDetails(column).ReadOnly ? SystemColors.ControlDark : Results_DataGridView.DefaultCellStyle.ForeColor;
            }

            return true;
        }

        private bool RefreshIgnoredRows(Core.LineItems.GridProcessingTable grid_table)
        {
            // Does nothing before the annotation exists. Drawing on the viewer is suspended while
            // each data row's ignore flag is copied to the annotation, and resumed in the finally
            // even on error.
            if (_gridAnnotation is not null)
            {
                try
                {
                    SuspendDrawing(Main_ImageXView);
                    foreach (var annotation_row in grid_table.DataRowIndexes())
                    {
                        _gridAnnotation.SetIgnoreRow(grid_table.ConvertTableToAnnotationGridRow(annotation_row), grid_table.RowIgnored(annotation_row));
                    }
                }
                finally
                {
                    ResumeDrawing(Main_ImageXView);
                }
            }

            return true;
        }

        private bool RefreshIgnoredDataRows(Core.LineItems.GridProcessingTable grid_table)
        {
            bool did_hide_rows = false;
            try
            {
                SuspendDrawing(Results_DataGridView);
                foreach (var annotation_row in grid_table.DataRowIndexes())
                {
                    var datagrid_row = grid_table.ConvertTableToDataGridRow(annotation_row);
                    // Visible equal to RowIgnored means the row shows the wrong way: an ignored
                    // row still visible, or a kept row hidden. Only such rows are flipped, and
                    // only then are line numbers refreshed.
                    if (Results_DataGridView.Rows[datagrid_row.Value].Visible == grid_table.RowIgnored(annotation_row))
                    {
                        did_hide_rows = true;
                        Results_DataGridView.Rows[datagrid_row.Value].Visible = !grid_table.RowIgnored(annotation_row);
                    }
                }

                // If any of the rows are set to be ignored, we need to re-number the first column cells a second time
                if (did_hide_rows)
                {
                    RefreshRowLineNumbers(new Core.LineItems.DataGridRowIndex(0));
                }
            }
            finally
            {
                ResumeDrawing(Results_DataGridView);
            }

            return true;
        }

        private DataGridViewColumn GenerateResultColumn(string name)
        {
            DataGridViewColumn result_column = new DataGridViewTextBoxColumn();
            // An empty or null name leaves Name at its default; sorting and automatic sizing are
            // off for every result column.
            if (!string.IsNullOrEmpty(name))
            {
                result_column.Name = name;
            }
            result_column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.TopCenter;
            result_column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            result_column.SortMode = DataGridViewColumnSortMode.NotSortable;
            return result_column;
        }

        private void TestOutput_MenuItem_Click(object sender, EventArgs e)
        {
            ShowOutput();
        }

        private void ShowOutput()
        {
            _gridDocument.Current.ApplyPendingUpdates(new Core.LineItems.GridProcessingTable.PendingUpdateSettings { SubmittingGrid = true });

            // Row delimiter: XML uses "\n" alone. Other formats use the field's row delimiter,
            // followed by "\n" when rows go on new lines, unless delimiters are removed. E.g. ";"
            // with new lines gives ";\n", and removal without new lines gives an empty delimiter.
            string line_delimiter = string.Empty;
            if (_currentField.GridOutputFormat == Configuration.Models.GridFileFormats.XML ||
                _currentField.GridOutputRowsOnNewLine)
            {
                line_delimiter = "\n";
            }

            if (_currentField.GridOutputFormat != Configuration.Models.GridFileFormats.XML && !_currentField.GridOutputRemoveRowDelimiters)
            {
                line_delimiter = (_currentField.GridOutputRowDelimiter ?? string.Empty) + line_delimiter;
            }

            string output = _gridDocument.OutputText(line_delimiter, _currentField.GridOutputColumnDelimiter ?? string.Empty, _currentField.GridOutputHeaderNames, _currentField.GridQuoteOutput);
            if (_currentField.GridOutputFormat == Configuration.Models.GridFileFormats.XML)
            {
                output = GetXmlOutput(_currentField, output);
            }

            MessageBox.Show(this, output, Core.Common.ApplicationInstance.ApplicationInfo.ApplicationName + " - Grid Output");
        }

        private string GetXmlOutput(Configuration.Models.KfiFieldConfiguration kfi_field, string output_text)
        {
            try
            {
                // The delimited text is parsed back into a table named after the field and written
                // as "row" elements under a node of that name. A failed parse, a false from AsXml
                // or an exception all give an empty string.
                var xml_doc = new global::PriraTor.Xml.SimpleXmlDocument(_logger);
                var doc_node = xml_doc.CreateDefaultDocumentNode(kfi_field.Name);

                var data_table_res = new global::PriraTor.Data.DataTableTextConverter(_logger).ConvertFromText(output_text, kfi_field.GridOutputColumnDelimiter, kfi_field.Name, true);
                if (data_table_res.IsSuccess && global::PriraTor.Data.DataTableXmlConverter.AsXml(data_table_res.Value, doc_node, "row"))
                {
                    return xml_doc.Text(true);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return string.Empty;
        }

        private void Submit_Button_Click(object sender, EventArgs e)
        {
            // Any open cell edit is finished first so the table has the last value; mapping
            // validation and removal of unused manual rows can each stop the submit.
            FinishUpGridEditing();

            if (!ValidateMapping())
            {
                return;
            }

            if (!RemoveUnusedManualRows())
            {
                return;
            }

            var pending_res = _gridDocument.Current.ApplyPendingUpdates(new Core.LineItems.GridProcessingTable.PendingUpdateSettings { SubmittingGrid = true });
            // && stops at the first failure, so cells and columns are validated only after pending
            // updates apply. The form closes with OK only when all three pass.
            if (pending_res && ValidateCells() && ValidateColumns())
            {
                // Update database info
                if (CreatingNewOutputMapping)
                {
                    // A new mapping builds its input document from the image width; if one was
                    // made, it becomes the only possible input document.
                    _gridDocument.Primary.GenerateInputDocument(_currentField, NewName_TextBox.Text, Description_TextBox.Text, Main_ImageXView.Image.Width, _gridDocument.PlaceholderReplacer);
                    if (_gridDocument.Primary.InputDocument is not null)
                    {
                        _gridDocument.PossibleInputDocuments.Clear();
                        _gridDocument.PossibleInputDocuments.Add(_gridDocument.Primary.InputDocument);
                    }
                }
                else
                {
                    try  // when saving changes
                    {
                        // The missing tag value and the column locations are updated before the
                        // input document store is saved.
                        UpdateMissingTagValue();

                        SaveMissingColumnLocations();

                        _profileManager.InputDocuments.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError("{ex}", ex);
                        // Only the user is told: as on Next page, a profile store error does not block
                        // submitting the grid.
                        MessageBox.Show(this, "The input document changes could not be saved.", Core.Common.ApplicationInstance.ApplicationInfo.ApplicationName);
                    }
                }

                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void GridProcessing_Form_Shown(object sender, EventArgs e)
        {
            // Runs once the form is on screen: the window is attached and the splitters set before
            // the table is prepared and shown.
            AttachThisWindowToGridDocument();
            SetSplitterDistances();

            _gridDocument.Current.PrepareForDisplay();

            ShowGrid(false);
        }

        private void Details_MenuItem_Click(object sender, EventArgs e)
        {
            Vertical_SplitContainer.Panel2Collapsed = !Vertical_SplitContainer.Panel2Collapsed;

            // The menu text is set from the collapsed state after the toggle.
            UpdateDetailsMenuItemText();
        }

        private void UpdateDetailsMenuItemText()
        {
            if (Vertical_SplitContainer.Panel2Collapsed)
            {
                Details_MenuItem.Text = "Show &Details";
            }
            else
            {
                Details_MenuItem.Text = "Hide &Details";
            }
        }

        private void Results_DataGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Records the cell being edited and draws its selection on the image. For a combo
            // cell, the items are reloaded from the table cell's list items only when they differ.
            _currentCell = new Core.LineItems.DataGridCellPosition(new Core.LineItems.DataGridColumnIndex(e.ColumnIndex), new Core.LineItems.DataGridRowIndex(e.RowIndex));
            var table_position = _gridDocument.Current.ConvertDataGridToTablePosition(_currentCell);
            DrawCellSelectRectangle(_gridDocument.Current.ConvertTableToAnnotationGridPosition(table_position));
            // Refresh the combobox list just before the user edits the cell
            if (Results_DataGridView[_currentCell.ColumnIndex.Value, _currentCell.RowIndex.Value].GetType() == typeof(System.Windows.Forms.DataGridViewComboBoxCell))
            {
                DataGridViewComboBoxCell combobox_cell = (DataGridViewComboBoxCell)Results_DataGridView[_currentCell.ColumnIndex.Value, _currentCell.RowIndex.Value];
                // A cell without list items gives an empty list, which leaves the combo with no
                // items.
                var lookup_values = _gridDocument.Current.Cell(table_position).ListItems?.Select(i => i.DisplayValue).ToList() ?? new List<string>();
                if (ComboBoxListNeedsUpdating(combobox_cell, lookup_values))
                {
                    _updatingComboBoxListForCellBeginEdit = true;
                    try
                    {
                        // A null value counts as an empty string in the Contains check below.
                        string? old_value = (string?)combobox_cell.Value ?? string.Empty;
                        // Value is cleared before Items so the cell never holds a value its item
                        // list lacks during the swap.
                        combobox_cell.Value = null;
                        combobox_cell.Items.Clear();
                        combobox_cell.Items.AddRange(lookup_values.ToArray());

                        if (lookup_values.Contains(old_value))
                        {
                            // If we need to, reselect the old value
                            combobox_cell.Value = old_value;
                        }
                        else
                        {
                            // Have to set this back to null for the DataGridView to deem it dirty for committing (next step)
                            combobox_cell.Value = null;
                        }
                    }
                    finally
                    {
                        _updatingComboBoxListForCellBeginEdit = false;
                    }
                }
            }
        }

        /// <summary>
        /// Compares counts, then items in order with Equals, so the same values in another order
        /// count as changed: [A, B] against [B, A] returns true.
        /// </summary>
        private bool ComboBoxListNeedsUpdating(DataGridViewComboBoxCell combobox_cell, List<string> lookup_values)
        {
            if (lookup_values == null) return false;

            // Determine if the drop down changed
            if (combobox_cell.Items.Count != lookup_values.Count) return true;

            for (int i = 0; i < combobox_cell.Items.Count; i++)
            {
                if (!combobox_cell.Items[i].Equals(lookup_values[i])) return true;
            }

            return false;
        }
    }
}
