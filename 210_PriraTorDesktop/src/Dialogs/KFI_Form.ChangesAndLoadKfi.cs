/*
 * Reads a KFI working copy (_kfiCopy) into the dialog's controls and writes edited control values
 * back into it. LoadKFI fills the template, integration, grid, output property grid, messages,
 * viewer and exception controls while _isLoading is set, then clears _kfiSettingsChanged.
 * ApplyRowData, CopyFieldData and SaveTemplatePage copy grid and text box values into _kfiCopy,
 * and set _kfiSettingsChanged only when a value really differs.
 * IntegrationConnectionSettingsHaveChanged compares the integration settings stored for the KFI
 * with those being edited in Plugins_PropertyGrid. SelectIndexFile switches the output grid
 * between index files, with _selectedIndexFile as the shared cursor and -1 meaning no index file
 * is selected.
 */
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Collections;
using PriraTor.Collections.Extensions;
using PriraTor.Core;
using PriraTor.Core.Integrations;
using Drarivan.NotateXpressSdk;
using PriraTor.Windows.WinForms;
using PriraTor.Windows.WinForms.Extensions;
using PriraTor.Configuration;
using PriraTor.Desktop.Jobs.Kfis;
using PriraTor.Images;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Recognition;
using PriraTor.Desktop.Images.ImageXpress;
using PriraTor.Configuration.Models;
using System.Runtime.InteropServices;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Core.Sdk;
using PriraTor.Desktop.Support;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Dialogs
{
    partial class KFI_Form
    {
        #region edrms

        /// <summary>
        /// Reloads the connection settings stored for _kfiCopy through the current integration and
        /// uses them as the baseline. It then pulls the edited values out of Plugins_PropertyGrid
        /// into _currentConnectionSettings and lets IntegrationManager compare the two sets. With
        /// no current integration it reports no change. Extracting from the grid updates
        /// _currentConnectionSettings as a side effect of this check.
        /// </summary>
        private bool IntegrationConnectionSettingsHaveChanged()
        {
            try
            {
                if (_currentIntegration != null)
                {
                    var gc = new ConnectionSettingsContainerBuilder();

                    var cs = gc.ForKfi(_kfiCopy);

                    // s1 is the baseline built from the KFI's stored container, not from the
                    // property grid, so the comparison below is stored versus edited.
                    var s1 = _currentIntegration.LoadConnectionSettings(CreateIntegrationContext(), cs, true);

                    // extract edrms settings from property grid

                    IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(Plugins_PropertyGrid, _currentConnectionSettings, _logger);

                    // now check if we have changed

                    return IntegrationManager.SettingsHaveChanged(s1, _currentConnectionSettings, _logger);
                }

                return false;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());

                // Any failure while loading or comparing is reported as a change, so callers treat
                // the settings as modified rather than unchanged.
                return true;
            }

        }
        #endregion

        /// <summary>
        /// Applies each grid row to the field with the same index. The loop stops one short of
        /// RowCount, so the grid's last row is never applied. With zero or one rows nothing runs.
        /// </summary>
        private void CopyFieldData()
        {
            for (int i = 0; i < Fields_DataGridView.RowCount - 1; ++i)
            {
                ApplyRowData(i);
            }
        }

        /// <summary>
        /// Copies the name, default value and mandatory cells of one grid row into the matching
        /// KfiFieldConfiguration, and flags _kfiSettingsChanged only when one of them differs. Rows
        /// whose index is at or past the end of _kfiCopy.Fields are ignored. Exceptions are logged
        /// and swallowed, so one bad row does not stop CopyFieldData from applying the rows after
        /// it.
        /// </summary>
        private void ApplyRowData(int field_index)
        {
            try
            {
                if (field_index < _kfiCopy.Fields.Count)
                {
                    KfiFieldConfiguration field = _kfiCopy.Fields[field_index];

                    // The name is compared untrimmed but stored trimmed. A cell holding " Total"
                    // against a field named "Total" counts as a change, and "Total" is written
                    // back. A null DefaultValue compares equal to an empty cell, so null versus
                    // blank is not a change.
                    if (field.Name != Fields_DataGridView.Rows[field_index].Cells[FIELD_NAME_COLUMN_INDEX].FormattedValue.ToString() ||
                        (field.DefaultValue ?? string.Empty) != Fields_DataGridView.Rows[field_index].Cells[DEFAULT_VALUE_COLUMN_INDEX].FormattedValue.ToString() ||
                        field.IsMandatory != (Fields_DataGridView.Rows[field_index].Cells[MANDATORY_COLUMN_INDEX].FormattedValue.ToString().Trim() == "Yes"))
                    {
                        // Once any of the three differs, all three are overwritten. After this a
                        // null DefaultValue becomes an empty string, and IsMandatory is true only
                        // for the exact trimmed text "Yes".
                        field.Name = Fields_DataGridView.Rows[field_index].Cells[FIELD_NAME_COLUMN_INDEX].FormattedValue.ToString().Trim();
                        field.DefaultValue = Fields_DataGridView.Rows[field_index].Cells[DEFAULT_VALUE_COLUMN_INDEX].FormattedValue.ToString().Trim();
                        field.IsMandatory = Fields_DataGridView.Rows[field_index].Cells[MANDATORY_COLUMN_INDEX].FormattedValue.ToString().Trim() == "Yes";

                        _kfiSettingsChanged = true;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Writes the alignment choice and the two point thresholds into the template page at
        /// CurrentPageIndex. An index of -1 means no page is selected, and the method does nothing.
        /// The wait cursor is restored in finally, even when the check or the write throws.
        /// </summary>
        private void SaveTemplatePage()
        {
            if (CurrentPageIndex == -1)
            {
                return;
            }

            var index = CurrentPageIndex;
            // CurrentPageIndex must address an existing entry of TemplatePages, because this
            // lookup runs before the try block.
            var template_page = _kfiCopy.TemplatePages[index];

            try
            {
                Cursor = Cursors.WaitCursor;

                // Check if any settings have actually been modified
                bool has_page_changes = TemplatePageSettingsModified(template_page);

                // Nothing is written unless TemplatePageSettingsModified finds a difference. When
                // it does, a checked registration-points radio button maps to
                // AlignmentRegistrationPoints, and any other state maps to NoAlignment.
                if (has_page_changes)
                {
                    // extract the set page alignment type
                    var alignment_type = AlignmentUseRegoPoints_RadioButton.Checked ?
                        TemplateAlignmentTypes.AlignmentRegistrationPoints :
                        TemplateAlignmentTypes.NoAlignment;

                    // Apply all changes
                    template_page.TemplateAlignmentType = alignment_type;
                    // These conversions use the same fallbacks as the comparison in
                    // TemplatePageSettingsModified (1 and 0), so the stored values are parsed
                    // exactly as they were compared.
                    template_page.MinimumPoints = ToInt32(MinimumPointsRequired_TextBox.Text, 1);
                    template_page.MinimumFormRecognitionPoints = ToInt32(MinimumFormRecognitionPoints_TextBox.Text, 0);

                    _kfiSettingsChanged = true;
                    _logger.LogInformation("Page settings saved successfully");
                }
                else
                {
                    _logger.LogInformation("No page settings changes detected - skipping save");

                    // No need to show message box when no changes are detected
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
        
        /// <summary>
        /// Reports whether the alignment radio buttons or either point text box differ from the
        /// page's stored values. All three checks are computed first, and the first difference
        /// found, in alignment, minimum points, form points order, is logged. With no page or no
        /// loaded template image it returns false, so SaveTemplatePage saves nothing. An exception
        /// also returns false, which again means nothing is saved.
        /// </summary>
        private bool TemplatePageSettingsModified(KfiTemplatePageConfiguration template_page)
        {
            try
            {
                // Only check if there's a template image
                if (template_page == null || Template_ImageXView.Image == null)
                {
                    return false;
                }
                
                // Check alignment type using the actual enum values
                bool alignment_changed = TemplateAlignmentTypeChanged(template_page);
                
                // Check minimum points
                bool min_points_changed = template_page.MinimumPoints != ToInt32(MinimumPointsRequired_TextBox.Text, 1);
                
                // Check minimum form recognition points
                bool min_form_points_changed = template_page.MinimumFormRecognitionPoints != ToInt32(MinimumFormRecognitionPoints_TextBox.Text, 0);
                
                // Return true if any setting changed
                if (alignment_changed)
                {
                    _logger.LogInformation("Template page alignment type changed");
                    return true;
                }
                
                if (min_points_changed)
                {
                    _logger.LogInformation("Template page minimum points changed");
                    return true;
                }
                
                if (min_form_points_changed)
                {
                    _logger.LogInformation("Template page minimum form points changed");
                    return true;
                }
                
                return false;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }
        
        // Helper method to check alignment type
        private bool TemplateAlignmentTypeChanged(KfiTemplatePageConfiguration template_page)
        {
            // Returns true when the radio button for the stored alignment type is not checked. For
            // example, a stored NoAlignment with AlignmentNone unchecked is a change. A stored
            // type other than these two values always yields false.
            return (template_page.TemplateAlignmentType == TemplateAlignmentTypes.NoAlignment && !AlignmentNone_RadioButton.Checked) ||
                   (template_page.TemplateAlignmentType == TemplateAlignmentTypes.AlignmentRegistrationPoints && !AlignmentUseRegoPoints_RadioButton.Checked);
        }

        /// <summary>
        /// Fills every tab of the dialog from _kfiCopy. _isLoading stays true until after the try
        /// block, and it is cleared even when an exception was logged. _kfiSettingsChanged is reset
        /// only at the end of a successful load, so a load that fails partway keeps the flag's
        /// earlier value.
        /// </summary>
        private void LoadKFI()
        {
            // load KFI details

            _logger.LogInformation($"Loading KFI '{_kfiCopy.Name}', Uid={_kfiCopy.Meta.Uid}");

            _kfiFieldPositionsAltered = false;
            _kfiChanged = true;

            _isLoading = true;

            try
            {
                // A fresh authentication presenter is bound to this KFI's Uid on each load.
                _authenticationPresenter = new IntegrationAuthenticationDialogPresenter(_appContext.ConnectorServices, _kfiCopy.Meta.Uid, _logger);

                // load field values

                TemplateName_TextBox.Text = _kfiCopy.GetTemplatePath(_appContext) ?? string.Empty;
                ChooseTemplateBrowse_Button.Enabled = true;
                // The reset button is enabled only when a template path exists. An empty path
                // takes the branch below, which hides the alignment options and clears the page
                // list.
                ResetTemplate_Button.Enabled = !string.IsNullOrEmpty(TemplateName_TextBox.Text);

                if (string.IsNullOrEmpty(TemplateName_TextBox.Text))
                {
                    PageAlignmentOptions_GroupBox.Visible = false;
                    TemplatePageNumber_ComboBox.Items.Clear();
                }
                else
                {
                    // load template image

                    if (!string.IsNullOrEmpty(_debugImageFilePath))
                    {
                        // A debug image path, when set, is shown in full. Otherwise only the
                        // template's file name is shown.
                        ImagePath_Label.Text = _debugImageFilePath;
                    }
                    else
                    {
                        ImagePath_Label.Text = Path.GetFileName(TemplateName_TextBox.Text);
                    }

                    PageAlignmentOptions_GroupBox.Visible = true;

                    // Adding a default page when none exist guarantees that TemplatePages has an
                    // entry for index 0, which is the page selected just below.
                    if (_kfiCopy.TemplatePages.Count == 0)
                    {
                        _kfiCopy.TemplatePages.Add(new KfiTemplatePageConfiguration());
                    }

                    // page number

                    FillTemplatePageNumberComboBox(false);

                    TemplatePageNumber_ComboBox.SelectedIndex = 0;
                }
                
                // integration plugins

                var edrms_id = _kfiCopy.EdrmsIntegrationType ?? string.Empty;

                // A stored "(none)" is normalised to an empty string so it matches the value of
                // the none item built below, which displays "(none)" but carries "".
                if (string.Equals(edrms_id, "(none)", StringComparison.CurrentCultureIgnoreCase))
                {
                    edrms_id = "";
                }

                var none_integration_item = new ValueBackedComboBoxItem<string>("(none)", "");
                var edrms_items = IntegrationManagerPropertyValueBackedComboBoxUtil.GetIntegrationsComboBoxItems(
                    _appContext.Integrations, IntegrationFilters.Edrms, edrms_id, allowNone: true, none_integration_item: none_integration_item);

                EDRMS_ComboBox.DisplayMember = "Name";
                EDRMS_ComboBox.ValueMember = "Value";
                // DisplayMember and ValueMember are set before DataSource, so the combo binds its
                // items with Name as the text and Value as the key.
                EDRMS_ComboBox.DataSource = edrms_items;
                // The item is matched case-insensitively on its value. If no item carries the
                // stored id, the none item is selected instead.
                EDRMS_ComboBox.SelectedItem = edrms_items.FirstOrDefault(item => string.Equals(item.Value, edrms_id, StringComparison.CurrentCultureIgnoreCase)) ?? none_integration_item;

                // integration settings grid
                
                LoadEDRMSTab();

                // fields grid

                RefreshFieldsGrid();

                // output grid

                RefreshOmrGrid();

                EnableGroupZoneOmrNAValues_CheckBox.Checked = _kfiCopy.EnableGroupZoneOmrNAValues;

                // output property grid

                Output_PropertyGrid.Clear();

                // The license label is only ever shown here, for Lite or Pro evaluation licenses.
                // It is not hidden on other licenses.
                if (_appContext.License.IsLite || _appContext.License.IsProEvaluation)
                {
                    LicenseStatus_Label.Visible = true;
                }

                // Removes the entries between item 0 and the separator, which are the index file
                // items from an earlier load. For example, with [0: first, 1: A, 2: B, 3:
                // separator], item 1 is removed twice until the separator sits at index 1.
                while (IndexFile_DropDownButton.IndexOf(_indexFileMenuSeparator) > 1)
                {
                    IndexFile_DropDownButton.RemoveItem(1);
                }

                if (_kfiCopy.IndexFiles.Count > 0)
                {
                    // Setting -1 here makes SelectIndexFile(0) further down both save nothing for
                    // a previous file and not return early on an equal index.
                    _selectedIndexFile = -1;
                    Enumerable.Range(0, _kfiCopy.IndexFiles.Count).ToList().ForEach(i => AddIndexFileMenu(i));
                    _indexFileMenuSeparator.Visible = true;
                    _deleteIndexFileMenuItem.Visible = true;

                    IndexFile_DropDownButton.PrimaryItem = 0;
                }
                else
                {
                    _indexFileMenuSeparator.Visible = false;
                    _deleteIndexFileMenuItem.Visible = false;
                    // With no index files, the add item becomes the primary action, item 0 is
                    // hidden and the delete item and separator are hidden.
                    IndexFile_DropDownButton.PrimaryItem = IndexFile_DropDownButton.IndexOf(_addIndexFileMenuItem);
                    IndexFile_DropDownButton.HideItem(0);
                    _selectedIndexFile = -1;
                }

                // A default index file configuration is created only so the encoding property can
                // show its default encoding name.
                KfiIndexFileConfiguration index_file_defaults = new KfiIndexFileConfiguration();

                // The index file properties are registered here with default values. The selected
                // file's own values are loaded into them afterwards by SelectIndexFile(0), which
                // must therefore run after this block.
                Output_PropertyGrid.AddCategory(INDEX_FILE_SETTINGS_ID, INDEX_FILE_SETTINGS_DESCRIPTION, string.Empty);
                Output_PropertyGrid.AddLookupProperty(FILE_FORMAT_ID, INDEX_FILE_SETTINGS_ID, FILE_FORMAT_DESCRIPTION, INDEX_FILE_FORMATS[0], INDEX_FILE_FORMATS, INDEX_FILE_FORMATS[0], true, FILE_FORMAT_NAME);
                // Only the Ascii and Unicode encodings are offered, by their display names from
                // _encodingMapper.
                var encoding_names = _encodingMapper.Lookup(IndexFileEncoding.Ascii, IndexFileEncoding.Unicode).ToArray();
                var default_encoding_name = _encodingMapper[index_file_defaults.TextEncoding];
                Output_PropertyGrid.AddLookupProperty(FILE_ENCODING_ID, INDEX_FILE_SETTINGS_ID, FILE_ENCODING_DESCRIPTION, default_encoding_name, encoding_names, default_encoding_name, true, FILE_ENCODING_NAME);
                Output_PropertyGrid.AddTextProperty(FILE_EXTENSION_ID, INDEX_FILE_SETTINGS_ID, FILE_EXTENSION_DESCRIPTION, string.Empty, "txt", TextBoxValidations.None, FILE_EXTENSION_NAME);
                Output_PropertyGrid.AddCheckBoxProperty(FILE_ENABLED_ID, INDEX_FILE_SETTINGS_ID, FILE_ENABLED_DESCRIPTION, true, true, "true", "false", FILE_ENABLED_NAME);
                Output_PropertyGrid.Properties.AddButtonProperty(FILE_CONDITION_ID, INDEX_FILE_SETTINGS_ID, FILE_CONDITION_DESCRIPTION, "Edit", FILE_CONDITION_NAME, true);

                Output_PropertyGrid.AddCheckBoxProperty(USE_CUSTOM_FORMAT_ID, INDEX_FILE_SETTINGS_ID, USE_CUSTOM_FORMAT_DESCRIPTION, false, false, "true", "false", USE_CUSTOM_FORMAT_NAME);
                // The CSV options take USE_CUSTOM_FORMAT_ID as their parent instead of the
                // category, so they sit under the custom format checkbox, which is expanded below.
                Output_PropertyGrid.AddTextProperty(CSV_SEPARATOR_ID, USE_CUSTOM_FORMAT_ID, CSV_SEPARATOR_DESCRIPTION, string.Empty, ",", TextBoxValidations.None, CSV_SEPARATOR_NAME);
                Output_PropertyGrid.AddCheckBoxProperty(CSV_APPLY_QUOTES_ID, USE_CUSTOM_FORMAT_ID, CSV_APPLY_QUOTES_DESCRIPTION, false, false, "true", "false", CSV_APPLY_QUOTES_NAME);
                Output_PropertyGrid.AddTextProperty(CSV_GROUP_SEPARATOR_ID, USE_CUSTOM_FORMAT_ID, CSV_GROUP_SEPARATOR_DESCRIPTION, string.Empty, ",", TextBoxValidations.None, CSV_GROUP_SEPARATOR_NAME);
                Output_PropertyGrid.AddCheckBoxProperty(CSV_LEGACY_FIXES_ID, USE_CUSTOM_FORMAT_ID, CSV_LEGACY_FIXES_DESCRIPTION, false, false, "true", "false", CSV_LEGACY_FIXES_NAME);
                Output_PropertyGrid.AddCheckBoxProperty(CSV_USE_UPLOAD_HEADERS_ID, USE_CUSTOM_FORMAT_ID, CSV_USE_UPLOAD_HEADERS_DESCRIPTION, false, false, "true", "false", CSV_USE_UPLOAD_HEADERS_NAME);
                Output_PropertyGrid.AddCheckBoxProperty(CSV_FIXED_WIDTH_ID, USE_CUSTOM_FORMAT_ID, CSV_FIXED_WIDTH_DESCRIPTION, false, false, "true", "false", CSV_FIXED_WIDTH_NAME);

                Output_PropertyGrid[USE_CUSTOM_FORMAT_ID].Expanded = true;

                Output_PropertyGrid.AddCheckBoxProperty(COMBINED_OUTPUT_ID, INDEX_FILE_SETTINGS_ID, COMBINED_OUTPUT_DESCRIPTION, false, false, "true", "false", COMBINED_OUTPUT_NAME);

                Output_PropertyGrid.AddCheckBoxProperty(USE_CUSTOM_NAME_ID, INDEX_FILE_SETTINGS_ID, USE_CUSTOM_NAME_DESCRIPTION, false, false, "true", "false", USE_CUSTOM_NAME_NAME);
                // The custom name text property is nested under the use custom name checkbox in
                // the same way.
                Output_PropertyGrid.AddTextProperty(CUSTOM_NAME_ID, USE_CUSTOM_NAME_ID, CUSTOM_NAME_DESCRIPTION, string.Empty, string.Empty, TextBoxValidations.None, CUSTOM_NAME_NAME);

                Output_PropertyGrid[USE_CUSTOM_NAME_ID].Expanded = true;

                Output_PropertyGrid.AddCheckBoxProperty(IGNORE_SUB_FOLDER_ID, INDEX_FILE_SETTINGS_ID, IGNORE_SUB_FOLDER_DESCRIPTION, false, false, "true", "false", IGNORE_SUB_FOLDER_NAME);
                Output_PropertyGrid.AddBrowsableProperty(OUTPUT_FOLDER_ID, INDEX_FILE_SETTINGS_ID, OUTPUT_FOLDER_DESCRIPTION, string.Empty, string.Empty, PropertyBrowseButtons.Folders, false, OUTPUT_FOLDER_NAME);
                Output_PropertyGrid.AddCheckBoxProperty(BACKUP_ID, INDEX_FILE_SETTINGS_ID, BACKUP_DESCRIPTION, false, false, "true", "false", BACKUP_NAME);
                Output_PropertyGrid.AddCheckBoxProperty(XML_EXCLUDE_BLANKS_ID, INDEX_FILE_SETTINGS_ID, XML_EXCLUDE_BLANKS_DESCRIPTION, false, false, "true", "false", XML_EXCLUDE_BLANKS_NAME);
                // The two XPath properties use their id constant as both the id and the display
                // name.
                Output_PropertyGrid.AddTextProperty(XML_IMPORT_SOURCE_XPATH, INDEX_FILE_SETTINGS_ID, "Import elements from imported XML index file", string.Empty, string.Empty, TextBoxValidations.None, XML_IMPORT_SOURCE_XPATH);
                Output_PropertyGrid.AddTextProperty(XML_IMPORT_TARGET_XPATH, INDEX_FILE_SETTINGS_ID, "Import elements from imported XML into output index file", string.Empty, string.Empty, TextBoxValidations.None, XML_IMPORT_TARGET_XPATH);

                if (_kfiCopy.IndexFiles.Count > 0)
                {
                    // Runs only when index files exist, and after every index file property is in
                    // the grid, so loading the first file's values has properties to fill.
                    SelectIndexFile(0);
                }

                // The discard index file property is visible only when discarding is already
                // enabled on the KFI.
                Output_PropertyGrid.AddCheckBoxProperty(DISCARD_INDEX_FILE_ID, INDEX_FILE_SETTINGS_ID, DISCARD_INDEX_FILE_DESCRIPTION, _kfiCopy.DiscardKfiOutputFile, false, "true", "false", "Discard");
                Output_PropertyGrid[DISCARD_INDEX_FILE_ID].Visible = _kfiCopy.DiscardKfiOutputFile;

                Output_PropertyGrid.AddCategory(DOCUMENT_SETTINGS_ID, DOCUMENT_SETTINGS_DESCRIPTION, string.Empty);
                Output_PropertyGrid.AddCheckBoxProperty(DISCARD_DOCUMENT_ID, DOCUMENT_SETTINGS_ID, DISCARD_DOCUMENT_DESCRIPTION, _kfiCopy.DiscardKfiOutputImage, false, "true", "false", "Discard");
                Output_PropertyGrid.AddCheckBoxProperty(BACKUP_DELETED_DOCUMENT_ID, DOCUMENT_SETTINGS_ID, BACKUP_DELETED_DOCUMENT_DESCRIPTION, _kfiCopy.RetainDeletedImages, true, "true", "false", BACKUP_DELETED_DOCUMENT_NAME);
                Output_PropertyGrid.AddCheckBoxProperty(DUAL_FORMAT_DOCUMENT_ID, DOCUMENT_SETTINGS_ID, DUAL_FORMAT_DOCUMENT_DESCRIPTION, _kfiCopy.OutputBothTifFormats, false, "true", "false", DUAL_FORMAT_DOCUMENT_NAME);
                Output_PropertyGrid.AddTextProperty(FILENAME_FIELD_DELIMITER_ID, DOCUMENT_SETTINGS_ID, FILENAME_FIELD_DELIMITER_DESCRIPTION, _kfiCopy.OutputFileNameFieldDelimiter ?? string.Empty, "_", TextBoxValidations.None, FILENAME_FIELD_DELIMITER_NAME);

                Output_PropertyGrid.AddCategory(OTHER_SETTINGS_ID, OTHER_SETTINGS_DESCRIPTION, string.Empty);
                Output_PropertyGrid.AddLookupProperty(DEFAULT_COMBINED_INDEX_ID, OTHER_SETTINGS_ID, DEFAULT_COMBINED_INDEX_DESCRIPTION, GetDefaultCombinedIndexNameSource(), COMBINED_FILENAME_SOURCES, COMBINED_FILENAME_SOURCES[0], true);
                Output_PropertyGrid.AddCheckBoxProperty(SUPPRESS_MESSAGES_ID, OTHER_SETTINGS_ID, SUPPRESS_MESSAGES_DESCRIPTION, _kfiCopy.SuppressKfiMessages, true, "true", "false");
                Output_PropertyGrid.AddCheckBoxProperty(REPLACE_DATETIME_ID, OTHER_SETTINGS_ID, REPLACE_DATETIME_DESCRIPTION, _kfiCopy.ReplaceSystemDateTimeWithFileDateTimeValues, false, "true", "false");
                Output_PropertyGrid.AddCheckBoxProperty(RUN_VALIDATION_FIRST_ID, OTHER_SETTINGS_ID, RUN_VALIDATION_FIRST_DESCRIPTION, _kfiCopy.RunFieldValidationFirst, false, "true", "false");

                // upload

                var save_upload = _kfiCopy.Upload.Name;

                // A non-empty upload name that is not in the configured uploads triggers a
                // warning, and the upload shown in the grid is cleared. A null or empty name skips
                // the check.
                if (save_upload != null && save_upload != string.Empty && !_appContext.AppConfig.Uploads.ContainsName(save_upload))
                {
                    LoggingNotification.LogWarningAndShowUser($"The upload '{save_upload}' referenced by this KFI no longer exists. To resolve this the upload setting has been cleared");

                    save_upload = string.Empty;
                }

                // The options start with an empty entry for no upload, followed by the configured
                // upload names in natural sort order.
                var upload_options = (new string[] { "" }).Concat(_appContext.AppConfig.Uploads.Names.NaturalSort()).ToArray();
                Output_PropertyGrid.AddLookupProperty(UPLOAD_ID, OTHER_SETTINGS_ID, UPLOAD_DESCRIPTION, save_upload, upload_options, string.Empty, true);

                var save_kfi = _kfiCopy.Kfi2.Name;

                // The secondary KFI reference gets the same check: a missing name is reported and
                // cleared, and the options below begin with an empty entry.
                if (save_kfi != null && save_kfi != string.Empty && !_appContext.AppConfig.Kfis.ContainsName(save_kfi))
                {
                    LoggingNotification.LogWarningAndShowUser($"The KFI '{save_kfi}' referenced by this KFI no longer exists. To resolve this the secondary KFI setting has been cleared");

                    save_kfi = string.Empty;
                }

                var kfi_options = (new string[] { "" }).Concat(_appContext.AppConfig.Kfis.Names.NaturalSort()).ToArray();
                Output_PropertyGrid.AddLookupProperty(SECONDARY_KFI_ID, OTHER_SETTINGS_ID, SECONDARY_KFI_DESCRIPTION, save_kfi, kfi_options, string.Empty, true);

                // messages tab

                DisplayGroupNames_CheckBox.Checked = _kfiCopy.DisplayGroupNames;
                MaintainViewedPage_CheckBox.Checked = _kfiCopy.MaintainViewedPage;
                HighlightQuestionableValues_CheckBox.Checked = _kfiCopy.HighlightQuestionableValues;
                ShowHiddenFields_CheckBox.Checked = _kfiCopy.ShowHiddenFieldsFirstDocumentOnly;

                FormUtil.SafeComboBoxTextSelect(LabelFontSize_ComboBox, _kfiCopy.LabelFontSize.ToString(), 0);
                FormUtil.SafeComboBoxTextSelect(FontSize_ComboBox, _kfiCopy.FontSize.ToString(), 0);

                // These enum values are cast straight to SelectedIndex, so each combo's item order
                // must match its enum's declaration order.
                DefaultViewerImagePosition_ComboBox.SelectedIndex = (int)_kfiCopy.DefaultViewerImagePosition;
                ProcessingMode_ComboBox.SelectedIndex = (int)_kfiCopy.KfiProcessingMode;
                SummaryFrameLocation_ComboBox.SelectedIndex = (int)_kfiCopy.SummaryFrameLocation;

                DisablePrint_CheckBox.Checked = _kfiCopy.DisableKfiPrint;
                DisableEmail_CheckBox.Checked = _kfiCopy.DisableKfiEmail;
                DisableDelete_CheckBox.Checked = _kfiCopy.DisableKfiDelete;
                DisableRoute_CheckBox.Checked = _kfiCopy.DisableKfiRoute;
                HideAddZonesButton_CheckBox.Checked = _kfiCopy.DisableAdhocOcrButton;
                HidePerformRecognitionButton_CheckBox.Checked = _kfiCopy.DisableRecognitionButton;
                DisableShowButton_CheckBox.Checked = _kfiCopy.DisableShowButton;
                SkipMarkupWhenRouting_CheckBox.Checked = _kfiCopy.SkipMarkupWhenRouting;
                IgnoreSubmitUntilLastField_CheckBox.Checked = _kfiCopy.IgnoreKfiSubmitUntilLastField;

                // viewer parameters

                EnableViewerTabControls();

                // A null job list is treated as empty. The names are sorted, filtered by
                // RedirectJobs against the app configuration, and shown with a leading blank item.
                var data_exception_jobs = RedirectJobs.FilterValidNames(_appContext.AppConfig, (_kfiCopy.DataExceptionJobs ?? new List<NamedObjectReference<JobConfiguration>>()).Select(r => r.Name).NaturalSort());
                DataExceptions_ListView.Fill(data_exception_jobs, addBlankItem: true);

                var rego_exception_jobs = RedirectJobs.FilterValidNames(_appContext.AppConfig, (_kfiCopy.RegoExceptionJobs ?? new List<NamedObjectReference<JobConfiguration>>()).Select(r => r.Name).NaturalSort());
                RegoExceptions_ListView.Fill(rego_exception_jobs, addBlankItem: true);

                // exceptions

                ExceptionOutputFiles_ComboBox.Items.Clear();
                // The list is rebuilt on every load. SelectedIndex on the next line casts
                // ExceptionOutputFiles to an int, so its enum order must match these three
                // entries.
                ExceptionOutputFiles_ComboBox.Items.AddRange(new object[] { "None", "Default Index File", "Default Index and Zone Exception Files"});

                ExceptionOutputFiles_ComboBox.SelectedIndex = (int)_kfiCopy.ExceptionOutputFiles;

                AutoRerouteDataExceptionsOnFirstError_CheckBox.Checked = _kfiCopy.AutoRerouteExceptions;
                AutoRerouteDataExceptionsOnSubmit_CheckBox.Checked = _kfiCopy.AutoRerouteExceptionsOnSubmit;
                HideZones_CheckBox.Checked = _kfiCopy.HideKfiZonesDuringProcessing;
                EmailExceptionMessages_CheckBox.Checked = _kfiCopy.EmailExceptionMessages;
                EmailExceptionAddresses_TextBox.Text = _kfiCopy.EmailExceptionAddresses ?? string.Empty;

                FormUtil.FillComboBox(ClearReuseFields_ComboBox, CLEAR_REUSE_VALUE_OPTIONS, true, false);
                // The clear-reuse combo is refilled from the option list, and the KFI's enum value
                // is turned into display text for the selection.
                FormUtil.SafeComboBoxTextSelect(ClearReuseFields_ComboBox, ClearReuseFieldEnumToName(_kfiCopy.ClearReuseValues), 0);

                AutoRerouteRegoExceptionsOnFirstError_CheckBox.Checked = _kfiCopy.AutoRouteOnPointFailure;
                AudibleAlert_CheckBox.Checked = _kfiCopy.ValidationBeep;
                // This is cleared last, after every control has been filled, so a freshly loaded
                // KFI starts out unmodified.
                _kfiSettingsChanged = false;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }

            _isLoading = false;
        }

        /// <summary>
        /// Each index file menu item carries its index in Tag, which is unboxed as an int. Senders
        /// that are not ToolStripMenuItem are ignored.
        /// </summary>
        private void SelectIndexFile_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menu_item = sender as ToolStripMenuItem;

            if (menu_item != null)
            {
                int index = (int)menu_item.Tag;

                SelectIndexFile(index);
            }
        }

        /// <summary>
        /// Saves the grid's current values into the previously selected index file, moves
        /// _selectedIndexFile, then loads the new file's values. The order matters: extracting
        /// after the index moved would write the old file's edits into the newly chosen file.
        /// Re-selecting the current index does nothing, and exceptions are logged and swallowed.
        /// </summary>
        private void SelectIndexFile(int file_index)
        {
            try
            {
                if (_selectedIndexFile == file_index)
                {
                    return;
                }

                ExtractCurrentIndexFileProperties();

                _selectedIndexFile = file_index;

                LoadCurrentIndexFileProperties();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        private void ExtractCurrentIndexFileProperties()
        {
            // An index of -1, or one past the end of IndexFiles, saves nothing. This lets LoadKFI
            // reset the selection without writing any values.
            if (_selectedIndexFile > -1 && _selectedIndexFile < _kfiCopy.IndexFiles.Count)
            {
                SaveIndexFileProperties(_kfiCopy.IndexFiles[_selectedIndexFile]);
            }
        }

        private void LoadCurrentIndexFileProperties()
        {
            // The same bounds rule applies on load: an index outside IndexFiles leaves the grid's
            // values unchanged.
            if (_selectedIndexFile > -1 && _selectedIndexFile < _kfiCopy.IndexFiles.Count)
            {
                LoadIndexFileProperties(_kfiCopy.IndexFiles[_selectedIndexFile]);
            }
        }
    }
}
