/*
 * Handles the context-menu commands of the results grid and the image view: resetting, clearing
 * and copying cell values, setting column formats and validation, and inserting, deleting,
 * merging, splitting and ignoring rows and columns. Grid handlers start from _mouseCell, and image
 * handlers start from _lineMenuTargetLocation or the targeted line or cell. Each converts between
 * data-grid, table and annotation indexes through _gridDocument.Current. Structural edits call
 * FinishUpGridEditing first, then change _gridAnnotation and then the current grid document so
 * both stay in step, and end by refreshing headers, row numbers or the selection. Most of them log
 * exceptions and return false instead of throwing.
 */
using PriraTor.Collections.Extensions;
using PriraTor.Core.LineItems;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.LineItems.UI.WinForms;


internal partial class GridProcessing_Form
{
    /// <summary>
    /// Restores the cell under the mouse through the document's ResetCell, then redraws that one
    /// cell's value and status.
    /// </summary>
    private void ResetCurrentCell()
    {
        try
        {
            // Edit mode is switched to programmatic so refreshing the cell cannot open an editor;
            // the finally block puts keystroke/F2 editing back even if a step throws.
            Results_DataGridView.EditMode = DataGridViewEditMode.EditProgrammatically;
            // Any edit in progress is committed before the reset, so it cannot be written back
            // over the reset value afterwards.
            FinishUpGridEditing();
            var currentCell = _gridDocument.Current.ConvertDataGridToTablePosition(_mouseCell);
            var lines = _gridDocument.Current.ResetCell(currentCell);
            RefreshCellValue(currentCell, true);
            RefreshCellStatus(currentCell);
        }
        finally
        {
            Results_DataGridView.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
        }
    }

    private void RowReset_Click(object? sender, EventArgs e)
    {
        ResetCurrentRow();
    }

    /// <summary>
    /// Resets the whole table row under the mouse, then refreshes value and status for every cell
    /// position the document reports for that row.
    /// </summary>
    private void ResetCurrentRow()
    {
        try
        {
            // Same programmatic edit-mode guard as ResetCurrentCell, restored in the finally
            // block.
            Results_DataGridView.EditMode = DataGridViewEditMode.EditProgrammatically;

            FinishUpGridEditing();
            var current = _gridDocument.Current.ConvertDataGridToTablePosition(_mouseCell);
            var reset = _gridDocument.Current.ResetRow((current.RowIndex));
            foreach (var resetCell in _gridDocument.Current.GetRowCellPositions(current.RowIndex))
            {
                RefreshCellValue(resetCell, true);
                RefreshCellStatus(resetCell);
            }
        }
        finally
        {
            Results_DataGridView.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
        }
    }

    /// <summary>
    /// Builds the menu shown on grid lines in the image; the menu items are kept in fields and
    /// their handlers read the targeted line or _lineMenuTargetLocation.
    /// </summary>
    private void CreateGridLinesMenu()
    {
        _insertColumnLine_MenuItem = _gridLinesMenu.Items.Add("Insert column", null, InsertColumnLine_Click);
        _deleteColumnLine_MenuItem = _gridLinesMenu.Items.Add("Delete column", null, DeleteColumnLine_Click);
        _insertRowLine_MenuItem = _gridLinesMenu.Items.Add("Insert row", null, InsertRowLine_Click);
        _deleteRowLine_MenuItem = _gridLinesMenu.Items.Add("Delete row", null, DeleteRowLine_Click);
        _deleteTrailingRows_MenuItem = _gridLinesMenu.Items.Add("Delete rows to bottom", null, DeleteTrailingImageRows_Click);
        // The ignore item takes its text from IGNORE_ROW_TEXT rather than a literal.
        _toggleIgnoreRow_MenuItem = _gridLinesMenu.Items.Add(IGNORE_ROW_TEXT, null, ToggleIgnoreRowLine_Click);

        // No item carries a check mark or an image, so both margins are turned off.
        _gridLinesMenu.ShowCheckMargin = false;
        _gridLinesMenu.ShowImageMargin = false;
    }

