/*
 * Handles the mapping side of the grid form: it turns a rectangle the user has drawn into a grid,
 * lets the user drag output headers between mapping-grid columns to map or unmap them, validates
 * the mapping, rows, cells and columns, and switches between existing and new input documents. A
 * drag is recorded across several handlers. Mouse down sets _sourceCell and _dragBox. Mouse move
 * starts DoDragDrop, during which DragOver and DragDrop set the effect and _targetCell. The
 * mapping is updated only after DoDragDrop returns. The validators share _skipValidation, and the
 * document loaders keep _ignoreColumnWidthChangeLocks balanced in finally blocks.
 */
namespace PriraTor.Desktop.LineItems.UI.WinForms;

using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.LineItems;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Placeholders;
using PriraTor.Primitives;
using PriraTor.Windows.WinForms;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using Microsoft.Extensions.Logging;
using System.Drawing;
using System.Windows.Forms;

#nullable enable

internal partial class GridProcessing_Form : FenveTia
{
    /// <summary>
    /// The timer is disabled before anything else so each start produces exactly one tick. The grid
    /// is built only when a selection rectangle is still pending.
    /// </summary>
    private void UserSelect_Timer_Tick(object sender, EventArgs e)
    {
        // This is the event to use after the user drags out his grid rectangle.
        // It stops it flickering

        UserSelect_Timer.Enabled = false;

        #region ***AUTO FIND A GRID AREA***

        if (_userSelectionRectangle != null)
        {
            _logger.LogInformation("Manually selecting the grid");
            // The bounds are read before the element is removed and the field is nulled, because
            // both of those steps drop the only reference to the rectangle.
            var rect = _userSelectionRectangle.BoundingRectangle;

            // Remove the rectangle since we are using it as our grid marker
            NotateXpress_Control.Layers.Selected().Elements.Remove(_userSelectionRectangle);
            _userSelectionRectangle = null;

            // Remove Event-handler to prevent an endless loop.
            NotateXpress_Control.AnnotationAdded -= NotateXpress_Control_AnnotationAdded;
            NotateXpress_Control.InteractMode = AnnotationMode.Interactive;

            // Find all the lines within the grid area
            FindGrid(rect);

            // Detaching before attaching keeps the grid handlers subscribed once, so a second
            // selected rectangle does not make every grid event fire twice.
            DettachGridEventHandlers();
            AttachGridEventHandlers();
            ShowGrid(false);
        }

        #endregion ***AUTO FIND A GRID AREA***
    }

    /// <summary>
    /// This is true only when an earlier entry exists before the first input document in the list
    /// (the first index is above 0), the first list entry is selected, and the grid is on its first
    /// page. The input document selection handler treats it as the "create new" mode.
    /// </summary>
    private bool CreatingNewOutputMapping => _firstDocumentIndex > 0 && InputDocument_ComboBox.SelectedIndex == 0 && _gridDocument.OnFirstPage;

    #region ********** DRAG AND DROP EVENTS ************

    #region ********** MAPPING GRID **********

    /// <summary>
    /// A drag is armed only in create-new mode, with the left button, on a real column (not the row
    /// header at index -1) and on the last row of the output grid. Columns whose details forbid
    /// mapping are ignored.
    /// </summary>
    private void Output_DataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
    {
        if (CreatingNewOutputMapping && e.Button == MouseButtons.Left && e.ColumnIndex > -1 && e.RowIndex == Output_DataGridView.RowCount - 1)
        {
            var table_index = _gridDocument.Current.ConvertDataGridToTableColumn(new DataGridColumnIndex(e.ColumnIndex));
            if (!_gridDocument.Current.ColumnDetails(table_index).AllowMapping)
            {
                return;
            }

            _sourceCell = Output_DataGridView[e.ColumnIndex, e.RowIndex];

            #region ***Setup the DragDrop for Copy ***

            // Create the drag box in which we will handle mouse movements from now on.
            var size = SystemInformation.DragSize;
            // The box is centred on the press point and has the system drag size. For example, a
            // 4x4 size at (100,50) gives a box from (98,48) to (102,52). A drag starts only once
            // the pointer leaves this box in CellMouseMove.
            _dragBox = new(
                new(
                    e.X - size.Width / 2,
                    e.Y - size.Height / 2),
                size);

            #endregion ***Setup the DragDrop for Copy ***
        }
    }

