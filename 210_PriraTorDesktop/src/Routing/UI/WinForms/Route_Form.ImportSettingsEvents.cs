/*
 * Event handlers for the route editor form's import-settings and rule-settings pages. Each page
 * has a vertical navbar whose selection switches a stacked tab panel. BeforeSelect runs the
 * validation method for the current item and cancels navigation when it fails, and AfterSelect
 * loads the newly chosen item. Import source items get a connector profile presenter when they are
 * added; the form subscribes to its NameChanged event and unsubscribes when the item is removed.
 * Dialog buttons copy or deep-clone the route's current values, show a modal editor and write back
 * only on OK or through the editor's save callback. Property-grid handlers rewrite typed values on
 * change and recompute which dependent properties are visible or enabled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms;
using Drarivan.ImagXpress13.Net.Enums;
using PriraTor.Core.Common;
using PriraTor.Core.Data;
using PriraTor.Core.Enhancements;
using PriraTor.Core.Images.Enhancements;
using PriraTor.Configuration.Models;
using PriraTor.Core.Routing;
using PriraTor.Desktop.Barcodes.UI.WinForms;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Windows;
using PriraTor.IO;
using PriraTor.Ocr;
using PriraTor.Ocr.Tesseract;
using Microsoft.Extensions.Logging;
using PriraTor.Desktop.UI.Wpf.SearchAndRedact;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Settings;
using PriraTor.Desktop.Ocr;
using PriraTor.Desktop.Logging;
using PriraTor.Windows.Native;
using PriraTor.Connectors.Sdk.Client;
using RenderProfile_Form = PriraTor.Desktop.Dialogs.RenderProfile_Form;
using DiscardPageType = PriraTor.Configuration.Models.DiscardPagesType;

namespace PriraTor.Desktop.Routing.UI.WinForms
{
    partial class Route_Form : FenveTia, IRouteEditorPresenter, IRouteFolderValidator
    {
        #region Miscellaneous Event Handlers

        //.................................................................
        private void BarcodeSettings_Button_Click(object sender, EventArgs e)
        {
            // Exceptions from building or showing the dialog are logged here rather than left to
            // escape from the click handler.
            try
            {
                // The using block disposes the dialog once the modal ShowDialog call has returned.
                using (BarcodeSettings_Form barcode_settings = new BarcodeSettings_Form(_appContext, _logger))
                {
                    _logger.LogDebug("Showing BarcodeSettings_Form");

                    // The call uses the Routing reason with no data file, no barcode to find and
                    // an offset of 0. The placeholder replacer is built from CurrentRoute at click
                    // time, so it reflects the route as it is now.
                    barcode_settings.ShowDialog(
                        this, BarcodeSettings_Form.ShowReasons.Routing, data_file: null, CurrentRoute,
                        bar_code_to_find_in_documents: null, documents_offset: 0,
                        new RoutePlaceholderReplacerFactory(_appContext, _logger).Create(CurrentRoute));

                    _logger.LogDebug("Closing BarcodeSettings_Form");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        //.................................................................
        private void KFI_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While _isLoading is set, fields are being filled by code rather than by the user, so
            // the cascaded-upload update is skipped.
            if (_isLoading)
                return;

            UpdateKfiCascadedUploadTextBox();
        }

        void KfiUpload_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_isLoading)
                return;

            // Changing the upload mode only re-evaluates which mode-tab controls are enabled, and
            // does nothing during loading.
            EnableModeTabControls();
        }

        //.................................................................
        private void FormsRecognitionSettings_Button_Click(object sender, EventArgs e)
        {
            SelectRecognitionRoutes();
        }

        //.................................................................
        private void OcrLanguages_ListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Highlight if checked
            e.Item.BackColor = e.Item.Checked ? Color.LightGreen : Color.Transparent;
        }

        //.................................................................
        private bool ValidateCurrentImportSettingsItem(string warning_caption)
        {
            // With nothing selected there is no item to check, so navigation is allowed.
            if (ImportSettings_VerticalNavbar.SelectedItem == null)
                return true;

            NavbarItem item = ImportSettings_VerticalNavbar.SelectedItem;
            // Children of the "ImportSources" group hold a connector profile presenter that does
            // its own validation. For a top-level item the null-conditional makes Parent?.Id null,
            // so this branch is skipped.
            if (item.Parent?.Id == "ImportSources")
            {
                // An item whose DataObject is not a presenter passes without any checks.
                if (item.DataObject is ImportConnectorProfilePresenter presenter && !presenter.Validate())
                    return false;
            }
            else if (item.Id == "MoveLargeDocuments")
            {
                // The combo text is mapped to a target rule number, and text the mapper does not
                // know falls back to 1, the folder target.
                // RefreshLargeDocumentHandlingEnabledState uses the same mapping, so validation
                // and visibility agree on the target.
                int large_file_folder_rule = _largeFileTargetNamingMapper.Contains(MoveLargeFilesTarget_ComboBox.Text) ? (int) _largeFileTargetNamingMapper[MoveLargeFilesTarget_ComboBox.Text] : 1;

                bool folder_target = (large_file_folder_rule == 1);

                // A folder path is required only when the target is a folder and at least one of
                // the two move options is on. A rule-based target, or both options off, passes
                // without checking the text box.
                if(folder_target)
                {
                    if (MoveLargeFiles_CheckBox.Checked || MoveHighPageCount_CheckBox.Checked)
                    {
                        // Validate Large Files To Directory field
                        _logger.LogDebug("Validating field: Move Large Files To Directory");

                        string full_dir_path = MoveLargeFilesTo_TextBox.Text;
                        var replacer = new RoutePlaceholderReplacerFactory(_appContext, _logger).Create(CurrentRoute);
                        // The path is checked with the route's placeholder replacer, and a false
                        // result blocks leaving this navbar item.
                        if (!IsPathValid(full_dir_path, "Move Large Files To Directory", string.Empty, replacer))
                            return false;
                    }
                }
            }
            
            // Items that are neither import sources nor MoveLargeDocuments have nothing to
            // validate here.
            return true;
        }

        //.................................................................
        private void MoveLargeFiles_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Both move checkboxes share one refresh routine, so the target controls always
            // reflect the two flags together.
            RefreshLargeDocumentHandlingEnabledState();
        }

        //.................................................................
        private void MoveHighPageCount_CheckBox_CheckedChanged(object sender, EventArgs e)
        {

            RefreshLargeDocumentHandlingEnabledState();
        }

        //.................................................................
        private void RefreshLargeDocumentHandlingEnabledState()
        {
            // File-size and page-count limits are enabled independently, while the target controls
            // follow either flag. For example, with the size box checked and the page box clear,
            // MaxFileSize is enabled, MaxPageCount is disabled and the target controls stay
            // enabled.
            bool file_size = MoveLargeFiles_CheckBox.Checked;
            bool page_size = MoveHighPageCount_CheckBox.Checked;
            bool any_enabled = file_size || page_size;

            MaxFileSize_TextBox.Enabled = file_size;
            KB_Label.Enabled = file_size;

            MaxPageCount_TextBox.Enabled = page_size;
            Pages_Label.Enabled = page_size;
            
            // Target controls: keep enabled if either feature is on.
            this.MoveLargeFilesTarget_Label.Enabled = any_enabled;
            this.MoveLargeFilesTarget_ComboBox.Enabled = any_enabled;

            // Index 1 selects a folder target and 2 a rule-based target, and unknown text falls
            // back to 1. Any other mapped value hides both the folder controls and the rule combo.
            int index = _largeFileTargetNamingMapper.Contains(MoveLargeFilesTarget_ComboBox.Text) ? (int)_largeFileTargetNamingMapper[MoveLargeFilesTarget_ComboBox.Text] : 1;

            // Folder-based target controls visibility
            this.MoveLargeFilesTo_TextBox.Enabled = any_enabled;
            this.BrowseLargeFilesFolder_Button.Enabled = any_enabled;

            bool folder_target = (index == 1);
            // For example, with index 2 the folder text box and browse button are hidden and the
            // rule combo is shown. With index 1 it is the other way round.
            this.MoveLargeFilesTo_TextBox.Visible = folder_target;
            this.BrowseLargeFilesFolder_Button.Visible = folder_target;

            this.MoveLargeFilesTargetRule_ComboBox.Enabled = any_enabled;
            bool rule_based = (index == 2);
            this.MoveLargeFilesTargetRule_ComboBox.Visible = rule_based;
        }


        private void BrowseLargeFilesFolder_Button_Click(object sender, EventArgs e)
        {
            try
            {
                string original_folder_path = MoveLargeFilesTo_TextBox.Text;
                // The text box changes only when the browse call returns true, so a cancelled
                // dialog leaves the existing path in place.
                if (OIFileDialog.BrowseForFolder(this, "Large Documents Folder", original_folder_path, out string folder_path))
                {
                    _logger.LogDebug("User selected Large Documents Folder: {folder_path}", folder_path);
                    MoveLargeFilesTo_TextBox.Text = folder_path;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        //.................................................................
        private void ImportSettings_VerticalNavbar_AfterSelect(VerticalNavbar.ItemEventArgs e)
        {
            try
            {
                // Connector profile items are shown in the hosted profile view, and every other
                // item falls through to the MoveLargeDocuments page or the generic property grid.
                if (e.Item.DataObject is ImportConnectorProfilePresenter presenter)
                {
                    // Reset bindings so the view picks up the new presenter's collections/configuration.
                    _importConnectorProfileView.DataContext = null;
                    _importConnectorProfileView.DataContext = presenter;
                    Import_StackPanel.SelectedTab = ImportConnectorProfile_TabPage;
                }
                else if (e.Item.Id == "MoveLargeDocuments")
                {
                    // This page's controls are fixed on the form, so switching the tab is enough
                    // and nothing needs rebinding.
                    Import_StackPanel.SelectedTab = MoveLargeDocuments_TabPage;
                }
                else
                {
                    // Any other item shows the property grid emptied, so properties from an
                    // earlier item do not linger.
                    Import_StackPanel.SelectedTab = ImportPropertyGrid_TabPage;

                    // Reset the property collection before clearing the grid.
                    ImportSettings_PropertyGrid.Properties = new PropertyGridPropertyCollection(_logger);
                    ImportSettings_PropertyGrid.Clear();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        //.................................................................
        private void ImportSettings_VerticalNavbar_BeforeSelect(VerticalNavbar.CancelEventArgs e)
        {
            // Validation runs only when an item is already selected, which means the first
            // selection is never blocked.
            if (ImportSettings_VerticalNavbar.SelectedItem != null)
            {
                if (!ValidateCurrentImportSettingsItem($"Route: {RouteName_ComboBox.Text}"))
                {
                    // Cancelling keeps the current item selected, so the user stays on the invalid
                    // page until it passes.
                    e.Cancel = true;
                    return;
                }
            }
        }

        //.................................................................
        private void ImportSettings_VerticalNavbar_ItemAdded(VerticalNavbar.ItemEventArgs e)
        {
            try
            {
                // Only items added under "ImportSources" get a presenter, and items added to other
                // groups are left untouched.
                if (e.Item.Parent?.Id == "ImportSources")
                {
                    // Create the presenter-owned model instance and seed the navbar item with its values.
                    var model = ImportConnectorProfile.CreateNew();
                    // The index is zero-based, so the first item becomes "Import profile #1".
                    model.Name = $"Import profile #{e.Item.Index + 1}";
                    model.Enabled = true;

                    var presenter = new ImportConnectorProfilePresenter(_appContext, this, model, _logger);

                    // Name changes from within the presenter propagate back to the navbar item text.
                    presenter.NameChanged += OnImportConnectorProfileNameChanged;

                    // The navbar item mirrors the model: its text is the model name and its
                    // checkbox shows the model's Enabled flag, which starts as true.
                    e.Item.Text = model.Name;
                    e.Item.ShowCheckBox = true;
                    e.Item.Checked = model.Enabled;
                    // Storing the presenter as DataObject is what later lets AfterSelect,
                    // validation and ItemRemoved recognise this item as a connector profile.
                    e.Item.DataObject = presenter;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        //.................................................................
        private void ImportSettings_VerticalNavbar_ItemRemoved(VerticalNavbar.ItemEventArgs e)
        {
            try
            {
                if (e.Item.DataObject is ImportConnectorProfilePresenter presenter)
                {
                    // Unsubscribing drops the presenter's reference to this form's handler, so a
                    // removed profile no longer renames navbar items.
                    presenter.NameChanged -= OnImportConnectorProfileNameChanged;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        //.................................................................
        private void FileTypes_Button_Click(object sender, EventArgs e)
        {
            try
            {
                string[] files_to_import = (CurrentRoute.FilesToImport?.Split('|')) ?? [];
                string[] files_to_delete = (CurrentRoute.FilesToDelete?.Split('|')) ?? [];
                UnsupportedFileActions unsupported_file_type_action = CurrentRoute.ImportUnsupportedFileAction;
                PriraTorFileType treat_unsupported_files_as = CurrentRoute.TreatUnsupportedFilesAs;

                DialogResult res = DialogResult.Abort;

                using (ImportFileType_Form form = new ImportFileType_Form(_appContext, _logger))
                {
                    _logger.LogDebug("Showing ImportFileType_Form");
                    // The dialog edits the four local copies through ref parameters, so the route
                    // itself is untouched while the dialog is open.
                    res = form.ShowDialog(this, ref files_to_import, ref files_to_delete, ref unsupported_file_type_action, ref treat_unsupported_files_as, true);
                }

                // Only OK writes the values back. Any other result discards what was changed in
                // the dialog.
                if (res == DialogResult.OK)
                {
                    CurrentRoute.FilesToImport = string.Join('|', files_to_import);
                    CurrentRoute.FilesToDelete = string.Join('|', files_to_delete);
                    CurrentRoute.ImportUnsupportedFileAction = unsupported_file_type_action;
                    CurrentRoute.TreatUnsupportedFilesAs = treat_unsupported_files_as;
                }

            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        //.................................................................
        private void ImportPath_Button_Click(object sender, EventArgs e)
        {
            try
            {
                string original_folder_path = ImportPath_TextBox.Text;

                // Same pattern as the large-documents browse: the text box changes only when a
                // folder is picked.
                if (OIFileDialog.BrowseForFolder(this, "Inbound documents source directory", original_folder_path, out string folder_path))
                {
                    _logger.LogDebug("User selected: " + folder_path);
                    ImportPath_TextBox.Text = folder_path;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        //.................................................................
        private void PollingInterval_TextBox_KeyPress(object sender,
            System.Windows.Forms.KeyPressEventArgs e)
        {
            // Key presses are filtered through FormUtil.AllowDigitsOnly, so the polling interval
            // box takes digits only.
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        //.................................................................
        private void ImportPath_TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Alt+R resets the import path and the rule output FolderPath to the "Input" and
            // "Output" subfolders of the routing folder.
            if (e.Control && e.Alt && e.KeyCode == Keys.R)  //Reset 
            {
                ImportPath_TextBox.Text = PathUtil.Combine(AppFolderPaths.Routing(_appContext), "Input");

                RuleOutputOptions_PropertyGrid["FolderPath"].Value = PathUtil.Combine(AppFolderPaths.Routing(_appContext), "Output");
                // The grid value is set directly, so Update is called to refresh its display.
                RuleOutputOptions_PropertyGrid.Update();            
            }
        }

        //.................................................................
        private void RenderProfiles_Button_Click(object sender, EventArgs e)
        {
            // Each profile is deep-cloned, so edits made in the dialog touch only the copies until
            // OK is chosen. A null route list starts the dialog with an empty list.
            List<RenderProfileConfiguration> render_profiles = new (
                (CurrentRoute.InputRenderProfiles ?? []).Select(profile => profile.DeepClone()));
            using (RenderProfile_Form profile_form = new RenderProfile_Form(_appContext, render_profiles, _logger))
            {
                _logger.LogInformation("Showing Render Profile form");

                if (profile_form.ShowRenderProfileSettings(this) == DialogResult.OK)
                {
                    // On OK the edited list replaces the route's list as a whole; on cancel the
                    // clones are discarded.
                    CurrentRoute.InputRenderProfiles = render_profiles;
                }
            }
        }

        //.................................................................
        private void ImportRedactProfiles_Button_Click(object sender, EventArgs e)
        {
            // The search profiles are deep-cloned into a new list, and a null route list becomes
            // an empty one. The route's own entries stay unchanged unless the save callback runs.
            List<RedactWordSearchConfiguration> search_profiles = new (
                (CurrentRoute.ImportRedactWordSearches ?? []).Select(profile => profile.DeepClone()));

            _logger.LogInformation("Showing SearchAndRedactView");

            SearchAndRedactView.ShowAdminDialog(
                search_profiles, 
                (List<RedactWordSearchConfiguration> search_profiles) =>
                {
                    _logger.LogInformation("Saving search and redact profiles changes to Route");
                    // The callback receives the edited list from the view and replaces the route's
                    // list as a whole.
                    CurrentRoute.ImportRedactWordSearches = search_profiles;
                },
                _appContext, this, RedactTriggers.OnImport, _logger);
        }

        //.................................................................
        private void DetectionSeparatorPages_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // All three detection radio handlers do the same work, because the detection mode
            // affects both the profiling and the enhancement tabs.
            if (_isLoading)
                return;

            EnableProfilingTabControls();
            EnableEnhancementTabControls();
        }

        //.................................................................
        private void DetectionFixedPageCount_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (_isLoading)
                return;

            EnableProfilingTabControls();
            EnableEnhancementTabControls();
        }

        //.................................................................
        private void DetectionBarcode_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (_isLoading)
                return;

            EnableProfilingTabControls();
            EnableEnhancementTabControls();
        }

        private void OutputEnhancements_PropertyGrid_PropertyChanging(string property_id, ref string new_value, string previous_value, ref bool cancel_change)
        {
            if (property_id == "JpegQuality")
            {
                // The typed JPEG quality is rewritten through FormatIntegerPropertyValue with 75,
                // 1 and 100 before the grid keeps it.
                new_value = FormatIntegerPropertyValue(new_value, 75, 1, 100);
            }
        }

        //.................................................................
        private void OutputEnhancements_PropertyGrid_PropertyChanged(string property_id, string new_value)
        {
            if(property_id == "DiscardPageType")
            {
                // The grid's display text is mapped back to the enum, and PagesToDiscard is
                // enabled only when a discard type other than None is chosen.
                DiscardPageType discard_page_type = (DiscardPageType) _discardPagesTypeMapper[OutputEnhancements_PropertyGrid["DiscardPageType"].Value];
                OutputEnhancements_PropertyGrid["PagesToDiscard"].Enabled = (discard_page_type != DiscardPageType.None);
            }
        }

        //.................................................................
        private void InputEnhancements_PropertyGrid_PropertyChanging(string property_id, ref string new_value, string previous_value, ref bool cancel_change)
        {
            switch(property_id)
            {
                    case ROTATE_ID:
                    // Rotation "Using BCR" is kept only when the route uses NoIndexing or its
                    // SeparatorType is 2. Otherwise the value is forced back to "(None)" and a
                    // warning is logged. A NoIndexing route keeps BCR whatever its separator type.
                    if (new_value == ROTATE_BCR)
                    {
                        if (CurrentRoute.RoutingType != RoutingModes.NoIndexing && CurrentRoute.SeparatorType != 2)
                        {
                            _logger.LogWarning("Rotate Method 'Using BCR' is not supported with the current Route settings");
                            new_value = "(None)";
                        }
                    }
                    break;
                // The blank-page and search-area percentages are rewritten through
                // FormatDecimalPropertyValue, each call passing its own three decimal arguments.
                case "PercentWhiteFill":
                    new_value = FormatDecimalPropertyValue(new_value, 99.90M, 0.01M, 100.00M);
                    break;
                case "HorizontalSearchArea":
                    new_value = FormatDecimalPropertyValue(new_value, 97.00M, 0.01M, 100.00M);
                    break;
                case "VerticalSearchArea":
                    new_value = FormatDecimalPropertyValue(new_value, 97.00M, 0.01M, 100.00M);
                    break;
                // CropPixels is passed -4 and int.MaxValue, so negative values are handled
                // differently from the percentage fields.
                case "CropPixels":
                    new_value = FormatIntegerPropertyValue(new_value, 0, -4, int.MaxValue);
                    break;

                case "AutoCropBorderMinimumFillPercent":
                    new_value = FormatDecimalPropertyValue(new_value, 70.00M, 0.00M, 100.00M);
                    break;
            default:
                break;
            }
        }

        //.................................................................
        private void InputEnhancements_PropertyGrid_PropertyChanged(string property_id, string new_value)
        {
            // Visibility is recomputed from the whole grid on every change, whichever property
            // changed, so the result does not depend on the order of edits.
            InputEnhancements_PropertyGrid["CropPixels"].Visible = InputEnhancements_PropertyGrid["CropBorder"].Checked;
            InputEnhancements_PropertyGrid["AutoCropBorderMinimumFillPercent"].Visible = InputEnhancements_PropertyGrid["CropBorder"].Checked;
            InputEnhancements_PropertyGrid[ERASE_BORDER_PIXELS_ID].Visible = InputEnhancements_PropertyGrid[ERASE_BORDER_ID].Checked;
            InputEnhancements_PropertyGrid[RESIZE_OPTIONS_ID].Visible = InputEnhancements_PropertyGrid[RESIZE_IMAGE_ID].Checked;

            InputEnhancements_PropertyGrid[SPLIT_OPTIONS_ID].Visible = InputEnhancements_PropertyGrid[SPLIT_IMAGE_ID].Checked;
            InputEnhancements_PropertyGrid[DESPECKLE_BITONAL_PAGES_ONLY_ID].Visible = (InputEnhancements_PropertyGrid[DESPECKLE_1X1_ID].Checked || InputEnhancements_PropertyGrid[DESPECKLE_3X3_ID].Checked);
            InputEnhancements_PropertyGrid["UseAutoRotateEnhanced"].Visible = (InputEnhancements_PropertyGrid[ROTATE_ID].Value == ROTATE_OCR);
            // Rotate-range options apply to OCR rotation and the fixed 90, 180 and 270 rotations.
            // For example, with Rotate set to 90 and the range set to all pages, the range is
            // shown and the page count is hidden.
            bool rotate_range = (InputEnhancements_PropertyGrid[ROTATE_ID].Value == ROTATE_OCR || InputEnhancements_PropertyGrid[ROTATE_ID].Value == ROTATE_90 || InputEnhancements_PropertyGrid[ROTATE_ID].Value == ROTATE_180 || InputEnhancements_PropertyGrid[ROTATE_ID].Value == ROTATE_270);
            InputEnhancements_PropertyGrid[ROTATE_RANGE_ID].Visible = rotate_range;
            InputEnhancements_PropertyGrid[ROTATE_PAGE_COUNT_ID].Visible = rotate_range && InputEnhancements_PropertyGrid[ROTATE_RANGE_ID].Value != ROTATE_ALL_PAGES;

            // The four blank-page options appear only while DeleteBlankPages is checked.
            InputEnhancements_PropertyGrid["DeleteEmptyColourPages"].Visible = InputEnhancements_PropertyGrid["DeleteBlankPages"].Checked;
            InputEnhancements_PropertyGrid["PercentWhiteFill"].Visible = InputEnhancements_PropertyGrid["DeleteBlankPages"].Checked;
            InputEnhancements_PropertyGrid["HorizontalSearchArea"].Visible = InputEnhancements_PropertyGrid["DeleteBlankPages"].Checked;
            InputEnhancements_PropertyGrid["VerticalSearchArea"].Visible = InputEnhancements_PropertyGrid["DeleteBlankPages"].Checked;
            // The auto-binarise threshold is shown only when the binarise value equals the display
            // text mapped for BinariseOption.Auto.
            InputEnhancements_PropertyGrid[AUTO_BINARISE_THRESHOLD_ID].Visible = InputEnhancements_PropertyGrid[BINARISE_ID].Value == _binariseValueNamingMapper[BinariseOption.Auto];
        }

        //.................................................................
        private void InputEnhancements_PropertyGrid_PropertyBrowsing(string property_id, ref string current_value, ref bool cancel_change)
        {
            try
            {
                // Browsing opens a dedicated dialog only for the resize and split properties, and
                // every other property ID is ignored.
                switch (property_id)
                {
                    case RESIZE_OPTIONS_ID:
                        EditResizeSettings(ref current_value, ref cancel_change);
                        break;
                    case SPLIT_OPTIONS_ID:
                        EditSplitSettings(ref current_value, ref cancel_change);                         
                        break;                   
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        //.................................................................
        private void EditResizeSettings(ref string current_value, ref bool cancel_change)
        {
            using (ResizeImageSettings_Dialog form = new ResizeImageSettings_Dialog(_appContext, _logger))
            {
                // The value -1 is passed for all four maximums, which the local name labels as no
                // maximum.
                int no_maximum = -1;
                // A clone is passed, so _currentResizeSettings changes only when the dialog
                // returns a result. A null return is treated as a cancel.
                ResizeSettings updated_resize = form.ShowDialog(this, no_maximum, no_maximum, no_maximum, no_maximum, _currentResizeSettings.DeepClone());

                if (updated_resize != null)
                {
                    _currentResizeSettings = updated_resize;
                    // The grid shows a formatted summary string, while the full settings object is
                    // kept in _currentResizeSettings for later saving.
                    current_value = new ResizeSettingsStringFormatter(updated_resize).Format();
                }
                else
                {
                    cancel_change = true;
                }
            }
        }

        //.................................................................
        private void EditSplitSettings(ref string current_value, ref bool cancel_change)
        {
            using (Split_Dialog form = new Split_Dialog(_appContext, _logger))
            {
                // The split lists are copied, so anything the dialog does to them leaves
                // _rowSplits and _columnSplits unchanged unless OK is returned.
                List<decimal> row_splits = _rowSplits.ToList();
                List<decimal> col_splits = _columnSplits.ToList();

                if (form.ShowSplitImageDialog(this, ref row_splits, ref col_splits) == DialogResult.OK)
                {
                    _rowSplits = row_splits;
                    _columnSplits = col_splits;
                    // The formatter takes columns first and then rows, the reverse of the dialog's
                    // argument order.
                    current_value = new SplitSettingsStringFormatter(_columnSplits, _rowSplits).Format();
                }
                else
                {
                    cancel_change = true;
                }
            }
        }
        #endregion

        #region Rule settings

        //.................................................................    
        private bool ValidateRuleOutputDestinations()
        {
            // if Destinations checkboxes are all unchecked then show warning
            bool at_least_one_checked = _outputDestinationsItem.Items.Any(item => item.Checked);
            // Any returns false on an empty list, so a route with no destinations fails the same
            // way as one with every destination unchecked.
            if (!at_least_one_checked)
            {
                LoggingNotification.LogWarningAndShowUser("At least 1 Output Destination must be selected.", string.Empty);
                return false;
            }
            
            return true;
        }

        //.................................................................    
        private bool ValidateCurrentRuleSettingsItem()
        {
            // With no selected rule item there is nothing to validate, and the method returns
            // true.
            NavbarItem item = RuleSettings_VerticalNavbar.SelectedItem;
            if (item != null)
            {
                string id = item.Id;

                switch (id)
                {
                    case RULE_OUTPUT_SETTINGS_ID:
                        // Warn if every output destination is unchecked, otherwise
                        // validate the output copy settings.
                        if (!ValidateRuleOutputDestinations())
                            return false;

                        return RuleOutputSettings.ValidateOutputCopySettings(RuleOutputOptions_PropertyGrid,
                            new RoutePlaceholderReplacerFactory(_appContext, _logger).Create(CurrentRoute), this, _logger);

                    case RULE_FOLDER_SETTINGS_ID:
                        // Folder and email settings are validated only while their navbar item is
                        // checked. An unchecked item passes and falls through to return true.
                        if (item.Checked)
                        {
                            return RuleOutputSettings.ValidateFolderSettings(
                                RuleOutputOptions_PropertyGrid, _appContext, CurrentRoute,
                                new RoutePlaceholderReplacerFactory(_appContext, _logger).Create(CurrentRoute),
                                this, _routeDefaultValues, _logger);
                        }
                        break;

                    case RULE_EMAIL_SETTINGS_ID:
                        if (item.Checked)
                        {
                            return RuleOutputSettings.ValidateEmailSettings(RuleOutputOptions_PropertyGrid);
                        }
                        break;

                    default:
                        // Any other item is validated by its output connector presenter when it
                        // has one. Items without a presenter pass.
                        if (item.DataObject is OutputConnectorProfilePresenter profilePresenter &&
                            !profilePresenter.Validate())
                        {
                            return false;
                        }
                        break;
                }
            }

            return true;
        }

        //.................................................................    
        private bool SaveCurrentRuleSettingsItem()
        {
            if (RuleSettings_VerticalNavbar.SelectedItem != null)
            {
                var item = RuleSettings_VerticalNavbar.SelectedItem;

                // Connector profile items report success without writing anything into the rule
                // here.
                if (item.DataObject is OutputConnectorProfilePresenter)
                {
                    return true;
                }

                // CurrentRule gives the rule being edited, and each save method writes the grid's
                // values into it.
                RouteRuleConfiguration current_rule = CurrentRoute.CurrentRule();

                switch (item.Id)
                {
                    case RULE_OUTPUT_SETTINGS_ID:
                        // The empty string matches the argument passed to Load when this item is
                        // shown, so both calls work on the same set of properties.
                        return _ruleOutputSettings.Save(RuleOutputOptions_PropertyGrid, string.Empty,
                            current_rule);

                    case RULE_FOLDER_SETTINGS_ID:
                        return RuleOutputSettings.SaveFolderSettings(_appContext, RuleOutputOptions_PropertyGrid, current_rule);

                    case RULE_EMAIL_SETTINGS_ID:
                        return RuleOutputSettings.SaveEmailSettings(RuleOutputOptions_PropertyGrid, current_rule);

                    default:
                        break;
                }
            }

            // No selection, or an ID without a save branch such as the keywords item, counts as a
            // successful save.
            return true;
        }

        //.................................................................
        private void RuleSettings_VerticalNavbar_AfterSelect(VerticalNavbar.ItemEventArgs e)
        {
            LoadRuleSettingsItem(e.Item);
        }

        /// <summary>
        /// Loads the form fields for the supplied Rule navbar item.
        /// </summary>
        private void LoadRuleSettingsItem(NavbarItem item)
        {
            try
            {
                // The grid is cleared first, so a connector profile item, which returns early, and
                // the keywords tab never show properties left over from the previous item.
                RuleOutputOptions_PropertyGrid.Clear(); // Clear Rule page

                if (item.DataObject is OutputConnectorProfilePresenter outputProfilePresenter)
                {
                    // Reset bindings so the view picks up the new presenter's collections/configuration.
                    _outputConnectorProfileView.DataContext = null;
                    _outputConnectorProfileView.DataContext = outputProfilePresenter;
                    RuleSettings_StackPanel.SelectedTab = OutputConnectorProfile_TabPage;
                    return;
                }

                RouteRuleConfiguration current_rule = CurrentRoute.CurrentRule();

                switch (item.Id)
                {
                    // The keywords page has its own tab, so nothing is loaded into the property
                    // grid for it.
                    case RULE_KEYWORDS_SETTINGS_ID:
                        RuleSettings_StackPanel.SelectedTab = RuleKeywords_TabPage;
                        break;

                    case RULE_OUTPUT_SETTINGS_ID:
                        _ruleOutputSettings.Load(RuleOutputOptions_PropertyGrid, string.Empty, current_rule);
                        RuleSettings_StackPanel.SelectedTab = RulePropertyGrid_TabPage;
                        break;

                    case RULE_FOLDER_SETTINGS_ID:
                        RuleOutputSettings.LoadFolderSettings(_appContext, RuleOutputOptions_PropertyGrid, current_rule);
                        RuleSettings_StackPanel.SelectedTab = RulePropertyGrid_TabPage;
                        break;

                    case RULE_EMAIL_SETTINGS_ID:
                        RuleOutputSettings.LoadEmailSettings(RuleOutputOptions_PropertyGrid, current_rule);
                        RuleSettings_StackPanel.SelectedTab = RulePropertyGrid_TabPage;
                        break;

                    // Unknown item IDs show the property grid, which was emptied at the start of
                    // the method.
                    default:
                        RuleSettings_StackPanel.SelectedTab = RulePropertyGrid_TabPage;
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }
        #endregion

    }
}
