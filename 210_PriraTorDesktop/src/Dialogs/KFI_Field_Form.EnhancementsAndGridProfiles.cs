/*
 * Event handlers and helpers behind a field-settings form. They cover folder browsing with
 * placeholders expanded, mapping cursor-location and negate enums to and from display strings,
 * reordering enhancement panels, showing the colour-replacement controls, and managing grid
 * profiles held on an Authority Server. Many handlers check _isLoading so that enable/disable
 * logic does not run while the form is being filled. Enhancement reordering shares
 * _currentEnhancementControl, which is set on enter or click and read by the move and button-state
 * methods. The grid profile handlers share _authorityServerGridProfiles, a cached server list, and
 * after a successful change each one rebuilds the combo box through PopulateGridProfilesList.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.AuthorityServer;
using PriraTor.AuthorityServer.Contracts.LineItems;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.LineItems;
using PriraTor.Core.LineItems.Remoting;
using PriraTor.Core.Settings;
using PriraTor.Core.Text.Placeholders;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Jobs.Kfis;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.LineItems.Remote;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Primitives.Extensions;
using PriraTor.Windows.Native;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Dialogs
{
    // ReSharper disable once InconsistentNaming

    internal partial class KFI_Field_Form : FenveTia
    {
        private void SelectTypes_Button_Click(Object sender, EventArgs e)
        {
            var barcode_types = ApplicationConstants.SUPPORTED_RECOGNITION_BARCODE_TYPES;

            // The dialog receives the full supported list and _barcodeTypes by reference, so it
            // can replace the form's selection in place.
            using (var dialog = new BarcodeType_Dialog(_appContext, _logger))
            {
                dialog.ShowBarcodeTypeDialog(this, barcode_types, ref _barcodeTypes);

                // Runs whatever the dialog result is, inside the using block, so the text box
                // always reflects _barcodeTypes after the dialog closes.
                UpdateBarcodeTypesTextBox();
            }
        }

        private void ZoneImageOutputPath_Button_Click(object sender, EventArgs e)
        {
            try
            {
                // Placeholders are expanded only so the browser can open at a real folder; a
                // chosen path replaces the text box contents as a literal path. Any failure is
                // only logged and is not shown to the user.
                var folder_path = _placeholderReplacer.Replace(FieldImageOutputPath_TextBox.Text);
                if (OIFileDialog.BrowseForFolder(this, "Select output directory", folder_path,
                        out string path))
                {
                    FieldImageOutputPath_TextBox.Text = path;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Maps a cursor location to its display constant. Unlisted enum values fall back to
        /// TEXT_START, so a round trip through CursorLocationFromName yields Start.
        /// </summary>
        private string CursorLocationToName(CursorLocations cursor_location)
        {
            string result;
            switch (cursor_location)
            {
                case CursorLocations.Start:
                    result = TEXT_START;
                    break;
                case CursorLocations.SelectText:
                    result = SELECT_TEXT;
                    break;
                case CursorLocations.End:
                    result = TEXT_END;
                    break;
                default:
                    result = TEXT_START; // Because if something unexpected, we need a good result for setting something up
                    break;

            }

            return result;
        }

        /// <summary>
        /// The inverse of CursorLocationToName. Any string that matches no constant, including
        /// null, which a C# string switch sends to default, becomes Start rather than failing.
        /// </summary>
        private CursorLocations CursorLocationFromName(string cursor_location)
        {
            CursorLocations result;

            switch (cursor_location)
            {
                case TEXT_START:
                    result = CursorLocations.Start;
                    break;
                case SELECT_TEXT:
                    result = CursorLocations.SelectText;
                    break;
                case TEXT_END:
                    result = CursorLocations.End;
                    break;
                default:
                    result = CursorLocations.Start;
                    break;

            }
            return result;
        }

        private void SendToExceptions_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisableExceptionOptions();
        }

        private void BrowseForExceptionFolder_Button_Click(object sender, EventArgs e)
        {
            try
            {
                // Same pattern as the output path browser: the placeholders are expanded for the
                // starting folder, and the picked path is stored as a literal.
                var existing_folder_path = _placeholderReplacer.Replace(ExceptionFolder_TextBox.Text);
                if(OIFileDialog.BrowseForFolder(this, "Select exception directory", existing_folder_path,
                    out string path))
                {
                    ExceptionFolder_TextBox.Text = path;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }
        private void InputChecksumValidationType_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped while loading, so filling the combo box does not toggle the dependent
            // controls before every value is in place.
            if (!_isLoading) EnableDisableProcessingOptions();
        }

        private void BarcodeChecksumValidationType_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_isLoading) EnableDisableBCROptions();
        }

        private void EditLimitExtractValueRegex_Button_Click(object sender, EventArgs e)
        {
            using (var dialog = new RegexEdit_Form(_appContext, _logger))
            {

                // The current text box value seeds the find pattern. After OK the text box is read
                // back from options.FindRegex, so the editor must hand the edited pattern back
                // through this same options instance. Cancel leaves the text unchanged.
                var options = new RegexEditOptions(RegexModes.Find, string.Empty, true, LimitExtractValueRegex_TextBox.Text, false, LineEndings.CRLF);
                var result = dialog.ShowRegexEditor(this, string.Empty, options);
                if (result == DialogResult.OK)
                {
                    LimitExtractValueRegex_TextBox.Text = options.FindRegex;
                }
            }
        }

        private void RecognitionFieldType_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing the regex type reloads the box from CurrentField.IcrFieldTypeRegex every
            // time. Choosing any other type only hides the box and does not clear its text.
            if (RecognitionFieldType_ComboBox.Text == FIELD_TYPE_REGEX)
            {
                RecognitionFieldTypeRegex_TextBox.Text = CurrentField.IcrFieldTypeRegex;
                RecognitionFieldTypeRegex_TextBox.Visible = true;
                RecognitionFieldTypeRegex_TextBox.Focus();
            }
            else
            {
                RecognitionFieldTypeRegex_TextBox.Visible = false;
            }
        }

        /// <summary>
        /// Shows the Notes editor dialog when the Edit> button is clicked
        /// </summary>
        private void EditNotes_Button_Click(object sender, EventArgs e)
        {
            using (var dialog = new NotesEditor_Dialog(_appContext, _logger))
            {
                // The notes are copied into a local and passed by reference. They are written back
                // to CurrentField only on OK, so Cancel leaves the field's notes untouched.
                var original_notes = CurrentField.Notes;
                var result = dialog.ShowNotesEditor(this, CurrentField.Name, ref original_notes);
                if (result == DialogResult.OK)
                {
                    CurrentField.Notes = original_notes;
                }
            }
        }

        private void AllowMultipleAdhocSelections_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if(!_isLoading)
            {
                EnableDisableAdvancedRecognitionOptions();
            }
        }

        private void EnhancementControl_OnEnter(object sender, EventArgs e)
        {
            // This has the same body as the click handler: Enter covers focus arriving by
            // keyboard, Click covers the mouse. The cast assumes the event is only wired to
            // FlowLayoutPanel children.
            _currentEnhancementControl = (FlowLayoutPanel)sender;
            HighlightEnhancementControl(_currentEnhancementControl);
            UpdateEnhancementOrderButtons();
        }

        private void EnhancementControl_OnClick(object sender, EventArgs e)
        {
            _currentEnhancementControl = (FlowLayoutPanel)sender;
            HighlightEnhancementControl(_currentEnhancementControl);
            UpdateEnhancementOrderButtons();
        }

        private void HighlightEnhancementControl(FlowLayoutPanel target)
        {
            foreach (Control control in Enhancement_FlowLayoutPanel.Controls)
            {
                // The target gets Azure and every other child gets Transparent, so at most one
                // enhancement panel looks selected at a time.
                control.BackColor = control == target ? Color.Azure : Color.Transparent;
            }
        }

        private void MoveEnhancementUp_Button_Click(object sender, System.EventArgs e)
        {
            MoveEnhancementControl(true);
        }

        private void MoveEnhancementDown_Button_Click(object sender, System.EventArgs e)
        {
            MoveEnhancementControl(false);
        }

        /// <summary>
        /// Moves the selected enhancement panel one place within the flow panel. The new index is
        /// checked against 0 through _enhancementControls.Count - 1. For example, the panel at
        /// index 0 moving up gives -1, so nothing moves, but the buttons are still refreshed.
        /// </summary>
        private void MoveEnhancementControl(bool direction_up)
        {
            if (_currentEnhancementControl == null)
            {
                return;
            }

            var current_index = Enhancement_FlowLayoutPanel
                .Controls.GetChildIndex(_currentEnhancementControl);

            // Up means towards index 0, that is, earlier in the flow order.
            var new_index = direction_up ? current_index - 1 : current_index + 1;

            if (new_index.IsBetween(0, _enhancementControls.Count - 1))
            {
                Enhancement_FlowLayoutPanel.Controls.SetChildIndex(_currentEnhancementControl, new_index);

                // Always ensure the moved control is visible in view if it moves out.
                Enhancement_FlowLayoutPanel.ScrollControlIntoView(_currentEnhancementControl);
            }
            
            UpdateEnhancementOrderButtons();
        }

        /// <summary>
        /// With no panel selected, both buttons are disabled. Otherwise the buttons follow the
        /// child index: with 4 panels, index 0 disables Up and index 3 disables Down.
        /// </summary>
        private void UpdateEnhancementOrderButtons()
        {
            if (_currentEnhancementControl is null)
            {
                MoveEnhancementUp_Button.Enabled = false;
                MoveEnhancementDown_Button.Enabled = false;
                return;
            }

            var current_index = Enhancement_FlowLayoutPanel
                .Controls.GetChildIndex(_currentEnhancementControl);

            MoveEnhancementUp_Button.Enabled = current_index > 0;
            MoveEnhancementDown_Button.Enabled = current_index < Enhancement_FlowLayoutPanel.Controls.Count - 1;
        }

        /// <summary>
        /// Applies an enhancement order by placing each panel at position i in turn. Order [B, A,
        /// C] sets B to 0, then A to 1, then C to 2, building the order from the front. If an
        /// enhancement has no control in _enhancementControls, the lookup throws; the error is
        /// logged and the panels moved so far stay where they are.
        /// </summary>
        private void OrderEnhancementControls(IList<FieldEnhancements> enhancement_order)
        {
            try
            {
                for (var i = 0; i < enhancement_order.Count; i++)
                {
                    var enhancement_control = _enhancementControls[enhancement_order[i]];
                    Enhancement_FlowLayoutPanel.Controls.SetChildIndex(enhancement_control, i);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        private void ResetEnhancementOrder_Button_Click(object sender, EventArgs e)
        {
            _logger.LogInformation("Applying default enhancement order");
            // The default order comes from the EnhancementOrder of a freshly constructed
            // KfiFieldConfiguration, not from the current field.
            OrderEnhancementControls(new KfiFieldConfiguration().EnhancementOrder);
        }

        private void Enhancement_FlowLayoutPanel_Resize(object sender, System.EventArgs e)
        {
            ResizeEnhancementControls();
        }

        /// <summary>
        /// Ensures enhancement child controls take the full width
        /// (minus the width of a vertical scroll bar).
        /// </summary>
        private void ResizeEnhancementControls()
        {
            // The scroll bar width is reserved so the children still fit when a vertical scroll
            // bar appears. For example, a client width of 400 with a 17 pixel scroll bar gives
            // each child a minimum width of 383.
            var child_width = Enhancement_FlowLayoutPanel.ClientSize.Width - SystemInformation.VerticalScrollBarWidth;

            // Layout is suspended so the panel reflows once after all widths are set, not once per
            // child. A minimum height of 0 leaves each child's height free.
            Enhancement_FlowLayoutPanel.SuspendLayout();
            foreach (var control in Enhancement_FlowLayoutPanel.Controls)
            {
                ((Control)control).MinimumSize = new Size(child_width - 0, 0);
            }
            Enhancement_FlowLayoutPanel.ResumeLayout(true);
        }

        private void TextRowCount_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void DisplayAllowWrapping_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if(!_isLoading)
            {
                EnableDisableAdvancedRecognitionOptions();
            }
        }

        private void DisplayIndentCount_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);

        }

        private void DisplayLength_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);

        }

        private void EnableOutputOriginalFile_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if(!_isLoading)
            {
                EnableDisableOutputSettings();
            }
        }

        private void BinariseImage_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if(!_isLoading)
            {
                UpdateReplaceColourControls();
            }
        }

        /// <summary>
        /// Both the Enabled and the Visible state of the start, end and replacement colour rows
        /// follow the binarise checkbox, so these controls vanish entirely when it is off. Each row
        /// has red, green and blue boxes plus a reset button.
        /// </summary>
        private void UpdateReplaceColourControls()
        {
            var enabled = BinariseImage_CheckBox.Checked;

            Start_Label.Enabled = enabled;
            StartRed_TextBox.Enabled = enabled;
            StartGreen_TextBox.Enabled = enabled;
            StartBlue_TextBox.Enabled = enabled;
            StartReset_Button.Enabled = enabled;

            End_Label.Enabled = enabled;
            EndRed_TextBox.Enabled = enabled;
            EndGreen_TextBox.Enabled = enabled;
            EndBlue_TextBox.Enabled = enabled;
            EndReset_Button.Enabled = enabled;

            To_Label.Enabled = enabled;
            ToRed_TextBox.Enabled = enabled;
            ToGreen_TextBox.Enabled = enabled;
            ToBlue_TextBox.Enabled = enabled;
            ToReset_Button.Enabled = enabled;

            DropoutExclusiveColourRange_CheckBox.Enabled = enabled;


            // Visibility changes are batched between SuspendLayout and ResumeLayout so the flow
            // panel rearranges once after the rows appear or disappear.
            ConvertColourOptions_FlowLayoutPanel.SuspendLayout();

            Start_Label.Visible = enabled;
            StartRed_TextBox.Visible = enabled;
            StartGreen_TextBox.Visible = enabled;
            StartBlue_TextBox.Visible = enabled;
            StartReset_Button.Visible = enabled;

            End_Label.Visible = enabled;
            EndRed_TextBox.Visible = enabled;
            EndGreen_TextBox.Visible = enabled;
            EndBlue_TextBox.Visible = enabled;
            EndReset_Button.Visible = enabled;

            To_Label.Visible = enabled;
            ToRed_TextBox.Visible = enabled;
            ToGreen_TextBox.Visible = enabled;
            ToBlue_TextBox.Visible = enabled;
            ToReset_Button.Visible = enabled;

            DropoutExclusiveColourRange_CheckBox.Visible = enabled;

            ConvertColourOptions_FlowLayoutPanel.ResumeLayout(true);
        }

        /// <summary>
        /// None and any enum value not listed fall through to NEGATE_NONE.
        /// </summary>
        private static string NegateZoneToString(NegateTypes negate_type)
        {
            string result;

            switch (negate_type)
            {
                case NegateTypes.Always:
                    result = NEGATE_ALWAYS;
                    break;
                case NegateTypes.Auto:
                    result = NEGATE_AUTO;
                    break;
                default:
                    result = NEGATE_NONE;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Unknown strings, including null, map to None, the same result as NEGATE_NONE.
        /// </summary>
        private static NegateTypes NegateZoneFromString(string negate_type)
        {
            NegateTypes result;

            switch (negate_type)
            {
                case NEGATE_ALWAYS:
                    result = NegateTypes.Always;
                    break;
                case NEGATE_AUTO:
                    result = NegateTypes.Auto;
                    break;
                case NEGATE_NONE:
                default:
                    result = NegateTypes.None;
                    break;
            }

            return result;
        }

        private IntegrationContext CreateIntegrationContext()
        {
            // The form is wrapped as the owner window, and the ad hoc plugin settings come from
            // the current field's plugin system properties.
            return new IntegrationContext(_appContext, new WrappedWindowReference(this), _itemProgressFactory,
                _placeholderReplacer, false)
            {
                PluginAdhocSettings = CurrentField.PluginSettings.SystemProperties
            };
        }

        private void EnableConditionalProcessing_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if(!_isLoading) EnableDisableActionTabControls();
        }

        /// <summary>
        /// Each grid profile menu handler calls this first, before the wait cursor appears. When no
        /// endpoint is configured, the user is warned and the handler returns without contacting
        /// the server.
        /// </summary>
        private bool EnsureAuthorityServerIsConfigured()
        {
            if (!_appContext.AuthorityServer.ServerEndpoint.IsConfigured())
            {
                LoggingNotification.LogWarningAndShowUser("Authority Server is not configured in workstation options.", "Authority Server Not Configured");
                return false;
            }

            return true;
        }

        private async void CreateNewGridProfile_ToolStripMenuItem_Clicked(object sender, EventArgs e)
        {
            if (!EnsureAuthorityServerIsConfigured())
            {
                return;
            }

            // The wait cursor's using block spans the awaits, so the cursor stays until the whole
            // operation, including any error message, has finished. The try inside it keeps
            // exceptions from escaping this async void handler.
            using (new ShowWaitCursor(this, _logger))
            {
                try
                {
                    // A cancelled or empty name does nothing. The Guid is formatted with "D"
                    // (hyphenated), which is the form that the delete and rename handlers later
                    // parse with ParseExact.
                    var profile_name = InputBox_Dialog.InputBox("Enter a profile name", "Create New Profile", this);
                    var profile_guid = Guid.NewGuid();
                    var profile_uid = profile_guid.ToString("D"); // hyphens

                    if (!string.IsNullOrEmpty(profile_name))
                    {
                        var grid_profiles_util = new GridProfilesUtil(_appContext.LineItemsServices, _logger);
                        var grid_profile =
                            grid_profiles_util.MakeGridProfileFromField(_kfi, CurrentField, profile_name, profile_uid);

                        // The create call starts on the thread pool. The await then resumes on the
                        // UI thread, so the combo box and field updates below run on that thread.
                        var result = await Task.Run(() =>
                        {
                            return GridProfilesUtil.CreateGridProfileAsync(_appContext, grid_profile);
                        });

                        if (result.Success)
                        {
                            // The cached list may still be null if profiles were never loaded, so
                            // it is created before the new profile is added.
                            if (_authorityServerGridProfiles == null)
                            {
                                _authorityServerGridProfiles = new List<GridProfile>();
                            }
                            _authorityServerGridProfiles.Add(result.Result);

                            // A reference with the new name and uid is passed so that the new
                            // profile is selected after the list is rebuilt.
                            var ref_selected_item = new GridProfileReference(profile_name, profile_uid, false);
                            PopulateGridProfilesList(ref_selected_item);

                            // The field is switched to the new profile only after the server
                            // confirms creation. On failure the field keeps its previous profile
                            // settings.
                            CurrentField.UseAuthorityServerGridProfile = true;
                            CurrentField.GridProfileName = profile_name;
                            CurrentField.GridProfileUid = profile_uid;

                            // Initialise remote data
                            var store_settings_command = new StoreSettingsCommand(_appContext, _logger);
                            // The field's local grid input and output documents are wrapped with a
                            // store-settings command. The proxies below then combine them with the
                            // server connection and the cached documents for this profile.
                            var input_documents_local = new GridInputDocuments(store_settings_command,
                                CurrentField.GridInputDocuments, _logger);
                            var output_documents_local = new GridOutputDocuments(store_settings_command,
                                CurrentField.GridOutputDocuments, _logger);

                            // Use the configured server but rely on the client factory from the app context
                            var server_offline_retry_handler = new AuthorityServerOfflineRetryHandler(_appContext, _logger);
                            var connection_manager = new GridProfileConnectionManager(profile_guid, _logger, _appContext.AuthorityServer,
                                server_offline_retry_handler, AuthorityServerWarningHandler.Instance);

                            // This fetches the in-memory cache entry for the new profile's guid.
                            // Its input and output document collections back the two proxies.
                            var data_cache = _appContext.AuthorityServer.GridProfilesMemoryCache.AddOrGetExisting(profile_guid);

                            var request_builder = _appContext.LineItemsServices.CreateGridProfileRequestBuilder();

                            var local_input_proxy = new GridInputDocumentsProxy(connection_manager, request_builder,
                                data_cache.InputDocuments, input_documents_local, grid_profiles_util, _logger);

                            var local_output_proxy = new GridOutputDocumentsProxy(connection_manager, request_builder,
                                data_cache.OutputDocuments, output_documents_local, grid_profiles_util, _logger);

                            // Both proxies are refreshed straight away so the new profile's remote
                            // document data is initialised from the field's local documents.
                            local_input_proxy.RefreshAll();
                            local_output_proxy.RefreshAll();
                        }
                        else
                        {
                            LoggingNotification.LogWarningAndShowUser(result.ErrorMessage, "Create New Profile Error");
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggingNotification.LogWarningAndShowUser(ex.Message, string.Empty);
                }
            }
        }

        private async void DeleteGridProfile_ToolStripMenuItem_Clicked(object sender, EventArgs e)
        {
            if (!EnsureAuthorityServerIsConfigured())
            {
                return;
            }

            using (new ShowWaitCursor(this, _logger))
            {
                try
                {
                    // If nothing is selected, "as" yields null, and reading Uid throws; the catch
                    // below then shows that error message.
                    var selected_item = GridProfiles_ComboBox.SelectedItem as GridProfileReference;

                    // ParseExact with "D" accepts only the hyphenated 36-character form. Any other
                    // uid format throws a FormatException, which is caught and shown as a warning.
                    var profile_guid = Guid.ParseExact(selected_item.Uid, "D");
                    var deleted = await GridProfilesUIUtil.DeleteGridProfileAsync(_appContext, profile_guid, this, _logger);

                    if (deleted)
                    {
                        // The uid is matched case-insensitively, the same comparison
                        // PopulateGridProfilesList uses, so the cached entry is found even when
                        // the letter case differs.
                        var profile = _authorityServerGridProfiles?.FirstOrDefault(p => 
                            string.Equals(p.Meta.Uid, selected_item.Uid, StringComparison.OrdinalIgnoreCase));

                        if (profile != null)
                        {
                            _authorityServerGridProfiles.Remove(profile);
                        }

                        // The index is read from the old data source, which still holds the
                        // deleted entry, so the selection moves to the item above it. Deleting
                        // index 3 selects index 2, and index 0 stays at 0. If no item is found,
                        // null is passed and None is selected.
                        var previous_item_index = Math.Max(0, GridProfiles_ComboBox.SelectedIndex - 1);
                        var list = GridProfiles_ComboBox.DataSource as List<GridProfileReference>;

                        selected_item = list?.ElementAtOrDefault(previous_item_index);
                        PopulateGridProfilesList(selected_item);
                    }
                }
                catch (Exception ex)
                {
                    LoggingNotification.LogWarningAndShowUser(ex.Message, string.Empty);
                }
            }
        }

        private async void RefreshGridProfiles_ToolStripMenuItem_Clicked(object sender, EventArgs e)
        {
            if (!EnsureAuthorityServerIsConfigured())
            {
                return;
            }

            using (new ShowWaitCursor(this, _logger))
            {
                try
                {
                    var result = await GridProfilesUtil.GetGridProfilesListAsync(_appContext);
                    if (result.Success)
                    {
                        // The cache is replaced wholesale by the server list. The current
                        // selection is kept, and PopulateGridProfilesList recomputes its NotFound
                        // flag.
                        _authorityServerGridProfiles = result.Result.ToList();

                        var selected_item = GridProfiles_ComboBox.SelectedItem as GridProfileReference;
                        PopulateGridProfilesList(selected_item);
                    }
                    else
                    {
                        LoggingNotification.LogWarningAndShowUser(result.ErrorMessage, "Refresh Profiles Error");
                    }
                }
                catch (Exception ex)
                {
                    LoggingNotification.LogWarningAndShowUser(ex.Message, string.Empty);
                }
            }
        }

        private async void RenameGridProfile_ToolStripMenuItem_Clicked(object sender, EventArgs e)
        {
            if (!EnsureAuthorityServerIsConfigured())
            {
                return;
            }

            using(new ShowWaitCursor(this, _logger))
            { 
                try
                {
                    var selected_item = GridProfiles_ComboBox.SelectedItem as GridProfileReference;

                    var profile_guid = Guid.ParseExact(selected_item.Uid, "D");
                    // The helper returns a pair: Item1 says whether the rename succeeded, and
                    // Item2 holds the new name.
                    var updated = await GridProfilesUIUtil.RenameGridProfileAsync(_appContext, profile_guid, this, _logger);

                    if (updated.Item1)
                    {
                        var profile = _authorityServerGridProfiles?.FirstOrDefault(p => 
                            string.Equals(p.Meta.Uid, selected_item.Uid, StringComparison.OrdinalIgnoreCase));
                        
                        if (profile != null)
                        {
                            // The cached profile is renamed in place, so the rebuilt list shows
                            // the new name without a server refresh.
                            profile.Name = updated.Item2;
                        }

                        // A fresh reference with the same uid keeps the renamed profile selected
                        // after the list is rebuilt.
                        selected_item = new GridProfileReference(updated.Item2, selected_item.Uid, false);
                        PopulateGridProfilesList(selected_item);
                    }
                }
                catch (Exception ex)
                {
                    LoggingNotification.LogWarningAndShowUser(ex.Message, string.Empty);
                }
            }
        }

        /// <summary>
        /// Rebuilds the combo box from None plus every cached server profile. The selected and
        /// saved references are also added when their uid is missing, so a profile deleted on the
        /// server stays visible and is flagged NotFound rather than silently dropped. The list is
        /// sorted case-insensitively by DisplayName.
        /// </summary>
        private void PopulateGridProfilesList(GridProfileReference selected_item)
        {
            var list = new List<GridProfileReference>();

            list.Add(NONE_GRID_PROFILE);

            if (_authorityServerGridProfiles != null)
            {
                foreach (var profile in _authorityServerGridProfiles)
                {
                    list.Add(new GridProfileReference(profile.Name, profile.Meta.Uid, false));
                }

                // Check exists on services
                if (selected_item != null && !ReferenceEquals(selected_item, NONE_GRID_PROFILE))
                {
                    // NotFound is recomputed only when a server list is loaded. With no list, any
                    // earlier flag value is left as it is.
                    selected_item.NotFound = !_authorityServerGridProfiles.Any(
                        profile => string.Equals(profile.Meta.Uid, selected_item.Uid, StringComparison.OrdinalIgnoreCase));
                }

                if (_savedGridProfile != null && !ReferenceEquals(_savedGridProfile, NONE_GRID_PROFILE))
                {
                    _savedGridProfile.NotFound = !_authorityServerGridProfiles.Any(
                        profile => string.Equals(profile.Meta.Uid, _savedGridProfile.Uid, StringComparison.OrdinalIgnoreCase));
                }
            }

            // The duplicate check is by uid, so a selection that matches a server profile is
            // represented by the server-built reference instead of being added twice.
            if (selected_item != null && !list.Any(profile => string.Equals(profile.Uid, selected_item.Uid, StringComparison.OrdinalIgnoreCase)))
            {
                list.Add(selected_item);
            }

            if (_savedGridProfile != null && !list.Any(profile => string.Equals(profile.Uid, _savedGridProfile.Uid, StringComparison.OrdinalIgnoreCase)))
            {
                list.Add(_savedGridProfile);
            }

            // The comparer uses null-conditional access, and string.Compare orders null names
            // before any other names.
            list.Sort((p1, p2) =>
            {
                return string.Compare(p1?.DisplayName, p2?.DisplayName, StringComparison.OrdinalIgnoreCase);
            });

            // DisplayMember and ValueMember are set before DataSource so the binding picks them
            // up. This lets the uid-based SelectedValue below find the matching entry.
            GridProfiles_ComboBox.DisplayMember = "DisplayName";
            GridProfiles_ComboBox.ValueMember = "Uid";
            GridProfiles_ComboBox.DataSource = list;

            if (selected_item != null && !ReferenceEquals(selected_item, NONE_GRID_PROFILE))
            {
                GridProfiles_ComboBox.SelectedValue = selected_item.Uid;
            }
            else
            {
                GridProfiles_ComboBox.SelectedItem = NONE_GRID_PROFILE;
            }
        }

        private void UseAuthorityServerGridProfile_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // This handler and the combo box handler below run the same enable/disable logic, and
            // both skip it while the form is loading.
            if(!_isLoading) EnableDisableAuthorityServerGridProfileControls();
        }

        private void GridProfiles_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_isLoading) EnableDisableAuthorityServerGridProfileControls();
        }

        private string ConvertPlaceholdersToLongFormat(string value)
        {
            // A new converter is built from _kfi on each call, so it reflects the current
            // configuration at the time of conversion.
            var converter = PlaceholderConverterFactory.CreateLongFormatConverter(_kfi, _logger);
            return converter.Convert(value);
        }

        private string ConvertPlaceholdersToShortFormat(string value)
        {
            var converter = PlaceholderConverterFactory.CreateShortFormatConverter(_kfi, _logger);
            return converter.Convert(value);
        }

        /// <summary>
        /// Returns default_value when the input is null, empty or not parsable as a decimal.
        /// Otherwise a custom format is built with one "0" per decimal place: 2 places gives
        /// "{0:#0.00}", so "12.3" becomes "12.30" and ".5" becomes "0.50". Both parsing and
        /// formatting use the current culture.
        /// </summary>
        private static string FormatStringNumericValue(string starting_value, int decimal_places, string default_value)
        {
            var result = default_value;

            if (!string.IsNullOrEmpty(starting_value) && decimal.TryParse(starting_value, out var decimal_value))
            {
                string culture_format;
                if (decimal_places == 0)
                {
                    // With zero places the value is rounded to a whole number, so "7.6" becomes
                    // "8". The "#0" pattern keeps at least one integer digit.
                    culture_format = "{0:#0}";
                }
                else
                {
                    culture_format = "{0:#0.";
                    for (var i = 1; i <= decimal_places; i++)
                    {
                        culture_format += "0";
                    }
                    culture_format += "}";
                }
                result = string.Format(culture_format, decimal_value);
            }

            return result;
        }
    }
}
