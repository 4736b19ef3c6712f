/*
 * Event handlers for the route dialog: starting and stopping a routing run, tracking tab changes,
 * and editing import, detection, enhancement and rule output settings. Starting a run first saves
 * the route settings, then runs a route service host with dialogs suppressed and the authority
 * server client options overridden, and undoes each of these in nested finally blocks. Navbar
 * handlers validate the selected item before selection may move, give new import source items a
 * profile presenter and detach its NameChanged handler when the item is removed. Property grid
 * handlers normalise numeric values as they change, then recompute which dependent properties are
 * shown. Sub-dialogs work on copies of route data, and the route is updated only when the dialog
 * is accepted or its save callback runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Core.AuthorityServer;
using PriraTor.Core.Common;
using PriraTor.Core.Images.Enhancements;
using PriraTor.Core.Routing;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Controls;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Routing.UI;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;
using PriraTor.Desktop.Settings;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.Wpf.Views;
using PriraTor.IO;
using PriraTor.Windows.Native;

namespace PriraTor.Desktop.Dialogs;

partial class Route_Form : FenveTia, IRouteEditorPresenter
{
    #region Designer event handlers

    /// <summary>
    /// The handler is async void, so the outer catch logs every exception rather than letting it
    /// escape to the UI message loop. Steps run in a fixed order: save settings, check for
    /// unrecoverable errors, switch the form into running mode, then host the route service.
    /// </summary>
    private async void RunRouting_Button_Click(object sender, EventArgs e)
    {
        try
        {
            // Nothing runs unless the current settings save successfully.
            if (!SaveRouteSettings())
            {
                _logger.LogDebug("User clicked RunRouting_Button");
                return;
            }

            // Any unrecoverable error blocks the run, and the user is told to restart.
            if (ApplicationInstance.Errors.UnrecoverableErrors.Count > 0)
            {
                LoggingNotification.LogWarningAndShowUser("Unable to run routing, unrecoverable errors were detected. Please restart PriraTor to correct this problem.",
                                                             string.Empty);
                return;
            }

            // Paired with the SetupForm call in the outer finally, which runs whether hosting
            // completes, throws or is stopped.
            SetupForm(true, true);
            try
            {
                Main_TabControl.SelectedTab = Processing_TabPage;
                StartDateTimeValue_Label.Text = DateTime.Now.ToString();

                // Set only for the length of the run; the matching finally clears it even if
                // creating or running the host throws.
                ApplicationInstance.SuppressDialogs = true;
                try
                {
                    var routeEventSink = new RouteFormRouteEventSink(this, _logger);
                    var hostLifetime = new RouteFormHostLifetime();

                    // Main_TabControl_SelectedIndexChanged ignores tab changes while this is true.
                    // The switch to the processing tab happens before this flag is set, so that
                    // switch can still update _lastSelectedTab.
                    _routingIsRunning = true;
                    // The host gets a sink bound to this form and its own lifetime object. The
                    // field keeps a reference so StopRouting_Button_Click can reach the same host,
                    // and the using disposes it once RunAsync returns.
                    using (_routeServiceHost = _routeServiceHostFactory.Create(routeEventSink, hostLifetime))
                    {
                        // The server defaults apply only while the host runs; the inner finally
                        // restores the default client options even if RunAsync throws.
                        _appContext.AuthorityServer
                                   .OverrideDefaultClientFactoryOptions(AuthorityServerClientFactoryOptionsDefaults
                                                                            .ForServer());

                        try
                        {
                            // Awaiting keeps the UI thread responsive. Control returns here when
                            // the host finishes on its own or after StopAsync is called from the
                            // stop button.
                            await _routeServiceHost.RunAsync();
                        }
                        finally
                        {
                            _appContext.AuthorityServer.RestoreDefaultClientFactoryOptions();
                        }
                    }
                }
                finally
                {
                    // These resets run after the using block has disposed the host, so the field
                    // never points at a disposed host once the run is over.
                    ApplicationInstance.SuppressDialogs = false;
                    _routingIsRunning = false;
                    _routeServiceHost = null;
                }
            }
            finally
            {
                SetupForm(_restrictedMode, false);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Asks the running host to stop. RunAsync in the run handler then completes, and its finally
    /// blocks restore the dialog state, options and flags. Passing CancellationToken.None puts no
    /// time limit on the stop request from this side.
    /// </summary>
    private async void StopRouting_Button_Click(object sender, EventArgs e)
    {
        try
        {
            _logger.LogDebug("User clicked StopRouting_Button");

            await _routeServiceHost.StopAsync(CancellationToken.None);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }
    #endregion

    /// <summary>
    /// Tab changes are not recorded during loading or while routing runs, so _lastSelectedTab keeps
    /// the user's choice rather than tab switches the code makes itself. Selecting the Identifiers
    /// tab reloads the server ID combo boxes asynchronously.
    /// </summary>
    private async void Main_TabControl_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (!_isLoading && !_routingIsRunning)
        {
            _lastSelectedTab = GetSelectedTab();
            if (_lastSelectedTab == RouteFormTab.Identifiers)
            {
                await RefreshServerIDComboBoxes();
            }
        }
    }

    private void EditNotes_Button_Click(object sender, EventArgs e)
    {
        using (var editDialog = new NotesEditor_Dialog(_appContext, _logger))
        {
            // Copy the notes so they can be edited without affecting the Route until the dialog is accepted
            var notes = CurrentRoute.Notes;
            // The dialog changes the local copy through ref. Only an OK result writes it back, so
            // a cancelled edit leaves the route's notes unchanged.
            if (editDialog.ShowNotesEditor(this, CurrentRoute.Name, ref notes) ==
                DialogResult.OK)
            {
                CurrentRoute.Notes = notes;
            }
        }
    }

    #region NavBar selection changes and events

    private void BarcodeSettings_Button_Click(object sender, EventArgs e)
    {
        try
        {
            using (var dialog = new BarcodeSettings_Form(_appContext, _logger))
            {
                _logger.LogDebug("Showing BarcodeSettings_Form");
                // Opened for routing with the current route and a new placeholder replacer built
                // for that route; the dialog result is not checked here.
                dialog.ShowDialog(this,
                                  BarcodeSettings_Form.ShowReasons.Routing,
                                  null,
                                  CurrentRoute,
                                  null,
                                  0,
                                  new RoutePlaceholderReplacerFactory(_appContext, CurrentRoute, _logger).Create());
                _logger.LogDebug("Closing BarcodeSettings_Form");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Skipped while _isLoading so filling the combo during load does not trigger the dependent
    /// text box update.
    /// </summary>
    private void KFI_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (!_isLoading)
        {
            UpdateKfiCascadedUploadTextBox();
        }
    }

    /// <summary>
    /// The same loading guard applies; mode tab controls are re-enabled only for changes made by
    /// the user.
    /// </summary>
    private void KfiUpload_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (!_isLoading)
        {
            EnableModeTabControls();
        }
    }

    private void FormsRecognitionSettings_Button_Click(object sender, EventArgs e)
    {
        SelectRecognitionRoutes();
    }

    private void OcrLanguages_ListView_ItemChecked(object sender, ItemCheckedEventArgs e)
    {
        // Checked languages are highlighted light green, and unchecking restores a transparent
        // background.
        e.Item.BackColor = e.Item.Checked ? Color.LightGreen : Color.Transparent;
    }

    /// <summary>
    /// Returns false to keep the user on an invalid item;
    /// ImportSettings_VerticalNavbar_BeforeSelect uses it to cancel navigation. No selection, or an
    /// item with nothing to check, passes.
    /// </summary>
    private bool ValidateCurrentImportSettingsItem(string warning_caption)
    {
        if (ImportSettings_VerticalNavbar.SelectedItem == null)
        {
            return true;
        }

        var selected_item = ImportSettings_VerticalNavbar.SelectedItem;
        if (selected_item.Parent?.Id == "ImportSources")
        {
            // Items under ImportSources carry a profile presenter, which validates its own fields.
            if (selected_item.DataObject is ImportConnectorProfilePresenter profile_presenter)
            {
                if (!profile_presenter.Validate())
                {
                    return false;
                }
            }
        }
        else if (selected_item.Id == "MoveLargeDocuments")
        {
            // Combo text that the mapper does not know, such as an empty string, is treated as the
            // Folder target. The folder path is then validated as if Folder had been chosen.
            var target_value = _largeFileTargetNamingMapper.Contains(MoveLargeFilesTarget_ComboBox.Text)
                ? (int)_largeFileTargetNamingMapper[MoveLargeFilesTarget_ComboBox.Text]
                : (int)MoveLargeFilesTargetType.Folder;
            if (target_value == (int)MoveLargeFilesTargetType.Folder)
            {
                // The folder path matters only when at least one move rule is on; with both boxes
                // unchecked, an empty or bad path is accepted.
                if (MoveLargeFiles_CheckBox.Checked ||
                    MoveHighPageCount_CheckBox.Checked)
                {
                    _logger.LogDebug("Validating field: Move Large Files To Directory");
                    // The path is checked after placeholder replacement for the current route, and
                    // the warning uses the caption passed in.
                    if (!RoutingUIUtil.IsPathValid(MoveLargeFilesTo_TextBox.Text,
                                                   "Move Large Files To Directory",
                                                   true,
                                                   warning_caption,
                                                   true,
                                                   new RoutePlaceholderReplacerFactory(_appContext, CurrentRoute, _logger).Create(),
                                                   true,
                                                   _logger))
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    private void MoveLargeFiles_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        RefreshLargeDocumentHandlingEnabledState();
    }

    private void MoveHighPageCount_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        RefreshLargeDocumentHandlingEnabledState();
    }

    /// <summary>
    /// Enabled state follows the check boxes, and visibility follows the target type. For example,
    /// with only MoveHighPageCount checked, the page count box is enabled, the file size box is
    /// disabled and the target controls are enabled. A Folder target shows the path box and browse
    /// button. A Header target shows the rule combo. Any other target hides both. With no rule
    /// checked, the visible controls stay shown but disabled.
    /// </summary>
    private void RefreshLargeDocumentHandlingEnabledState()
    {
        var move_large_files = MoveLargeFiles_CheckBox.Checked;
        var move_high_page_count = MoveHighPageCount_CheckBox.Checked;
        var any_large_doc_rule_enabled = move_large_files || move_high_page_count;

        MaxFileSize_TextBox.Enabled = move_large_files;
        KB_Label.Enabled = move_large_files;
        MaxPageCount_TextBox.Enabled = move_high_page_count;
        Pages_Label.Enabled = move_high_page_count;

        MoveLargeFilesTarget_Label.Enabled = any_large_doc_rule_enabled;
        MoveLargeFilesTarget_ComboBox.Enabled = any_large_doc_rule_enabled;

        // Uses the same Folder fallback as ValidateCurrentImportSettingsItem, so display and
        // validation agree on unknown combo text.
        var target_value = _largeFileTargetNamingMapper.Contains(MoveLargeFilesTarget_ComboBox.Text)
            ? (int)_largeFileTargetNamingMapper[MoveLargeFilesTarget_ComboBox.Text]
            : (int)MoveLargeFilesTargetType.Folder;

        MoveLargeFilesTo_TextBox.Enabled = any_large_doc_rule_enabled;
        BrowseLargeFilesFolder_Button.Enabled = any_large_doc_rule_enabled;
        var show_folder_target = target_value == (int)MoveLargeFilesTargetType.Folder;
        MoveLargeFilesTo_TextBox.Visible = show_folder_target;
        BrowseLargeFilesFolder_Button.Visible = show_folder_target;

        MoveLargeFilesTargetRule_ComboBox.Enabled = any_large_doc_rule_enabled;
        var show_header_target = target_value == (int)MoveLargeFilesTargetType.Header;
        MoveLargeFilesTargetRule_ComboBox.Visible = show_header_target;
    }

    private void BrowseLargeFilesFolder_Button_Click(object sender, EventArgs e)
    {
        try
        {
            // Browsing starts at the path currently typed. A cancelled browse returns false and
            // leaves the text box as it was.
            if (OIFileDialog.BrowseForFolder(this, "Large Documents Folder", MoveLargeFilesTo_TextBox.Text, out var folder_path))
            {
                _logger.LogDebug("User selected Large Documents Folder: {folder_path}", folder_path);
                MoveLargeFilesTo_TextBox.Text = folder_path;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }

    private void ImportSettings_VerticalNavbar_AfterSelect(VerticalNavbar.ItemEventArgs e)
    {
        try
        {
            // Clearing DataContext before assigning forces the WPF view to rebind, even when the
            // same presenter is selected again.
            if (e.Item.DataObject is ImportConnectorProfilePresenter profile_presenter)
            {
                _importConnectorProfileView.DataContext = null;
                _importConnectorProfileView.DataContext = profile_presenter;

                Import_StackPanel.SelectedTab = ImportConnectorProfile_TabPage;
            }
            else if (e.Item.Id == "MoveLargeDocuments")
            {
                Import_StackPanel.SelectedTab = MoveLargeDocuments_TabPage;
            }
            else
            {
                // Items that are neither a profile nor MoveLargeDocuments show an emptied property
                // grid.
                Import_StackPanel.SelectedTab = ImportPropertyGrid_TabPage;
                ImportSettings_PropertyGrid.Properties = null;
                ImportSettings_PropertyGrid.Clear();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }

    private void ImportSettings_VerticalNavbar_BeforeSelect(VerticalNavbar.CancelEventArgs e)
    {
        // Cancelling keeps the current item selected until its settings are valid. The route name
        // is used as the warning caption.
        if (ImportSettings_VerticalNavbar.SelectedItem != null &&
            !ValidateCurrentImportSettingsItem("Route: " + RouteName_ComboBox.Text))
        {
            e.Cancel = true;
            return;
        }
    }

    private void ImportSettings_VerticalNavbar_ItemAdded(VerticalNavbar.ItemEventArgs e)
    {
        try
        {
            // Only items added under ImportSources get a profile; other added items are left
            // untouched.
            if (e.Item.Parent?.Id == "ImportSources")
            {
                var profile = ImportConnectorProfile.CreateNew();
                // The name uses the item's 1-based position, so an item at index 2 becomes "Import
                // profile #3".
                profile.Name = $"Import profile #{e.Item.Index + 1}";
                profile.Enabled = true;

                var profile_presenter = new ImportConnectorProfilePresenter(_appContext, this, profile, _logger);
                // This subscription is undone in ImportSettings_VerticalNavbar_ItemRemoved, so
                // removed items stop notifying the form.
                profile_presenter.NameChanged += OnImportConnectorProfileNameChanged;
                e.Item.Text = profile.Name;
                e.Item.ShowCheckBox = true;
                e.Item.Checked = profile.Enabled;
                e.Item.DataObject = profile_presenter;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }

    private void ImportSettings_VerticalNavbar_ItemRemoved(VerticalNavbar.ItemEventArgs e)
    {
        try
        {
            if (e.Item.DataObject is ImportConnectorProfilePresenter profile_presenter)
            {
                profile_presenter.NameChanged -= OnImportConnectorProfileNameChanged;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }
    #endregion

    #region Import Settings tab

    private void FileTypes_Button_Click(object sender, EventArgs e)
    {
        try
        {
            // The route stores these lists as '|'-separated strings. For example, "*.pdf|*.tif"
            // becomes the array {"*.pdf", "*.tif"} for the dialog and is joined back the same way
            // on OK. A null string gives a null array.
            var current_import_file_types = CurrentRoute.FilesToImport?.Split('|');
            var current_files_to_delete = CurrentRoute.FilesToDelete?.Split('|');
            var current_unsupported_file_action = CurrentRoute.ImportUnsupportedFileAction;
            var current_treat_unsupported_files_as = CurrentRoute.TreatUnsupportedFilesAs;
            var new_dialog_result = DialogResult.Cancel;
            using (var dialog = new ImportFileType_Form(_appContext, _logger))
            {
                _logger.LogDebug("Showing ImportFileType_Form");
                // The dialog edits the locals by ref and is disposed before anything is written
                // back, so the route changes only on OK.
                new_dialog_result = dialog
                                   .ShowDialog(this,
                                               ref current_import_file_types,
                                               ref current_files_to_delete,
                                               ref current_unsupported_file_action,
                                               ref current_treat_unsupported_files_as,
                                               true);
            }

            if (new_dialog_result == DialogResult.OK)
            {
                CurrentRoute.FilesToImport = string.Join("|", current_import_file_types);
                CurrentRoute.FilesToDelete = string.Join("|", current_files_to_delete);
                CurrentRoute.ImportUnsupportedFileAction = current_unsupported_file_action;
                CurrentRoute.TreatUnsupportedFilesAs = current_treat_unsupported_files_as;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }

    private void ImportPath_Button_Click(object sender, EventArgs e)
    {
        try
        {
            if (OIFileDialog.BrowseForFolder(this, "Inbound documents source directory", ImportPath_TextBox.Text, out var folder_path))
            {
                _logger.LogDebug("User selected: " + folder_path);
                ImportPath_TextBox.Text = folder_path;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }

    private void PollingInterval_TextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        // Blocks non-digit key presses in the polling interval box.
        FormUtil.AllowDigitsOnly(sender, e, true);
    }

    private void ImportPath_TextBox_KeyDown(object sender, KeyEventArgs e)
    {
        // Ctrl+Alt+R fills the import path with an Input folder and the rule output FolderPath
        // with an Output folder, both under the routing folder. The grid's Update call displays
        // the new value.
        if (e.Control && e.Alt && e.KeyCode == Keys.R)
        {
            ImportPath_TextBox.Text = PathUtil.Combine(AppFolderPaths.Routing(_appContext), "Input");
            RuleOutputOptions_PropertyGrid["FolderPath"].Value = PathUtil.Combine(AppFolderPaths.Routing(_appContext), "Output");
            RuleOutputOptions_PropertyGrid.Update();
        }
    }

    private void RenderProfiles_Button_Click(object sender, EventArgs e)
    {
        using (var dialog = new RenderProfile_Form(_appContext, _logger))
        {
            _logger.LogInformation("Showing Render Profile form");
            // Each profile is deep-cloned, so edits in the dialog do not reach the route unless OK
            // is returned. A route with no profiles starts from an empty list.
            var profiles = CurrentRoute.InputRenderProfiles?.Select(profile => profile.DeepClone())
                                       .ToList() ?? new List<RenderProfileConfiguration>();
            if (dialog.ShowRenderProfileSettings(profiles, this) == DialogResult.OK)
            {
                CurrentRoute.InputRenderProfiles = profiles;
            }
        }
    }

    #endregion

    #region Detection Tab
    private void ImportRedactProfiles_Button_Click(object sender, EventArgs e)
    {
        // The dialog works on deep clones. The route is replaced only when the admin dialog calls
        // the save callback, using whatever list the callback receives.
        var profiles = CurrentRoute.ImportRedactWordSearches?.Select(profile => profile.DeepClone()).ToList() ??
                       new List<RedactWordSearchConfiguration>();
        _logger.LogInformation("Showing SearchAndRedactView");
        SearchAndRedactView.ShowAdminDialog(profiles,
                                            search_profiles =>
                                            {
                                                _logger.LogInformation("Saving search and redact profiles changes to Route");
                                                CurrentRoute.ImportRedactWordSearches = search_profiles;
                                            },
                                            _appContext,
                                            this,
                                            RedactTriggers.Import,
                                            _logger);
    }

    /// <summary>
    /// Each of the three detection mode buttons runs the same refresh of the profiling and
    /// enhancement tab controls. CheckedChanged fires for both the button being unchecked and the
    /// one being checked, so one switch refreshes twice.
    /// </summary>
    private void DetectionSeparatorPages_RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        if (!_isLoading)
        {
            EnableProfilingTabControls();
            EnableEnhancementTabControls();
        }
    }

    private void DetectionFixedPageCount_RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        if (!_isLoading)
        {
            EnableProfilingTabControls();
            EnableEnhancementTabControls();
        }
    }

    private void DetectionBarcode_RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        if (!_isLoading)
        {
            EnableProfilingTabControls();
            EnableEnhancementTabControls();
        }
    }
    #endregion

    #region OutputEnhancements_PropertyGrid events

    private void OutputEnhancements_PropertyGrid_PropertyChanging(string property_id,
                                                                  ref string new_value,
                                                                  string previous_value,
                                                                  ref bool cancel_change)
    {
        // JPEG quality is normalised with default 75 and bounds 1 to 100; other properties pass
        // through unchanged.
        if (property_id == nameof(OutputEnhancements.JpegQuality))
        {
            new_value = FormatIntegerPropertyValue(new_value, defaultValue: 75, minValue: 1, maxValue: 100);
        }
    }

    private void OutputEnhancements_PropertyGrid_PropertyChanged(string property_id, string new_value)
    {
        if (property_id == "DiscardPageType")
        {
            // The mapper turns the displayed DiscardPageType text back into its enum value.
            // PagesToDiscard is editable for every discard type except None.
            OutputEnhancements_PropertyGrid["PagesToDiscard"].Enabled =
                (int)_discardPagesTypeMapper[OutputEnhancements_PropertyGrid["DiscardPageType"].Value] !=
                (int)DiscardPagesType.None;
        }
    }
    #endregion

    #region InputEnhancements_PropertyGrid events

    private void InputEnhancements_PropertyGrid_PropertyChanging(string property_id,
                                                                 ref string new_value,
                                                                 string previous_value,
                                                                 ref bool cancel_change)
    {
        switch (property_id)
        {
            case ROTATE_ID:
            {
                // Rotating by BCR is kept only for Import routing or barcode sheet separators. For
                // example, a route that is neither has its new value replaced with "(None)" and a
                // warning logged.
                if (new_value == ROTATE_BCR &&
                    CurrentRoute.RoutingType != RoutingModes.Import &&
                    CurrentRoute.SeparatorType != (int)SeparatorTypes.BarcodeSheet)
                {
                    _logger.LogWarning("Rotate Method 'Using BCR' is not supported with the current Route settings");
                    new_value = "(None)";
                }

                break;
            }
            case nameof(InputEnhancements.PercentWhiteFill):
                // The blank page detection values are decimal percentages: white fill defaults to
                // 99.90, and both search areas default to 97.00, each within 0.01 to 100.00.
                new_value = FormatDecimalPropertyValue(new_value, 99.90M, 0.01M, 100.00M);
                break;
            case nameof(InputEnhancements.HorizontalSearchArea):
                new_value = FormatDecimalPropertyValue(new_value, 97.00M, 0.01M, 100.00M);
                break;
            case nameof(InputEnhancements.VerticalSearchArea):
                new_value = FormatDecimalPropertyValue(new_value, 97.00M, 0.01M, 100.00M);
                break;
            case nameof(InputEnhancements.CropPixels):
                // Crop pixels may go as low as -4, and no upper bound is passed.
                new_value = FormatIntegerPropertyValue(new_value, defaultValue: 0, minValue: -4);
                break;
            case nameof(InputEnhancements.AutoCropBorderMinimumFillPercent):
                new_value = FormatDecimalPropertyValue(new_value, 70.00M, 0.00M, 100.00M);
                break;
        }
    }

    private void InputEnhancements_PropertyGrid_PropertyChanged(string property_id, string new_value)
    {
        // Every dependent property's visibility is recomputed on each change, whatever property_id
        // changed, so the grid always matches the current values regardless of edit order.
        InputEnhancements_PropertyGrid[nameof(InputEnhancements.CropPixels)].Visible =
            InputEnhancements_PropertyGrid[nameof(InputEnhancements.CropBorder)].Checked;

        InputEnhancements_PropertyGrid[nameof(InputEnhancements.AutoCropBorderMinimumFillPercent)].Visible =
            InputEnhancements_PropertyGrid[nameof(InputEnhancements.CropBorder)].Checked;

        InputEnhancements_PropertyGrid[ERASE_BORDER_PIXELS_ID].Visible =
            InputEnhancements_PropertyGrid[ERASE_BORDER_ID].Checked;

        InputEnhancements_PropertyGrid[RESIZE_OPTIONS_ID].Visible =
            InputEnhancements_PropertyGrid[RESIZE_IMAGE_ID].Checked;

        InputEnhancements_PropertyGrid[SPLIT_OPTIONS_ID].Visible =
            InputEnhancements_PropertyGrid[SPLIT_IMAGE_ID].Checked;

        InputEnhancements_PropertyGrid[DESPECKLE_BITONAL_PAGES_ONLY_ID].Visible =
            InputEnhancements_PropertyGrid[DESPECKLE_1X1_ID].Checked ||
            InputEnhancements_PropertyGrid[DESPECKLE_3X3_ID].Checked;

        InputEnhancements_PropertyGrid[nameof(InputEnhancements.UseAutoRotateEnhanced)].Visible =
            InputEnhancements_PropertyGrid[ROTATE_ID].Value == ROTATE_OCR;

        var OCR_orientation = InputEnhancements_PropertyGrid[ROTATE_ID].Value == ROTATE_OCR;
        var manual_orientation_settings = InputEnhancements_PropertyGrid[ROTATE_ID].Value == ROTATE_90 ||
                                          InputEnhancements_PropertyGrid[ROTATE_ID].Value == ROTATE_180 ||
                                          InputEnhancements_PropertyGrid[ROTATE_ID].Value == ROTATE_270;
        // OCR or a fixed 90/180/270 rotation shows the range option, and the page count appears
        // only for ranges other than all pages. For example, ROTATE_90 with ROTATE_ALL_PAGES shows
        // the range and hides the page count.
        var show_rotate_options = OCR_orientation || manual_orientation_settings;
        InputEnhancements_PropertyGrid[ROTATE_RANGE_ID].Visible = show_rotate_options;
        InputEnhancements_PropertyGrid[ROTATE_PAGE_COUNT_ID].Visible = show_rotate_options &&
                                                                       InputEnhancements_PropertyGrid[ROTATE_RANGE_ID].Value != ROTATE_ALL_PAGES;

        InputEnhancements_PropertyGrid["DeleteEmptyColourPages"].Visible =
            InputEnhancements_PropertyGrid["DeleteBlankPages"].Checked;
        InputEnhancements_PropertyGrid["PercentWhiteFill"].Visible =
            InputEnhancements_PropertyGrid["DeleteBlankPages"].Checked;
        InputEnhancements_PropertyGrid["HorizontalSearchArea"].Visible =
            InputEnhancements_PropertyGrid["DeleteBlankPages"].Checked;
        InputEnhancements_PropertyGrid["VerticalSearchArea"].Visible =
            InputEnhancements_PropertyGrid["DeleteBlankPages"].Checked;
        // The threshold is shown only when the binarise text equals the display name that the
        // mapper gives for Automatic.
        InputEnhancements_PropertyGrid[AUTO_BINARISE_THRESHOLD_ID].Visible =
            InputEnhancements_PropertyGrid[BINARISE_ID].Value == _binariseValueNamingMapper[BinariseOption.Automatic];
    }

    #endregion

    #region Resize and Split Image dialogs

    private void InputEnhancements_PropertyGrid_PropertyBrowsing(string property_id, ref string current_value, ref bool cancel_change)
    {
        try
        {
            // Only the resize and split options open a dialog; other browsed properties are
            // ignored.
            switch (property_id)
            {
                case RESIZE_OPTIONS_ID:
                    EditResizeSettings(ref current_value, ref cancel_change);
                    break;
                case SPLIT_OPTIONS_ID:
                    EditSplitSettings(ref current_value, ref cancel_change);
                    break;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }

    private void EditResizeSettings(ref string current_value, ref bool cancel_change)
    {
        using (var dialog = new ResizeImageSettings_Dialog(_appContext, _logger))
        {
            int in_out_priority_value = -1;
            // The dialog receives a deep clone of the current settings, so a cancelled edit leaves
            // _currentResizeSettings untouched.
            var result = dialog.ShowDialog(this, in_out_priority_value, in_out_priority_value, in_out_priority_value,
                in_out_priority_value,
                _currentResizeSettings.DeepClone());
            // A null result means the dialog was cancelled. cancel_change then tells the grid to
            // keep its old text.
            if (result != null)
            {
                _currentResizeSettings = result;
                current_value = new ResizeSettingsStringFormatter(result).Format();
                return;
            }

            cancel_change = true;
        }
    }

    private void EditSplitSettings(ref string current_value, ref bool cancel_change)
    {
        using (var dialog = new Split_Dialog(_appContext, _logger))
        {
            // ToList copies the split lists, so the dialog's ref edits replace the fields only on
            // OK.
            var rows = _rowSplits.ToList();
            var columns = _columnSplits.ToList();
            if (dialog.ShowSplitImageDialog(this, ref rows, ref columns) == DialogResult.OK)
            {
                _rowSplits = rows;
                _columnSplits = columns;
                // The formatter takes columns before rows, the reverse of the dialog's argument
                // order.
                current_value = new SplitSettingsStringFormatter(_columnSplits, _rowSplits).Format();
                return;
            }

            cancel_change = true;
        }
    }

    #endregion

    #region Output Settings NavBar Events

    private bool ValidateRuleOutputDestinations()
    {
        // At least one destination item must be checked before output settings can be left.
        if (_outputDestinationsItem.Items.Any(item => item.Checked))
        {
            return true;
        }

        LoggingNotification.LogWarningAndShowUser("At least 1 Output Destination must be selected.", string.Empty);
        return false;
    }

    /// <summary>
    /// Returns true when nothing is selected or the item passes its checks. Folder and email
    /// settings are validated only when their item is checked. Any other item is validated by its
    /// connector profile presenter if it has one, and passes otherwise. A failed check breaks out
    /// to the final false.
    /// </summary>
    private bool ValidateCurrentRuleSettingsItem()
    {
        var selected_item = RuleSettings_VerticalNavbar.SelectedItem;
        if (selected_item != null)
        {
            var selected_item_id = selected_item.Id;
            switch (selected_item_id)
            {
                case RULE_OUTPUT_SETTINGS_ID:
                    if (ValidateRuleOutputDestinations() &&
                        RuleOutputSettings.ValidateOuputCopySettings(RuleOutputOptions_PropertyGrid,
                                                                     new RoutePlaceholderReplacerFactory(_appContext, CurrentRoute, _logger)
                                                                        .Create(),
                                                                     _logger))
                    {
                        return true;
                    }

                    break;
                case RULE_FOLDER_SETTINGS_ID:
                    if (!selected_item.Checked ||
                        RuleOutputSettings.ValidateFolderSettings(RuleOutputOptions_PropertyGrid,
                                                                  _appContext,
                                                                  CurrentRoute,
                                                                  new RoutePlaceholderReplacerFactory(_appContext, CurrentRoute,
                                                                      _logger).Create(),
                                                                  _logger))
                    {
                        return true;
                    }

                    break;
                case RULE_EMAIL_SETTINGS_ID:
                    if (!selected_item.Checked ||
                        RuleOutputSettings.ValidateEmailSettings(RuleOutputOptions_PropertyGrid))
                    {
                        return true;
                    }

                    break;
                default:
                    if (!(selected_item.DataObject is OutputConnectorProfilePresenter profile_presenter) ||
                        profile_presenter.Validate())
                    {
                        return true;
                    }

                    break;
            }
        }
        else
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Connector profile items and unrecognised ids save nothing and report success. The three
    /// built-in ids write the grid values into the route's current rule, and their own result is
    /// returned.
    /// </summary>
    private bool SaveCurrentRuleSettingsItem()
    {
        if (RuleSettings_VerticalNavbar.SelectedItem == null)
        {
            return true;
        }

        var selected_item = RuleSettings_VerticalNavbar.SelectedItem;
        if (!(selected_item.DataObject is OutputConnectorProfilePresenter))
        {
            var rule = CurrentRoute.CurrentRule();
            switch (selected_item.Id)
            {
                case RULE_OUTPUT_SETTINGS_ID:
                    return _ruleOutputSettings.Save(RuleOutputOptions_PropertyGrid,
                                                    string.Empty,
                                                    rule);
                case RULE_FOLDER_SETTINGS_ID:
                    return RuleOutputSettings.SaveFolderSettings(_appContext, RuleOutputOptions_PropertyGrid, rule);

                case RULE_EMAIL_SETTINGS_ID:
                    return RuleOutputSettings.SaveEmailSettings(RuleOutputOptions_PropertyGrid, rule);
            }
        }

        return true;
    }

    private void RuleSettings_VerticalNavbar_AfterSelect(VerticalNavbar.ItemEventArgs e)
    {
        // Loads the newly selected item into the grid.
        LoadRuleSettingsItem(e.Item);
    }

    #endregion
}
