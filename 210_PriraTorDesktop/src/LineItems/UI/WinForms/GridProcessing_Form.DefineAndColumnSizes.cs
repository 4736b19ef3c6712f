/*
 * Handles manually defining a grid with a rectangle annotation, moving between pages with
 * validation and saving, and keeping the Results and Output grids in step. Page moves run the same
 * sequence each time: finish editing, clear the outline, drop the annotation, load the image,
 * search for a grid if the page hasn't been searched, reattach grid handlers and show the grid.
 * Column-width, add, remove, visibility, row-header and scroll handlers copy changes from one grid
 * to the other. The counters _ignoreColumnWidthChangeLocks and _gridScrollLock stop programmatic
 * resizing and scrolling from feeding back into stored widths or re-entering the scroll sync. When
 * the form is deactivated, a timer keeps it above the main form until it is activated again or
 * closing.
 */
using PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;
using ScrollEventArgs = System.Windows.Forms.ScrollEventArgs;
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core;
using PriraTor.Core.Extensions;
using PriraTor.Core.LineItems;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsDocumentEditor;
using PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;
using PriraTor.Desktop.Settings;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Placeholders;
using PriraTor.UI.Wpf.Helper;
using PriraTor.Windows.WinForms.Controls.ComboBoxes;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using PriraTor.Windows.WinForms.Extensions;
using PriraTor.Windows.WinForms.Helpers;
using Microsoft.Extensions.Logging;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Desktop.LineItems.UI.WinForms
{
    partial class GridProcessing_Form : FenveTia
    {
        #region UI Events

        /// <summary>
        /// Acts as a toggle. A click while _isManuallyDefiningGrid is set cancels define mode.
        /// Otherwise it enters define mode: annotations switch to edit mode with the highlighted
        /// rectangle tool, AnnotationAdded is subscribed, the results grid is hidden and the image
        /// context items are turned off.
        /// </summary>
        private void Define_ToolStripButton_Click(object sender, EventArgs e)
        {
            if (_isManuallyDefiningGrid)
            {
                CancelManualGridDefine();
            }
            else
            {
                _isManuallyDefiningGrid = true;

                NotateXpress_Control.InteractMode = AnnotationMode.Edit;

                // The toolbar settings below go through Layers.Selected(), so when no layer exists
                // one is added and selected first.
                if (NotateXpress_Control.Layers.Count == 0)
                {
                    NotateXpress_Control.Layers.Add(new Layer());
                    NotateXpress_Control.Layers[0].Select();
                }

                NotateXpress_Control.Layers.Selected().Toolbar.Selected = AnnotationTool.RectangleTool;
                NotateXpress_Control.Layers.Selected().Toolbar.RectangleToolbarDefaults.HighlightFill = true;
                // Subscribed only when entering define mode. CancelManualGridDefine removes it,
                // and the toggle on _isManuallyDefiningGrid keeps the two paired.
                NotateXpress_Control.AnnotationAdded += NotateXpress_Control_AnnotationAdded;

                Define_ToolStripButton.Text = "Cancel Define";

                ResultsGridVisible = false;

                EnableProcessingButtons();

                SetImageMenuItemsVisible(false);
            }
        }

        /// <summary>
        /// The column-line item needs AllowColumnChanges as well. For example, visible=true with
        /// AllowColumnChanges=false shows the separator and the row-line item but leaves the
        /// column-line item hidden.
        /// </summary>
        void SetImageMenuItemsVisible(bool visible)
        {
            _imageContextSeparator_MenuItem.Visible = visible;
            _insertRowLineOnImage_MenuItem.Visible = visible;
            _insertColumnLineOnImage_MenuItem.Visible = visible && AllowColumnChanges;
        }

        /// <summary>
        /// Reverses each step of entering define mode: the flag, the interact mode, the
        /// AnnotationAdded subscription, the button text, the results grid and the image menu
        /// items.
        /// </summary>
        void CancelManualGridDefine()
        {
            // Set the cursor back to normal.
            _isManuallyDefiningGrid = false;
            NotateXpress_Control.InteractMode = AnnotationMode.Interactive;

            NotateXpress_Control.AnnotationAdded -= NotateXpress_Control_AnnotationAdded;

            Define_ToolStripButton.Text = "Define";

            // The results grid comes back only if the page has an OCR grid. With no grid it stays
            // hidden.
            ResultsGridVisible = HasOcrGrid;

            EnableProcessingButtons();

            SetImageMenuItemsVisible(true);
        }

        /// <summary>
        /// Moves forward one page. Unless validation is skipped, the current page must pass every
        /// check, and then its mapping is generated (new mapping) or its missing data is saved
        /// (existing mapping). If any check fails, the form stays on the current page.
        /// </summary>
        void NextPage_Button_Click(object sender, EventArgs e)
        {
            _logger.LogInformation("Next Page");

            FinishUpGridEditing();

            // Skips validation on the first page when no OCR grid was found, because there is
            // nothing to validate yet. Example: first page with HasOcrGrid false gives
            // skip_validation true, so nothing is checked or saved before moving on.
            bool skip_validation = _gridDocument.OnFirstPage && !HasOcrGrid;

            // The checks short-circuit from left to right: ValidateMapping, then
            // RemoveUnusedManualRows, then pending updates (skipped for data-source types), then
            // ValidateCells. The first false stops the move.
            if (skip_validation || (ValidateMapping() && RemoveUnusedManualRows() &&
                ((_gridDocument.SourceType.IsDataSource()) || _gridDocument.Current.ApplyPendingUpdates(new GridProcessingTable.PendingUpdateSettings { SubmittingGrid = true })) && ValidateCells()))
            {
                if (!skip_validation)
                {
                    // A new mapping is generated from the primary page, the typed name and
                    // description, and the image width. It then becomes the only possible input
                    // document, and the combo box selects it by name.
                    if (CreatingNewOutputMapping)
                    {
                        _gridDocument.Primary.GenerateInputDocument(_currentField, NewName_TextBox.Text, Description_TextBox.Text, Main_ImageXView.Image.Width, _gridDocument.PlaceholderReplacer);

                        if (_gridDocument.Primary.InputDocument != null)
                        {
                            _gridDocument.PossibleInputDocuments.Clear();
                            _gridDocument.PossibleInputDocuments.Add(_gridDocument.Primary.InputDocument);
                        }

                        LoadDocumentNames();
                        // The flag is true only while the combo box selection is being set in
                        // code, and is cleared straight afterwards.
                        _isResettingInputDocument = true;
                        InputDocument_ComboBox.SafeComboBoxTextSelect(NewName_TextBox.Text);
                        _isResettingInputDocument = false;

                        // Leaving the first page with a newly generated document drops any
                        // secondary grids that were built before it existed.
                        if (_gridDocument.OnFirstPage)
                        {
                            _gridDocument.ClearSecondaryGrids();
                        }
                    }
                    else
                    {
                        // For an existing mapping, any missing filter tag and column locations are
                        // filled in and the input documents are saved. A failure is logged, and
                        // the page move still goes ahead.
                        try
                        {
                            UpdateMissingTagValue();
                            SaveMissingColumnLocations();
                            _profileManager.InputDocuments.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            _logger.LogError("{ex}", ex);
                        }
                    }
                }

                // If the first input document is not set because the first page could not be processed,
                // make sure that the first page gets an empty InputDocument instead of just being null.
                if (_gridDocument.OnFirstPage && HasOcrGrid)
                {
                    // When recognition matched no document on the first page, the result is given
                    // a link to the primary input document with a zero decimal value and no column
                    // results.
                    if (_gridDocument.Primary.RecognitionResult.MatchedInputDocument.isEmpty)
                    {
                        var link = new GridDocumentLink(_gridDocument.Primary.InputDocument.Uid, _gridDocument.Primary.InputDocument.Name);
                        _gridDocument.Primary.RecognitionResult.MatchedInputDocument = new GridInputDocumentResult(link, decimal.Zero, Array.Empty<ColumnResult>());
                    }
                }

                // Captured before the move, so the next page's ShowGrid uses whether the page
                // being left had an OCR grid.
                bool show_results = HasOcrGrid;
                // When MoveToNextPage returns false the page does not change, and none of the
                // reload steps run.
                if (_gridDocument.MoveToNextPage())
                {
                    ClearGridOutline();
                    _gridAnnotation = null;
                    LoadImage();

                    if (!_gridDocument.PageHasBeenSearched)
                    {
                        FindGrid();
                    }
                    // Detaching before attaching keeps each grid handler attached only once across
                    // page changes.
                    DettachGridEventHandlers();
                    AttachGridEventHandlers();
                    ShowGrid(show_results);

                    // Don't allow changing input doc from second page onwards since it makes the software too fiddly.
                    InputDocument_ComboBox.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Moves back one page. Unlike NextPage, it does no validation or saving beyond
        /// FinishUpGridEditing.
        /// </summary>
        void PreviousPage_Button_Click(object sender, EventArgs e)
        {
            _logger.LogInformation("Previous Page");

            // Read before FinishUpGridEditing and before the move, so it reflects the page being
            // left.
            bool show_results = HasOcrGrid;
            FinishUpGridEditing();

            if (_gridDocument.MoveToPreviousPage())
            {
                ClearGridOutline();
                _gridAnnotation = null;
                LoadImage();

                if (!_gridDocument.PageHasBeenSearched)
                {
                    FindGrid();
                }
                DettachGridEventHandlers();
                AttachGridEventHandlers();
                ShowGrid(show_results);
            }
        }

        void Clear_ToolStripButton_Click(object sender, EventArgs e)
        {
            ClearGrid();
        }

        /// <summary>
        /// Handlers are detached first, so clearing the outline, results and table does not fire
        /// grid or mouse events midway. Any exception is logged and not rethrown.
        /// </summary>
        void ClearGrid()
        {
            try
            {
                _logger.LogInformation("Clearing the grid");

                DettachGridEventHandlers();
                DetachMouseEventHandlers();

                ClearGridOutline();
                ClearResultsGrid();
                _gridAnnotation = null;

                _gridDocument.EmptyCurrentTable();

                EnableProcessingButtons();
                this.ResultsGridVisible = false;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        void GridProcessing_Form_Activated(object sender, EventArgs e)
        {
            _formActivated = true;
        }

        /// <summary>
        /// Starts the refocus timer with a 300 ms interval. Refocus_Timer_Tick keeps restarting it
        /// until the form is active again or closing.
        /// </summary>
        void GridProcessing_Form_Deactivate(object sender, EventArgs e)
        {
            _formActivated = false;
            Refocus_Timer.Interval = 300;
            Refocus_Timer.Enabled = true;
        }

        /// <summary>
        /// Opens the grid columns dialog. On OK, settings are saved, the possible input documents
        /// are reacquired, and processing restarts from the first page with a fresh grid search.
        /// </summary>
        void Advanced_Button_Click(object sender, EventArgs e)
        {
            string selectedDocumentName = string.Empty;

            // When creating a new mapping the name stays empty, so the dialog gets no document to
            // preselect.
            if (!this.CreatingNewOutputMapping) // Only pass in the document name if editing an existing mapping
                selectedDocumentName = this.InputDocument_ComboBox.Text;

            using (var f = new GridColumns_Form(_appContext, _kfiContext.KfiConfiguration, _currentField, _profileManager, _gridDocument.PlaceholderReplacer, true,
                selectedDocumentName, _logger))
            {
                if (f.ShowGridColumnsDialog(this) == DialogResult.OK)
                {
                    // Save any new columns that were added
                    SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

                    // We must reset the PossibleInputDocument list because it maybe have changed by the AddColumnMappings_Form.
                    _gridDocument.AcquirePossibleInputDocuments();

                    // If any changes have been made to the required grid below then reinitialise the table/grid
                    FinishUpGridEditing();

                    RefreshDataGridFontScale();
                    RefreshMaxDataColumnWidth();

                    //Re-set the whole image collection to refresh any potential input document changes.
                    if (_gridDocument.MoveToPage(_gridDocument.FirstPage))
                    {
                        _logger.LogInformation("First Page");

                        LoadDocumentNames();
                        ClearGridOutline();
                        _gridAnnotation = null;
                        LoadImage();

                        // Secondary grids are reset, and FindGrid runs even if pages were already
                        // searched, because the column definitions may have changed in the dialog.
                        _gridDocument.ResetSecondaryGrids();

                        FindGrid();
                        DettachGridEventHandlers();
                        AttachGridEventHandlers();
                        // Always shown without results here, since the grid has just been searched
                        // again.
                        ShowGrid(false);

                        _skipValidation = false;
                    }
                }
            }
        }

        /// <summary>
        /// Only acts when creating a new mapping and ValidateMapping passes. The document list and
        /// combo box update only when GenerateInputDocument returns true.
        /// </summary>
        void CreateInputDocument_Button_Click(object sender, EventArgs e)
        {
            FinishUpGridEditing();

            if (CreatingNewOutputMapping)
            {
                if (ValidateMapping())
                {
                    string document_name = this.NewName_TextBox.Text;

                    if (_gridDocument.Primary.GenerateInputDocument(_currentField, document_name, this.Description_TextBox.Text, Main_ImageXView.Image.Width, _gridDocument.PlaceholderReplacer))
                    {
                        if (_gridDocument.Primary.InputDocument != null)
                        {
                            _gridDocument.PossibleInputDocuments.Clear();
                            _gridDocument.PossibleInputDocuments.Add(_gridDocument.Primary.InputDocument);
                        }

                        LoadDocumentNames();
                        InputDocument_ComboBox.SafeComboBoxTextSelect(document_name);
                    }
                }
            }
            else
            {
                // Reached only when the button fires outside new-mapping mode. It is logged, and
                // nothing else happens.
                _logger.LogError("CreateInputDocument_Button_Click() fired when we are not creating a new mapping");
            }
        }

        /// <summary>
        /// Each tick first stops the timer. While the form is active or closing it stays stopped.
        /// Otherwise the form is kept above the main form and the timer restarts, so this repeats
        /// every interval while the form is deactivated.
        /// </summary>
        void Refocus_Timer_Tick(object sender, EventArgs e)
        {
            // Stop the timer from ticking.
            Refocus_Timer.Enabled = false;

            if ((_formActivated == true) || (_isClosing == true))
                return;

            // Keep this form above the main form
            try
            {
                KeepAboveMainForm();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            // Start the timer.
            Refocus_Timer.Enabled = true;
        }

        /// <summary>
        /// Only for combo box editors: the editing cell style takes the grid's default back colour.
        /// </summary>
        private void Results_DataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (Results_DataGridView.EditingControl is ComboBox)
            {
                e.CellStyle.BackColor = Results_DataGridView.DefaultCellStyle.BackColor;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Update the specified configuration tag value if it used to set the document if it wasn't set during grid recognition
        /// </summary>
        void UpdateMissingTagValue()
        {
            try
            {
                // Applies only in FilterTag mode with a default tag configured. The tag is written
                // only when the current input document has none, after placeholder replacement,
                // and the update is saved through the profile manager.
                if (_currentField.GridFilterMode == GridFilterSources.FilterTag && !string.IsNullOrEmpty(_currentField.GridDefaultFilterTag))
                {
                    if (_gridDocument.Current?.InputDocument != null)
                    {
                        if (string.IsNullOrEmpty(_gridDocument.Current.InputDocument.FilterTag)) // Not matched
                        {
                            _gridDocument.Current.InputDocument.FilterTag = _gridDocument.PlaceholderReplacer.Replace(_currentField.GridDefaultFilterTag);
                            _profileManager.InputDocuments.Update(_gridDocument.Current.InputDocument);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Saves missing column locations for a Document Recognition grid type
        /// </summary>
        void SaveMissingColumnLocations()
        {
            try
            {
                // Only document recognition sources store column locations. Other source types
                // leave the input document untouched.
                if (_gridDocument.SourceType.IsDocumentRecognitionSource())
                {
                    if (_gridDocument.Current?.InputDocument != null)
                    {
                        if (_gridDocument.Current.HasAnyGrid)
                        {
                            // Save column locations when none exist - applies to manually defined grid.
                            // Also update when document recognition has a manual result
                            if ((_gridDocument.Current.InputDocument.ColumnLocations.Count == 0) || _gridDocument.Current.RecognitionResult.MovedSavedColumns)
                            {
                                // Locations are measured against the current image width, matching
                                // the width passed when the document is generated.
                                _gridDocument.Current.SaveColumnLocations(Main_ImageXView.Image.Width);
                                _profileManager.InputDocuments.Update(_gridDocument.Current.InputDocument);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Saves missing row locations for Coordinates grid type
        /// </summary>
        void SaveMissingRowLocations()
        {
            try
            {
                // With no current input document there is nothing to save. Only the Coordinates
                // grid type stores row distances, and they use the image height.
                var currentInputDocument = _gridDocument.Current?.InputDocument;
                if (currentInputDocument == null)
                    return;

                if (currentInputDocument.GridType == GridTypes.Coordinates)
                {
                    // Save row distances when none exist - applies to manually defined grid.
                    // Also update when coordinates have manual result
                    if ((_gridDocument.Current.InputDocument.RowDistances.Count == 0) || _gridDocument.Current.RecognitionResult.MovedSavedRows)
                    {
                        _gridDocument.Current.SaveRowDistances(Main_ImageXView.Image.Height);
                        _profileManager.InputDocuments.Update(_gridDocument.Current.InputDocument);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Re-apply settings to the input/output grids when the settings are updated,
        /// for example column visibility changes
        /// </summary>
        void RefreshAllResultsCellSizes()
        {
            // A counter, not a flag, so nested calls work. Here it goes to 1, each
            // RefreshResultColumnSize raises it to 2 and back, and the finally returns it to 0.
            // While it is above zero, Grid_ColumnWidthChanged does not store widths as
            // DisplayWidth.
            _ignoreColumnWidthChangeLocks++;
            try
            {
                // Wrapping is turned off so preferred widths are measured on single-line text. It
                // is turned back on below only when GridWrapLongText is set and the results grid
                // is visible.
                Output_DataGridView.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
                Results_DataGridView.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
                Output_DataGridView.DefaultCellStyle.WrapMode = DataGridViewTriState.False;

                Results_DataGridView.AutoResizeColumnHeadersHeight();

                Results_DataGridView.AutoResizeRowHeadersWidth(DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders);
                Output_DataGridView.AutoResizeRowHeadersWidth(DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders);

                // Sizes every results column, including the include column. Columns not found in
                // the primary table are skipped inside RefreshResultColumnSize.
                foreach (var column_index in Enumerable.Range(0, Results_DataGridView.ColumnCount).Select(i => new DataGridColumnIndex(i)))
                {
                    RefreshResultColumnSize(column_index);
                }

                if (_currentField.GridWrapLongText && Results_DataGridView.Visible)
                {
                    Results_DataGridView.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                    Output_DataGridView.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                    Results_DataGridView.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
                    Output_DataGridView.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
                }

                // Both grids take the larger row header width, so their columns line up. For
                // example, 40 and 55 give 55 for both.
                var row_header_width = Math.Max(Results_DataGridView.RowHeadersWidth, Output_DataGridView.RowHeadersWidth);
                Results_DataGridView.RowHeadersWidth = row_header_width;
                Output_DataGridView.RowHeadersWidth = row_header_width;

                // The include column gets the same larger-of-two treatment, keeping the data
                // columns aligned under each other.
                var include_col_width = Math.Max(Results_DataGridView.Columns[this._includeColumnIndex].Width, Output_DataGridView.Columns[this._includeColumnIndex].Width);
                Results_DataGridView.Columns[this._includeColumnIndex].Width = include_col_width;
                Output_DataGridView.Columns[this._includeColumnIndex].Width = include_col_width;

                //Turn on automatic row sizing by column.
                Results_DataGridView.AutoResizeRows(DataGridViewAutoSizeRowsMode.AllCells);

                //Ensures header height is appropriate, especially in case of variable row heights
                Results_DataGridView.AutoResizeColumnHeadersHeight();

                // Set Output_DataGridView size to match
                Output_DataGridView.AutoResizeRows(DataGridViewAutoSizeRowsMode.AllCells);
            }
            finally
            {
                _ignoreColumnWidthChangeLocks--;
            }
        }

        /// <summary>
        /// Resizes one column with wrapping turned off, then turns wrapping back on under the same
        /// condition. Header wrapping and row heights are left as they are.
        /// </summary>
        void RefreshSingleResultColumnSize(DataGridColumnIndex column_index)
        {
            Results_DataGridView.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
            Output_DataGridView.DefaultCellStyle.WrapMode = DataGridViewTriState.False;

            RefreshResultColumnSize(column_index);

            if (_currentField.GridWrapLongText && Results_DataGridView.Visible)
            {
                Results_DataGridView.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                Output_DataGridView.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            }
        }

        /// <summary>
        /// Sizes one column pair, and only while the results grid is visible and the column exists
        /// in the primary table. A stored DisplayWidth above zero wins. Otherwise the larger
        /// preferred width of the two grids is used, capped by _maxDataColumnWidth when that is
        /// above zero.
        /// </summary>
        void RefreshResultColumnSize(DataGridColumnIndex column_index)
        {
            _ignoreColumnWidthChangeLocks++;
            try
            {
                if (this.Results_DataGridView.Visible)
                {
                    // Grid column indexes and table column indexes differ, so the table index is
                    // worked out first and used to look up the column details.
                    TableColumnIndex table_column_index = _gridDocument.Current.ConvertDataGridToTableColumn(column_index);

                    if (_gridDocument.Primary.ColumnExists(table_column_index.Value))
                    {
                        var res_column = Results_DataGridView.Columns[column_index.Value];
                        var out_column = Output_DataGridView.Columns[column_index.Value];

                        if (_gridDocument.Primary.ColumnDetails(table_column_index).DisplayWidth > 0)
                        {
                            // AutoSizeMode is set to None before the width is assigned, so the
                            // grid doesn't replace the fixed width.
                            res_column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                            out_column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;

                            res_column.Width = _gridDocument.Primary.ColumnDetails(table_column_index).DisplayWidth;
                            out_column.Width = _gridDocument.Primary.ColumnDetails(table_column_index).DisplayWidth;
                        }
                        else
                        {
                            // AutoSizeToAllHeaders didn't work out as good as expected when combined with
                            // DataGridViewAutoSizeColumnMode.None but this is good enough.
                            int result_width = GetPreferredColumnWidth(res_column.DataGridView, res_column.Index);
                            int output_width = GetPreferredColumnWidth(out_column.DataGridView, out_column.Index);
                            int col_width = Math.Max(result_width, output_width);

                            // Example: result width 180, output width 120 and max 150 give 180,
                            // which is then capped to 150. A max of 0 means no cap.
                            if (_maxDataColumnWidth > 0 && col_width > _maxDataColumnWidth)
                            {
                                col_width = _maxDataColumnWidth;
                            }

                            res_column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                            out_column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;

                            res_column.Width = col_width;
                            out_column.Width = col_width;
                        }
                    }
                }
            }
            finally
            {
                _ignoreColumnWidthChangeLocks--;
            }
        }

        /// <summary>
        /// Returns the widest cell preferred width across all rows, at least MinimumWidth, and at
        /// least the header's preferred width when include_header is true. An empty grid starts at
        /// -1, so MinimumWidth decides. Example: cells 60 and 90, minimum 20, header 110 give 110.
        /// </summary>
        static int GetPreferredColumnWidth(DataGridView grid, int column_index, bool include_header = true)
        {
            // Note: This is meant to be a drop in replacement for AutoSizeToAllHeaders from DataGridViewAutoFilter.
            //       Ideally we would instead use DataGridViewAutoFilter.AutoSizeToAllHeaders and let it do its work.
            //       But AutoSizeToAllHeaders needlessly recalculates the Row Heights, even when CellState is set to Visible.

            int width = grid.RowCount > 0 ? Enumerable.Range(0, grid.RowCount).Max(row_index => grid[column_index, row_index].PreferredSize.Width) : -1;
            width = Math.Max(width, grid.Columns[column_index].MinimumWidth);
            if (include_header)
            {
                width = Math.Max(width, grid.Columns[column_index].HeaderCell.PreferredSize.Width);
            }
            return width;
        }
        #endregion

        #region Internal Grid Events

        /// <summary>
        /// Both width handlers forward to one method, with the changed grid passed first and the
        /// grid to mirror second.
        /// </summary>
        void Output_DataGridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            Grid_ColumnWidthChanged(Output_DataGridView, Results_DataGridView, e.Column);
        }

        void Results_DataGridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            Grid_ColumnWidthChanged(Results_DataGridView, Output_DataGridView, e.Column);
        }

        /// <summary>
        /// Stores a width only when no lock is held and the column comes after the include column.
        /// The table column index must also be 0 or more. Every change is then copied to the same
        /// index in the other grid when both have the same column count. Errors while copying are
        /// logged.
        /// </summary>
        void Grid_ColumnWidthChanged(DataGridView grid, DataGridView other_grid, DataGridViewColumn column)
        {
            // Note: Do NOT update _maxDataColumnWidth from here. Dragging/clicking the right edge of a column sets Mode to ColumnHeader
            //       which disables AutoSizeMode matching logic. This will get updated properly when FillColumnHeader gets called next.

            if (_ignoreColumnWidthChangeLocks == 0 && column.Index > _includeColumnIndex)
            {
                TableColumnIndex col_index = _gridDocument.Current.ConvertDataGridToTableColumn(new DataGridColumnIndex(column.Index));
                if (col_index.Value > -1)
                {
                    _gridDocument.Primary.ColumnDetails(col_index).DisplayWidth = column.Width;
                }
            }

            try
            {
                if (grid.Columns.Count == other_grid.Columns.Count)
                {
                    other_grid.Columns[column.Index].Width = column.Width;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Adds a matching output column at the same index, with the same width and frozen state.
        /// Output rows are then rebuilt and the output height refitted. Failures are logged.
        /// </summary>
        private void Results_DataGridView_ColumnAdded(object sender, DataGridViewColumnEventArgs e)
        {
            try
            {
                DataGridViewColumn out_col = GenerateResultColumn(e.Column.Name);
                out_col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                out_col.Width = e.Column.Width;
                out_col.Frozen = e.Column.Frozen;
                Output_DataGridView.Columns.Insert(e.Column.Index, out_col);

                InitialiseOutputGridRows();

                AutoSizeOutputGrid();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        void AutoSizeOutputGrid()
        {
            Output_DataGridView.AutoSizeDataGridViewHeight();
        }

        private void Results_DataGridView_ColumnRemoved(object sender, DataGridViewColumnEventArgs e)
        {
            try
            {
                // The index is clamped to the last output column. For example, removing index 5
                // when the output has 4 columns removes index 3. An output grid with no columns
                // gives -1, and nothing is removed.
                int index = Math.Min(e.Column.Index, Output_DataGridView.ColumnCount - 1);
                if (index > -1)
                {
                    Output_DataGridView.Columns.RemoveAt(index);
                }
                AutoSizeOutputGrid();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Only visibility changes are mirrored to the output grid, followed by a height refit.
        /// Other state changes are ignored.
        /// </summary>
        void Results_DataGridView_ColumnStateChanged(object sender, DataGridViewColumnStateChangedEventArgs e)
        {
            if (e.StateChanged == DataGridViewElementStates.Visible)
            {
                Output_DataGridView.Columns[e.Column.Index].Visible = e.Column.Visible;
                AutoSizeOutputGrid();
            }
        }

        /// <summary>
        /// Whenever the results row header width changes, the output grid takes the same width and
        /// its height is refitted.
        /// </summary>
        private void Results_DataGridView_RowHeadersWidthChanged(object sender, EventArgs e)
        {
            // Adjust row header widths in both grids to the same size.
            Output_DataGridView.RowHeadersWidth = Results_DataGridView.RowHeadersWidth;
            AutoSizeOutputGrid();
        }

        /// <summary>
        /// Both scroll handlers pass Results first, so either way the Output offset is set from the
        /// Results offset.
        /// </summary>
        void Results_DataGridView_Scroll(object sender, ScrollEventArgs e)
        {
            SyncroniseGridScroll(Results_DataGridView, Output_DataGridView);
        }

        void Output_DataGridView_Scroll(object sender, ScrollEventArgs e)
        {
            SyncroniseGridScroll(Results_DataGridView, Output_DataGridView);
        }

        /// <summary>
        /// _gridScrollLock makes any Scroll raised while the offset is being set return at once.
        /// The counter is released in finally even when setting the offset throws.
        /// </summary>
        void SyncroniseGridScroll(DataGridView grid, DataGridView other_grid)
        {
            if (_gridScrollLock == 0)
            {
                ++_gridScrollLock;

                // Note: There is an issue when first displaying form, or initialising, where the Output grid is not
                //       yet initialised and a scroll event is raised, causing an ArgumentOutOfRangeException to be
                //       thrown. So wrap in try/catch to just ignore it.
                try
                {
                    other_grid.HorizontalScrollingOffset = grid.HorizontalScrollingOffset;
                }
                catch { }
                finally
                {
                    --_gridScrollLock;
                }
            }
        }

        /// <summary>
        /// Only edits in the include column are committed as soon as the cell becomes dirty. Other
        /// columns keep the normal commit when the user leaves the cell. Errors are logged.
        /// </summary>
        void Results_DataGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // If user selects a combobox, it won't update the table until it moves to another cell.
            // Force change immediately.
            try
            {
                if (Results_DataGridView.IsCurrentCellDirty == true)
                {
                    // Can't just force update result grid since the update event is only run amongst visible controls.
                    // Instead, override the update method, and apply _currentTable update immediately.
                    // Since combobox is a checkbox, we don't want to change until we know it passes validation in UpdatePendingCellChanges();
                    if (Results_DataGridView.CurrentCell?.ColumnIndex == this._includeColumnIndex)
                    {
                        Results_DataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }
        #endregion //Events

        /// <summary>
        /// The two document fonts are disposed and nulled only when disposing and components is not
        /// null. base.Dispose runs in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();

                if (_existingDocumentFont != null)
                {
                    _existingDocumentFont.Dispose();
                    _existingDocumentFont = null;
                }

                if (_newDocumentFont != null)
                {
                    _newDocumentFont.Dispose();
                    _newDocumentFont = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
