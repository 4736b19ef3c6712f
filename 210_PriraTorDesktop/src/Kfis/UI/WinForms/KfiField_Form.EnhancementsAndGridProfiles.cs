/*
 * Event handlers and helpers for a field settings form: they keep dependent controls enabled or
 * disabled, open the sub-editors and dialogs, reorder the image enhancement panels, and map
 * display strings to cursor and negate enum values. Many handlers check the shared _isLoading flag
 * and skip their enable/disable pass while it is set. The enhancement handlers share
 * _currentEnhancementControl, which decides what is highlighted, what the move buttons act on and
 * whether they are enabled. The grid profile menu handlers all run in the same order: confirm the
 * Authority Server endpoint is configured, show a wait cursor, call the server, update the local
 * _authorityServerGridProfiles list, then rebuild the profile combo box through
 * PopulateGridProfilesList.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer;
using PriraTor.AuthorityServer.Contracts.LineItems;
using PriraTor.Configuration;
using PriraTor.Configuration.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Extensions;
using PriraTor.Core.Extensions;
using PriraTor.Core.Imaging;
using PriraTor.Core.ImageProcessing;
using PriraTor.Core.LineItems;
using PriraTor.Core.LineItems.Recognition.Extensions;
using PriraTor.Core.LineItems.Remoting;
using PriraTor.Core.LineItems.Remoting.Recognition;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Barcodes.UI.WinForms;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Jobs.Kfis;
using PriraTor.Desktop.Kfis.UI.WinForms.Forms.KfiField_Form;
using PriraTor.Desktop.LineItems.Remote;
using PriraTor.Desktop.LineItems.UI.WinForms;
using PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Documents.Models.Media;
using PriraTor.Images.Models;
using PriraTor.Primitives.Extensions;
using PriraTor.Recognition.DataBoundary;
using PriraTor.UI.Wpf.Dialogs.OcrFilters;
using PriraTor.Windows.Native;
using PriraTor.Images.Toolkits.Images;
using PriraTor.Primitives;
using PriraTor.Core.Integrations;
using PriraTor.Environment;
using PriraTor.Placeholders;
using PriraTor.Ocr.Models;
using PriraTor.Recognition.Barcodes;
using PriraTor.Core.Plugins;
using ApplicationConstants = PriraTor.Core.Common.ApplicationConstants;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class KfiField_Form : FenveTia
    {
        private void FieldImageCustomFileName_ComboBox_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            InsertTagText(FieldImageCustomFileName_TextBox, FieldImageCustomFileName_ComboBox, _systemNonOutputPlaceholders);
        }

        private void ZoneBorderOffset_TextBox_Leave(System.Object sender, System.EventArgs e)
        {
            ZoneBorderOffset_TextBox.Text = FormatStringNumericValue(ZoneBorderOffset_TextBox.Text, 0);
        }

        private void FieldImageFileName_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The custom file name controls are enabled only when the file name combo has no
            // selection (-1) or its first entry (0), and separate image output is checked. For
            // example, index 0 with the box checked enables them, and index 1 disables them
            // whatever the check box says.
            FieldImageCustomFileName_ComboBox.Enabled = FieldImageFileName_ComboBox.SelectedIndex < 1 && OutputAsSeparateImage_CheckBox.Checked;
            FieldImageCustomFileName_TextBox.Enabled = FieldImageFileName_ComboBox.SelectedIndex < 1 && OutputAsSeparateImage_CheckBox.Checked;
        }

        private void OCRFilterAlphaUppercase_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Each of the five OCR filter check boxes calls the same refresh, so the All, Currency
            // and Clear buttons always match the current combination of boxes.
            RefreshOcrFilterButtonsEnabledProperty();
        }

        private void OCRFilterAlphaLowercase_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            RefreshOcrFilterButtonsEnabledProperty();
        }

        private void OCRFilterArithmetic_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            RefreshOcrFilterButtonsEnabledProperty();
        }

        private void OCRFilterPunctuation_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            RefreshOcrFilterButtonsEnabledProperty();
        }

        private void OCRFilterDigits_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            RefreshOcrFilterButtonsEnabledProperty();
        }

        private void OcrFilterClear_Button_Click(object sender, EventArgs e)
        {
            // Setting Checked raises each box's CheckedChanged only when the value actually
            // changes, and those handlers refresh the preset buttons, so no explicit refresh is
            // needed here.
            OCRFilterAlphaUppercase_CheckBox.Checked = false;
            OCRFilterAlphaLowercase_CheckBox.Checked = false;
            OCRFilterArithmetic_CheckBox.Checked = false;
            OCRFilterDigits_CheckBox.Checked = false;
            OCRFilterPunctuation_CheckBox.Checked = false;
        }

        private void OcrFilterAll_Button_Click(object sender, EventArgs e)
        {
            OCRFilterAlphaUppercase_CheckBox.Checked = true;
            OCRFilterAlphaLowercase_CheckBox.Checked = true;
            OCRFilterArithmetic_CheckBox.Checked = true;
            OCRFilterDigits_CheckBox.Checked = true;
            OCRFilterPunctuation_CheckBox.Checked = true;
        }

        private void OcrFilterCurrency_Button_Click(object sender, EventArgs e)
        {
            // The currency preset only turns on the three number-related boxes and leaves both
            // letter boxes as they are, so it adds to the selection rather than replacing it.
            OCRFilterArithmetic_CheckBox.Checked = true;
            OCRFilterDigits_CheckBox.Checked = true;
            OCRFilterPunctuation_CheckBox.Checked = true;
        }

        private void RefreshOcrFilterButtonsEnabledProperty()
        {
            // Currency counts as complete when arithmetic, punctuation and digits are all checked,
            // and All also needs both letter cases. For example, with those three checked and
            // uppercase unchecked, Currency is disabled while All and Clear stay enabled.
            var number_symbols_selected = OCRFilterArithmetic_CheckBox.Checked && OCRFilterPunctuation_CheckBox.Checked && OCRFilterDigits_CheckBox.Checked;
            var all_selected = OCRFilterAlphaUppercase_CheckBox.Checked && OCRFilterAlphaLowercase_CheckBox.Checked && number_symbols_selected;

            OcrFilterAll_Button.Enabled = !all_selected;
            OcrFilterCurrency_Button.Enabled = !number_symbols_selected;
            // Clear stays enabled while at least one of the five boxes is checked.
            OcrFilterClear_Button.Enabled = OCRFilterArithmetic_CheckBox.Checked || OCRFilterPunctuation_CheckBox.Checked || OCRFilterDigits_CheckBox.Checked || OCRFilterAlphaUppercase_CheckBox.Checked || OCRFilterAlphaLowercase_CheckBox.Checked;
        }

        private void OCRFilterAll_CheckBox_Leave(object sender, EventArgs e)
        {
            RefreshOcrFilterButtonsEnabledProperty();
        }

        private void RunSecondPass_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // While _isLoading is set, the form is filling its controls, and this guard skips the
            // enable/disable pass that a change would otherwise trigger; the same guard appears in
            // the handlers below.
            if (!_isLoading)
            {
                EnableDisableOCROptions();
            }
        }

        private void DataGrid_RadioButton_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            // CheckedChanged fires for the radio button that loses its check as well as the one
            // that gains it, so the field type is changed only on selection.
            if (DataGrid_RadioButton.Checked)
            {
                ChangeFieldType();
            }
        }

        private void SearchAreaPercent_TextBox_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            sender.AllowDigitsOnly(e, true);
        }

        private void EditColumns_Button_Click(System.Object sender, System.EventArgs e)
        {
            // Settings are saved before the profile manager is built from _kfi and CurrentField,
            // so whatever SaveGridSettings writes is in place when the column editor opens.
            SaveGridSettings();

            var store_settings_command = new StoreSettingsCommand(_appContext, _logger);
            var offline_retry_handler = new AuthorityServerOfflineRetryHandler(_appContext, _logger);
            // The chain is the store command, then the offline retry handler, then the connection
            // factory, then the manager factory, which creates one manager for this field; the
            // editor that uses it is disposed when its modal dialog closes.
            var grid_connection_factory = new GridProfileConnectionManagerFactory(_logger, _appContext.AuthorityServer, offline_retry_handler, AuthorityServerWarningHandler.Instance);
            var grid_profile_manager = new GridProfileManagerFactory(_appContext.AuthorityServer, store_settings_command, grid_connection_factory, _appContext.LineItemsServices, _logger).Create(_kfi, CurrentField);
            using (var editor = new GridColumns_Form(_appContext, _kfi, CurrentField, grid_profile_manager, _placeholderReplacer, false, string.Empty, _logger))
            {
                editor.ShowGridColumnsDialog(this);
            }
        }

        private void SelectTypes_Button_Click(object sender, EventArgs e)
        {
            var supported_barcode_types = ApplicationConstants.SUPPORTED_RECOGNITION_BARCODE_TYPES;
            using (var barcode_dialog = new BarcodeType_Dialog(_appContext, _logger))
            {
                // _barcodeTypes is passed by ref so the dialog can replace the selection, and the
                // text box is refreshed afterwards however the dialog was closed.
                barcode_dialog.ShowBarcodeTypeDialog(this, supported_barcode_types, ref _barcodeTypes);
                UpdateBarcodeTypesTextBox();
            }
        }

        private void ZoneImageOutputPath_Button_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The text box may contain placeholders, which are resolved only to give the
                // browser a starting folder; the folder the user picks is written back as a plain
                // resolved path.
                var folder_path = _placeholderReplacer.Replace(FieldImageOutputPath_TextBox.Text);

                if (OIFileDialog.BrowseForFolder(this, "Select output directory", folder_path, out var full_path))
                {
                    FieldImageOutputPath_TextBox.Text = full_path;
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the user sees no message and the text box keeps its
                // old value.
                _logger.LogError("{ex}", ex);
            }
        }

        private string CursorLocationToName(CursorLocations cursor_location)
        {
            // Any value outside the three known locations falls back to the start name, and the
            // reverse mapping below also falls back to Start, so an unknown value always
            // round-trips as Start.
            switch (cursor_location)
            {
                case CursorLocations.Start:
                    return TEXT_START;
                case CursorLocations.SelectAll:
                    return SELECT_TEXT;
                case CursorLocations.End:
                    return TEXT_END;
                default:
                    return TEXT_START;
            }
        }

        private CursorLocations CursorLocationFromName(string cursor_location)
        {
            switch (cursor_location)
            {
                case TEXT_START:
                    return CursorLocations.Start;
                case SELECT_TEXT:
                    return CursorLocations.SelectAll;
                case TEXT_END:
                    return CursorLocations.End;
                default:
                    return CursorLocations.Start;
            }
        }

        private void SendToExceptions_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisableExceptionOptions();
        }

        private void BrowseForExceptionFolder_Button_Click(object sender, EventArgs e)
        {
            try
            {
                // As with the image output path, placeholders are resolved only for the starting
                // folder, and the chosen folder replaces them.
                var folder_path = _placeholderReplacer.Replace(ExceptionFolder_TextBox.Text);

                if (OIFileDialog.BrowseForFolder(this, "Select exception directory", folder_path, out var full_path))
                {
                    ExceptionFolder_TextBox.Text = full_path;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private void InputChecksumValidationType_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
            {
                EnableDisableProcessingOptions();
            }
        }

        private void BarcodeChecksumValidationType_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
            {
                EnableDisableBCROptions();
            }
        }

        // Barcode controls
        private void EditLimitExtractValueRegex_Button_Click(object sender, EventArgs e)
        {
            // The regex editor works in find mode on an options object that carries the text box's
            // current pattern; FindRegex is read back only on OK, so cancelling leaves the text
            // box unchanged.
            var regex_options = new RegexEditOptions(RegexModes.Find, string.Empty, true, LimitExtractValueRegex_TextBox.Text, false, LineEndings.CRLF);
            using (var editor = new RegexEdit_Form(_appContext, regex_options, _logger))
            {
                if (editor.ShowRegexEditor(this) == DialogResult.OK)
                {
                    LimitExtractValueRegex_TextBox.Text = regex_options.FindRegex;
                }
            }
        }

        private void RecognitionFieldType_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (RecognitionFieldType_ComboBox.Text == FIELD_TYPE_REGEX)
            {
                // The regex box is reloaded from the field's stored IcrFieldTypeRegex each time
                // the regex type is chosen, so text typed earlier and not saved to the field is
                // replaced.
                RecognitionFieldTypeRegex_TextBox.Text = CurrentField.IcrFieldTypeRegex;
                RecognitionFieldTypeRegex_TextBox.Visible = true;
                RecognitionFieldTypeRegex_TextBox.Focus();
            }
            else
            {
                RecognitionFieldTypeRegex_TextBox.Visible = false;
            }
        }

        private void EditNotes_Button_Click(object sender, EventArgs e)
        {
            using (var notes_editor = new NotesEditor_Dialog(_appContext, _logger))
            {
                // The notes go through a local copy passed by ref, and the field is updated only
                // on OK, so cancelling leaves CurrentField.Notes untouched.
                var current = CurrentField.Notes;
                if (notes_editor.ShowNotesEditor(this, CurrentField.Name, ref current) == DialogResult.OK)
                {
                    CurrentField.Notes = current;
                }
            }
        }

        private void AllowMultipleAdhocSelections_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
            {
                EnableDisableAdvancedRecognitionOptions();
            }
        }

        private void EnhancementControl_OnEnter(object sender, EventArgs e)
        {
            // Enter and Click share this logic. If the sender is not a FlowLayoutPanel, the cast
            // gives null, every highlight is cleared and both move buttons are disabled.
            _currentEnhancementControl = sender as FlowLayoutPanel;
            HighlightEnhancementControl(_currentEnhancementControl);
            UpdateEnhancementOrderButtons();
        }

        private void EnhancementControl_OnClick(object sender, EventArgs e)
        { 
            _currentEnhancementControl = sender as FlowLayoutPanel;
            HighlightEnhancementControl(_currentEnhancementControl);
            UpdateEnhancementOrderButtons();
        }

        private void HighlightEnhancementControl(FlowLayoutPanel? target)
        {
            foreach (Control child in Enhancement_FlowLayoutPanel.Controls)
            {
                // At most one panel is highlighted in Azure, and all the others are reset to
                // Transparent.
                child.BackColor = (child == target) ? System.Drawing.Color.Azure : System.Drawing.Color.Transparent;
            }
        }

        private void MoveEnhancementUp_Button_Click(object sender, EventArgs e)
        {
            MoveEnhancementControl(true);
        }

        private void MoveEnhancementDown_Button_Click(object sender, EventArgs e)
        {
            MoveEnhancementControl(false);
        }

        private void MoveEnhancementControl(bool direction_up)
        {
            if (_currentEnhancementControl is null)
                return;

            // The target position is the current child index minus one (up) or plus one (down),
            // and the move happens only if IsBetween accepts it against 0 and the last index of
            // _enhancementControls. Otherwise the order is left alone.
            var new_index = Enhancement_FlowLayoutPanel.Controls.GetChildIndex(_currentEnhancementControl) + (direction_up ? -1 : 1);
            if (new_index.IsBetween(0, _enhancementControls.Count - 1))
            {
                Enhancement_FlowLayoutPanel.Controls.SetChildIndex(_currentEnhancementControl, new_index);
                // Scrolling keeps the moved panel visible after it changes position in the flow.
                Enhancement_FlowLayoutPanel.ScrollControlIntoView(_currentEnhancementControl);
            }

            // The buttons are refreshed even when nothing moved, so they also reflect a null or
            // unchanged selection.
            UpdateEnhancementOrderButtons();
        }

        private void UpdateEnhancementOrderButtons()
        {
            if (_currentEnhancementControl is not null)
            {
                // For example, with four panels, index 0 disables Up and enables Down, and index 3
                // enables Up and disables Down.
                var child_index = Enhancement_FlowLayoutPanel.Controls.GetChildIndex(_currentEnhancementControl);
                MoveEnhancementUp_Button.Enabled = child_index > 0;
                MoveEnhancementDown_Button.Enabled = child_index < Enhancement_FlowLayoutPanel.Controls.Count - 1;
            }
            else
            {
                MoveEnhancementUp_Button.Enabled = false;
                MoveEnhancementDown_Button.Enabled = false;
            }
        }

        private void OrderEnhancementControls(IList<FieldEnhancements> enhancement_order)
        {
            try
            {
                // Placing the panel for each listed enhancement at index i, in ascending order,
                // leaves the first Count children in the list's order. Panels for enhancements not
                // in the list end up after them.
                for (var i = 0; i < enhancement_order.Count; i++)
                {
                    var control = _enhancementControls[enhancement_order[i]];
                    Enhancement_FlowLayoutPanel.Controls.SetChildIndex(control, i);
                }
            }
            catch (Exception ex)
            {
                // A failed lookup or move is logged and stops the loop, so the panels moved before
                // it keep their new positions.
                _logger.LogError("{ex}", ex);
            }
        }

        private void ResetEnhancementOrder_Button_Click(object sender, EventArgs e)
        {
            _logger.LogInformation("Applying default enhancement order");
            // The default order comes from a newly created KfiFieldConfiguration, and only the
            // panel order changes here; CurrentField is not touched.
            var system_config = new KfiFieldConfiguration();
            OrderEnhancementControls(system_config.EnhancementOrder);
        }

        private void Enhancement_FlowLayoutPanel_Resize(object sender, EventArgs e)
        {
            ResizeEnhancementControls();
        }

        private void ResizeEnhancementControls()
        {
            // The vertical scroll bar width is always subtracted, so the panels fit whether or not
            // the bar is showing. The minimum height is set to 0 so that only the width is forced.
            var width_to_set = Enhancement_FlowLayoutPanel.ClientSize.Width - SystemInformation.VerticalScrollBarWidth;
            // Suspending layout lets the panel lay out once after all the minimum sizes are set,
            // rather than once per control.
            Enhancement_FlowLayoutPanel.SuspendLayout();

            foreach (Control control in Enhancement_FlowLayoutPanel.Controls)
            {
                control.MinimumSize = new Size(width_to_set, 0);
            }

            Enhancement_FlowLayoutPanel.ResumeLayout();
        }

        private void TextRowCount_TextBox_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            sender.AllowDigitsOnly(e, true);
        }

        private void DisplayAllowWrapping_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
            {
                EnableDisableAdvancedRecognitionOptions();
            }
        }

        private void DisplayIndentCount_TextBox_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            sender.AllowDigitsOnly(e, true);
        }

        private void DisplayLength_TextBox_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            sender.AllowDigitsOnly(e, true);
        }

        private void EnableOutputOriginalFile_CheckBox_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            if (!_isLoading)
            {
                EnableDisableOutputSettings();
            }
        }

        // Util methods
        private static string NegateZoneToString(NegateTypes negate_type)
        {
            // Unknown negate types map to the None string, and unknown strings map back to None,
            // mirroring the cursor location mappings above.
            switch (negate_type)
            {
                case NegateTypes.None:
                    return NEGATE_NONE;
                case NegateTypes.Always:
                    return NEGATE_ALWAYS;
                case NegateTypes.Auto:
                    return NEGATE_AUTO;
                default:
                    return NEGATE_NONE;
            }
        }

        private static NegateTypes NegateZoneFromString(string negate_type)
        {
            switch (negate_type)
            {
                case NEGATE_NONE:
                    return NegateTypes.None;
                case NEGATE_ALWAYS:
                    return NegateTypes.Always;
                case NEGATE_AUTO:
                    return NegateTypes.Auto;
                default:
                    return NegateTypes.None;
            }
        }

        /// <summary>
        /// Reusable integration context for presenting and collecting user input on behalf of the provided <see cref="_kfi"/> field
        /// </summary>
        private IntegrationContext CreateIntegrationContext()
        {
            // Each call builds a new context with the form wrapped as the owner window and the
            // current field's plugin system properties as its ad hoc settings.
            var window_reference = new WrappedWindowReference(this);
            return new IntegrationContext(_appContext, window_reference, _itemProgressFactory, _placeholderReplacer)
            {
                PluginAdhocSettings = CurrentField.PluginSettings.SystemProperties
            };
        }
      
        private void EnableConditionalProcessing_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
            {
                EnableDisableActionTabControls();
            }
        }

        /// <summary>
        /// Use helper to show user a warning when Authority Server is not configured.
        /// </summary>
        /// <returns>True when valid/configured</returns>
        private bool EnsureAuthorityServerIsConfigured()
        {
            // When this returns false, the calling menu handlers return at once, before any wait
            // cursor or server call.
            if (!_appContext.AuthorityServer.ServerEndpoint.IsConfigured())
            {
                LoggingNotification.LogWarningAndShowUser(@"Authority Server is not configured in workstation options.", "Authority Server Not Configured");
                return false;
            }

            return true;
        }

        /// <summary>
        /// As an async void event handler, it catches everything inside. The wait cursor's using
        /// block spans the awaits, so the cursor stays until the server work finishes.
        /// </summary>
        private async void CreateNewGridProfile_ToolStripMenuItem_Clicked(object sender, EventArgs e)
        {
            if (!EnsureAuthorityServerIsConfigured())
                return;

            using (new ShowWaitCursor(this, _logger))
            {
                try
                {
                    // Ask user for new profile name
                    var profile_name = InputBox_Dialog.InputBox("Enter a profile name", "Create New Profile", this);

                    // Generate uid
                    var profile_guid = Guid.NewGuid();
                    // The "D" format is the hyphenated 32-digit form that the delete and rename
                    // handlers later require through ParseExact with "D".
                    var profile_uid = profile_guid.ToString("D");

                    // A null or empty name creates nothing, and the generated uid is simply
                    // discarded.
                    if (!string.IsNullOrEmpty(profile_name))
                    {
                        // Make a new grid profile and save it to the server
                        var utils = new GridProfilesUtil(_appContext.LineItemsServices, _logger);
                        var grid_profile = utils.MakeGridProfileFromField(_kfi, CurrentField, profile_name, profile_uid);
                        // Task.Run moves the create call off the UI thread. The code after the
                        // await touches controls, which relies on the WinForms context resuming it
                        // on the UI thread.
                        var result = await Task.Run(() => GridProfilesUtil.CreateGridProfileAsync(_appContext, grid_profile));

                        if (result.Success)
                        {
                            // Add to list of grid profiles
                            _authorityServerGridProfiles.Add(result.Result!);

                            // Refresh grid profiles list
                            var reference = new GridProfileReference(profile_name, profile_uid, false);
                            PopulateGridProfilesList(reference);

                            // Use the new grid profile
                            CurrentField.UseAuthorityServerGridProfile = true;
                            CurrentField.GridProfileName = profile_name;
                            CurrentField.GridProfileUid = profile_uid;

                            // Make dependencies
                            var store_settings_command = new StoreSettingsCommand(_appContext, _logger);
                            var grid_input_documents = new GridInputDocuments(store_settings_command, CurrentField.GridInputDocuments, _logger);
                            var grid_output_documents = new GridOutputDocuments(store_settings_command, CurrentField.GridOutputDocuments, _logger);
                            var offline_retry_handler = new AuthorityServerOfflineRetryHandler(_appContext, _logger);
                            // The document proxies are bound to the new profile's guid, and each
                            // pairs the field's local input or output documents with that guid's
                            // entry in the shared memory cache, which AddOrGetExisting creates if
                            // absent.
                            var grid_profile_manager = new GridProfileConnectionManager(profile_guid, _logger, _appContext.AuthorityServer, offline_retry_handler, AuthorityServerWarningHandler.Instance);
                            var grid_profile_cache = _appContext.AuthorityServer.GridProfilesMemoryCache.AddOrGetExisting(profile_guid);
                            var grid_profile_request_builder = _appContext.LineItemsServices.CreateGridProfileRequestBuilder();
                            var grid_input_documents_remote = new GridInputDocumentsProxy(grid_profile_manager, grid_profile_request_builder, grid_profile_cache.InputDocuments, grid_input_documents, utils, _logger);
                            var grid_output_documents_remote = new GridOutputDocumentsProxy(grid_profile_manager, grid_profile_request_builder, grid_profile_cache.OutputDocuments, grid_output_documents, utils, _logger);

                            // Reload all resources for the new grid profile (doing it this way instead of just settings the uid will attempt to migrate configuration, that will be overwritten if we swap the uid)
                            grid_input_documents_remote.RefreshAll();
                            grid_output_documents_remote.RefreshAll();
                            return;
                        }
                        else
                        {
                            // A failed create shows the server's error message, and the field
                            // keeps its previous profile settings.
                            LoggingNotification.LogWarningAndShowUser(result.ErrorMessage, "Create New Profile Error");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including one from the input box, is shown to the user with
                    // an empty caption.
                    LoggingNotification.LogWarningAndShowUser(ex.Message, string.Empty);
                }
            }
        }

        private async void DeleteGridProfile_ToolStripMenuItem_Clicked(object sender, EventArgs e)
        {
            if (!EnsureAuthorityServerIsConfigured())
                return;

            using (new ShowWaitCursor(this, _logger))
            {
                try
                {
                    // Find the selected profile
                    var selected_item = GridProfiles_ComboBox.SelectedItem as GridProfileReference;
                    // With no selected item, reading Uid throws a NullReferenceException, and a
                    // uid not in "D" form makes ParseExact throw a FormatException; both reach the
                    // catch below and are shown to the user.
                    var selected_uid = Guid.ParseExact(selected_item.Uid, "D");

                    // Prompt user for confirmation and delete on the server
                    if (await GridProfilesUIUtil.DeleteGridProfileAsync(_appContext, selected_uid, this, _logger))
                    {
                        // Remove from the _authorityServerGridProfiles so we can easily sync
                        var grid_profile_to_remove = _authorityServerGridProfiles.FirstOrDefault(p => string.Equals(p.Meta.Uid, selected_item.Uid, StringComparison.OrdinalIgnoreCase));
                        if (grid_profile_to_remove is not null)
                        {
                            _authorityServerGridProfiles.Remove(grid_profile_to_remove);
                        }

                        // Get the next available grid profile
                        var selected_index = Math.Max(0, GridProfiles_ComboBox.SelectedIndex - 1);
                        selected_item = (GridProfiles_ComboBox.DataSource as List<GridProfileReference>)?.ElementAtOrDefault(selected_index);

                        // Refresh grid profiles list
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
                return;

            using (new ShowWaitCursor(this, _logger))
            {
                try
                {
                    // Unlike create, this awaits the list call directly rather than through
                    // Task.Run.
                    var reply = await GridProfilesUtil.GetGridProfilesListAsync(_appContext);
                    if (reply.Success)
                    {
                        // Refresh grid profiles drop down
                        _authorityServerGridProfiles = reply.Result.ToList();

                        // Set initial index to previously selected grid profile
                        var reference = GridProfiles_ComboBox.SelectedItem as GridProfileReference;

                        // Refresh grid profiles list
                        PopulateGridProfilesList(reference);
                        return;
                    }

                    // Reached only when the server reply reports failure, since success returns
                    // above.
                    LoggingNotification.LogWarningAndShowUser(reply.ErrorMessage, "Refresh Profiles Error");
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
                return;

            using (new ShowWaitCursor(this, _logger))
            {
                try
                {
                    // Find the selected profile
                    var selected_item = GridProfiles_ComboBox.SelectedItem as GridProfileReference;
                    // The same null-item and uid-format failures as in delete apply here and end
                    // in the catch below.
                    var selected_uid = Guid.ParseExact(selected_item.Uid, "D");

                    
                    // Prompt user for new profile name and submit request to rename on the server
                    var (success, new_name) = await GridProfilesUIUtil.RenameGridProfileAsync(_appContext, selected_uid, this, _logger);
                    
                    if (success)
                    {
                        // The null-conditional call leaves grid_profile null if the list itself is
                        // null, and the local rename is then skipped.
                        var grid_profile = _authorityServerGridProfiles?.FirstOrDefault(p => string.Equals(p.Meta.Uid, selected_item.Uid, StringComparison.OrdinalIgnoreCase));
                        if (grid_profile is not null)
                        {
                            // Renaming the local copy in place avoids reloading the whole list
                            // from the server.
                            grid_profile.Name = new_name;
                        }

                        // Refresh grid profiles list
                        selected_item = new GridProfileReference(new_name, selected_item.Uid, false);
                        PopulateGridProfilesList(selected_item);
                    }
                }
                catch (Exception ex)
                {
                    LoggingNotification.LogWarningAndShowUser(ex.Message, string.Empty);
                }
            }
        }
    }
}
