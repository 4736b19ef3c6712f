/*
 * Builds and refreshes the grid-processing window's display: it fills the input-document list,
 * loads the current page image, locates the grid, and shows it as outlines and confidence
 * highlights over the image plus rows in the results grid. A reload runs in a fixed order:
 * AcquirePossibleInputDocuments, FindGrid (ProcessPage then PrepareForDisplay), handler rebinding,
 * then ShowGrid. Mouse filter handlers let the user drag column and row lines, select cells, edit
 * headers, or open a line menu. Drag state lives in _dragGridColumn and _dragGridRow, where -1
 * means no drag. EnableProcessingButtons derives control availability from _allowProcessing,
 * _isManuallyDefiningGrid and the grid document's page state.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using PriraTor.Configuration;
using PriraTor.Configuration.Models;
using PriraTor.Core.LineItems;
using PriraTor.Core.Scanning;
using PriraTor.Data.Mappings;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Documents;
using PriraTor.Documents.Manipulation;
using PriraTor.IO;
using PriraTor.IO.Path;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Common.Deskewing;
using PriraTor.Placeholders.Processing;
using PriraTor.Recognition.Common.BarcodeAndFieldSeparation;
using PriraTor.Recognition.Text;
using PriraTor.Desktop.Common.Ocr;
using PriraTor.Desktop.Common.Imaging;
using PriraTor.Integrations.Manifest.Submitting;
using PriraTor.LineItems;
using Drarivan.NotateXpressSdk;
using Drarivan.ImagXpressSdk;
using NodaTime;
using System.Windows.Media;
using Newtonsoft.Json.Linq;
using PriraTor.Collections.Extensions;
using PriraTor.Integrations.Manifest.Serialisers;
using PriraTor.Documents.Concrete;
using PriraTor.Images.Drarivan;
using PriraTor.Integrations.Services.Context;
using PriraTor.Core.Integrations.Services.Submitting;
using PriraTor.Core.Manifest;
using PriraTor.Messaging.Commands;
using PriraTor.Data.Common.Models;

namespace PriraTor.Desktop.LineItems.UI.WinForms
{
    partial class GridProcessing_Form : FenveTia
    {

        /// <summary>
        /// Rebuilds InputDocument_ComboBox from the profile's input documents, narrowed by the
        /// current field's filter mode, and sets _firstDocumentIndex for later selection logic in
        /// ShowGrid.
        /// </summary>
        void LoadDocumentNames()
        {
            // Stays true while the combo box items are cleared and refilled, and is set back to
            // false only after the new names are added.
            _isLoadingMapping = true;

            var filtered_config_input_documents = _profileManager.InputDocuments.ToList();

            // Manual mode keeps only documents whose Name equals the placeholder-expanded default
            // name, compared case-insensitively in the current culture; unlike Context mode, it
            // has no fallback, so the list can end up empty.
            if (_currentField.GridFilterMode == GridFilterSources.Manual && !string.IsNullOrEmpty(_currentField.GridInputDefaultName))
            {
                var document_filter = _gridDocument.PlaceholderReplacer.Replace(_currentField.GridInputDefaultName);
                filtered_config_input_documents = filtered_config_input_documents.Where(d => string.Equals(d.Name, document_filter, StringComparison.CurrentCultureIgnoreCase)).ToList();
            }
            else if (_currentField.GridFilterMode == GridFilterSources.Context && !string.IsNullOrEmpty(_currentField.GridDefaultFilterTag))
            {
                // Context mode expands placeholders in the default filter tag, then matches it
                // against each document's FilterTag with the same case-insensitive comparison.
                var document_filter = _gridDocument.PlaceholderReplacer.Replace(_currentField.GridDefaultFilterTag);
                filtered_config_input_documents = filtered_config_input_documents.Where(d => string.Equals(d.FilterTag,
                                                                                                           document_filter, StringComparison.CurrentCultureIgnoreCase)).ToList();

                //Fallback if no documents match filter as is a behaviour seen in the Desktop
                if (filtered_config_input_documents.Count == 0)
                {
                    // The fallback starts again from the full profile list, not the filtered one,
                    // and keeps documents whose FilterTag is null or empty.
                    filtered_config_input_documents = _profileManager.InputDocuments.Where(d => string.IsNullOrEmpty(d.FilterTag)).ToList();
                }
            }

            // Names are natural-sorted case-insensitively, so the display order doesn't depend on
            // the profile's own ordering.
            var document_names = filtered_config_input_documents.Select(d => d.Name).NaturalSort(StringComparison.CurrentCultureIgnoreCase).ToArray();

            InputDocument_ComboBox.Items.Clear();
            // Real documents start at index 0 unless the create-new prompt is added below, in
            // which case they start at 1.
            _firstDocumentIndex = 0;

            if (_currentField.GridShowNewMapPrompt)
            {
                // With this entry at index 0, ShowGrid's _firstDocumentIndex - 1 becomes 0 and
                // selects it; without the prompt, that expression is -1, meaning no selection.
                InputDocument_ComboBox.Items.Add("(create new)");
                _firstDocumentIndex = 1;
            }

            InputDocument_ComboBox.Items.AddRange(document_names);
            _isLoadingMapping = false;
        }

        /// <summary>
        /// Shows the grid document's current page in the viewer; any exception from the lookup or
        /// the load is logged and not rethrown.
        /// </summary>
        void LoadImage()
        {

            try
            {

                // The previous viewer image is disposed before the new one is looked up, so a
                // failed load leaves nothing from the old page on show.
                DisposeViewerImage();

                // CurrentPage is 1-based while PageAtIndex takes a zero-based index, so page 3
                // reads index 2; the stored reference gives both the file path and the page number
                // within that file.
                _pageReference = _kfiContext.DocumentSummary.Pages.PageAtIndex(_gridDocument.CurrentPage - 1).PageReference;
                Main_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, _pageReference.Path, _pageReference.PageNumber);

            }
            catch (Exception ex)
            {

                _logger.LogError("{ex}", ex);

            }

        }

        /// <summary>
        /// Re-runs grid location from scratch: it refreshes the candidate input documents,
        /// processes the page again, rebinds the grid handlers and redisplays without keeping the
        /// old combo selection.
        /// </summary>
        private void Reload_Button_Click(object sender, EventArgs e)
        {
            _logger.LogInformation("Reloading");

            _gridDocument.AcquirePossibleInputDocuments();

            FindGrid();

            DettachGridEventHandlers();

            AttachGridEventHandlers();

            // Passing false lets the combo box follow the newly found primary input document
            // instead of restoring the previous choice.
            ShowGrid(false);

            _skipValidation = false;
        }

        /// <summary>
        /// Runs grid recognition on the current page, optionally limited to a user-drawn zone; the
        /// default is an empty rectangle. The resulting Current table is then prepared for display.
        /// </summary>
        void FindGrid(Rectangle user_defined_zone = default)
        {
            _gridDocument.ProcessPage(new WrappedWindowReference(this), user_defined_zone);
            _gridDocument.Current.PrepareForDisplay();
        }

        /// <summary>
        /// Clears and redraws everything that depends on the found grid: image outline, results
        /// grid, report text, mapping controls and button state. Processing buttons stay disabled
        /// until one of the two branches below re-enables them.
        /// </summary>
        void ShowGrid(bool keep_selected_input_document = false)
        {

            try
            {
                // Counter rather than flag, incremented here and decremented in finally, so nested
                // or failing calls still leave it balanced while column widths change during
                // repopulation.
                _ignoreColumnWidthChangeLocks++;

                _allowProcessing = false;
                EnableProcessingButtons();

                Cursor.Current = Cursors.WaitCursor;
                UseWaitCursor = true;

                ClearResultsGrid();
                // Captured before ResetInputDocument so the previous selection can be restored
                // when keep_selected_input_document is true.
                int input_document_index = InputDocument_ComboBox.SelectedIndex;

                ResetInputDocument();
                SetMappingControlsVisible(false);
                Refresh();

                Results_DataGridView.Visible = false;

                Details_TextBox.Text = "Locating Grid...\r\n";
                Details_TextBox.Refresh();

                DetachMouseEventHandlers();

                // The mouse handlers, image outline and recognition report apply only to an OCR
                // grid; a data-only grid just fills the results grid.
                if (HasAnyGrid)
                {

                    if (HasOcrGrid)
                    {
                        AttachMouseEventHandlers();
                        // Drawing is suspended only when an OCR grid is drawn, and is resumed
                        // under the same condition in finally, so a throw during drawing or
                        // loading can't leave the viewer suspended.
                        SuspendDrawing(Main_ImageXView);
                    }

                    try
                    {
                        if (HasOcrGrid)
                        {
                            DrawGridOutline(_gridDocument.Current);
                        }

                        LoadValuesIntoResultsGrid();

                        if (HasOcrGrid)
                        {
                            OutputReportDetails(_gridDocument.Current.RecognitionResult);
                        }

                        // Data-source grids need no input-document mapping, so the mapping
                        // controls stay hidden for them.
                        if (_gridDocument.SourceType != GridSourceTypes.Data)
                        {
                            _logger.LogInformation("Configuring mapping controls");
                            SetMappingControlsVisible(true);

                            if (keep_selected_input_document)
                            {
                                // Math.Max keeps the restored index no lower than the create-new
                                // position. With the prompt, a previous -1 becomes 0; without it,
                                // -1 stays -1, meaning no selection.
                                InputDocument_ComboBox.SelectedIndex = Math.Max(_firstDocumentIndex - 1, input_document_index);

                            }
                            else if (_gridDocument.Primary.InputDocument == null)
                            {
                                // No primary input document means create-new is selected when the
                                // prompt exists, otherwise nothing is.
                                InputDocument_ComboBox.SelectedIndex = _firstDocumentIndex - 1;
                            }
                            else
                            {
                                string document_name = _gridDocument.Primary.InputDocument.Name;
                                // Selects by document name, falling back to the same create-new or
                                // no-selection index if the name isn't found.
                                FormUtil.SafeComboBoxTextSelect(InputDocument_ComboBox, document_name, _firstDocumentIndex - 1);
                            }


                        }

                        Results_DataGridView.Visible = true;
                        RefreshAllResultsCellSizes();
                        Results_DataGridView.Refresh();
                        if (Results_DataGridView.Visible) // double check the visibility status in case we refresh the control before it finished later
                        {
                            _logger.LogInformation("Data grid refreshed");
                        }

                    }
                    catch (Exception ex)
                    {
                        _logger.LogError("{ex}", ex);
                    }
                    finally
                    {

                        if (HasOcrGrid)
                        {
                            ResumeDrawing(Main_ImageXView);
                        }

                    }

                    // Orphan merging becomes available once a grid has been displayed; nothing in
                    // this method sets it back to false.
                    _allowMergeOrphans = true;

                    _allowProcessing = true;
                    EnableProcessingButtons();

                    NextPage_Button.Focus();

                }
                else
                {
                    _allowProcessing = true;
                    EnableProcessingButtons();

                    // With no grid, processing is still re-enabled so the user can define the grid
                    // manually, as the notification asks.
                    FadingNotification.Show("No grid found - Please manually select the grid", this, _logger, 5000, 50);

                }

                // We need to update it also before we do some stuff (after grid has been loaded) that pertains to being visible.
                bool was_data_grid_visible = Results_DataGridView.Visible;
                // The setter collapses or expands the lower split panel. Control.Visible also
                // reports false while a parent panel is collapsed, so comparing before and after
                // detects the grid becoming visible.
                ResultsGridVisible = HasAnyGrid;
                if (was_data_grid_visible != Results_DataGridView.Visible)
                {
                    if (!was_data_grid_visible)
                    {
                        // Cell sizes worked out while the grid was hidden are recalculated once it
                        // actually shows.
                        RefreshAllResultsCellSizes();
                        Results_DataGridView.Refresh();
                        _logger.LogInformation("Data grid refreshed after becoming visible");
                    }
                }

                SetupPageControls();

                Cursor.Current = Cursors.Default;
                UseWaitCursor = false;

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
        /// Backed by _resultsGridVisible; setting it collapses the split container's second panel
        /// whenever the value is false.
        /// </summary>
        bool ResultsGridVisible
        {

            get => _resultsGridVisible;

            set
            {
                _resultsGridVisible = value;
                Horizontal_SplitContainer.Panel2Collapsed = !_resultsGridVisible;
            }

        }

        /// <summary>
        /// Reports false when no table has been produced yet, as do HasOcrGrid and HasDataGrid.
        /// </summary>
        bool HasAnyGrid
        {

            get
            {
                return _gridDocument.Current?.HasAnyGrid ?? false;
            }

        }

        bool HasOcrGrid
        {

            get
            {
                return _gridDocument.Current?.FoundOcrGrid ?? false;
            }

        }

        bool HasDataGrid 
        {
            get
            {
                return _gridDocument.Current?.HasDataGrid ?? false;
            }
        }        

        /// <summary>
        /// Derives every toolbar and button enabled state from the current flags; it is called
        /// again whenever _allowProcessing changes.
        /// </summary>
        void EnableProcessingButtons()
        {
            // Row-level tools need an existing grid and are unavailable while the user is manually
            // defining one.
            bool row_controls_available = !_isManuallyDefiningGrid && HasAnyGrid;

            Define_ToolStripButton.Enabled = _allowProcessing;
            MergeOrphans_ToolStripButton.Enabled = _allowProcessing && _allowMergeOrphans && row_controls_available;
            TestOutput_MenuItem.Enabled = _allowProcessing && row_controls_available;

            Reload_Button.Enabled = _allowProcessing && !_isManuallyDefiningGrid;
            Details_MenuItem.Enabled = _allowProcessing && !_isManuallyDefiningGrid;

            FindReplace_Button.Enabled = _allowProcessing && row_controls_available;

            bool submit_matches_requirements = AllowSubmitting;
            bool prev_allowed = _gridDocument.CanMoveToPreviousPage;
            bool next_pattern_rule_prevent_page_change = _gridDocument.MatchedLastPagePattern;
            bool last_page = _gridDocument.OnLastPage;
            // Next page requires processing allowed, not the last page, and no matched last-page
            // pattern. It also requires not creating a new mapping, a typed new name, or no OCR
            // grid. For example, creating a new mapping on an OCR grid with a blank name keeps
            // Next disabled until a name is entered.
            bool next_page_button_allowed = _allowProcessing && !last_page && !next_pattern_rule_prevent_page_change && (!CreatingNewOutputMapping || !string.IsNullOrWhiteSpace(NewName_TextBox.Text) || !HasOcrGrid);
            bool submit_available = _allowProcessing && !_isManuallyDefiningGrid && submit_matches_requirements;

            Cancel_Button.Enabled = _allowProcessing;
            PreviousPage_Button.Enabled = prev_allowed && _allowProcessing;
            NextPage_Button.Enabled = next_page_button_allowed;
            Submit_Button.Enabled = submit_available;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this is true if any of these holds: the source is
        /// Data or any data source; past the first page with no current table; the current table
        /// has an input document; or on the first page with a new name typed.
        /// </summary>
        bool AllowSubmitting
        {
            get
            {
                return _gridDocument.SourceType == GridSourceTypes.Data ||
                       _gridDocument.SourceType.IsDataSource() || _gridDocument.OnFirstPage == false && _gridDocument.Current == null ||
                       (_gridDocument.Current?.InputDocument != null) ||
                       (_gridDocument.OnFirstPage && !string.IsNullOrWhiteSpace(NewName_TextBox.Text));
            }
        }

        void SetupPageControls()
        {
            // Shows the 1-based page number as it is stored.
            PageNumber_TextBox.Text = $"{_gridDocument.CurrentPage}";
        }

        /// <summary>
        /// -1 means no absolute height has been saved yet; in that case showing the row keeps
        /// whatever height the row style already has.
        /// </summary>
        float _mappingRowHeight = -1;

        /// <summary>
        /// Hides the mapping row by switching it to a 0% row, and restores it as an absolute row
        /// using the saved height.
        /// </summary>
        void SetMappingControlsVisible(bool mapping_visible)
        {
            var row_number = Grid_TableLayoutPanel.GetRow(InputDocument_Label);

            if (mapping_visible)
            {
                // When shown, the mapping row uses the absolute height it had before it was hidden.
                Grid_TableLayoutPanel.RowStyles[row_number].SizeType = System.Windows.Forms.SizeType.Absolute;
                if (_mappingRowHeight >= 0)
                {
                    Grid_TableLayoutPanel.RowStyles[row_number].Height = _mappingRowHeight;
                }
            }
            else
            {
                // The height is saved only while the row is absolute, so hiding twice in a row
                // doesn't overwrite the saved height with the 0 set below.
                if (Grid_TableLayoutPanel.RowStyles[row_number].SizeType == System.Windows.Forms.SizeType.Absolute)
                {
                    _mappingRowHeight = Grid_TableLayoutPanel.RowStyles[row_number].Height;
                }
                Grid_TableLayoutPanel.RowStyles[row_number].SizeType = System.Windows.Forms.SizeType.Percent;
                Grid_TableLayoutPanel.RowStyles[row_number].Height = 0;
                // The new-name controls are hidden here but are never shown by this method; other
                // code decides when they appear.
                NewName_Label.Visible = false;
                NewName_TextBox.Visible = false;
            }

            InputDocument_Label.Visible = mapping_visible;
            InputDocument_ComboBox.Visible = mapping_visible;
            Description_Label.Visible = mapping_visible;
            Description_TextBox.Visible = mapping_visible;
            Advanced_DropDownButton.Visible = mapping_visible;
        }

        void ClearGridOutline()
        {
            _gridAnnotation?.Clear();
        }

        /// <summary>
        /// Draws the recognised grid lines and per-letter confidence highlights onto the annotation
        /// layer, zooms the viewer to the grid, then recomputes the grid and cell dimensions. The
        /// first data cell's selection rectangle is drawn even if drawing fails.
        /// </summary>
        void DrawGridOutline(GridProcessingTable grid_table)
        {

            try
            {

                // Used as the zoom row height when no row spacing can be measured.
                int default_row_dimension = 10;   // Reasonably sensible row height if we don't have any defined other than the headers

                if (grid_table.RecognitionResult.RowCount > 0)
                {
                    // Measured from the first two row locations, inclusive. For example, locations
                    // 100 and 124 give 24 + 1 = 25.
                    default_row_dimension = grid_table.RecognitionResult.RowLocations[1] - grid_table.RecognitionResult.RowLocations[0] + 1;

                }

                var row_rectangles = grid_table.RecognitionResult.RowDimensions();
                var column_rectangles = grid_table.RecognitionResult.ColumnDimensions();

                if (grid_table.RecognitionResult.RowCount == 0)
                {
                    // With no rows, add back a full grid so later column lookups have something to work with
                    column_rectangles.Add(grid_table.RecognitionResult.GridDimensions);
                    row_rectangles.Add(grid_table.RecognitionResult.GridDimensions);
                }

                // draw column lines for primary row
                GridDrawTypes grid_draw_type = grid_table.HasHeader ? GridDrawTypes.HeaderRow : GridDrawTypes.DataRow;

                // A single GridAnnotation is created on the first draw and updated in place
                // afterwards.
                if (_gridAnnotation != null)
                {
                    _gridAnnotation.Update(column_rectangles, row_rectangles, grid_draw_type);
                }
                else
                {
                    _gridAnnotation = new GridAnnotation(NotateXpress_Control, column_rectangles, row_rectangles, grid_draw_type);
                }

                // Padding scales with the text size. For example, a maximum character height of 20
                // gives 5 px of vertical padding; horizontal padding is one minimum average
                // character width.
                int vertical_padding = grid_table.RecognitionResult.MaxCharacterHeight / 4;
                int horizontal_padding = grid_table.RecognitionResult.MinAverageCharWidth;
                bool highlight_high_confidence_letters = _currentField.GridHighlightHighConfOcr;

                if (!grid_table.RecognitionResult.IgnoreOcrData)
                {
                    // Finds the rectangles of output columns flagged to ignore confidence, by
                    // mapping each table column to its OCR column index. The query is deferred, so
                    // it is re-evaluated for every word tested below.
                    var ignore_confidence_columns = grid_table.ColumnsRequiredForOutput().Where(i => grid_table.ColumnDetails(new TableColumnIndex(i)).OutputColumn?.IgnoresConfidenceOnDesktop ?? false).Select(c => column_rectangles[grid_table.ConvertTableToOcrColumn(new TableColumnIndex(c)).Value]);

                    // Words the result can discard, and words lying inside a confidence-ignoring
                    // column, get no highlight at all.
                    foreach (var grid_word in grid_table.RecognitionResult.GridWords.Where(w => !grid_table.RecognitionResult.CanDiscardWord(w) && !ignore_confidence_columns.Any(cr => cr.Contains(w.Area))))
                    {
                        DrawGridWordHighlight(_gridAnnotation.AnnotationLayer, grid_word, vertical_padding, horizontal_padding, highlight_high_confidence_letters);
                    }
                }

                // Ignored rows are refreshed before DrawGrid so the drawn boxes reflect them.
                RefreshIgnoredRows(grid_table);
                _gridAnnotation.DrawGrid(); // Based on above results draw the boxes

                try
                {
                    // Zoom failures are logged separately so the dimension refresh below still
                    // runs.
                    new ImageDisplay(Main_ImageXView).ZoomToRectangle(_gridAnnotation.Dimensions, default_row_dimension);
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);
                }

                grid_table.RecognitionResult.RefreshGridDimensions();

                grid_table.RecognitionResult.CalculateCellDimensions();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            // Annotation column 0 with table row 1 selects the first cell after table row 0. Table
            // row 0 is also excluded from ignore toggling in the line menu.
            DrawCellSelectRectangle(new AnnotationCellPosition(new AnnotationGridColumnIndex(0), _gridDocument.Current.ConvertTableToAnnotationGridRow(new TableRowIndex(1))));
        }

        /// <summary>
        /// Splits a word's letters into consecutive runs that share the same high/low confidence
        /// status (confidence at or above the field threshold counts as high), and adds one
        /// translucent rectangle per run. High-confidence runs are drawn only when
        /// highlight_high_confidence_letters is true.
        /// </summary>
        void DrawGridWordHighlight(Layer grid_layer, RecognitionWord grid_word, int vertical_padding, int horizontal_padding, bool highlight_high_confidence_letters)
        {
            int letter_group_first_index = 0;

            Func<RecognitionLetter, bool> is_letter_high_confidence = i => i.Confidence >= _currentField.OcrConfidenceThreshold;

            // Each pass consumes at least one letter, because the run always includes its starting
            // letter, so the loop ends. For example, with threshold 80 and confidences 90, 95, 40,
            // 85, the runs are letters 0–1 (high), 2 (low) and 3 (high).
            while (letter_group_first_index < grid_word.Letters.Count)
            {
                RectangleTool highlight_element = new RectangleTool();
                Rectangle highlight_area = grid_word[letter_group_first_index].Area;
                var group_confidence_is_high = is_letter_high_confidence(grid_word[letter_group_first_index]);

                // Get group of letters with same confidence status
                var letter_group = grid_word.Letters.Skip(letter_group_first_index).TakeWhile(i => group_confidence_is_high == is_letter_high_confidence(i));

                // If we highlighting all letters or low confidence ones only
                if (highlight_high_confidence_letters || !group_confidence_is_high)
                {
                    highlight_area.X = letter_group.Min(i => i.Area.Left);
                    // The box spans the whole word's height with vertical_padding / 2 above it and
                    // the remainder below it.
                    highlight_area.Y = grid_word.Top - vertical_padding / 2;
                    highlight_area.Width = letter_group.Max(i => i.Area.Right) - highlight_area.X;
                    highlight_area.Height = grid_word.Height + vertical_padding;

                    // Add any padding
                    int first_letter_index = letter_group_first_index;
                    int last_letter_index = letter_group_first_index + letter_group.Count() - 1;

                    // If this is the first group in the Word, then pad it
                    if (first_letter_index == 0)
                    {
                        // Moving X left and widening by the same amount keeps the right edge fixed
                        // and pads only the left edge. For example, padding 6 starts the box 3 px
                        // before the first letter.
                        highlight_area.X -= horizontal_padding / 2;
                        highlight_area.Width += horizontal_padding / 2;
                    }
                    if (first_letter_index > 0)
                    {
                        // Later runs start at the previous letter's right edge, so adjacent runs
                        // meet without a gap between letters.
                        highlight_area.X = grid_word[first_letter_index - 1].Area.Right;
                        highlight_area.Width = grid_word[last_letter_index].Area.Right - highlight_area.X;
                    }
                    // If last group in word, pad it
                    if (last_letter_index == grid_word.Letters.Count - 1)
                    {
                        // Only the word's final run is padded on the right.
                        highlight_area.Width += horizontal_padding / 2;
                    }

                    highlight_element.FillColor = group_confidence_is_high ? GridColours.HighConfidence : GridColours.LowConfidence;
                    highlight_element.BackStyle = BackStyle.Translucent;
                    highlight_element.PenColor = highlight_element.FillColor;
                    highlight_element.PenWidth = 0;

                    highlight_element.BoundingRectangle = highlight_area;

                    grid_layer.Elements.Add(highlight_element);
                }
                letter_group_first_index += letter_group.Count();
            }
        }

        /// <summary>
        /// Mouse handling is off while the form isn't active, while a grid is being manually
        /// defined, or while browsing.
        /// </summary>
        bool IgnoreMouseEvents
        {
            get
            {
                return !_formActivated || _isManuallyDefiningGrid || _isBrowsing;
            }
        }

        /// <summary>
        /// Completes a line drag started in MouseDown: it commits the moved lines to the annotation
        /// and the table, clears the drag state and redraws the selection. Nothing happens unless a
        /// column or row line is being dragged.
        /// </summary>
        void MouseMessageFilter_MouseUp(object sender, MouseEventArgs e, out bool handled)
        {

            handled = false;

            if (IgnoreMouseEvents)
            {
                return;
            }

            if (_dragGridColumn.Value > -1 || _dragGridRow.Value > -1)
            {
                FinishUpGridEditing(); // make sure any previous grid editing is completed to avoid issues with cell positions changing as we drag screwing up final positioning

                // We are dragging a column or row line

                int delta_dragged_x = _dragCursorLocation.X - _dragStartCursorLocation.X;
                // The offset is the cursor position recorded for the drag minus its position at
                // drag start; a zero offset skips the annotation commit for that axis.
                int delta_dragged_y = _dragCursorLocation.Y - _dragStartCursorLocation.Y;

                if (_dragGridRow.Value > -1 && delta_dragged_y != 0)
                {
                    _gridAnnotation.CommitRowMove(_dragGridRow, delta_dragged_y);
                }
                if (_dragGridColumn.Value > -1 && delta_dragged_x != 0)
                {
                    _gridAnnotation.CommitColumnMove(_dragGridColumn, delta_dragged_x);
                }

                // The table is told about both axes together, including an axis whose offset is
                // zero.
                _gridDocument.Current.MoveGridLines(_dragGridColumn, delta_dragged_x, _dragGridRow, delta_dragged_y);

                Cursor = Cursors.Default;

                // Resetting both indices to -1 ends the drag, which also makes a later right click
                // open the menu again instead of cancelling.
                _dragGridColumn = new AnnotationColumnLineIndex(-1);
                _dragGridRow = new AnnotationRowLineIndex(-1);

                handled = true;

                // Cell positions may have moved with the lines, so the selection rectangle is
                // recomputed.
                ReselectCurrentCell();
            }
        }

        /// <summary>
        /// Handles clicks on the image only. A left click on a grid line starts a drag limited to a
        /// boundary rectangle; a left click inside a cell selects it or begins header editing. A
        /// right click opens the line menu, or cancels a drag already in progress.
        /// </summary>
        void MouseMessageFilter_MouseDown(object sender, MouseEventArgs e, out bool handled)
        {
            handled = false;

            if (IgnoreMouseEvents || Main_ImageXView != sender)
            {
                return;
            }

            if (e.Button == MouseButtons.Left)
            {
                _dragGridColumn = new AnnotationColumnLineIndex(-1);
                _dragGridRow = new AnnotationRowLineIndex(-1);

                // We left mouse click within the image so determine what line was nearby

                System.Drawing.Point p = Main_ImageXView.ImageCursorPosition;

                // Fills the drag indices with the column and/or row line under the cursor, each -1
                // when none; both set means an intersection, which can move on both axes.
                if (_gridAnnotation.CursorIsWithinGrid(p, out _dragGridColumn, out _dragGridRow))
                {
                    // We are dragging a line so initiate the dragging

                    if (_dragGridColumn.Value > -1 || _dragGridRow.Value > -1)
                    {
                        int drag_x_low = 0;
                        int drag_x_high = 0;
                        int drag_y_low = 0;
                        int drag_y_high = 0;

                        if (_dragGridColumn.Value > -1)
                        {
                            if (_dragGridColumn.Value == 0)
                            {
                                drag_x_low = 0;
                            }
                            else
                            {
                                // A line may move only between its neighbouring lines; the first
                                // line's lower limit is the image edge at 0.
                                drag_x_low = _gridAnnotation.GetPreviousColumnDragBoundary(_dragGridColumn);
                            }

                            if (_dragGridColumn.Value == _gridAnnotation.ColumnLineCount - 1)
                            {

                                // The last column line can move up to the image's right edge,
                                // width - 1.
                                drag_x_high = Main_ImageXView.Image.Width - 1;

                            }
                            else
                            {
                                drag_x_high = _gridAnnotation.GetNextColumnDragBoundary(_dragGridColumn);
                            }

                            if (_dragGridRow.Value == -1)
                            {
                                // We are dragging a column, so can only move up/down
                                drag_y_low = p.Y;
                                drag_y_high = p.Y;
                            }
                        }

                        if (_dragGridRow.Value > -1)
                        {

                            if (_dragGridRow.Value == 0)
                            {
                                drag_y_low = 0;
                            }
                            else
                            {
                                drag_y_low = _gridAnnotation.GetPreviousRowDragBoundary(_dragGridRow);
                            }

                            if (_dragGridRow.Value == _gridAnnotation.RowLineCount - 1)
                            {
                                drag_y_high = Main_ImageXView.Image.Height - 1;

                            }
                            else
                            {
                                drag_y_high = _gridAnnotation.GetNextRowDragBoundary(_dragGridRow);
                            }

                            if (_dragGridColumn.Value == -1)
                            {

                                // We are dragging a row, so can only move left/right
                                drag_x_low = p.X;
                                drag_x_high = p.X;

                            }
                        }

                        // Bounds are inclusive, hence the + 1. For example, low 100 and high 200
                        // give width 101, covering 100 through 200. A single-axis drag collapses
                        // the other axis to the click point, making the rectangle one pixel thick
                        // there.
                        _dragBoundary = new Rectangle(drag_x_low, drag_y_low, 1 + drag_x_high - drag_x_low, 1 + drag_y_high - drag_y_low);

                        _dragCursorLocation = new Point(p.X, p.Y);
                        _dragStartCursorLocation = _dragCursorLocation;

                        handled = true;
                    }
                    else
                    {
                        AnnotationCellPosition graphical_position = _gridAnnotation.CellContainingCursor(p);

                        if (graphical_position.IsValid)
                        {
                            if (_gridDocument.Current.HasHeader && graphical_position.RowIndex.Value == 0)
                            {
                                // Header text can be edited only when creating a new mapping or
                                // for Data sources; otherwise the header cell is just outlined.
                                if (CreatingNewOutputMapping || _gridDocument.SourceType == GridSourceTypes.Data) // Data sources like Database can have the column headers changed
                                {
                                    // Converts the clicked cell from annotation column to table
                                    // column to data-grid column, the order the conversions
                                    // require.
                                    if (BeginHeaderEditing(_gridDocument.Current.ConvertTableToDataGridColumn(_gridDocument.Current.ConvertAnnotationGridToTableColumn(graphical_position.ColumnIndex))))
                                    {
                                        _columnHeaderEditControl.Focus();
                                        Results_DataGridView.CurrentCell = null;
                                    }
                                }
                                else // just show rectangle on header
                                {
                                    DrawCellSelectRectangle(new AnnotationCellPosition(graphical_position.ColumnIndex, new AnnotationGridRowIndex(0)));
                                    Results_DataGridView.CurrentCell = null;                // workaround none header editing selection issue to make sure DataGridView knows our current cell is null
                                }
                            }
                            else
                            {
                                // Converts annotation coordinates through table coordinates to
                                // data-grid coordinates before selecting.
                                SelectCell(_gridDocument.Current.ConvertTableToDataGridColumn(_gridDocument.Current.ConvertAnnotationGridToTableColumn(graphical_position.ColumnIndex)),
                                            _gridDocument.Current.ConvertTableToDataGridRow(_gridDocument.Current.ConvertAnnotationGridToTableRow(graphical_position.RowIndex)));
                            }

                            handled = true;
                        }
                    }
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                if (_dragGridColumn.Value == -1 && _dragGridRow.Value == -1)
                {
                    _lineMenuTargetLocation = Main_ImageXView.ImageCursorPosition;

                    if (_gridAnnotation.CursorIsWithinGrid(_lineMenuTargetLocation, out _targetColumnLine, out _targetRowLine))
                    {
                        _targetImageCell = _gridAnnotation.CellContainingCursor(_lineMenuTargetLocation, _targetColumnLine, _targetRowLine);

                        TableRowIndex table_row = _gridDocument.Current.ConvertAnnotationGridToTableRow(_targetImageCell.RowIndex);

                        // Each menu item's visibility depends on whether the click was on a line.
                        // Column insert and delete also need AllowColumnChanges, and a delete
                        // needs at least one existing line.
                        _insertColumnLine_MenuItem.Visible = _targetColumnLine.Value == -1 && AllowColumnChanges;
                        _deleteColumnLine_MenuItem.Visible = _targetColumnLine.Value != -1 && AllowColumnChanges && _gridAnnotation.ColumnLineCount > 0;
                        _insertRowLine_MenuItem.Visible = _targetRowLine.Value == -1;
                        _deleteRowLine_MenuItem.Visible = _targetRowLine.Value != -1 && _gridAnnotation.RowLineCount > 0;
                        _deleteTrailingRows_MenuItem.Visible = _targetRowLine.Value == -1;

                        // Table row 0 can't be ignored, so the toggle is offered only for later
                        // rows. Its text reflects the row's current ignore state.
                        _toggleIgnoreRow_MenuItem.Visible = table_row.Value > 0;
                        if (table_row.Value > 0)
                        {
                            if (_gridDocument.Current.RowIgnored(table_row))
                            {
                                _toggleIgnoreRow_MenuItem.Text = UN_IGNORE_ROW_TEXT;
                            }
                            else
                            {
                                _toggleIgnoreRow_MenuItem.Text = IGNORE_ROW_TEXT;
                            }
                        }

                        _gridLinesMenu.Show(Main_ImageXView, Main_ImageXView.CursorPosition);

                        handled = true;
                    }
                }
                else
                {
                    // We have already started dragging, and got a right mouse click, so cancel
                    CancelGridLineDrag();
                    handled = true;
                }
            }
            else if (e.Button.HasFlag(MouseButtons.Right))
            {
                // We have already started dragging, and got a Left+Right mouse click handled like a cancel
                CancelGridLineDrag();
                handled = true;
            }
        }

        /// <summary>
        /// Recomputes the selection rectangle after grid lines move, through SelectCell when a
        /// data-grid cell is current, or by redrawing the existing rectangle when none is current,
        /// as after a header click.
        /// </summary>
        void ReselectCurrentCell()
        {
            if (Results_DataGridView.CurrentCell is null)
            {
                RedrawCellSelectRectangle();
            }
            else
            {
                SelectCell(new DataGridColumnIndex(Results_DataGridView.CurrentCell.ColumnIndex), new DataGridRowIndex(Results_DataGridView.CurrentCell.RowIndex));
            }
        }

        void SelectCell(DataGridCellPosition datagrid_position)
        {
            SelectCell(datagrid_position.ColumnIndex, datagrid_position.RowIndex);
        }

        /// <summary>
        /// Makes the data-grid cell current and scrolls it into view, then outlines the matching
        /// image cell. For a hidden row, it clears the current cell but still draws the rectangle.
        /// </summary>
        void SelectCell(DataGridColumnIndex column_index, DataGridRowIndex row_index)
        {
            // Finishes any open header edit first, since committing it could change grid positions
            // used below.
            FinishUpHeaderEditing(); // Make sure nothing else was being edited that might alter the the grid positions

            if (Results_DataGridView.Rows[row_index.Value].Visible)
            {

                // Assigning the same cell again is skipped, so the data grid doesn't re-process an
                // unchanged current cell.
                if (Results_DataGridView.CurrentCell != Results_DataGridView[column_index.Value, row_index.Value])
                {
                    Results_DataGridView.CurrentCell = Results_DataGridView[column_index.Value, row_index.Value];
                }

                if (!Results_DataGridView.CurrentCell.Displayed)
                {
                    Results_DataGridView.FirstDisplayedCell = Results_DataGridView.CurrentCell;
                }

            }
            else
            {
                Results_DataGridView.CurrentCell = null;
            }

            // Data-grid coordinates go to table coordinates and then to annotation coordinates to
            // find the rectangle on the image.
            DrawCellSelectRectangle(_gridDocument.Current.ConvertTableToAnnotationGridPosition(_gridDocument.Current.ConvertDataGridToTablePosition(new DataGridCellPosition(column_index, row_index))));
        }

        /// <summary>
        /// Controls whether the line menu offers column insert and delete: only for Data sources or
        /// while creating a new output mapping.
        /// </summary>
        bool AllowColumnChanges
        {
            get
            {
                return _gridDocument.SourceType == GridSourceTypes.Data || CreatingNewOutputMapping;
            }

        }

    }
}