    /// <summary>
    /// Adapts the image viewer's own context menu: existing items stay visible only if they are the
    /// first item or a separator, and insert-line items are appended.
    /// </summary>
    private void CreateImageMenu()
    {
        foreach (ToolStripItem item in Main_ImageXView.ContextMenuStrip.Items)
        {
            var index = Main_ImageXView.ContextMenuStrip.Items.IndexOf(item);
            // For example, with items [Zoom, -, Rotate, Flip], only Zoom and the separator stay
            // visible.
            item.Visible = index == 0 || item.Text == "-";
            // When there are several separators, the field ends up holding the last one seen.
            if (item.Text == "-")
            {
                _imageContextSeparator_MenuItem = item;
            }
        }

        _insertColumnLineOnImage_MenuItem = Main_ImageXView.ContextMenuStrip.Items.Add("Insert column", null, InsertColumnLine_Click);
        // Column insertion from the image is offered only when AllowColumnChanges is set; the row
        // item stays visible as added.
        _insertColumnLineOnImage_MenuItem.Visible = AllowColumnChanges;
        _insertRowLineOnImage_MenuItem = Main_ImageXView.ContextMenuStrip.Items.Add("Insert row", null, InsertRowLine_Click);
    }

    /// <summary>
    /// Passes true to ApplyCellValueToColumn, where CopyCellToAll_Click passes false for the same
    /// mouse cell; the flag is the only difference between the two commands.
    /// </summary>
    private void CopyCellToEmpty_Click(object? sender, EventArgs e)
    {
        _gridDocument.Current.ApplyCellValueToColumn(_gridDocument.Current.ConvertDataGridToTablePosition(_mouseCell), true);
    }

    private void CopyCellToAll_Click(object? sender, EventArgs e)
    {
        _gridDocument.Current.ApplyCellValueToColumn((_gridDocument.Current.ConvertDataGridToTablePosition(_mouseCell)), false);
    }

    /// <summary>
    /// Each format handler converts the mouse column to a table column and passes one
    /// CellFormatTypes value to ApplyColumnFormatType.
    /// </summary>
    private void AnyFormatType_Click(object? sender, EventArgs e)
    {
        ApplyColumnFormatType(_gridDocument.Current.ConvertDataGridToTableColumn(_mouseCell.ColumnIndex), CellFormatTypes.Any);
    }

    private void CurrencyFormatType_Click(object? sender, EventArgs e)
    {
        ApplyColumnFormatType(_gridDocument.Current.ConvertDataGridToTableColumn(_mouseCell.ColumnIndex), CellFormatTypes.Currency);
    }

    private void DateFormatType_Click(object? sender, EventArgs e)
    {
        ApplyColumnFormatType(_gridDocument.Current.ConvertDataGridToTableColumn(_mouseCell.ColumnIndex), CellFormatTypes.Date);
    }

    private void DecimalFormatType_Click(object? sender, EventArgs e)
    {
        ApplyColumnFormatType(_gridDocument.Current.ConvertDataGridToTableColumn(_mouseCell.ColumnIndex), CellFormatTypes.Decimal);
    }

    private void IntegerFormatType_Click(object? sender, EventArgs e)
    {
        ApplyColumnFormatType(_gridDocument.Current.ConvertDataGridToTableColumn(_mouseCell.ColumnIndex), CellFormatTypes.Integer);
    }

    /// <summary>
    /// Changes a column's input format only when the column allows it and the type actually
    /// differs, so picking the current type again does nothing.
    /// </summary>
    private void ApplyColumnFormatType(TableColumnIndex column_index, CellFormatTypes format_type)
    {
        var column = _gridDocument.Current.ColumnDetails(column_index);
        if (column.CanSetInputFormatType && column.InputFormat.DataType != format_type)
        {
            // The existing validation regex is carried over into the new format, so only the
            // Custom format (which takes it) keeps using it.
            var validation = column.InputFormat.ValidationRegex;
            column.InputFormat = CreateCellFormat(format_type, validation);
            // After the format changes, the column's OCR text is refreshed so the grid shows
            // values under the new format.
            _gridDocument.Current.RefreshColumnOcrText(column_index);
        }
    }

    /// <summary>
    /// Stateless formats reuse a SharedInstance, while Custom and Currency get new objects; an
    /// unlisted type falls back to the Any format.
    /// </summary>
    private ICellFormat CreateCellFormat(CellFormatTypes format_type, string validation_regex)
    {
        return format_type switch
        {
            CellFormatTypes.Any => AnyCellFormat.SharedInstance,
            CellFormatTypes.Custom => new CustomCellFormat(validation_regex),
            CellFormatTypes.Integer => IntegerCellFormat.SharedInstance,
            CellFormatTypes.Currency => new CurrencyCellFormat(2),
            CellFormatTypes.Decimal => DecimalCellFormat.SharedInstance,
            CellFormatTypes.Date => DateCellFormat.SharedInstance,
            _ => AnyCellFormat.SharedInstance
        };
    }