    /// <summary>
    /// Raised while DoDragDrop is blocking inside CellMouseMove. This handler only records the
    /// target or removes a mapping; the remapping itself is done by CellMouseMove after the call
    /// returns.
    /// </summary>
    private void Output_DataGridView_DragDrop(object sender, DragEventArgs e)
    {
        // Cleared first so that a drop which hits neither case leaves no stale target for
        // CellMouseMove to apply.
        _targetCell = null;

        if (_sourceCell == null)
        {
            return;
        }

        // Convert the screen location to the client's DataGridView location
        var client_point = Output_DataGridView.PointToClient(new(e.X, e.Y));
        var hit_test = Output_DataGridView.HitTest(client_point.X, client_point.Y);

        // Dropping back on the source column does nothing. For any other column the target is the
        // header-row cell of the column under the pointer, whatever row the drop landed on.
        if (hit_test.Type == DataGridViewHitTestType.Cell && hit_test.ColumnIndex != _sourceCell.ColumnIndex)
        {
            _targetCell = Output_DataGridView[hit_test.ColumnIndex, _outputHeadersRow];
            if (e.Effect == DragDropEffects.Move)
            {
                // Redraws the DataGridView so any previously added XOR cursor images are removed
                Output_DataGridView.Refresh();
            }
        }
        else if (hit_test.Type == DataGridViewHitTestType.None)
        {
            // Move is only offered outside the cells for output columns that are not computed, as
            // DragOver decides. This branch unmaps the source column, and the IsOutput check
            // guards the call.
            if (e.Effect == DragDropEffects.Move)
            {
                // Drag was dropped outside the cells so remove the mapping
                var table_index = _gridDocument.Current.ConvertDataGridToTableColumn(new DataGridColumnIndex(_sourceCell.ColumnIndex));
                if (_gridDocument.Current.ColumnDetails(table_index).IsOutput)
                {
                    _gridDocument.Current.UnmapColumn(table_index);
                    RefreshOutputColumnHeaders();
                }
            }
        }
    }

    /// <summary>
    /// Decides the cursor effect on every drag movement. Over a cell, Move is allowed when the grid
    /// column converts to a table column (index above -1) that allows mapping. Outside the cells,
    /// Move is allowed only over empty area when the source column has an output position and is
    /// not computed, which is the case where a drop unmaps it.
    /// </summary>
    private void Output_DataGridView_DragOver(object sender, DragEventArgs e)
    {
        var client_point = Output_DataGridView.PointToClient(new(e.X, e.Y));
        var hit_test = Output_DataGridView.HitTest(client_point.X, client_point.Y);
        if (hit_test.Type == DataGridViewHitTestType.Cell)
        {
            var outer_index = new DataGridColumnIndex(hit_test.ColumnIndex);
            var inner_index = _gridDocument.Current.ConvertDataGridToTableColumn(outer_index);

            e.Effect = inner_index.Value > -1 && _gridDocument.Current.ColumnDetails(inner_index).AllowMapping
                                    ? DragDropEffects.Move
                                    : DragDropEffects.None;
        }
        else
        {
            // Is outside the cells and the source is currently an output column and is not a computed output
            var inner_index = _gridDocument.Current.ConvertDataGridToTableColumn(new DataGridColumnIndex(_sourceCell!.ColumnIndex));
            e.Effect = hit_test.Type == DataGridViewHitTestType.None && inner_index.Value > -1 && _gridDocument.Current.ColumnDetails(inner_index).OutputPosition > -1 && !_gridDocument.Current.ColumnDetails(inner_index).IsComputedOutput
                ? DragDropEffects.Move
                : DragDropEffects.None;
        }

        // Auto-scrolls during a drag. Hovering over the row header scrolls one column left, and
        // coming within 40 pixels of the right edge scrolls one column right. _lastAutoScrollTime
        // throttles both directions to one step per 500 ms, so hovering for 2 seconds scrolls
        // about four columns.
        if (hit_test.Type == DataGridViewHitTestType.RowHeader)
        {
            // Auto scroll left
            if (Output_DataGridView.FirstDisplayedScrollingColumnIndex > 0 && (DateTime.Now - _lastAutoScrollTime).TotalMilliseconds > 500)
            {
                _lastAutoScrollTime = DateTime.Now;
                Output_DataGridView.FirstDisplayedScrollingColumnIndex -= 1;
            }
        }
        else if (client_point.X > Output_DataGridView.Bounds.Right - 40 && Output_DataGridView.FirstDisplayedScrollingColumnIndex >= 0)
        {
            // Auto scroll right
            if ((DateTime.Now - _lastAutoScrollTime).TotalMilliseconds > 500)
            {
                _lastAutoScrollTime = DateTime.Now;
                Output_DataGridView.FirstDisplayedScrollingColumnIndex += 1;
            }
        }
    }

