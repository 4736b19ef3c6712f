/*
 * Handles the field-properties dialog's events and helpers. They keep its recognition tabs,
 * ICR/OCR options, folder-range controls, hit-fill settings and OCR filter buttons enabled in step
 * with each other. They also pass edits in the plugin and connection property grids to the
 * selected integration. Most handlers do nothing while _isLoading is set, and integration work
 * needs a non-null _currentIntegration. A reference check of _currentConnectionSettings against
 * _alternativeConnectionSettings decides whether grid edits are copied into the alternative
 * settings. Grid events follow one order: copy grid values into the settings object, call the
 * integration or provider hook with the ref values, then write the settings back into the grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Desktop.Common;
using PriraTor.Windows.WinForms.Extensions;
using PriraTor.Core.Recognition.Discovery;
using PriraTor.Core.Recognition.SmartZone;
using PriraTor.Core.Recognition.Intellix;
using PriraTor.Core.Recognition.Intellix.Internal;
using PriraTor.Core.Recognition;
using PriraTor.Core.Diagnostics;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.LineItems;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Authentication.Presenters;
using PriraTor.Core.Integrations.Commands;
using PriraTor.Desktop.Jobs.Kfis;
using PriraTor.Windows.WinForms.Controls;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Rendering;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Core.Common;
using PriraTor.Core.Configuration;
using PriraTor.Core.Localisation;
using PriraTor.Core.Logging;
using PriraTor.Core.LineItems;
using PriraTor.Core.LineItems.LineItemValues;
using PriraTor.Core.LineItems.Remoting;
using PriraTor.Core.Serialisers;
using PriraTor.Core.Settings;
using PriraTor.Desktop.LineItems.UI;
using PriraTor.Desktop.LineItems.UI.WinForms;
using PriraTor.Primitives.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Dialogs {
    internal partial class KFI_Field_Form : FenveTia {
        /// <summary>
        /// Inserts the tag picked in the combo into the prefix text box. Prefix and suffix both use
        /// _systemPlaceholders, while the field image file name uses _systemNonOutputPlaceholders.
        /// </summary>
        private void OutputAddPrefix_ComboBox_SelectedIndexChanged( object sender, EventArgs e ) {
            InsertTagText( OutputAddPrefix_TextBox, OutputAddPrefix_ComboBox, _systemPlaceholders );
        }

        private void OutputAddSuffix_ComboBox_SelectedIndexChanged( object sender, EventArgs e ) {
            InsertTagText( OutputAddSuffix_TextBox, OutputAddSuffix_ComboBox, _systemPlaceholders );
        }
        /// <summary>
        /// Only the Enter key (char 13) commits a range. Every other key goes to
        /// FormUtil.AllowIntegerRangeOnly to be filtered, and the handler returns without
        /// committing anything.
        /// </summary>
        private void UseFolderRange_TextBox_KeyPress(object sender, KeyPressEventArgs e) {
            if (e.KeyChar != (char)13) {
                FormUtil.AllowIntegerRangeOnly(sender, e);
                return;
            }
            // Pressing Enter with an empty box does nothing, so no blank entry reaches the list.
            if (!String.IsNullOrEmpty(UseFolderRange_TextBox.Text)) {
                if (FormUtil.IsIntegerRange(UseFolderRange_TextBox.Text)) {
                    // A valid range such as "0001-1999" is selected in the list, or added if
                    // absent. The selection is then cleared and the box emptied so the next range
                    // can be typed.
                    FolderRange_ListView.Focus();
                    FolderRange_ListView.SelectOrAdd(UseFolderRange_TextBox.Text);
                    FolderRange_ListView.SelectedItems.Clear();
                    UseFolderRange_TextBox.Text = string.Empty;
                } else {
                    // On a bad format the text is kept and focus returns to the box so the user
                    // can correct it.
                    LoggingNotification.LogWarningAndShowUser("Invalid range format Specified. Folder range value requires XXXX-YYYY format. (e.g. 0001-1999, 2000-3999, etc)",
                        string.Empty);
                    UseFolderRange_TextBox.Focus();
                }
            }
        }
        private void AsSubfolderName_CheckBox_CheckedChanged(object sender, EventArgs e) {
            EnableDisableFolderRangeControls();
        }
        /// <summary>
        /// The truncate-length and folder-range controls are enabled only when both the
        /// subfolder-name checkbox and the numeric data radio are checked; either one unchecked
        /// disables all five.
        /// </summary>
        private void EnableDisableFolderRangeControls() {
            var enabled = AsSubfolderName_CheckBox.Checked && DataNumeric_RadioButton.Checked;
            TruncateLength_Label.Enabled = enabled;
            TruncateLength_TextBox.Enabled = enabled;
            UseFolderRange_Label.Enabled = enabled;
            UseFolderRange_TextBox.Enabled = enabled;
            FolderRange_ListView.Enabled = enabled;
        }
        /// <summary>
        /// Returns connection settings by one of two paths. If an alternative EDRMS is selected
        /// (non-empty SelectedValue), it returns _currentConnectionSettings. Otherwise it loads the
        /// KFI's own connection settings through IntegrationManager. It returns null when no
        /// integration is current or when an exception is caught and logged.
        /// </summary>
        internal IIntegrationSettings GetIntegrationConnectionSettings() {
            try {
                // A null SelectedValue casts to a null string, so it takes the same path as having
                // no alternative EDRMS.
                if (!String.IsNullOrEmpty((string)AlternativeEDRMS_ComboBox.SelectedValue)) {
                    if (_currentIntegration != null) {
                        // Reference equality means the grid's edited values are pulled in only
                        // when the current settings are the alternative object itself; otherwise
                        // the current settings are returned unchanged.
                        if (_currentConnectionSettings == _alternativeConnectionSettings) {
                            IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(ConnectionSettings_PropertyGrid, 
                                _alternativeConnectionSettings, _logger, CONNECTION_SETTING_PREFIX);
                        }
                        return _currentConnectionSettings;
                    }
                }
                else {
                    if (_currentIntegration != null) {
                        return IntegrationManager.LoadKfiConnectionSettings(CreateIntegrationContext(), _currentIntegration, _kfi, _logger);
                    }
                }
            }
            catch (Exception ex) {
                _logger.LogError(ex, ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Only properties carrying BROWSE_SETTING_PREFIX belong to the browse provider. The prefix
        /// is stripped, ignoring case, to give the id the provider knows.
        /// </summary>
        private void Plugin_PropertyGrid_PropertyBrowsing(string property_id, ref string current_value, ref bool cancel_change) {
            try {
                if (property_id.StartsWith(BROWSE_SETTING_PREFIX) && _currentIntegration != null) {
                    var plugin_property_id = property_id.RemoveLeading(BROWSE_SETTING_PREFIX, StringComparison.InvariantCultureIgnoreCase);
                    // The connection settings are fetched before the provider check, so the
                    // provider's browse hook receives them alongside the browse settings.
                    IIntegrationSettings connection_settings = GetIntegrationConnectionSettings();
                    if (_browseProvider != null) {
                        // Grid values are extracted first so the provider sees the user's latest
                        // edits. The provider may then rewrite current_value or set cancel_change
                        // through the refs. Finally the grid is refreshed at that setting's index
                        // so any values the provider changed show up.
                        _logger.LogInformation($"Browsing KFI setting '{plugin_property_id}'");
                        // update settings
                        IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(Plugin_PropertyGrid, _browseSettings, _logger, BROWSE_SETTING_PREFIX);
                        // call the property browsing event
                        _browseProvider.OnSettingBrowsing(CreateIntegrationContext(), connection_settings, _browseSettings, null,
                            plugin_property_id, ref current_value, ref cancel_change);
                        // refresh
                        IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(Plugin_PropertyGrid, _browseSettings, _logger,
                            BROWSE_SETTING_PREFIX, _browseSettings.IndexOf(plugin_property_id));
                    }
                }
            }
            catch (Exception ex) {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Works like the browsing handler but is skipped during loading. The provider receives
        /// previous_value and can replace new_value or cancel the change.
        /// </summary>
        private void Plugin_PropertyGrid_PropertyChanging(string property_id, ref string new_value, string previous_value, ref bool cancel_change) {
            try {
                if (!_isLoading && _currentIntegration != null && property_id.StartsWith(BROWSE_SETTING_PREFIX)) {
                    var plugin_property_id = property_id.RemoveLeading(BROWSE_SETTING_PREFIX, StringComparison.InvariantCultureIgnoreCase);
                    IIntegrationSettings connection_settings = GetIntegrationConnectionSettings();
                    if (_browseProvider != null) {
                        _logger.LogDebug($"Changing KFI setting '{plugin_property_id}'");
                        // update settings
                        IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(Plugin_PropertyGrid, _browseSettings, _logger, BROWSE_SETTING_PREFIX);
                        // call the property changing event
                        _browseProvider.OnSettingChanging(CreateIntegrationContext(), connection_settings, _browseSettings, null, 
                            plugin_property_id, previous_value, ref new_value, ref cancel_change);
                        // refresh
                        IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(Plugin_PropertyGrid, _browseSettings, _logger, 
                            BROWSE_SETTING_PREFIX, _browseSettings.IndexOf(plugin_property_id));
                    }
                }
            }
            catch (Exception ex) {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// ENABLE_BROWSE shows or hides the browse settings depending on whether the value is
        /// exactly "Yes". BROWSE_ACTION_TYPE rebuilds the browse category for the newly chosen
        /// provider.
        /// </summary>
        private void Plugin_PropertyGrid_PropertyChanged(string property_id, string new_value) {
            try {
                if (!_isLoading && _currentIntegration != null) {
                    if (property_id == ENABLE_BROWSE) {
                        EnablePluginBrowseSettings(new_value == "Yes");
                    }
                    else
                    if (property_id == BROWSE_ACTION_TYPE) {
                        // The category is deleted and re-added so that no settings from the
                        // previously chosen provider remain in the grid.
                        Plugin_PropertyGrid.DeleteCategory(BROWSE_CATEGORY_ID);
                        Plugin_PropertyGrid.AddCategory(BROWSE_CATEGORY_ID, _currentIntegration.Name + " browse button options");
                        // The provider is resolved by name from the integration's KFI browse
                        // providers, with new_value passed by ref. If no provider is found,
                        // _browseProvider becomes null, the category stays empty, and the browsing
                        // and changing handlers then skip their provider calls.
                        _browseProvider = IntegrationManager.GetActionProviderByName<IIntegrationKfiBrowseProvider>(_currentIntegration.KfiBrowseProviders, 
                            ref new_value, _logger);
                        if (_browseProvider != null) {
                            // The settings are loaded from a container built for the current
                            // field, then placed in the grid under the browse prefix and category.
                            var settings_container_builder = new ActionSettingsContainerBuilder();
                            var settings_container = settings_container_builder.ForKfiBrowse(CurrentField);
                            _browseSettings = _browseProvider.LoadSettings(CreateIntegrationContext(), settings_container, null, true);
                            IntegrationManagerPropertyGridUtil.LoadSettingsIntoPropertyGrid(Plugin_PropertyGrid, _browseSettings, _logger,
                                BROWSE_SETTING_PREFIX, BROWSE_CATEGORY_ID);
                        }
                    }
                }
            }
            catch (Exception ex) {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Moves the first selected range back into the text box for editing and removes it from
        /// the list; pressing Enter adds it again.
        /// </summary>
        private void FolderRange_ListView_DoubleClick(object sender, EventArgs e) {
            UseFolderRange_TextBox.Text = FolderRange_ListView.SelectedItems[0].Text;
            FolderRange_ListView.Items.Remove(FolderRange_ListView.SelectedItems[0]);
        }

        /// <summary>
        /// Toggles the ruler off by clearing the dimensions label, making its colour transparent
        /// and resetting _usingRuler; otherwise ShowRuler is called.
        /// </summary>
        private void RulerButton_CheckBox_CheckedChanged( object sender, EventArgs e ) {
            if( _usingRuler ) {
                Dimensions_Label.Text = string.Empty;
                Dimensions_Label.ForeColor = Color.Transparent;
                _usingRuler = false;
            }
            else {
                ShowRuler();
            }
        }

        private void ICR_RadioButton_CheckedChanged( object sender, EventArgs e ) {
            EnableDisableICROCROptions();
        }

        private void OCR_RadioButton_CheckedChanged( object sender, EventArgs e ) {
            EnableDisableICROCROptions();
        }

        private void ICROCR_RadioButton_CheckedChanged( object sender, EventArgs e ) {
            EnableDisableICROCROptions();
        }

        /// <summary>
        /// ICR options are enabled for ICR or combined ICR/OCR, OCR options for OCR or combined,
        /// and the language controls for anything except pure ICR. The character filter checkboxes
        /// and field type combo are always enabled, and the custom filter text box follows its
        /// checkbox.
        /// </summary>
        private void EnableDisableICROCROptions() {
            ICROptions_Label.Enabled = ICR_RadioButton.Checked || ICROCR_RadioButton.Checked;
            ICRSplitMergedChars_CheckBox.Enabled = ICR_RadioButton.Checked || ICROCR_RadioButton.Checked;
            ICRSplitOverlappingChars_CheckBox.Enabled = ICR_RadioButton.Checked || ICROCR_RadioButton.Checked;
            ICRMultipleTextLines_CheckBox.Enabled = ICR_RadioButton.Checked || ICROCR_RadioButton.Checked;

            OCROptions_Label.Enabled = OCR_RadioButton.Checked || ICROCR_RadioButton.Checked;
            OCRSplitOverlappingChars_CheckBox.Enabled = OCR_RadioButton.Checked || ICROCR_RadioButton.Checked;
            OCRMultipleTextLines_CheckBox.Enabled = OCR_RadioButton.Checked || ICROCR_RadioButton.Checked;

            ICROCRLanguage_Label.Enabled = !ICR_RadioButton.Checked;
            ICROCRLanguage_ComboBox.Enabled = !ICR_RadioButton.Checked;

            FilterArithmetic_CheckBox.Enabled = true;
            FilterCurrency_CheckBox.Enabled = true;
            FilterAll_CheckBox.Enabled = true;
            FilterCustom_CheckBox.Enabled = true;
            FilterCustom_TextBox.Enabled = FilterCustom_CheckBox.Checked;
            RecognitionFieldType_ComboBox.Enabled = true;

            // Choosing pure ICR clears the OCR-only checkboxes and sets the language to "English".
            // Choosing pure OCR clears the ICR checkboxes. The combined mode keeps both sets as
            // they are.
            if ( ICR_RadioButton.Checked ) {
                OCRSplitOverlappingChars_CheckBox.Checked = false;
                OCRMultipleTextLines_CheckBox.Checked = false;
                ICROCRLanguage_ComboBox.Text = "English";
            }
            if( OCR_RadioButton.Checked ) {
                ICRSplitMergedChars_CheckBox.Checked = false;
                ICRSplitOverlappingChars_CheckBox.Checked = false;
                ICRMultipleTextLines_CheckBox.Checked = false;
            }
        }

        private void RecognitionEngine_ComboBox_SelectedIndexChanged( object sender, EventArgs e ) {
            EnableDisableICROCRControls();
        }

        /// <summary>
        /// Dynamic thickening/thinning is exclusive with fixed thickening and thinning, so checking
        /// it clears both. Unchecking it does not restore them.
        /// </summary>
        private void DynamicallyThickenThin_CheckBox_CheckedChanged( object sender, EventArgs e ) {
            if( DynamicallyThickenThin_CheckBox.Checked ) {
                Thicken_CheckBox.Checked = false;
                Thin_CheckBox.Checked = false;
            }
        }

        private void Discovery_Button_Click( object sender, EventArgs e ) {
            OpenDiscoveryForm();
        }

        /// <summary>
        /// Ignored while loading. Drawing is suspended while the tab page is swapped, and
        /// ResumeDrawing sits in finally so the panel redraws even if switching throws.
        /// </summary>
        private void RecognitionType_ComboBox_SelectedIndexChanged( object sender, EventArgs e ) {
            if( _isLoading ) {
                return;
            }
            try {
                RecognitionType_StackPanel.SuspendDrawing();

                SelectRecognitionTab(RecognitionType_ComboBox.Text);

                EnableDisableAdvancedRecognitionOptions();
                EnableDisableTestButton();
            }
            finally {
                RecognitionType_StackPanel.ResumeDrawing();
            }
        }

        /// <summary>
        /// Clears all pages and adds back just the one matching the name, so the stack panel shows
        /// a single page, then sets the matching recognition mode. Only "(None)" sets SelectedTab
        /// explicitly. A name matching no case leaves the panel empty and the mode unchanged.
        /// </summary>
        private void SelectRecognitionTab(string tab_name) {
            RecognitionType_StackPanel.TabPages.Clear();
            switch (tab_name) {
                case "(None)":
                    RecognitionType_StackPanel.TabPages.Add(None_TabPage);
                    RecognitionType_StackPanel.SelectedTab = None_TabPage;
                    SelectRecognitionMode(RecognitionMode_Enum.None_Mode);
                    break;
                case BCR_TAB_NAME:
                    RecognitionType_StackPanel.TabPages.Add(BCR_TabPage);
                    SelectRecognitionMode(RecognitionMode_Enum.BCR_Mode);
                    break;
                case DISCOVERY_TAB_NAME:
                    RecognitionType_StackPanel.TabPages.Add(Discovery_TabPage);
                    SelectRecognitionMode(RecognitionMode_Enum.Discovery_Mode);
                    break;
                case ICR_TAB_NAME:
                    RecognitionType_StackPanel.TabPages.Add(ICR_TabPage);
                    SelectRecognitionMode(RecognitionMode_Enum.ICR_Mode);
                    break;
                case MICR_TAB_NAME:
                    RecognitionType_StackPanel.TabPages.Add(MICR_TabPage);
                    SelectRecognitionMode(RecognitionMode_Enum.MICR_Mode);
                    break;
                case OCR_TAB_NAME:
                    RecognitionType_StackPanel.TabPages.Add(OCR_TabPage);
                    SelectRecognitionMode(RecognitionMode_Enum.OCR_Mode);
                    break;
                case OMR_TAB_NAME:
                    RecognitionType_StackPanel.TabPages.Add(OMR_TabPage);
                    SelectRecognitionMode(RecognitionMode_Enum.OMR_Mode);
                    break;
                case LINE_MARK_RECOGNITION_TAB_NAME:
                    RecognitionType_StackPanel.TabPages.Add(LineMarkRecognition_TabPage);
                    SelectRecognitionMode(RecognitionMode_Enum.LineMark_Mode);
                    break;
            }
        }

        /// <summary>
        /// Search-to-page is enabled only for Discovery. Multiple ad hoc selections need the
        /// add-zone pen checked and either OCR or Discovery. The delimiter controls follow that
        /// checkbox's Checked state even while it is disabled. The row count follows the wrapping
        /// checkbox.
        /// </summary>
        private void EnableDisableAdvancedRecognitionOptions() {
            SearchToPageNumber_TextBox.Enabled = RecognitionType_ComboBox.Text == DISCOVERY_TAB_NAME;
            AllowMultipleAdhocSelections_CheckBox.Enabled = ActivateAddZonePen_CheckBox.Checked
                                                          && (RecognitionType_ComboBox.Text == OCR_TAB_NAME ||
                                                          RecognitionType_ComboBox.Text == DISCOVERY_TAB_NAME);
            AdhocSelectionDelimiter_Label.Enabled = AllowMultipleAdhocSelections_CheckBox.Checked;
            AdhocSelectionDelimiter_TextBox.Enabled = AllowMultipleAdhocSelections_CheckBox.Checked;
            DisplayTextRowCount_Label.Enabled = DisplayAllowWrapping_CheckBox.Checked;
            DisplayTextRowCount_TextBox.Enabled = DisplayAllowWrapping_CheckBox.Checked;
        }

        private void FieldName_TextBox_Leave( object sender, EventArgs e ) {
            // The title shows the field number counted from one: with _currentFieldIndex 0 and
            // name "Total" it reads "... - Properties for Field 1 (Total)".
            this.Text = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Properties for Field {_currentFieldIndex + 1} ({FieldName_TextBox.Text})";
        }

        /// <summary>
        /// The three hit-fill boxes are reformatted the same way when the user leaves them; Border
        /// and the other whole-number boxes pass 0 instead of 2.
        /// </summary>
        private void HitFillMinimum_TextBox_Leave( object sender, EventArgs e ) {
            HitFillMinimum_TextBox.Text = FormatStringNumericValue( HitFillMinimum_TextBox.Text, 2, String.Empty );
        }

        private void HitFillQuestionable_TextBox_Leave( object sender, EventArgs e ) {
            HitFillQuestionable_TextBox.Text = FormatStringNumericValue( HitFillQuestionable_TextBox.Text, 2, String.Empty );
        }

        private void HitFillMaximum_TextBox_Leave( object sender, EventArgs e ) {
            HitFillMaximum_TextBox.Text = FormatStringNumericValue( HitFillMaximum_TextBox.Text, 2, String.Empty );
        }

        private void Border_TextBox_Leave( object sender, EventArgs e ) {
            Border_TextBox.Text = FormatStringNumericValue( Border_TextBox.Text, 0, String.Empty );
        }

        /// <summary>
        /// Checking the template-defaults box disables every per-field hit-fill, border and
        /// hit/miss/NA value control, since the template's values apply instead.
        /// </summary>
        private void UseTemplateLevelDefaults_CheckBox_CheckedChanged_1( object sender, EventArgs e ) {
            var enabled = !UseTemplateLevelDefaults_CheckBox.Checked;
            HitFillMaximum_Label.Enabled = enabled;
            HitFillMaximum_TextBox.Enabled = enabled;
            HitFillMinimum_Label.Enabled = enabled;
            HitFillMinimum_TextBox.Enabled = enabled;
            HitFillQuestionable_Label.Enabled = enabled;
            HitFillQuestionable_TextBox.Enabled = enabled;
            Border_Label.Enabled = enabled;
            Border_TextBox.Enabled = enabled;
            HitValue_Label.Enabled = enabled;
            HitValue_TextBox.Enabled = enabled;
            MissValue_Label.Enabled = enabled;
            MissValue_TextBox.Enabled = enabled;
            NAValue_Label.Enabled = enabled;
            NAValue_TextBox.Enabled = enabled;
        }

        /// <summary>
        /// The item is deselected so the selection highlight does not hide its background colour,
        /// which marks checked languages green and unchecked ones transparent.
        /// </summary>
        private void OCRLanguages_ListView_ItemChecked( object sender, ItemCheckedEventArgs e ) {
            e.Item.Selected = false;
            if( e.Item.Checked ) {
                e.Item.BackColor = Color.LightGreen;
            }
            else {
                e.Item.BackColor = Color.Transparent;
            }
        }

        /// <summary>
        /// Outside loading, marks the alternative EDRMS tab as current and reloads integration
        /// settings for the selected name, which may be null when nothing is selected.
        /// </summary>
        private void AlternativeEDRMS_ComboBox_SelectedIndexChanged(object sender, EventArgs e) {
            try {
                if (!_isLoading) {
                    _currentTab = SelectedTabBackwardsCompatibility_Enum.AlternativeEDRMS_Tab;

                    var integration_name = (string)AlternativeEDRMS_ComboBox.SelectedValue;
                    LoadIntegrationSettings(integration_name);
                }
            }
            catch (Exception ex) {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Browsing is handled only when the alternative settings are the current ones. The OAuth
        /// token property opens the authentication dialog. Ids with the connection prefix go to the
        /// integration's browse hook.
        /// </summary>
        private void ConnectionSettings_PropertyGrid_PropertyBrowsing(string property_id, ref string current_value, ref bool cancel_change) {
            try {
                if (!_isLoading && _currentIntegration != null) {
                    // We only care if this is an alternative connection or none at all
                    if (_currentConnectionSettings == _alternativeConnectionSettings) {
                        _logger.LogInformation($"Browsing connection setting '{property_id}'");

                        if( property_id == MANAGE_OAUTH_TOKEN_PROPERTY_ID ) {
                            _authenticationPresenter.ShowDialog( this );
                        }
                        else
                        if (property_id.StartsWith(CONNECTION_SETTING_PREFIX)) {
                            // check for the connection setting prefix
                            var plugin_property_id = property_id.Substring(CONNECTION_SETTING_PREFIX.Length);

                            // update settings
                            IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(ConnectionSettings_PropertyGrid, _alternativeConnectionSettings, _logger,
                                CONNECTION_SETTING_PREFIX);
                            // call the property browsing event
                            _currentIntegration.ConnectionSettingBrowsing(CreateIntegrationContext(),
                                                                          _alternativeConnectionSettings, plugin_property_id,
                                                                          ref current_value, ref cancel_change);
                            // refresh
                            IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(ConnectionSettings_PropertyGrid, _alternativeConnectionSettings,
                                _logger, CONNECTION_SETTING_PREFIX, _alternativeConnectionSettings.IndexOf(property_id));
                        }
                    }
                }
            }
            catch (Exception ex) {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// A change of connection profile swaps the whole set of connection properties. Any other
        /// prefixed change goes through the extract, hook and refresh sequence, but only for
        /// alternative settings.
        /// </summary>
        private void ConnectionSettings_PropertyGrid_PropertyChanging(string property_id, ref string new_value, string previous_value, ref bool cancel_change) {
            try {
                if (!_isLoading && _currentIntegration != null) {
                    _logger.LogDebug($"Changing connection setting '{property_id}'");
                    if (property_id == CONNECTION_PROFILE_PROPERTY_ID) {
                        // Before the profile switch, the current grid values are saved through
                        // SaveConnectionSettings for this field, so edits to the old profile are
                        // not lost when its properties are removed.
                        if (_currentConnectionSettings == _alternativeConnectionSettings) {
                            IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(ConnectionSettings_PropertyGrid, _alternativeConnectionSettings, _logger,
                                CONNECTION_SETTING_PREFIX);
                            var settings_container_builder = new ConnectionSettingsContainerBuilder();
                            var settings_container = settings_container_builder.ForKfiField(CurrentField);
                            _currentIntegration.SaveConnectionSettings(CreateIntegrationContext(), settings_container, _alternativeConnectionSettings);
                        }
                        RemoveConnectionProperties();

                        // A null profile map keeps None. A name missing from the map also ends in
                        // None, because the failed TryGetValue would otherwise leave the default
                        // value in item.
                        var item = ConnectionProfileItem.None;
                        if( _connectionProfileItems != null && !_connectionProfileItems.TryGetValue( new_value, out item ) ) {
                            item = ConnectionProfileItem.None;
                        }
                        LoadAlternativeIntegrationConnectionProperties( item );
                    }
                    else 
                        // only bother if this is an alternative connection or none at all
                        if (_currentConnectionSettings == _alternativeConnectionSettings &&
                            // check for the connection setting prefix
                            property_id.StartsWith(CONNECTION_SETTING_PREFIX)) {

                            // The integration receives the unprefixed id along with
                            // previous_value, and may rewrite new_value or cancel through the
                            // refs.
                            var plugin_property_id = property_id.Substring(CONNECTION_SETTING_PREFIX.Length);

                            // update settings
                            IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(ConnectionSettings_PropertyGrid, _alternativeConnectionSettings, _logger,
                                CONNECTION_SETTING_PREFIX);
                            // call the property changing event
                                _currentIntegration.ConnectionSettingChanging(CreateIntegrationContext(),
                                                                              _alternativeConnectionSettings, plugin_property_id,
                                                                              previous_value, ref new_value, ref cancel_change);
                            // refresh
                            IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(ConnectionSettings_PropertyGrid, _alternativeConnectionSettings,
                                _logger, CONNECTION_SETTING_PREFIX, _alternativeConnectionSettings.IndexOf(property_id));
                        }
                }
            }
            catch (Exception ex) {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// After a prefixed alternative setting changes, the grid is copied into the settings
        /// before RefreshAuthenticationOptions runs, so the authentication options are based on the
        /// new value.
        /// </summary>
        private void ConnectionSettings_PropertyGrid_PropertyChanged(string property_id, string new_value) {
            if (!_isLoading && _currentIntegration != null) {
                // only bother if this is an alternative connection or none at all
                if (property_id.StartsWith(CONNECTION_SETTING_PREFIX) && _currentConnectionSettings == _alternativeConnectionSettings) {
                    IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(ConnectionSettings_PropertyGrid, _alternativeConnectionSettings, _logger,
                        CONNECTION_SETTING_PREFIX);

                    RefreshAuthenticationOptions();
                }
            }
        }

        /// <summary>
        /// Deletes every property whose id carries the connection prefix. ToList takes a snapshot
        /// first because deleting from Properties while enumerating it would change the collection
        /// mid-loop.
        /// </summary>
        private void RemoveConnectionProperties() {
            try {
                ConnectionSettings_PropertyGrid.Properties.Where( p => p.Id.StartsWith( CONNECTION_SETTING_PREFIX ) ).ToList().ForEach( p => {
                    ConnectionSettings_PropertyGrid.Properties.DeleteProperty( p.Id );
                } );
            }
            catch (Exception ex) {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Filters key presses through FormUtil.AllowDigitsOnly with false; SearchAreaPercent
        /// passes true.
        /// </summary>
        private void FieldImageMinSizeInBytes_TextBox_KeyPress( object sender, KeyPressEventArgs e ) {
            FormUtil.AllowDigitsOnly( sender, e, false );
        }

        private void FieldImageMinSizeInBytes_TextBox_Leave( object sender, EventArgs e ) {
            FieldImageMinSizeInBytes_TextBox.Text = FormatStringNumericValue( FieldImageMinSizeInBytes_TextBox.Text, 0, String.Empty );
        }

        private void FieldImageCustomFileName_ComboBox_SelectedIndexChanged( object sender, EventArgs e ) {
            InsertTagText( FieldImageCustomFileName_TextBox, FieldImageCustomFileName_ComboBox, _systemNonOutputPlaceholders );
        }

        private void ZoneBorderOffset_TextBox_Leave( object sender, EventArgs e ) {
            ZoneBorderOffset_TextBox.Text = FormatStringNumericValue( ZoneBorderOffset_TextBox.Text, 0, String.Empty );
        }

        /// <summary>
        /// The custom file name controls are enabled only when the first entry (index 0) or nothing
        /// (index -1) is selected and output as a separate image is checked; selecting index 2, for
        /// example, disables them.
        /// </summary>
        private void FieldImageFileName_ComboBox_SelectedIndexChanged( object sender, EventArgs e ) {
            FieldImageCustomFileName_ComboBox.Enabled = FieldImageFileName_ComboBox.SelectedIndex < 1 && OutputAsSeparateImage_CheckBox.Checked;
            FieldImageCustomFileName_TextBox.Enabled = FieldImageFileName_ComboBox.SelectedIndex < 1 && OutputAsSeparateImage_CheckBox.Checked;
        }

        /// <summary>
        /// Each filter checkbox refreshes the preset buttons so All, Currency and Clear reflect the
        /// current combination.
        /// </summary>
        private void OCRFilterAlphaUppercase_CheckBox_CheckedChanged( object sender, EventArgs e ) {
            RefreshOcrFilterButtonsEnabledProperty();
        }

        private void OCRFilterAlphaLowercase_CheckBox_CheckedChanged( object sender, EventArgs e ) {
            RefreshOcrFilterButtonsEnabledProperty();
        }

        private void OCRFilterArithmetic_CheckBox_CheckedChanged( object sender, EventArgs e ) {
            RefreshOcrFilterButtonsEnabledProperty();
        }

        private void OCRFilterPunctuation_CheckBox_CheckedChanged( object sender, EventArgs e ) {
            RefreshOcrFilterButtonsEnabledProperty();
        }

        private void OCRFilterDigits_CheckBox_CheckedChanged( object sender, EventArgs e ) {
            RefreshOcrFilterButtonsEnabledProperty();
        }

        private void OcrFilterClear_Button_Click( object sender, EventArgs e ) {
            OCRFilterAlphaUppercase_CheckBox.Checked = false;
            OCRFilterAlphaLowercase_CheckBox.Checked = false;
            OCRFilterArithmetic_CheckBox.Checked = false;
            OCRFilterDigits_CheckBox.Checked = false;
            OCRFilterPunctuation_CheckBox.Checked = false;
        }

        private void OcrFilterAll_Button_Click( object sender, EventArgs e ) {
            OCRFilterAlphaUppercase_CheckBox.Checked = true;
            OCRFilterAlphaLowercase_CheckBox.Checked = true;
            OCRFilterArithmetic_CheckBox.Checked = true;
            OCRFilterDigits_CheckBox.Checked = true;
            OCRFilterPunctuation_CheckBox.Checked = true;
        }

        /// <summary>
        /// The currency preset checks arithmetic, digits and punctuation and leaves both alphabetic
        /// boxes as they were.
        /// </summary>
        private void OcrFilterCurrency_Button_Click( object sender, EventArgs e ) {
            OCRFilterArithmetic_CheckBox.Checked = true;
            OCRFilterDigits_CheckBox.Checked = true;
            OCRFilterPunctuation_CheckBox.Checked = true;
        }

        /// <summary>
        /// A preset button is disabled once its set is fully checked, and Clear is enabled while
        /// any of the five boxes is checked. With only Digits checked, All and Currency stay
        /// enabled and Clear is enabled. With all five checked, both All and Currency are disabled.
        /// </summary>
        private void RefreshOcrFilterButtonsEnabledProperty() {
            var currencyChecked = OCRFilterArithmetic_CheckBox.Checked && OCRFilterPunctuation_CheckBox.Checked
                               && OCRFilterDigits_CheckBox.Checked;
            var allChecked = OCRFilterAlphaUppercase_CheckBox.Checked && OCRFilterAlphaLowercase_CheckBox.Checked & currencyChecked;
            OcrFilterAll_Button.Enabled = !allChecked;
            OcrFilterCurrency_Button.Enabled = !currencyChecked;
            OcrFilterClear_Button.Enabled = OCRFilterArithmetic_CheckBox.Checked || OCRFilterPunctuation_CheckBox.Checked
                               || OCRFilterDigits_CheckBox.Checked || OCRFilterAlphaUppercase_CheckBox.Checked || OCRFilterAlphaLowercase_CheckBox.Checked;
        }

        /// <summary>
        /// The preset buttons are refreshed again when focus leaves this checkbox.
        /// </summary>
        private void OCRFilterAll_CheckBox_Leave( object sender, EventArgs e ) {
            RefreshOcrFilterButtonsEnabledProperty();
        }

        /// <summary>
        /// Skipped while loading so that restoring saved values does not re-run the OCR option
        /// toggling.
        /// </summary>
        private void RunSecondPass_CheckBox_CheckedChanged( object sender, EventArgs e ) {
            if( !_isLoading ) {
                EnableDisableOCROptions();
            }
        }

        /// <summary>
        /// CheckedChanged fires on both check and uncheck, so ChangeFieldType runs only when this
        /// radio becomes checked.
        /// </summary>
        private void DataGrid_RadioButton_CheckedChanged( object sender, EventArgs e ) {
            if( DataGrid_RadioButton.Checked ) {
                ChangeFieldType();
            }
        }

        private void SearchAreaPercent_TextBox_KeyPress( object sender, KeyPressEventArgs e ) {
            FormUtil.AllowDigitsOnly( sender, e, true );
        }

        /// <summary>
        /// Grid settings are saved before the dialog opens so it works from the current state. A
        /// profile manager for this KFI and field is built from a store-settings command, an
        /// offline-retry handler and a remoting factory on the authority server. The form is
        /// disposed when the using block ends.
        /// </summary>
        private void EditColumns_Button_Click( object sender, EventArgs e ) {
            using( var form = new GridColumns_Form( _appContext, _logger ) ) {
                SaveGridSettings();
                var storeSettingsCommand = new StoreSettingsCommand(_appContext, _logger);
                var serverOfflineRetryHandler = new AuthorityServerOfflineRetryHandler( _appContext, _logger );
                var remoting = new GridProfileConnectionManagerFactory( _logger, _appContext.AuthorityServer, serverOfflineRetryHandler,
                    AuthorityServerWarningHandler.Instance );
                var profileManager = new GridProfileManagerFactory(_appContext.AuthorityServer, storeSettingsCommand, remoting,
                        _appContext.LineItemsServices, _logger).Create(_kfi, CurrentField);

                form.ShowGridColumnsDialog(this, _kfi, CurrentField, profileManager, _placeholderReplacer);
            }
        }
    }
}
