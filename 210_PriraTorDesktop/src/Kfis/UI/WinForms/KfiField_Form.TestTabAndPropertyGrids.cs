/*
 * Drives the field form's Test tab, its recognition and formatting controls, and the property
 * grids for integration connection and browse settings. SetupTestTab decides which image the test
 * viewer shows: a debug image if one is set, otherwise the KFI template. It reloads the image only
 * when the file or zone page has changed. Most handlers skip their work while _isLoading is set,
 * so filling the form does not trigger them. Grid handlers follow one order: copy grid values into
 * a settings object, let the integration or browse provider react, then write the possibly changed
 * values back into the grid. Whether the connection grid is editing the alternative EDRMS settings
 * is decided by comparing _currentConnectionSettings and _alternativeConnectionSettings by
 * reference.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Authority.Client.Common.Extensions;
using PriraTor.Configuration.Common;
using PriraTor.Configuration.Plugins.Rendering;
using PriraTor.Core.ApplicationTypes;
using PriraTor.Core.Common.Collections;
using PriraTor.Core.Integrations;
using PriraTor.Core.Kfis;
using PriraTor.Core.Kfis.Models;
using PriraTor.Core.Kfis.OCR;
using PriraTor.Core.Logging;
using PriraTor.Desktop.Kfis.Presenters;
using PriraTor.Desktop.Kfis.UI.WinForms.Implementations;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Drawing.Shapes;
using PriraTor.Primitives.Extensions;
using PriraTor.Windows.WinForms.Extensions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Windows.WinForms.Controls;
using PriraTor.Core.Filesystem;
using PriraTor.Core.Filesystem.Models;
using PriraTor.Core.Files;
using PriraTor.Core.Settings.Models;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Core.Placeholders;
using PriraTor.Desktop.Common;
using PriraTor.Core.Common;
using PriraTor.Desktop.UI;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class KfiField_Form : FenveTia
{
    #region Private Methods

    /// <summary>
    /// Hides both enhancement viewers and the discovery browse button, then refreshes the Test
    /// button state. An image is resolved only when the Test tab is selected and the Test button is
    /// enabled. The group box is hidden while the image loads. The finally block shows it again
    /// whether or not an exception occurred, and even when no image was resolved.
    /// </summary>
    private void SetupTestTab()
    {
        // Set to false only when the resolved file is missing, which leaves the path and title
        // labels unchanged.
        bool showImage = true;
        var templatePath=string.Empty;

        try
        {
            ZoneBeforeEnhancement_ImageXView.Visible = false;
            ZoneAfterEnhancement_ImageXView.Visible = false;
            BrowseDiscoveryOCRWorkList_Button.Visible = false;
            EnableDisableTestButton();

            if (Main_TabControl.SelectedTab == Test_TabPage)
            {
                if (Test_Button.Enabled)
                {
                    Test_GroupBox.Visible = false;

                    // A debug image path takes priority over the template. The template path is
                    // resolved through GetTemplatePath with the app context only when the KFI's
                    // raw TemplatePath is non-empty.
                    if (!string.IsNullOrEmpty(_debugImageFilePath))
                        templatePath = _debugImageFilePath;
                    else if (!string.IsNullOrEmpty(_kfi.TemplatePath))
                        templatePath = _kfi.GetTemplatePath(_appContext);
                    else
                        templatePath = string.Empty;

                    // Normalises a null path to empty, so that the Trim and File.Exists calls
                    // below never receive null.
                    if (templatePath == null)
                        templatePath = string.Empty;

                    // An empty or whitespace-only path skips loading, but showImage stays true, so
                    // the labels are still rewritten below.
                    if (!string.IsNullOrEmpty(templatePath.Trim()))
                    {
                        if (!File.Exists(templatePath))
                        {
                            // A missing file is reported to the user and logged as a warning; it
                            // is not treated as an exception.
                            LoggingNotification.LogWarningAndShowUser($"Unable to display image, missing file {templatePath}", string.Empty);
                            showImage = false;
                        }
                        else
                        {
                            // The image is reloaded when none is loaded, the file differs from the
                            // loaded file, or the zone's page differs from the loaded page.
                            if ((Template_ImageXView.Image == null) || (_templateImagePath != templatePath) || (CurrentField.ZonePageNumber != Template_ImageXView.Image.Page))
                            {
                                // Loads the image at eight times the viewer's current size while
                                // keeping the aspect ratio. For example, a 400x300 viewer requests
                                // a 3200x2400 resize.
                                LoadOptions loadOptions = new LoadOptions
                                {
                                    Resize = new Size(Template_ImageXView.Width * 8, Template_ImageXView.Height * 8),
                                    MaintainAspectRatio = true,
                                    LoadResizeAntiAlias = true
                                };

                                // Records the loaded path so the next call can compare against it
                                // and skip reloading the same file.
                                _templateImagePath = templatePath;
                                Template_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, templatePath, loadOptions);
                                Template_ImageXView.Image.Resolution.Units = System.Drawing.GraphicsUnit.Inch;
                                // Moves the image to the page that holds the field's zone. This is
                                // also the page the reload check compares on the next call, so
                                // switching fields between pages of one file forces a reload.
                                Template_ImageXView.Image.Page = CurrentField.ZonePageNumber;
                            }
                        }
                    }

                    if (showImage == true)
                    {
                        // Shows only the file name, not the folder.
                        ImagePath_Label.Text = Path.GetFileName(templatePath);

                        // The title tells the user whether they are testing against the debug
                        // image or the template image.
                        if (string.IsNullOrEmpty(_debugImageFilePath))
                            TemplateImage_Label.Text = "Template Image";
                        else
                            TemplateImage_Label.Text = "Debug Image";
                    }

                    Test_GroupBox.Visible = true;
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are logged and swallowed, so a bad image never stops the tab from opening.
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            Test_GroupBox.Visible = true;
        }
    }

    private void CustomExtract_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Custom extraction offers the non-output placeholder set, while the prefix and suffix
        // boxes below use the full system set.
        InsertTagText(CustomExtract_TextBox, CustomExtract_ComboBox, _systemNonOutputPlaceholders);
    }

    /// <summary>
    /// Inserts a tag built from the combo text into the textbox. Entries whose index falls within
    /// the placeholder count are wrapped as "&lt;&lt;(text)&gt;&gt;". Later entries must contain ".
    /// ": only the part after the first ". " is wrapped, so "3. Total" becomes
    /// "&lt;&lt;Total&gt;&gt;".
    /// </summary>
    private void InsertTagText(TextBox target_textbox, ComboBox source_combobox, PlaceholderDefinitions placeholders)
    {
        // An index of -1 means nothing is selected, so nothing is inserted.
        if (source_combobox.SelectedIndex > -1)
        {
            if (source_combobox.SelectedIndex < placeholders.Items.Count())
            {
                target_textbox.InsertText("<<(" + source_combobox.Text + ")>>");
            }
            else
            {
                target_textbox.InsertText("<<" + source_combobox.Text.Split(new string[] { ". " }, 2, StringSplitOptions.None)[1] + ">>");
            }
        }
    }

    private void OutputAddPrefix_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Same insertion rule as custom extraction, but indexes are compared against the full
        // system placeholder list.
        InsertTagText(OutputAddPrefix_TextBox, OutputAddPrefix_ComboBox, _systemPlaceholders);
    }

    private void OutputAddSuffix_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        InsertTagText(OutputAddSuffix_TextBox, OutputAddSuffix_ComboBox, _systemPlaceholders);
    }
    /// <summary>
    /// Enter (character 13) commits the typed range, and every other key is filtered through
    /// AllowIntegerRangeOnly. An empty box on Enter does nothing.
    /// </summary>
    private void UseFolderRange_TextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        if (e.KeyChar == 13)
        {
            if (!string.IsNullOrEmpty(UseFolderRange_TextBox.Text))
            {
                // A valid range is selected in the list, or added if absent. Then the selection
                // and the textbox are cleared so the next range can be typed straight away.
                if (FormUtil.IsIntegerRange(UseFolderRange_TextBox.Text))
                {
                    FolderRange_ListView.Focus();
                    FolderRange_ListView.SelectOrAdd(UseFolderRange_TextBox.Text);
                    FolderRange_ListView.SelectedItems.Clear();
                    UseFolderRange_TextBox.Text = string.Empty;
                }
                else
                {
                    // An invalid range keeps the text and returns focus so the user can correct
                    // it.
                    LoggingNotification.LogWarningAndShowUser($"Invalid range format Specified. Folder range value requires XXXX-YYYY format. (e.g. 0001-1999, 2000-3999, etc)", string.Empty);
                    UseFolderRange_TextBox.Focus();
                }
            }
        }
        else
        {
            FormUtil.AllowIntegerRangeOnly(sender, e);
        }
    }

    private void AsSubfolderName_CheckBox_CheckedChanged(object sender, EventArgs e)
    {
        EnableDisableFolderRangeControls();
    }

    /// <summary>
    /// Truncation and folder-range controls apply only when the value is used as a subfolder name
    /// and the data type is numeric; both conditions must hold.
    /// </summary>
    private void EnableDisableFolderRangeControls()
    {
        bool isEnabled = AsSubfolderName_CheckBox.Checked && DataNumeric_RadioButton.Checked;
        TruncateLength_Label.Enabled = isEnabled;
        TruncateLength_TextBox.Enabled = isEnabled;
        UseFolderRange_Label.Enabled = isEnabled;
        UseFolderRange_TextBox.Enabled = isEnabled;
        FolderRange_ListView.Enabled = isEnabled;
    }

        /// <summary>
        /// Returns the connection settings that browse and changing handlers pass to providers.
        /// With an alternative EDRMS selected, it returns the current settings object. With none
        /// selected, it loads the KFI's own connection settings through IntegrationManager on every
        /// call. It returns null when no integration is active or when an exception occurs.
        /// </summary>
        internal IIntegrationSettings GetIntegrationConnectionSettings()
        {
            try
            {
                if (!string.IsNullOrEmpty((string)AlternativeEDRMS_ComboBox.SelectedValue))
                {
                    if (_currentIntegration != null)
                    {
                        // Only the alternative settings object is backed by the connection grid,
                        // so its unsaved grid edits are pulled in before it is returned.
                        if (_currentConnectionSettings == _alternativeConnectionSettings)
                            IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(ConnectionSettings_PropertyGrid, _alternativeConnectionSettings, _logger, CONNECTION_SETTING_PREFIX);

                        return _currentConnectionSettings;
                    }
                }
                else if (_currentIntegration != null)
                {
                    return IntegrationManager.LoadKfiConnectionSettings(CreateIntegrationContext(), _currentIntegration, _kfi, _logger, true);
                }

                return null;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return null;
        }

        /// <summary>
        /// Handles the browse button on plugin grid properties that carry the browse prefix. The
        /// prefix is removed case-insensitively to get the provider's setting id. current_value and
        /// cancel_change are passed by reference, so the provider can change the displayed value or
        /// cancel the browse. Nothing happens without a browse provider or connection settings.
        /// </summary>
        private void Plugin_PropertyGrid_PropertyBrowsing(string property_id, ref string current_value, ref bool cancel_change)
        {
            try
            {
                if (property_id.StartsWith(BROWSE_SETTING_PREFIX))
                {
                    if (_currentIntegration != null)
                    {
                        string id = property_id.RemoveLeading(BROWSE_SETTING_PREFIX, StringComparison.InvariantCultureIgnoreCase);

                        IIntegrationSettings connectionSettings = GetIntegrationConnectionSettings();

                        if (_browseProvider != null && connectionSettings != null)
                        {
                            _logger.LogInformation($"Browsing KFI setting '{id}'");

                            // Pulls the grid's current browse values into _browseSettings first,
                            // so the provider sees unsaved edits.
                            IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(Plugin_PropertyGrid, _browseSettings, _logger, BROWSE_SETTING_PREFIX);

                            _browseProvider.OnSettingBrowsing(CreateIntegrationContext(), connectionSettings, _browseSettings, null, id, ref current_value, ref cancel_change);

                            // Writes back any values the provider changed, using the setting's
                            // position in _browseSettings.
                            IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(Plugin_PropertyGrid, _browseSettings, _logger, BROWSE_SETTING_PREFIX, _browseSettings.IndexOf(id));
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
        /// Same extract, call and update order as browsing, but skipped while loading. The provider
        /// receives both the previous and the proposed value, and may rewrite new_value or cancel
        /// the change through the ref parameters.
        /// </summary>
        private void Plugin_PropertyGrid_PropertyChanging(string property_id, ref string new_value, string previous_value, ref bool cancel_change)
        {
            try
            {
                if (!_isLoading)
                {
                    if (_currentIntegration != null)
                    {
                        if (property_id.StartsWith(BROWSE_SETTING_PREFIX))
                        {
                            string id = property_id.RemoveLeading(BROWSE_SETTING_PREFIX, StringComparison.InvariantCultureIgnoreCase);

                            IIntegrationSettings connectionSettings = GetIntegrationConnectionSettings();

                            if (_browseProvider != null && connectionSettings != null)
                            {
                                _logger.LogDebug($"Changing KFI setting '{id}'");

                                IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(Plugin_PropertyGrid, _browseSettings, _logger, BROWSE_SETTING_PREFIX);

                                _browseProvider.OnSettingChanging(CreateIntegrationContext(), connectionSettings, _browseSettings, null, id, previous_value, ref new_value, ref cancel_change);

                                IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(Plugin_PropertyGrid, _browseSettings, _logger, BROWSE_SETTING_PREFIX, _browseSettings.IndexOf(id));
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
        /// Reacts to changes in the enable-browse flag and the browse action type. These switch
        /// which browse provider and settings the other plugin grid handlers work with.
        /// </summary>
        private void Plugin_PropertyGrid_PropertyChanged(string property_id, string new_value)
        {
            try
            {
                if (!_isLoading)
                {
                    if (_currentIntegration != null)
                    {
                        if (property_id == ENABLE_BROWSE)
                        {
                            // User has just selected the checkbox to enable KFI browse functionality
                            // Check whether the checkbox is checked or unchecked and enable/disable the KFI browse functionality accordingly
                            bool enableBrowse = new_value == "Yes";
                            EnablePluginBrowseSettings(enableBrowse);
                        }
                        else if (property_id == BROWSE_ACTION_TYPE)
                        {
                            // User has just changed the KFI Browse Action type dropdown
                            Plugin_PropertyGrid.DeleteCategory(BROWSE_CATEGORY_ID);
                            Plugin_PropertyGrid.AddCategory(BROWSE_CATEGORY_ID, $"{_currentIntegration.Name} browse button options", "");
                            // Resolves the provider from the chosen action name; new_value is
                            // passed by reference. If no provider is found, the category stays
                            // empty and _browseProvider becomes null. The browsing and changing
                            // handlers then do nothing.
                            _browseProvider = _currentIntegration.KfiBrowseProviders.GetActionProviderByName<IIntegrationKfiBrowseProvider>(ref new_value, _logger);

                            if (_browseProvider != null)
                            {
                                // Builds the settings container for the current field, so the
                                // provider loads that field's saved browse options.
                                ActionSettingsContainer container = new ActionSettingsContainerBuilder().ForKfiBrowse(CurrentField);

                                _browseSettings = _browseProvider.LoadSettings(CreateIntegrationContext(), container, null, true);

                                // Loads the settings under the browse prefix and category, which
                                // is how the browsing and changing handlers recognise them later.
                                IntegrationManagerPropertyGridUtil.LoadSettingsIntoPropertyGrid(Plugin_PropertyGrid, _browseSettings, _logger, BROWSE_SETTING_PREFIX, BROWSE_CATEGORY_ID);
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
        /// Moves the double-clicked range back into the textbox for editing and removes it from the
        /// list. Assumes the double-click left an item selected.
        /// </summary>
        private void FolderRange_ListView_DoubleClick(object sender, EventArgs e)
        {
            UseFolderRange_TextBox.Text = FolderRange_ListView.SelectedItems[0].Text;
            FolderRange_ListView.Items.Remove(FolderRange_ListView.SelectedItems[0]);
        }

        private void RulerButton_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The toggle is driven by the _usingRuler flag, not by the checkbox state. Switching
            // off clears the dimensions label, makes its text transparent and resets the flag.
            if (_usingRuler == false)
            {
                ShowRuler();
            }
            else
            {
                Dimensions_Label.Text = string.Empty;
                Dimensions_Label.ForeColor = Color.Transparent;
                _usingRuler = false;
            }
        }

        private void ICR_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // All three engine radio buttons share one routine. WinForms raises CheckedChanged on
            // both the button being unchecked and the one being checked, so it runs twice per
            // switch and must give the same result each time.
            EnableDisableICROCROptions();
        }

        private void OCR_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisableICROCROptions();
        }

        private void ICROCR_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisableICROCROptions();
        }

        /// <summary>
        /// ICR options are enabled for ICR or combined ICR/OCR, and OCR options for OCR or
        /// combined. The language choice is disabled only for pure ICR. Filters and field type are
        /// always enabled, and the custom filter text follows its checkbox.
        /// </summary>
        private void EnableDisableICROCROptions()
        {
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

            // Clears the options of the engine not in use, so they are not left checked while
            // disabled. Pure ICR also forces the language to English. Combined ICR/OCR keeps both
            // sets.
            if (ICR_RadioButton.Checked)
            {
                OCRSplitOverlappingChars_CheckBox.Checked = false;
                OCRMultipleTextLines_CheckBox.Checked = false;
                ICROCRLanguage_ComboBox.Text = "English";
            }

            if (OCR_RadioButton.Checked)
            {
                ICRSplitMergedChars_CheckBox.Checked = false;
                ICRSplitOverlappingChars_CheckBox.Checked = false;
                ICRMultipleTextLines_CheckBox.Checked = false;
            }
        }

        private void RecognitionEngine_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This handler calls the separate EnableDisableICROCRControls routine, not
            // EnableDisableICROCROptions.
            EnableDisableICROCRControls();
        }

        private void DynamicallyThickenThin_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Dynamic thicken/thin rules out manual thicken and thin. Unchecking it leaves those
            // two boxes as they are.
            if (DynamicallyThickenThin_CheckBox.Checked)
            {
                Thicken_CheckBox.Checked = false;
                Thin_CheckBox.Checked = false;
            }
        }

        private void Discovery_Button_Click(object sender, EventArgs e)
        {
            OpenDiscoveryForm();
        }

        private void RecognitionType_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped during loading so that filling the combo does not rebuild the tab pages.
            if (_isLoading)
                return;

            try
            {
                // Drawing is suspended while the tab pages are swapped, and resumed in finally
                // even if a step throws.
                ControlUtil.SuspendDrawing(RecognitionType_StackPanel);
                SelectRecognitionTab((string)RecognitionType_ComboBox.Text);
                EnableDisableAdvancedRecognitionOptions();
                EnableDisableTestButton();
            }
            finally
            {
                ControlUtil.ResumeDrawing(RecognitionType_StackPanel);
            }
        }

        /// <summary>
        /// Clears every recognition page and adds back only the one matching the name, then sets
        /// the matching recognition mode. Only "(None)" sets the selected tab explicitly. An
        /// unrecognised name leaves the panel with no pages and the mode unchanged.
        /// </summary>
        private void SelectRecognitionTab(string tab_name)
        {
            RecognitionType_StackPanel.TabPages.Clear();

            switch (tab_name)
            {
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

        private void EnableDisableAdvancedRecognitionOptions()
        {
            // Search-to-page applies only to Discovery.
            SearchToPageNumber_TextBox.Enabled = ((string)RecognitionType_ComboBox.Text == DISCOVERY_TAB_NAME);
            // Multiple ad hoc selections need the add-zone pen and a recognition type of either
            // OCR or Discovery.
            AllowMultipleAdhocSelections_CheckBox.Enabled = ((ActivateAddZonePen_CheckBox.Checked)
                                                             &&
                                                             (((string)RecognitionType_ComboBox.Text == OCR_TAB_NAME) || ((string)RecognitionType_ComboBox.Text == DISCOVERY_TAB_NAME)));
            // The delimiter follows the checkbox's Checked state, not its Enabled state, so a
            // checked but disabled box still enables it.
            AdhocSelectionDelimiter_Label.Enabled = (AllowMultipleAdhocSelections_CheckBox.Checked);
            AdhocSelectionDelimiter_TextBox.Enabled = (AllowMultipleAdhocSelections_CheckBox.Checked);
            DisplayTextRowCount_Label.Enabled = (DisplayAllowWrapping_CheckBox.Checked);
            DisplayTextRowCount_TextBox.Enabled = (DisplayAllowWrapping_CheckBox.Checked);
        }

        private void FieldName_TextBox_Leave(object sender, EventArgs e)
        {
            // The title shows a 1-based field number: _currentFieldIndex 0 appears as "Field 1".
            Text = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Properties for Field {_currentFieldIndex + 1} ({FieldName_TextBox.Text})";
        }
        private void HitFillMinimum_TextBox_Leave(object sender, EventArgs e)
        {
            // Each hit-fill box is reformatted on leave with 2 passed to FormatStringNumericValue;
            // the border and minimum-size boxes pass 0.
            HitFillMinimum_TextBox.Text = FormatStringNumericValue(HitFillMinimum_TextBox.Text, 2, string.Empty);
        }

        private void HitFillQuestionable_TextBox_Leave(object sender, EventArgs e)
        {
            HitFillQuestionable_TextBox.Text = FormatStringNumericValue(HitFillQuestionable_TextBox.Text, 2, string.Empty);
        }

        private void HitFillMaximum_TextBox_Leave(object sender, EventArgs e)
        {
            HitFillMaximum_TextBox.Text = FormatStringNumericValue(HitFillMaximum_TextBox.Text, 2, string.Empty);
        }

        private void Border_TextBox_Leave(object sender, EventArgs e)
        {
            Border_TextBox.Text = FormatStringNumericValue(Border_TextBox.Text, 0, string.Empty);
        }

        private void UseTemplateLevelDefaults_CheckBox_CheckedChanged_1(object sender, EventArgs e)
        {
            // When template-level defaults are used, every field-level hit/miss threshold and
            // value box is disabled. Their contents are left as they are.
            bool isEnabled = !UseTemplateLevelDefaults_CheckBox.Checked;
            HitFillMaximum_Label.Enabled = isEnabled;
            HitFillMaximum_TextBox.Enabled = isEnabled;
            HitFillMinimum_Label.Enabled = isEnabled;
            HitFillMinimum_TextBox.Enabled = isEnabled;
            HitFillQuestionable_Label.Enabled = isEnabled;
            HitFillQuestionable_TextBox.Enabled = isEnabled;
            Border_Label.Enabled = isEnabled;
            Border_TextBox.Enabled = isEnabled;
            HitValue_Label.Enabled = isEnabled;
            HitValue_TextBox.Enabled = isEnabled;
            MissValue_Label.Enabled = isEnabled;
            MissValue_TextBox.Enabled = isEnabled;
            NAValue_Label.Enabled = isEnabled;
            NAValue_TextBox.Enabled = isEnabled;
        }

        private void OCRLanguages_ListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // The item is deselected so the green or transparent back colour is not covered by the
            // selection highlight.
            e.Item.Selected = false;

            if (e.Item.Checked)
            {
                e.Item.BackColor = Color.LightGreen;
            }
            else
            {
                e.Item.BackColor = Color.Transparent;
            }
        }
    #endregion

        /// <summary>
        /// Handle the user changing the EDRMS Alternative setting in the settings tab.
        /// </summary>
        /// <remarks>
        /// The process for this is:
        ///   1 - Find the integration that is associated with the key
        ///   2 - If an integration is found, apply the optional settings for that connection
        ///   3 - If the prefix value is found, we'll apply that too.
        /// </remarks>
        private void AlternativeEDRMS_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The guard keeps selection changes made while the form loads from reloading
                // integration settings.
                if (!_isLoading)
                {
                    // Select the last visible tab
                    _currentTab = SelectedTabBackwardsCompatibility_Enum.AlternativeEDRMS_Tab;

                    // User has just selected a new connection type from the dropdown in the Settings tab.
                    // As well as clean up the PropertyGrid, we'll need to attempt to find an IIntegration associated with the name, 
                    // apply the settings to the property grid and then any prefix value found

                    string integrationName = (string)AlternativeEDRMS_ComboBox.SelectedValue;

                    LoadIntegrationSettings(integrationName);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Browsing works only while the grid is editing the alternative settings. The OAuth token
        /// property opens the authentication dialog owned by this form. Prefixed settings go to the
        /// integration's browse handler with the prefix removed by Substring.
        /// </summary>
        private void ConnectionSettings_PropertyGrid_PropertyBrowsing(string property_id, ref string current_value, ref bool cancel_change)
        {
            try
            {
                if (!_isLoading)
                {
                    if (_currentIntegration != null)
                    {
                        if (_currentConnectionSettings == _alternativeConnectionSettings)
                        {
                            _logger.LogInformation($"Browsing connection setting '{property_id}'");

                            if (property_id == MANAGE_OAUTH_TOKEN_PROPERTY_ID)
                            {
                                _authenticationPresenter.ShowDialog(this);
                            }
                            else if (property_id.StartsWith(CONNECTION_SETTING_PREFIX))
                            {
                                string id = property_id.Substring(CONNECTION_SETTING_PREFIX.Length);

                                // Copies unsaved grid edits into the alternative settings before
                                // the integration sees them.
                                IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(ConnectionSettings_PropertyGrid, _alternativeConnectionSettings, _logger, CONNECTION_SETTING_PREFIX);

                                _currentIntegration.ConnectionSettingBrowsing(CreateIntegrationContext(), _alternativeConnectionSettings, id, ref current_value, ref cancel_change);

                                // Writes back values the integration changed, located by the full
                                // prefixed property id.
                                IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(ConnectionSettings_PropertyGrid, _alternativeConnectionSettings, _logger, CONNECTION_SETTING_PREFIX, _alternativeConnectionSettings.IndexOf(property_id));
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

        private void ConnectionSettings_PropertyGrid_PropertyChanging(string property_id, ref string new_value, string previous_value, ref bool cancel_change)
        {
            try
            {
                if (!_isLoading)
                {
                    if (_currentIntegration != null)
                    {
                        _logger.LogDebug($"Changing connection setting '{property_id}'");

                        // A profile change is handled on its own and returns early, skipping the
                        // per-setting path below.
                        if (property_id == CONNECTION_PROFILE_PROPERTY_ID)
                        {
                            // While editing the alternative settings, the grid values are saved
                            // against the current field's container before the profile switches,
                            // so edits to the old profile are kept.
                            if (_currentConnectionSettings == _alternativeConnectionSettings)
                            {
                                IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(ConnectionSettings_PropertyGrid, _alternativeConnectionSettings, _logger, CONNECTION_SETTING_PREFIX);

                                ConnectionSettingsContainer container = new ConnectionSettingsContainerBuilder().ForKfiField(CurrentField);

                                _currentIntegration.SaveConnectionSettings(CreateIntegrationContext(), container, _alternativeConnectionSettings);
                            }

                            // Removes all prefixed connection properties so the new profile's
                            // properties do not mix with the old ones.
                            RemoveConnectionProperties();

                            // Falls back to None when the profile map is missing or does not
                            // contain new_value; for example, an unknown name loads the None
                            // profile's properties.
                            var incoming_value = ConnectionProfileItem.None;
                            if (_connectionProfileItems != null)
                            {
                                if (!_connectionProfileItems.TryGetValue(new_value, out incoming_value))
                                {
                                    incoming_value = ConnectionProfileItem.None;
                                }
                            }

                            LoadAlternativeIntegrationConnectionProperties(incoming_value);

                            return;
                        }

                        if (_currentConnectionSettings == _alternativeConnectionSettings)
                        {
                            // Other prefixed settings are passed to the integration with previous
                            // and proposed values. The integration may rewrite new_value or cancel
                            // the change.
                            if (property_id.StartsWith(CONNECTION_SETTING_PREFIX))
                            {
                                string id = property_id.Substring(CONNECTION_SETTING_PREFIX.Length);

                                IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(ConnectionSettings_PropertyGrid, _alternativeConnectionSettings, _logger, CONNECTION_SETTING_PREFIX);

                                _currentIntegration.ConnectionSettingChanging(CreateIntegrationContext(), _alternativeConnectionSettings, id, previous_value, ref new_value, ref cancel_change);

                                IntegrationManagerPropertyGridUtil.UpdateSettingsInPropertyGrid(ConnectionSettings_PropertyGrid, _alternativeConnectionSettings, _logger, CONNECTION_SETTING_PREFIX, _alternativeConnectionSettings.IndexOf(property_id));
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
        /// After a prefixed setting changes, the alternative settings are refreshed from the grid,
        /// then the authentication options are rebuilt to match the new values.
        /// </summary>
        private void ConnectionSettings_PropertyGrid_PropertyChanged(string property_id, string new_value)
        {
            if (!_isLoading)
            {
                if (_currentIntegration != null)
                {
                    if (property_id.StartsWith(CONNECTION_SETTING_PREFIX))
                    {
                        if (_currentConnectionSettings == _alternativeConnectionSettings)
                        {
                            IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(ConnectionSettings_PropertyGrid, _alternativeConnectionSettings, _logger, CONNECTION_SETTING_PREFIX);

                            RefreshAuthenticationOptions();
                        }
                    }
                }
            }
        }

        private void RemoveConnectionProperties()
        {
            try
            {
                // Snapshots the matching properties with ToList before deleting, so the collection
                // is not modified while it is being enumerated. Properties without the prefix,
                // such as the profile selector, stay in place.
                ConnectionSettings_PropertyGrid.Properties.Where(p => p.Id.StartsWith(CONNECTION_SETTING_PREFIX))
                                                 .ToList()
                                                 .ForEach(p => ConnectionSettings_PropertyGrid.Properties.DeleteProperty(p.Id));
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private void FieldImageMinSizeInBytes_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Restricts the minimum size to digit keystrokes.
            FormUtil.AllowDigitsOnly(sender, e, false);
        }

        private void FieldImageMinSizeInBytes_TextBox_Leave(object sender, EventArgs e)
        {
            // Reformats the minimum size on leave with 0 passed to FormatStringNumericValue, as
            // with the border box.
            FieldImageMinSizeInBytes_TextBox.Text = FormatStringNumericValue(FieldImageMinSizeInBytes_TextBox.Text, 0, string.Empty);
        }
}