    /// <summary>
    /// Toggles whether the current grid has a header row and mirrors the new state into the
    /// annotation's draw type and header row style; it does nothing when there is no current grid
    /// document.
    /// </summary>
    private void Headerless_Click(object? sender, EventArgs e)
    {
        var grid_document = _gridDocument.Current;
        if (grid_document is null)
            return;

        grid_document.HasHeader = !grid_document.HasHeader;
        _gridAnnotation.DrawType = grid_document.HasHeader ? GridDrawTypes.HasHeader : GridDrawTypes.Headerless;
        _gridAnnotation.UpdateHeaderRowStyle();
    }

    /// <summary>
    /// Opens the validation editor for the mouse column, seeded with placeholder names built from
    /// the OCR column headers and configuration.
    /// </summary>
    private void CellValidation_Click(object? sender, EventArgs e)
    {
        using (var validation_form = new GridValidationEdit_Form(_appContext, GridValidationEdit_Form.GetPlaceholderNames(_gridDocument.Current.OcrColumnHeaders, _kfiContext.KfiConfiguration, "GI"), true, _logger))
        {
            var column_index = _gridDocument.Current.ConvertDataGridToTableColumn(_mouseCell.ColumnIndex);
            var title = $"Edit Validation Calculation for {_gridDocument.Current.OcrColumnHeader(column_index)}";

            // The dialog starts from the column's current enabled flag and expression; only OK
            // writes both back and re-runs validation for the column, so Cancel leaves the column
            // untouched.
            if (validation_form.ShowGridValidationEditDialog(title, _gridDocument.Current.ColumnDetails(column_index).InputValueValidationEnabled, _gridDocument.Current.ColumnDetails(column_index).InputValueValidation, this) == DialogResult.OK)
            {
                _gridDocument.Current.ColumnDetails(column_index).InputValueValidationEnabled = validation_form.EnableValidation;
                _gridDocument.Current.ColumnDetails(column_index).InputValueValidation = validation_form.ValidationText;
                _gridDocument.Current.RefreshColumnValidation(column_index);
            }
        }
    }

    /// <summary>
    /// A negative mouse row uses the converted table row as is; any other row inserts at its
    /// Next(). InsertRowLineIndex turns that into a pixel position for the new line.
    /// </summary>
    private void InsertRowAbove_Click(object? sender, EventArgs e)
    {
        var current_row_index = _gridDocument.Current.ConvertDataGridToTableRow(_mouseCell.RowIndex);
        if (_mouseCell.RowIndex.Value < 0)
        {
            InsertRowLineIndex(current_row_index);
        }
        else
        {
            InsertRowLineIndex(current_row_index.Next());
        }

    }

    /// <summary>
    /// Inserts two table rows further on than the mouse row: for example, table row 3 becomes
    /// TableRowIndex(5) before being passed to InsertRowLineIndex.
    /// </summary>
    private void InsertRowBelow_Click(object? sender, EventArgs e)
    {
        var current_row_index = _gridDocument.Current.ConvertDataGridToTableRow(_mouseCell.RowIndex);
        current_row_index = new TableRowIndex(current_row_index.Value + 2);
        InsertRowLineIndex(current_row_index);
    }

    /// <summary>
    /// Inserts a line at the next table row, the same target InsertRowAbove_Click uses for
    /// non-negative rows.
    /// </summary>
    private void SplitRow_Click(object? sender, EventArgs e)
    {
        var current_row_index = _gridDocument.Current.ConvertDataGridToTableRow(_mouseCell.RowIndex);
        InsertRowLineIndex(current_row_index.Next());
    }

    /// <summary>
    /// Merging removes the row line between two rows: here the line for the mouse row itself, and
    /// in MergeRowBelow_Click the line for its Next().
    /// </summary>
    private void MergeRowAbove_Click(object? sender, EventArgs e)
    {
        var current_row_index = _gridDocument.Current.ConvertDataGridToTableRow(_mouseCell.RowIndex);
        DeleteRowLine(_gridDocument.Current.ConvertTableToAnnotationRowLine((current_row_index)));
    }

    private void MergeRowBelow_Click(object? sender, EventArgs e)
    {
        var current_row_index = _gridDocument.Current.ConvertDataGridToTableRow(_mouseCell.RowIndex);
        DeleteRowLine(_gridDocument.Current.ConvertTableToAnnotationRowLine(current_row_index.Next()));
    }