    /// <summary>
    /// Clearing the box means that later mouse moves with the button held cannot start a drag until
    /// another valid mouse down arms it again.
    /// </summary>
    private void Output_DataGridView_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e) => _dragBox = Rectangle.Empty;

    /// <summary>
    /// DoDragDrop blocks until the drop or cancel, so every line after it runs once the drag has
    /// finished. If a target was recorded, both grid columns are converted to table columns and
    /// UpdateColumnMapping decides whether anything changed. The headers are refreshed only when it
    /// reports a change.
    /// </summary>
    private void Output_DataGridView_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
    {
        // Mouse moved whilst in drag mode - potential DragDrop event
        if ((e.Button & MouseButtons.Left) == MouseButtons.Left && _sourceCell != null && _dragBox != Rectangle.Empty)
        {
            // If left the drag box then potential DragDrop event as moved outside of area
            if (!_dragBox.Contains(e.X, e.Y))
            {
                // The negated working-area origin is added to the mouse position in
                // QueryContinueDrag before that position is tested against DesktopBounds.
                _screenOffset = new(
                    -SystemInformation.WorkingArea.Location.X,
                    -SystemInformation.WorkingArea.Location.Y);

                LozengePainter.DrawDraggableLozenge(ObjectConverter.ToNonNullString(_sourceCell.Value), Output_DataGridView.Font);
                // The return value is discarded; the outcome is read from _targetCell, which
                // DragDrop sets or leaves null.
                _ = Output_DataGridView.DoDragDrop(_sourceCell, DragDropEffects.Scroll | DragDropEffects.Move);

                if (_targetCell != null)
                {
                    _targetCell.DataGridView.CurrentCell = _targetCell;

                    var source_table_index = _gridDocument.Current.ConvertDataGridToTableColumn(new DataGridColumnIndex(_sourceCell.ColumnIndex));
                    var target_table_index = _gridDocument.Current.ConvertDataGridToTableColumn(new DataGridColumnIndex(_targetCell.ColumnIndex));

                    // First vs Secondary headers
                    if (_gridDocument.Current.UpdateColumnMapping(source_table_index, target_table_index))
                    {
                        RefreshOutputColumnHeaders();
                    }
                }

                // Both cells are cleared so that further mouse moves cannot start a second drag
                // from the same press.
                _targetCell = null;
                _sourceCell = null;
            }
        }
    }

    /// <summary>
    /// Cancels the drag once the offset pointer leaves the form. For example, a working area at
    /// (0,40) gives an offset of (0,-40), so a mouse at (500,300) is tested as (500,260).
    /// </summary>
    private void Mapping_DataGridView_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
    {
        var location = MousePosition;
        location.Offset(_screenOffset);
        if (!DesktopBounds.Contains(location))
        {
            e.Action = DragAction.Cancel;
        }
    }

    /// <summary>
    /// Returns true when there is no OCR grid and the grid is not on the first page, because there
    /// is nothing to check. In create-new selection it requires the first page and a non-blank,
    /// unused name. Otherwise, on the first page, a mapping that no longer suits later pages needs
    /// the user's OK, after which those grids are reset. Any exception is logged and gives false.
    /// </summary>
    private bool ValidateMapping()
    {
        try
        {
            if (!HasOcrGrid && !_gridDocument.OnFirstPage)
            {
                return true;
            }

            // Secondary document
            if (_firstDocumentIndex > 0 && InputDocument_ComboBox.SelectedIndex == 0)
            {
                if (!_gridDocument.OnFirstPage)
                {
                    LoggingNotification.LogWarningAndShowUser(
                        "The selected input document name does not match the previous page.  Add or remove columns until the number of columns matches the previous page", ApplicationInstance.ApplicationInfo.ApplicationName);
                    return false;
                }

                if (string.IsNullOrWhiteSpace(NewName_TextBox.Text))
                {
                    LoggingNotification.LogWarningAndShowUser(
                        "Please provide an Input Document Name", ApplicationInstance.ApplicationInfo.ApplicationName);
                    NewName_TextBox.Focus();
                    return false;
                }

                // The comparison uses the current culture and ignores case, so "Invoice" clashes
                // with an existing "INVOICE". The text is compared as typed, without trimming.
                if (_currentField.GridInputDocuments.Any(d => string.Equals(d.Name, NewName_TextBox.Text, StringComparison.CurrentCultureIgnoreCase)))
                {
                    LoggingNotification.LogWarningAndShowUser(
                        "'" + NewName_TextBox.Text + "' already exists. Please provide a different Input Document Name", ApplicationInstance.ApplicationInfo.ApplicationName);
                    NewName_TextBox.Focus();
                    return false;
                }
            }
            else if (_gridDocument.OnFirstPage && !_gridDocument.SecondaryMappingIsValid())
            {
                _logger.LogWarning("Input document has changed. Grids on the following pages will be cleared");
                if (MessageBox.Show(this, "Input document has changed. Grids on the following pages will be cleared", "Validation Error", MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    _gridDocument.ResetSecondaryGrids();
                }
                else
                {
                    return false;
                }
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
    /// Acts only on an OCR grid whose recognition result ignores OCR data. It scans data rows from
    /// the bottom up and collects rows while every input-document column is empty or missing,
    /// stopping at the first row that has text, so empty rows in the middle are kept. For example,
    /// with five rows where rows 4 and 3 are empty and row 2 has text, two rows are deleted.
    /// </summary>
    private bool RemoveUnusedManualRows()
    {
        if (!HasOcrGrid || !_gridDocument.Current.RecognitionResult.IgnoreOcrData)
        {
            return true;
        }

        // Remember where the missing rows are
        SaveMissingRowLocations();

        // Check if last row(s) is empty
        var table = _gridDocument.Current;
        // A table with fewer than two rows has no data rows to trim.
        if (table.RowCount < 2)
        {
            return true;
        }

        // Read from the bottom row up through the grid columns
        var empty_annotations = table.DataRowIndexes()
                                     .Reverse()
                                     .TakeWhile(row_index => Enumerable.Range(0, table.InputDocument.Columns.Count)
                                                                       .All(column => string.IsNullOrEmpty((table.Cell(new(new(column), row_index)))?.Text ?? string.Empty)))
                                     .ToList();

        // A count equal to RowCount minus one is treated as the whole grid being empty. Answering
        // No stops the submission, and Yes continues to delete those rows.
        if (empty_annotations.Count == table.RowCount - 1 && MessageBox.Show(this, "Would you like to submit this empty grid?", ApplicationInstance.ApplicationInfo.ApplicationInstanceName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
        {
            return false;
        }

        if (empty_annotations.Count > 0)
        {
            // Delete unused manually created empty rows
            table.DeleteRows(empty_annotations.Select(r => table.ConvertTableToAnnotationRowLine(r)).ToList());
        }

        return true;
    }

    /// <summary>
    /// Skipped when there is no grid or when the user has already chosen to skip in an earlier
    /// dialog. The errors are shown relative to the first data row. Picking an error moves the
    /// results grid to that cell.
    /// </summary>
    private bool ValidateCells()
    {
        if (!HasAnyGrid || _skipValidation)
        {
            return true;
        }

        var errors = _gridDocument.Current.CellsWithErrors();
        if (errors.Count > 0)
        {
            var errors_text = _gridDocument.Current.ConvertToUserReadablePositions(errors, _gridDocument.Current.FirstDataRowIndex);
            var selected_error_position = ShowValidationDialog(errors_text, "Cell");
            if (selected_error_position > -1)
            {
                // User selected a cell
                var table_position = errors[selected_error_position];
                var selected_position = _gridDocument.Current.ConvertTableToDataGridPosition(table_position);

                Results_DataGridView.CurrentCell = Results_DataGridView[selected_position.ColumnIndex.Value, selected_position.RowIndex.Value];
            }

            // Returns _skipValidation as set by the dialog, so the caller continues only when the
            // user chose to skip. Picking a cell to fix returns false.
            return _skipValidation;
        }

        return true;
    }

    /// <summary>
    /// Works like ValidateCells, but over the whole document's invalid columns. Each error is
    /// listed as "column name - description", and picking one moves to row 0 of that column in the
    /// results grid.
    /// </summary>
    private bool ValidateColumns()
    {
        if (_skipValidation)
        {
            return true;
        }

        var errors = _gridDocument.GetInvalidColumns();
        if (errors.Count > 0)
        {
            var errors_text = errors.Select(column => _gridDocument.Primary.UserColumnName(column.ColumnIndex) + " - " + column.ErrorDescription).ToList();
            var selected_error_position = ShowValidationDialog(errors_text, "Column");
            if (selected_error_position > -1)
            {
                var column_index = _gridDocument.Primary.ConvertTableToDataGridColumn(errors[selected_error_position].ColumnIndex);
                Results_DataGridView.CurrentCell = Results_DataGridView[column_index.Value, 0];
            }

            return _skipValidation;
        }

        return true;
    }

    /// <summary>
    /// The dialog's result becomes _skipValidation. Skipping is offered only when the field does
    /// not force validation fixes. The method returns the chosen list index when the user did not
    /// skip, and -1 when they did.
    /// </summary>
    private int ShowValidationDialog(List<string> errors, string validation_type)
    {
        _logger.LogWarning(string.Join(", ", errors));

        using (var validation_results_form = new GridValidationResults_Form(_appContext, _logger))
        {
            _skipValidation = validation_results_form.ShowDialog(_appContext, this, !_currentField.GridForceValidationFixes, errors, validation_type);
            if (!_skipValidation)
            {
                // The index is logged plus one, so the first list entry appears as row 1.
                _logger.LogTrace($"Row {validation_results_form.SelectedIndex + 1} selected");
                return validation_results_form.SelectedIndex;
            }
        }

        return -1;
    }

    #endregion ********** MAPPING GRID **********

    #endregion ********** DRAG AND DROP EVENTS ************

    /// <summary>
    /// Looks up the configuration by the combo box text, and gives null when no input document has
    /// that name.
    /// </summary>
    private GridInputDocumentConfiguration? SelectedInputDocument => _profileManager.InputDocuments.ItemOrNullByName(InputDocument_ComboBox.Text);

    private void Cancel_Button_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    /// <summary>
    /// The menu item's visibility is updated even during loading or resetting. The rest is skipped
    /// then, because setting SelectedIndex from code raises this event again. Create-new mode loads
    /// an empty document. Otherwise the selected document is loaded, and on failure the selection
    /// is reverted on the first page or the grid is cleared on later pages.
    /// </summary>
    private void InputDocument_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Show or remove additional  menuitem features if available
        _insertColumnLineOnImage_MenuItem!.Visible = AllowColumnChanges;

        if (_isLoadingMapping || _isResettingInputDocument)
        {
            return;
        }

        // The include column is shown only for data sources whose field sets a non-default
        // data-row inclusion mode.
        Results_DataGridView.Columns[_includeColumnIndex].Visible = _gridDocument.SourceType.IsDataSource() && _currentField.GridDataRowsInclusionMode != default;

        if (CreatingNewOutputMapping)
        {
            // Create new
            LoadNewDocument();

            RefreshSummaryRowVisibility();
            _lastSelectedInputDocument = InputDocument_ComboBox.SelectedIndex;
        }
        else
        {
            // Load New/Existing
            if (LoadExistingDocument())
            {
                _lastSelectedInputDocument = InputDocument_ComboBox.SelectedIndex;
                RefreshSummaryRowVisibility();
            }
            else
            {
                // Reset
                if (_gridDocument.OnFirstPage)
                {
                    // The flag makes the nested SelectedIndexChanged raised by the next line
                    // return early, so the revert does not try to load the previous document
                    // again.
                    _isResettingInputDocument = true;
                    InputDocument_ComboBox.SelectedIndex = _lastSelectedInputDocument;
                    _isResettingInputDocument = false;
                }
                else
                {
                    ClearGrid();
                }
            }
        }

        // The define, merge and clear buttons apply only to image grids, so they are hidden for
        // data sources.
        Define_ToolStripButton.Visible = !_gridDocument.SourceType.IsDataSource();
        MergeOrphans_ToolStripButton.Visible = !_gridDocument.SourceType.IsDataSource();
        Clear_ToolStripButton.Visible = !_gridDocument.SourceType.IsDataSource();
    }

    /// <summary>
    /// Acts only for document-recognition sources whose OCR column count differs from the new
    /// document's column count; in every other case it returns true unchanged. Pending edits are
    /// finished before the column lines are moved, new locations are taken from the recognition
    /// zone, and the headers, the secondary page and the current cell are refreshed in that order.
    /// An exception is logged and returns false, which blocks the switch.
    /// </summary>
    private bool UpdateColumnsToFitInputDocument(GridInputDocumentConfiguration input_document)
    {
        try
        {
            if (_gridDocument.SourceType.IsDocumentRecognitionSource() && input_document.Columns.Count != _gridDocument.Current.OcrColumnsCount)
            {
                // If we are reloading existing mapping then ensure any line wizards or manual clicks underway
                // are converted into columns, we want to preserve data
                FinishUpGridEditing();

                // Relocate column lines to match the new definition
                var locations = _gridDocument.Current.RecognitionResult.ZoneRect.GetDocumentColumnLocationsOrDefault(input_document, _logger);

                _gridDocument.Current.UpdateAllColumnLocations(locations);

                RefreshOutputColumnHeaders();

                UpdateInputDocumentOnSecondaryPage();

                ReselectCurrentCell();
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
    /// The lock counter is raised on entry and lowered in finally, so it returns to its previous
    /// value on every path, including early returns and exceptions. A failed column relocation
    /// returns false before any control changes.
    /// </summary>
    private bool LoadExistingDocument()
    {
        try
        {
            _ignoreColumnWidthChangeLocks++;

            var document = SelectedInputDocument!;

            // True when the column count differs, which means the columns must be relocated and
            // the outline redrawn further down.
            var no_new_columns = _gridDocument.SourceType.IsDocumentRecognitionSource() && document.Columns.Count != _gridDocument.Current.OcrColumnsCount;

            // Relocate column lines to match the new definition. If this fails, prevent the user input document switch
            if (no_new_columns && !UpdateColumnsToFitInputDocument(document))
            {
                return false;
            }

            // Switch mode
            if (_existingDocumentFont != null)
            {
                InputDocument_Label.ForeColor = _existingDocumentForeColour;
                InputDocument_Label.Font = _existingDocumentFont;
                NewName_Label.ForeColor = _existingDocumentForeColour;
                NewName_Label.Font = _existingDocumentFont;
            }

            HighlightNewDocumentMode(false);
            InitialiseInputDocumentControls(false);

            Description_TextBox.Text = document.Description ?? string.Empty;

            // The document mapping is changed before the headers, styles, ignored rows and totals
            // are refreshed, because each of those reads the table's current mapping.
            _gridDocument.Current.ChangeDocumentMapping(document);

            LoadOutputHeaders();
            FillInEmptyResultColumnHeaderNames();
            RefreshColumnStyles();
            RefreshIgnoredDataRows(_gridDocument.Current);
            RefreshIgnoredRows(_gridDocument.Current);
            UpdateAllDisplayedTotals();

            if (no_new_columns)
            {
                // Redraw new grid lines, doing it this way prevents flickering
                ClearGridOutline();
                // Drawing is suspended while the outline is redrawn, and finally always resumes it
                // even if drawing throws.
                SuspendDrawing(Main_ImageXView);
                try
                {
                    DrawGridOutline(_gridDocument.Current);
                }
                finally
                {
                    ResumeDrawing(Main_ImageXView);
                }
            }

            EnableProcessingButtons();
            SetMappingControlsVisible(true);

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

    /// <summary>
    /// Puts the form into create-new mode. It fills the default name through the placeholder
    /// replacer, clears the description, styles the labels, and sets an empty mapping on the table.
    /// Exceptions are only logged, so the handler has no failure path to react to.
    /// </summary>
    private void LoadNewDocument()
    {
        try
        {
            _ignoreColumnWidthChangeLocks++;

            InitialiseInputDocumentControls(true);

            // Set default name
            if (!string.IsNullOrEmpty(_currentField.GridInputDefaultName))
            {
                NewName_TextBox.Text = _gridDocument.PlaceholderReplacer.Replace(_currentField.GridInputDefaultName);
            }

            Description_TextBox.Text = string.Empty;

            // Saves the original label style on the first call only, so LoadExistingDocument can
            // restore it. Later calls would otherwise save the bold new-document style.
            if (_existingDocumentFont == null)
            {
                _existingDocumentFont = new(InputDocument_Label.Font, InputDocument_Label.Font.Style);
                _existingDocumentForeColour = InputDocument_Label.ForeColor;
            }

            _newDocumentFont ??= new(InputDocument_Label.Font, FontStyle.Bold);

            InputDocument_Label.ForeColor = GridProcessing_Form.GridColours.NewDocFrontHighlight;
            InputDocument_Label.Font = _newDocumentFont;
            NewName_Label.ForeColor = GridProcessing_Form.GridColours.NewDocFrontHighlight;
            NewName_Label.Font = _newDocumentFont;

            // A null mapping leaves the table without an input document configuration while the
            // new one is being defined.
            _gridDocument.Current.ChangeDocumentMapping(null);

            RefreshIgnoredDataRows(_gridDocument.Current);
            RefreshIgnoredRows(_gridDocument.Current);
            LoadOutputHeaders();
            RefreshColumnStyles();
            RefreshAllResultsCellSizes();
            AutoSizeOutputGrid();
            SetMappingControlsVisible(true);
            // Highlighting stays on while the name is blank, and highlighting disables both grids.
            HighlightNewDocumentMode(string.IsNullOrWhiteSpace(NewName_TextBox.Text));
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            _ignoreColumnWidthChangeLocks--;
        }
    }

    /// <summary>
    /// Highlighting disables the results and output grids, and turning it off enables them. The
    /// processing buttons are re-evaluated each time.
    /// </summary>
    private void HighlightNewDocumentMode(bool highlight)
    {
        var color = highlight ? GridProcessing_Form.GridColours.NewDocBackHighlight : SystemColors.Control;

        InputDocument_Label.BackColor = color;
        NewName_Label.BackColor = color;

        EnableResultsGrid(!highlight);
        Output_DataGridView.Enabled = !highlight;

        EnableProcessingButtons();
    }

    /// <summary>
    /// Returns early when the grid is already in the requested state, so the cell-size refresh runs
    /// only on a real change. Disabling also clears the current cell.
    /// </summary>
    private void EnableResultsGrid(bool enable)
    {
        if (Results_DataGridView.Enabled == enable)
        {
            return;
        }

        Results_DataGridView.Enabled = enable;

        if (enable)
        {
            RefreshAllResultsCellSizes();
        }
        else
        {
            Results_DataGridView.CurrentCell = null;
        }
    }

    private void InitialiseInputDocumentControls(bool creating_new_document)
    {
        NewName_Label.Visible = creating_new_document;
        NewName_TextBox.Visible = creating_new_document;
        Description_TextBox.Enabled = creating_new_document;

        // Make the add, undo buttons visible whilst creating a new document
        if (creating_new_document)
        {
            // In create mode item 1 becomes the primary item and item 0 is shown. Existing mode
            // makes item 0 primary and hides item 1.
            Advanced_DropDownButton.PrimaryItem = 1;
            Advanced_DropDownButton.ShowItem(0);
        }
        else
        {
            Advanced_DropDownButton.PrimaryItem = 0;
            Advanced_DropDownButton.HideItem(1);
        }

        // Fix the column widths to match the "add" state
        var label_column = Grid_TableLayoutPanel.GetColumn(NewName_Label);
        var text_column = Grid_TableLayoutPanel.GetColumn(NewName_TextBox);
        var dropdown_column = Grid_TableLayoutPanel.GetColumn(Advanced_DropDownButton);
        var description_column = Grid_TableLayoutPanel.GetColumn(Description_TextBox);

        // In create mode the name label, name box and dropdown size to their content, and the
        // description takes all remaining width. In existing mode the two name columns collapse to
        // zero width, and the dropdown and description split the row 40% to 60%.
        if (creating_new_document)
        {
            // Show "add" width
            Grid_TableLayoutPanel.ColumnStyles[label_column].SizeType = SizeType.AutoSize;
            Grid_TableLayoutPanel.ColumnStyles[text_column].SizeType = SizeType.AutoSize;
            Grid_TableLayoutPanel.ColumnStyles[dropdown_column].SizeType = SizeType.AutoSize;
            Grid_TableLayoutPanel.ColumnStyles[description_column].SizeType = SizeType.Percent;
            Grid_TableLayoutPanel.ColumnStyles[description_column].Width = 100;
        }
        else
        {
            // Hide "add" width
            Grid_TableLayoutPanel.ColumnStyles[label_column].SizeType = SizeType.Absolute;
            Grid_TableLayoutPanel.ColumnStyles[label_column].Width = 0;
            Grid_TableLayoutPanel.ColumnStyles[text_column].SizeType = SizeType.Absolute;
            Grid_TableLayoutPanel.ColumnStyles[text_column].Width = 0;
            Grid_TableLayoutPanel.ColumnStyles[dropdown_column].SizeType = SizeType.Percent;
            Grid_TableLayoutPanel.ColumnStyles[dropdown_column].Width = 40;
            Grid_TableLayoutPanel.ColumnStyles[description_column].SizeType = SizeType.Percent;
            Grid_TableLayoutPanel.ColumnStyles[description_column].Width = 60;
        }
    }

    /// <summary>
    /// Acts only when the primary table has an output document. An empty entry is put first so that
    /// grid column 0 stays blank. For example, headers ["Qty","Price"] become ["","Qty","Price"]
    /// and are written to columns 0 to 2 of the header row.
    /// </summary>
    private void LoadOutputHeaders()
    {
        if (_gridDocument.Primary.OutputDocument != null)
        {
            var first_column = (new string[] { string.Empty }).Concat(_gridDocument.Current.ColumnOutputHeaders).ToArray();

            RefreshAllResultsCellSizes();
            Results_DataGridView.AutoResizeRowHeadersWidth(DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders);

            HideHiddenColumns();

            for (var i = 0; i < first_column.Length; i++)
            {
                Output_DataGridView[i, _outputHeadersRow].Value = first_column[i];
            }
        }
    }

    /// <summary>
    /// Runs only for data sources that have an output document. It uses the same blank-first layout
    /// as LoadOutputHeaders, but fills only result headers that are blank, keeps any existing text,
    /// and turns a null header into an empty string.
    /// </summary>
    private void FillInEmptyResultColumnHeaderNames()
    {
        if (_gridDocument.Primary.OutputDocument != null && _gridDocument.SourceType.IsDataSource())
        {
            var column_headers = (new string[] { string.Empty }).Concat(_gridDocument.Current.ColumnOutputHeaders).ToArray();

            for (var i = 0; i < column_headers.Length; i++)
            {
                if (string.IsNullOrWhiteSpace(Results_DataGridView.Columns[i].HeaderText))
                {
                    Results_DataGridView.Columns[i].HeaderText = column_headers[i] ?? string.Empty;
                }
            }
        }
    }
}