    private void IgnoreRow_Click(object? sender, EventArgs e)
    {
        var grid_row_index = _gridDocument.Current.ConvertDataGridToTableRow(_mouseCell.RowIndex);
        ToggleIgnoreRow(grid_row_index);
    }

    private void DeleteRow_Click(object? sender, EventArgs e)
    {
        if (_mouseCell.RowIndex.Value < 0)
        {
            DeleteRowLine(new AnnotationRowLineIndex(0));
        }
        else
        {
            var deleted_index = _gridDocument.Current.ConvertDataGridToTableRow(_mouseCell.RowIndex);
            DeleteRowLine(_gridDocument.Current.ConvertTableToAnnotationRowLine(deleted_index.Next()));
        }
    }

    private void ClearRow_Click(object? sender, EventArgs e)
    {
        ClearRow(_mouseCell.RowIndex);
    }

    /// <summary>
    /// Column 0 inserts at its own annotation column line; any other column inserts at the next
    /// line.
    /// </summary>
    private void InsertColumnLeft_Click(object? sender, EventArgs e)
    {
        var current_col_index = _gridDocument.Current.ConvertDataGridToAnnotationColumnLine(_mouseCell.ColumnIndex);
        if (_mouseCell.ColumnIndex.Value == 0)
        {
            InsertColumnLineIndex(current_col_index);
        }
        else
        {
            InsertColumnLineIndex(current_col_index.Next());
        }
    }

    private void InsertColumnRight_Click(object? sender, EventArgs e)
    {
        var current_col_index = _gridDocument.Current.ConvertDataGridToAnnotationColumnLine(_mouseCell.ColumnIndex);
        if (_mouseCell.ColumnIndex.Value < 0)
        {
            InsertColumnLineIndex(current_col_index.Next());
        }
        else
        {
            InsertColumnLineIndex(current_col_index.Next().Next());
        }
    }

    private void SplitColumn_Click(object? sender, EventArgs e)
    {
        var current_col_index = _gridDocument.Current.ConvertDataGridToAnnotationColumnLine(_mouseCell.ColumnIndex);
        InsertColumnLineIndex(current_col_index.Next());
    }

    /// <summary>
    /// Deletes the column line at the mouse column, merging it with its left neighbour;
    /// MergeColumnRight_Click removes the following line instead.
    /// </summary>
    private void MergeColumnLeft_Click(object? sender, EventArgs e)
    {
        var current_col_index = _gridDocument.Current.ConvertDataGridToAnnotationColumnLine(_mouseCell.ColumnIndex);
        DeleteColumnLine(current_col_index);
    }

    private void MergeColumnRight_Click(object? sender, EventArgs e)
    {
        var current_col_index = _gridDocument.Current.ConvertDataGridToAnnotationColumnLine(_mouseCell.ColumnIndex);
        DeleteColumnLine(current_col_index.Next());
    }

    private void DeleteColumn_Click(object? sender, EventArgs e)
    {
        if (_mouseCell.ColumnIndex.Value < 1)
        {
            DeleteColumnLine(new AnnotationColumnLineIndex(0));
        }
        else
        {
            var deleted_index = _gridDocument.Current.ConvertDataGridToAnnotationColumnLine(_mouseCell.ColumnIndex);
            DeleteColumnLine(deleted_index.Next());
        }
    }

    private void ClearColumn_Click(object? sender, EventArgs e)
    {
        ClearColumn(_mouseCell.ColumnIndex);
    }

    /// <summary>
    /// Clears every cell of a data-grid row, starting after the DataGridViewColumnsToSkip leading
    /// columns, so those columns are left unchanged.
    /// </summary>
    private void ClearRow(DataGridRowIndex data_row)
    {
        try
        {
            Results_DataGridView.EditMode = DataGridViewEditMode.EditProgrammatically;
            FinishUpGridEditing();
            for (var column_index = _gridDocument.DataGridViewColumnsToSkip; column_index < Results_DataGridView.ColumnCount; column_index++)
            {
                ClearCell(new DataGridColumnIndex(column_index), data_row);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            Results_DataGridView.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
        }
    }

    /// <summary>
    /// Each cell logs its own exception, so one failing cell does not stop the ClearRow or
    /// ClearColumn loop from clearing the rest.
    /// </summary>
    private void ClearCell(DataGridColumnIndex column_index, DataGridRowIndex data_row)
    {
        try
        {
            // The grid cell is blanked together with the table value, so the display matches
            // the stored value.
            var lines = _gridDocument.Current.ConvertDataGridToTablePosition(new DataGridCellPosition(column_index, data_row));
            // Cells the operator has edited keep their stored value and their displayed value.
            if (!_gridDocument.Current.Cell(lines).UserModified)
            {
                Results_DataGridView[column_index.Value, data_row.Value].Value = string.Empty;
                _gridDocument.Current.Cell(lines).OverrideExistingValue(string.Empty, CellValueSourceTypes.UserEdition);
                RefreshCellStatus(lines);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Inserts a column line at the X pixel position where the image line menu was opened.
    /// </summary>
    private void InsertColumnLine_Click(object? sender, EventArgs e)
    {
        InsertColumnLine(_lineMenuTargetLocation.X);
    }

    /// <summary>
    /// Index-based entry point: the annotation works out a pixel position for the new column line,
    /// then the same pixel-based path as the image menu runs.
    /// </summary>
    private bool InsertColumnLineIndex(AnnotationColumnLineIndex column_index)
    {
        try
        {
            var column_position = _gridAnnotation.CalculateNewColumnPosition(column_index);
            return InsertColumnLine(column_position);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// The annotation inserts the line first and returns its index, which is converted to the table
    /// column to insert in the document.
    /// </summary>
    private bool InsertColumnLine(int column_position)
    {
        try
        {
            FinishUpGridEditing();
            var new_col_line_index = _gridAnnotation.InsertColumn(column_position);
            var table_col_index = _gridDocument.Current.ConvertAnnotationColumnLineToTableRow(new_col_line_index);
            // The table column is capped at OcrColumnsCount so a new column never lands after the
            // OCR columns; for example, with 4 OCR columns a converted index of 6 becomes 4.
            table_col_index = new TableColumnIndex(Math.Min(_gridDocument.Current.OcrColumnsCount, table_col_index.Value));
            _gridDocument.Current.InsertColumn(table_col_index, column_position);
            // Headers, the secondary-page input selection and the selected cell are refreshed
            // afterwards because column positions have shifted.
            RefreshOutputColumnHeaders();
            UpdateInputDocumentOnSecondaryPage();
            ReselectCurrentCell();
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// On a page other than the first, when the combo selection sits at _firstDocumentIndex - 1 and
    /// this page now has as many OCR columns as the primary page, the primary page's input document
    /// name is selected in the combo.
    /// </summary>
    private void UpdateInputDocumentOnSecondaryPage()
    {
        try
        {
            if (!_gridDocument.OnFirstPage && InputDocument_ComboBox.SelectedIndex == _firstDocumentIndex - 1 &&
                _gridDocument.Current.OcrColumnsCount == _gridDocument.Primary.OcrColumnsCount)
            {
                var input_name = _gridDocument.Primary.InputDocument.Name;
                InputDocument_ComboBox.SafeComboBoxTextSelect(input_name); //the input document was just added to this grid. select is so reflected on this page
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Output headers are rewritten, and hidden columns re-hidden, only while a new output mapping
    /// is being created; column styles are refreshed in every case.
    /// </summary>
    private void RefreshOutputColumnHeaders()
    {
        if (CreatingNewOutputMapping)
        {
            var col_headers = _gridDocument.Current.ColumnOutputHeaders;

            for (int col_index = 0; col_index < col_headers.Count; col_index++)
            {
                var table_col_index = new TableColumnIndex(col_index);
                var data_grid_index = _gridDocument.Current.ConvertTableToDataGridColumn(table_col_index);
                // Each table column's output header is written into row _outputHeadersRow of the
                // output grid at that column's data-grid position.
                Output_DataGridView[data_grid_index.Value, _outputHeadersRow].Value = col_headers[col_index];
            }
            HideHiddenColumns();
        }
        RefreshColumnStyles();
    }

    /// <summary>
    /// Applies the same visibility to both grids, since they are indexed by the same data-grid
    /// column.
    /// </summary>
    private void HideHiddenColumns()
    {
        var is_data_source = _gridDocument.SourceType.IsDataSource();
        for (var table_col_index = 0; table_col_index < _gridDocument.Current.ColumnCount; table_col_index++)
        {
            var column = _gridDocument.Current.ColumnDetails(new TableColumnIndex(table_col_index));

            // A column is hidden only when its Hide flag is set, it is not an input column or the
            // source is a data source, and either an input document exists or the column cannot be
            // mapped. For example, an input column with Hide set on a non-data source stays
            // visible.
            var hide_column = (!column.IsInput || is_data_source) && column.Hide && (_gridDocument.Current.InputDocument is not null || !column.AllowMapping);
            var data_index = _gridDocument.Current.ConvertTableToDataGridColumn(new TableColumnIndex(table_col_index));
            Results_DataGridView.Columns[data_index.Value].Visible = !hide_column;
            Output_DataGridView.Columns[data_index.Value].Visible = !hide_column;
        }
    }

    private void DeleteColumnLine_Click(object? sender, EventArgs e)
    {
        DeleteColumnLine(_targetColumnLine);
    }

    /// <summary>
    /// Removes the column line from the annotation and then the document with the same line index,
    /// and returns false after logging if any step throws.
    /// </summary>
    private bool DeleteColumnLine(AnnotationColumnLineIndex target_column_line)
    {

        try
        {
            FinishUpGridEditing();
            _gridAnnotation.DeleteColumn(target_column_line);
            _gridDocument.Current.DeleteColumn(target_column_line);
            // Columns after the OCR columns get their header text reset to what row 0 now holds.
            ClearNonOcrColumnHeaders();

            RefreshOutputColumnHeaders();
            UpdateInputDocumentOnSecondaryPage();
            ReselectCurrentCell();
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return false;
    }

    /// <summary>
    /// For each table column from OcrColumnsCount to ColumnCount, the data-grid header becomes the
    /// text of that column's row-0 cell, or empty when the cell is null.
    /// </summary>
    private void ClearNonOcrColumnHeaders()
    {
        for (var col = _gridDocument.Current.OcrColumnsCount; col < _gridDocument.Current.ColumnCount; col++)
        {
            Results_DataGridView.Columns[_gridDocument.Current.ConvertTableToDataGridColumn(new TableColumnIndex(col)).Value].HeaderText = _gridDocument.Current.Cell((new TableCellPosition(new TableColumnIndex(col), new TableRowIndex(0))))?.Text ?? string.Empty;
        }
    }

    private void InsertRowLine_Click(object? sender, EventArgs e)
    {
        InsertRowLine(_lineMenuTargetLocation.Y);
    }

    /// <summary>
    /// Converts the table row to an annotation grid row, asks the annotation for the pixel position
    /// of a new row line there, and hands off to InsertRowLine.
    /// </summary>
    private bool InsertRowLineIndex(TableRowIndex row_index)
    {
        try
        {
            var row_position = _gridAnnotation.CalculateNewRowPosition(_gridDocument.Current.ConvertTableToAnnotationGridRow(row_index));
            return InsertRowLine(row_position);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return false;
    }

    /// <summary>
    /// Inserts a row line at a pixel Y position; the row being split is found first so an ignored
    /// row can be un-ignored before it is divided.
    /// </summary>
    private bool InsertRowLine(int row_position)
    {
        try
        {
            FinishUpGridEditing();
            var cell_position = _gridAnnotation.CellContainingCursor(new Point(0, row_position)); //NB: Do not use merged cell ranges to work out where the grid line should go, use the actual cell
            var table_row_index = _gridDocument.Current.ConvertAnnotationGridToTableRow(cell_position.RowIndex);
            // Row 0 and indexes at or past RowCount are never un-ignored here; only rows strictly
            // inside the table are checked.
            if (table_row_index.Value > 0 && table_row_index.Value < _gridDocument.Current.RowCount && _gridDocument.Current.RowIgnored(table_row_index))
            {
                _logger.LogInformation("Un-ignoring row so it can be split");
                ToggleIgnoreRow(table_row_index);
            }
            var new_row_line_index = _gridAnnotation.InsertRow(row_position);
            // The document inserts its row at the table row just before the new line, matching the
            // split the annotation made.
            _gridDocument.Current.InsertRow(_gridDocument.Current.ConvertAnnotationRowLineToTableRow(new_row_line_index).Previous(), row_position);
            ReselectCurrentCell();
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        return false;
    }

    private void DeleteRowLine_Click(object? sender, EventArgs e)
    {
        DeleteRowLine(_targetRowLine);
    }

    /// <summary>
    /// Deleting a row line merges the rows on either side, so any ignored neighbour is un-ignored
    /// first; afterwards the selected cell is moved to follow the merge.
    /// </summary>
    private bool DeleteRowLine(AnnotationRowLineIndex target_row_line)
    {
        try
        {
            FinishUpGridEditing();
            var table_row_index = _gridDocument.Current.ConvertAnnotationRowLineToTableRow(target_row_line);
            // When the line maps to a row after row 0, both the row above and (if it exists) the
            // row below are checked; otherwise the row that becomes the header is checked.
            if (table_row_index.Value > 0)
            {
                var previous_row_index = table_row_index.Previous();
                if (_gridDocument.Current.RowIgnored(previous_row_index))
                {
                    _logger.LogInformation("Un-ignoring top row so it can be merged");
                    ToggleIgnoreRow(previous_row_index);
                }
                if (table_row_index.Value < _gridDocument.Current.RowCount && _gridDocument.Current.RowIgnored(table_row_index))
                {
                    _logger.LogInformation("Un-ignoring bottom row so it can be merged");
                    ToggleIgnoreRow(table_row_index);
                }
            }
            else if (_gridDocument.Current.RowCount > 1 && _gridDocument.Current.RowIgnored(new TableRowIndex(1)))  //header row is defaulting to ignore. unignore it when merging
            {
                _logger.LogInformation("Un-ignoring new header row as it can not be ignored");
                ToggleIgnoreRow(new TableRowIndex(1));
            }

            // Starts from _selectedCell and prefers the grid's current cell when one exists; the
            // position is read before the delete, so it refers to rows as they were.
            TableCellPosition new_current_cell = _selectedCell;
            if (Results_DataGridView.CurrentCell is not null)
            {
                new_current_cell.ColumnIndex = _gridDocument.Current.ConvertDataGridToTableColumn(new DataGridColumnIndex(Results_DataGridView.CurrentCell.ColumnIndex));
                new_current_cell.RowIndex = _gridDocument.Current.ConvertDataGridToTableRow(new DataGridRowIndex(Results_DataGridView.CurrentCell.RowIndex));
            }

            // A selection at or below the removed row steps back one row with Previous(), since
            // the rows after it move up; row 0 never moves.
            if (new_current_cell.RowIndex.Value >= table_row_index.Value && new_current_cell.RowIndex.Value > 0)
                new_current_cell.RowIndex = new_current_cell.RowIndex.Previous();

            _gridAnnotation.DeleteRow(target_row_line);
            _gridDocument.Current.DeleteRow(target_row_line);
            SelectCell(_gridDocument.Current.ConvertTableToDataGridPosition(new_current_cell)); //reselect the current cell to force the form events to update the input picture box if required
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return false;
    }

    /// <summary>
    /// Deletes from the line after the mouse row to the bottom of the table.
    /// </summary>
    private void DeleteTrailingDataRows_Click(object? sender, EventArgs e)
    {
        var current_index = (_gridDocument.Current.ConvertDataGridToTableRow(_mouseCell.RowIndex));
        DeleteTrailingRows(_gridDocument.Current.ConvertTableToAnnotationRowLine(current_index.Next()));
    }

    /// <summary>
    /// Deletes from the line after the image row under the menu's Y position to the bottom.
    /// </summary>
    private void DeleteTrailingImageRows_Click(object? sender, EventArgs e)
    {
        var cell_position = _gridAnnotation.CellContainingCursor(new Point(0, _lineMenuTargetLocation.Y)); //NB: Do not use merged cell ranges to work out where the grid line should go, use the actual cell
        DeleteTrailingRows(_gridDocument.Current.ConvertAnnotaionGridRowToAnnotationRowLine(cell_position.RowIndex.Next()));
    }

    /// <summary>
    /// Deletes every row line from target_row_line onward; a target of 1 or less clears the whole
    /// grid instead.
    /// </summary>
    private bool DeleteTrailingRows(AnnotationRowLineIndex target_row_line)
    {
        try
        {
            FinishUpGridEditing();
            if (target_row_line.Value <= 1)
            {
                _logger.LogInformation("Deleting all rows");
                ClearGrid();
                return true;
            }

            // Drawing on both controls is suspended and a wait cursor shown while the loop runs;
            // the usings undo these in reverse order before the cell is reselected.
            using (new SuspendDrawingContext(this, Results_DataGridView, _logger))
            using (new SuspendDrawingContext(this, Main_ImageXView, _logger))
            using (new ShowWaitCursor(this, _logger))
            {
                // The selection is moved to the first removed row's table index before the rows
                // go.
                _selectedCell.RowIndex = _gridDocument.Current.ConvertAnnotationRowLineToTableRow(target_row_line);
                // Each delete shifts the following lines onto the same index, so the loop deletes
                // at the same index until enough lines are gone: with 10 row lines and a target of
                // 6, it runs four times.
                while (_gridAnnotation.RowLineCount > target_row_line.Value)
                {
                    _gridAnnotation.DeleteRow(target_row_line);
                    _gridDocument.Current.DeleteRow(target_row_line);
                }
            }
            ReselectCurrentCell();
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return false;
    }

    /// <summary>
    /// Toggles the table row of the image cell that the row-line menu was opened on.
    /// </summary>
    private void ToggleIgnoreRowLine_Click(object? sender, EventArgs e)
    {
        ToggleIgnoreRow(_gridDocument.Current.ConvertAnnotationGridToTableRow(_targetImageCell.RowIndex));
    }

    /// <summary>
    /// Flips a row's ignored state in the document, then hides or shows its grid row, marks it in
    /// the annotation and renumbers the following rows.
    /// </summary>
    private bool ToggleIgnoreRow(TableRowIndex table_row_index)
    {
        try
        {
            FinishUpGridEditing();
            // The data-grid row is converted before the toggle and used for both the visibility
            // change and the renumbering.
            var row_index = _gridDocument.Current.ConvertTableToDataGridRow(table_row_index);
            _gridDocument.Current.ToggleIgnoreRow(table_row_index);
            SuspendDrawing(Results_DataGridView);
            Results_DataGridView.Rows[row_index.Value].Visible = !_gridDocument.Current.RowIgnored(table_row_index);
            _gridAnnotation.SetIgnoreRow(_gridDocument.Current.ConvertTableToAnnotationGridRow(table_row_index), _gridDocument.Current.RowIgnored(table_row_index));
            RefreshRowLineNumbers(row_index);
            // Totals are recomputed because ignoring a row changes which rows count.
            UpdateAllDisplayedTotals();
            ResumeDrawing(Results_DataGridView);
            ReselectCurrentCell();
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        return false;
    }

    /// <summary>
    /// Clears a column's cell in every data-grid row; cells the operator has edited are kept by
    /// ClearCell.
    /// </summary>
    private void ClearColumn(DataGridColumnIndex column_index)
    {
        try
        {
            Results_DataGridView.EditMode = DataGridViewEditMode.EditProgrammatically;
            FinishUpGridEditing();

            var row_count = Results_DataGridView.RowCount;
            for (var row_index = 0; row_index < row_count; row_index++)
            {
                ClearCell(column_index, new DataGridRowIndex(row_index));
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            Results_DataGridView.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
        }
    }

    /// <summary>
    /// Numbers visible rows from 1 with hidden rows skipped, rewriting only headers from start_at
    /// on; hidden rows keep their header value.
    /// </summary>
    private void RefreshRowLineNumbers(PriraTor.Core.LineItems.DataGridRowIndex start_at)
    {
        var num_rows = Results_DataGridView.RowCount;

        var row_number = 0;
        //Refresh row numbers for preceeding rows that might have changed
        for (var row_index = 0; row_index < start_at.Value; row_index++)
        {
            // Counts hidden rows before start_at so numbering from start_at continues past them.
            if (!Results_DataGridView.Rows[row_index].Visible)
                row_number++;

        }

        //Refresh row numbers for the desired and subsequent rows
        for (var row_index = start_at.Value; row_index < num_rows; row_index++)
        {
            if (Results_DataGridView.Rows[row_index].Visible)
            {
                // For example, with row 1 hidden and start_at 0: row 0 shows 1, row 1 is counted
                // as hidden, row 2 shows 2 - 1 + 1 = 2, and row 3 shows 3.
                Results_DataGridView.Rows[row_index].HeaderCell.Value = (row_index - row_number + 1).ToString();
            }
            else
                row_number++;
        }
    }


    /// <summary>
    /// Keeps the newly added annotation element in _userSelectionRectangle, cancels manual grid
    /// definition and starts UserSelect_Timer instead of acting inside the event.
    /// </summary>
    private void NotateXpress_Control_AnnotationAdded(object? sender, Drarivan.NotateXpressSdk.AnnotationAddedEventArgs e)
    {
        _userSelectionRectangle = e.Element;
        CancelManualGridDefine();
        UserSelect_Timer.Enabled = true;
    }
}
