/*
 * Connects the field dialog to an optional alternative integration, and fills its combo boxes,
 * applies licence limits and moves between fields. Connection and browse settings are loaded from
 * the integration into two property grids and later pulled back out and saved onto CurrentField.
 * Several fields are shared across these steps: _currentIntegration,
 * _alternativeConnectionSettings, _currentConnectionSettings, _connectionProfileSettings,
 * _browseProvider and _browseSettings. Each save method assumes its load method has already filled
 * these for the same integration. The navigation handlers save the current field before loading
 * another, so a failed save keeps the user on the current field.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Kfis;
using PriraTor.Core.Abstractions.Recognition;
using PriraTor.Core.Common;
using PriraTor.Core.Http;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Authentication;
using PriraTor.Core.Kfis.Extensions.Config;
using PriraTor.Core.Kfis.Image;
using PriraTor.Core.Recognition.Text;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations.UI;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.Extensions;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Images.Drarivan;
using PriraTor.Kfis;
using PriraTor.Windows.WinForms.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class KFI_Field_Form : FenveTia
    {
        /// <summary>
        /// Always loads the field-level settings into _alternativeConnectionSettings, then decides
        /// which set the grid shows. With no profile, the field-level settings are shown and stay
        /// editable. With a dynamic profile, or a named profile that cannot be found, the
        /// field-level settings are shown read-only. With a named profile that resolves, that
        /// profile's own settings are shown read-only.
        /// </summary>
        private void LoadAlternativeIntegrationConnectionProperties(ConnectionProfileItem connection_profile_item)
        {
            // The dynamic profile name row is visible only while the dynamic item is selected, so
            // it is hidden again when the user switches to another profile item.
            ConnectionSettings_PropertyGrid[DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID].Visible = connection_profile_item.IsDynamic;

            var integration_context = CreateIntegrationContext();
            var connection_container_builder =
                new ConnectionSettingsContainerBuilder().ForKfiField(CurrentField);

            // These field-level settings are loaded in every branch because
            // SaveIntegrationConnectionSettings extracts grid values back into this same
            // container.
            _alternativeConnectionSettings =
                _currentIntegration.LoadConnectionSettings(integration_context, connection_container_builder);

            if (connection_profile_item.IsNone)
            {
                _currentConnectionSettings = _alternativeConnectionSettings;
            }
            else if (connection_profile_item.IsDynamic)
            {
                // The ?. means a null container skips the disabling, and null is then passed on as
                // the current settings.
                _alternativeConnectionSettings?.ToList().ForEach(setting => setting.Enabled = false);
                _currentConnectionSettings = _alternativeConnectionSettings;
            }
            else
            {
                // The lookup runs over the application's configured profiles, and an alias Uid
                // resolves to the profile it points at.
                var existing_connection_profile =
                    new ConnectionProfileLookup(_appContext.AppConfig.ConnectionProfiles).FindAndResolveAlias(connection_profile_item.Uid);

                // A profile Uid that no longer resolves falls back to the field-level settings,
                // shown read-only like the dynamic case.
                if (existing_connection_profile is null)
                {
                    _alternativeConnectionSettings?.ToList().ForEach(setting => setting.Enabled = false);
                    _currentConnectionSettings = _alternativeConnectionSettings;
                }
                else
                {
                    // _currentConnectionSettings now refers to a different object from
                    // _alternativeConnectionSettings, so RefreshAuthenticationOptions takes its
                    // clear branch for named profiles.
                    var builder = new ConnectionSettingsContainerBuilder().ForConnectionProfile(existing_connection_profile);
                    _connectionProfileSettings = _currentIntegration.LoadConnectionSettings(integration_context, builder);
                    _connectionProfileSettings?.ToList().ForEach(setting => setting.Enabled = false);
                    _currentConnectionSettings = _connectionProfileSettings;
                }
            }

            IntegrationManagerPropertyGridUtil.LoadSettingsIntoPropertyGrid(ConnectionSettings_PropertyGrid,
                _currentConnectionSettings, _logger, CONNECTION_SETTING_PREFIX, CONNECTION_CATEGORY_ID);

            // Must run after _currentConnectionSettings is assigned, because the refresh compares
            // it by reference with _alternativeConnectionSettings.
            RefreshAuthenticationOptions();
        }

        /// <summary>
        /// Removes any existing OAuth token button first, then adds it again only when an
        /// integration is loaded and the grid shows the field-level settings. That covers the none,
        /// dynamic and missing-profile cases. The presenter is loaded before IsSupported is read
        /// for the button, and it is cleared in every other case.
        /// </summary>
        private void RefreshAuthenticationOptions()
        {
            ConnectionSettings_PropertyGrid.Properties.DeleteProperty(MANAGE_OAUTH_TOKEN_PROPERTY_ID);

            if (_currentIntegration is not null && _currentConnectionSettings == _alternativeConnectionSettings)
            {
                _authenticationPresenter.Load(_currentIntegration, CreateIntegrationContext(),
                    _alternativeConnectionSettings);

                ConnectionSettings_PropertyGrid.Properties.AddButtonProperty(MANAGE_OAUTH_TOKEN_PROPERTY_ID,
                    CONNECTION_CATEGORY_ID,
                    string.Empty, "Manage", "OAuth Token", _authenticationPresenter.IsSupported);
            }
            else
            {
                _authenticationPresenter.Clear();
            }
        }

        /// <summary>
        /// Rebuilds the integration's browse-button section of the plugin grid for the current
        /// field and inserts the plugin tab. Browse state is reset to null first, so a missing
        /// integration, a missing provider or an exception leaves SaveIntegrationBrowseSettings
        /// with nothing to save.
        /// </summary>
        private void LoadIntegrationBrowseSettings(bool enable_browse, string connector_action_id)
        {
            try
            {
                var previousTab = _currentTab;
                _browseSettings = null;
                _browseProvider = null;

                if (_currentIntegration is not null)
                {
                    Plugin_GroupBox.Text = _currentIntegration.Name;
                    Plugin_TabPage.Text = _currentIntegration.Name;

                    // connector_action_id is passed by ref, so the lookup may replace it. The
                    // possibly changed id is then used for the action-type items and as the
                    // lookup's selected value.
                    _browseProvider = IntegrationManager.GetActionProviderByName(
                        _currentIntegration.KfiBrowseProviders, ref connector_action_id, _logger);

                    var browse_action_types = IntegrationManagerPropertyValueBackedComboBoxUtil
                        .GetActionTypesComboBoxItems(_currentIntegration.KfiBrowseProviders, connector_action_id);

                    Plugin_PropertyGrid.AddCheckBoxProperty(ENABLE_BROWSE, string.Empty,
                        $"Enable {_currentIntegration.Name} browse button when processing this field.", enable_browse,
                        false, "Yes", "No",
                        $"Enable {_currentIntegration.Name} Browse Button");

                    // The last argument is true only when there is more than one browse action
                    // type.
                    Plugin_PropertyGrid.Properties.AddLookupProperty(BROWSE_ACTION_TYPE, string.Empty,
                        "Select the browse action to perform", browse_action_types, "Name", "Value",
                        connector_action_id, string.Empty, true, "Action Type",
                        browse_action_types.Count > 1);

                    Plugin_PropertyGrid.AddCategory(BROWSE_CATEGORY_ID, $"{_currentIntegration.Name} browse button options", "");

                    // With no matching provider, the grid still gets the enable and action-type
                    // rows but no provider settings, and _browseSettings stays null.
                    if (_browseProvider is not null)
                    {
                        var browse_settings_builder =
                            new ActionSettingsContainerBuilder().ForKfiBrowse(CurrentField);

                        _browseSettings =
                            _browseProvider.LoadSettings(CreateIntegrationContext(), browse_settings_builder);

                        IntegrationManagerPropertyGridUtil.LoadSettingsIntoPropertyGrid(Plugin_PropertyGrid,
                            _browseSettings, _logger,
                            BROWSE_SETTING_PREFIX, BROWSE_CATEGORY_ID);
                    }

                    EnablePluginBrowseSettings(enable_browse);

                    // Places the plugin tab directly after the alternative integration tab. For
                    // example, if that tab is at index 3, the plugin tab goes to 4. If it is
                    // absent, IndexOf returns -1 and the plugin tab goes first.
                    var previousTabIndex = Main_TabControl.TabPages.IndexOf(AlternativeEDRMS_TabPage) + 1;
                    InsertOrRemoveTabPage(Plugin_TabPage, true, previousTabIndex);
                }

                // Reselects the tab that was current before the pages were changed. This also runs
                // when there is no integration.
                SelectTab(previousTab);
            }
            catch (Exception exception)
            {
                // Errors are logged only, so the dialog stays usable with whatever grid rows were
                // added before the failure.
                _logger.LogError(exception, exception.ToString());
            }
        }

        /// <summary>
        /// Writes the alternative integration choice, profile reference and field-level connection
        /// settings to CurrentField. It returns false only when an exception is caught. An empty id
        /// or the "(None)" text clears AlternativeEdrms. If an integration is chosen but
        /// _currentIntegration is null, nothing is written and the method still returns true.
        /// </summary>
        private bool SaveIntegrationConnectionSettings()
        {
            try
            {
                var selectedEdrms = AlternativeEDRMS_ComboBox.Text;
                // Maps the display name in the combo box back to an integration id, and an unknown
                // name yields empty.
                var alternative_edrms = _appContext.Integrations.NameToId(selectedEdrms);

                if (string.IsNullOrEmpty(alternative_edrms)
                    || string.Equals(selectedEdrms, "(None)", StringComparison.CurrentCultureIgnoreCase))
                {
                    CurrentField.AlternativeEdrms = string.Empty;
                }
                else if (_currentIntegration != null)
                {
                    CurrentField.AlternativeEdrms = alternative_edrms;

                    var selectedProfile = ConnectionSettings_PropertyGrid[CONNECTION_PROFILE_PROPERTY_ID].Value;
                    var dynamicProfileName = ConnectionSettings_PropertyGrid[DYNAMIC_CONNECTION_PROFILE_NAME_PROPERTY_ID].Value;
                    // The grid's selected profile value is the key into _connectionProfileItems,
                    // and the reference is built from that item plus the dynamic name row.
                    var connectionProfile = _connectionProfileItems[selectedProfile];

                    CurrentField.AlternativeIntegrationConnectionProfileReference =
                        _connectionProfilesHelper.GetReferenceFromSelection(connectionProfile, dynamicProfileName);

                    var connection_settings_builder = new ConnectionSettingsContainerBuilder().ForKfiField(CurrentField);
                    // Grid values are extracted into the field-level container, the one
                    // LoadAlternativeIntegrationConnectionProperties always filled, whichever
                    // profile the grid was showing.
                    IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(
                        ConnectionSettings_PropertyGrid, _alternativeConnectionSettings, _logger,
                        CONNECTION_SETTING_PREFIX);
                    
                    // The field builder is created after AlternativeEdrms and the profile
                    // reference are set on CurrentField, and it is then used for the save.
                    _currentIntegration.SaveConnectionSettings(CreateIntegrationContext(),
                        connection_settings_builder, _alternativeConnectionSettings);
                }

                return true;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, exception.ToString());
                return false;
            }
        }

        /// <summary>
        /// Saves browse settings only when both an integration and a browse provider were loaded,
        /// and then copies the browse flag and action id from the grid onto CurrentField. Otherwise
        /// BrowseViaPlugin is forced to false and ConnectorBrowseActionId is left unchanged. It
        /// returns false only on a caught exception.
        /// </summary>
        private bool SaveIntegrationBrowseSettings()
        {
            try
            {
                if (_currentIntegration is not null && _browseProvider is not null)
                {
                    var browse_settings_builder = new ActionSettingsContainerBuilder().ForKfiBrowse(CurrentField);

                    // Extraction must come before SaveSettings so the provider receives the grid's
                    // current values instead of the loaded ones.
                    IntegrationManagerPropertyGridUtil.ExtractSettingsFromPropertyGrid(Plugin_PropertyGrid,
                        _browseSettings,
                        _logger, BROWSE_SETTING_PREFIX);

                    _browseProvider.SaveSettings(CreateIntegrationContext(), browse_settings_builder,
                        _browseSettings);

                    CurrentField.BrowseViaPlugin = GetBrowseViaPlugin();
                    CurrentField.ConnectorBrowseActionId = Plugin_PropertyGrid[BROWSE_ACTION_TYPE].Value;
                }
                else
                {
                    CurrentField.BrowseViaPlugin = false;
                }

                return true;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, exception.ToString());
                return false;
            }
        }

        private void FillUseOutputFieldFormFilterComboBox()
        {
            // Clears the list first so repeated calls do not duplicate the two entries.
            UseOutputFieldFormFilter_ComboBox.Items.Clear();
            UseOutputFieldFormFilter_ComboBox.Items.Add(NEGATE_NONE);
            UseOutputFieldFormFilter_ComboBox.Items.Add("99 99999999");
        }

        private void FillIncrementFromFieldComboBox()
        {
            // The none entry comes first and the previous numbered field names follow. The stored
            // FieldToAddToReusePreviousValue is used directly as the list position, so the order
            // must match how that value is saved.
            FormUtil.FillComboBox(IncrementFromField_ComboBox, NONE_ARRAY);
            FormUtil.FillComboBox(IncrementFromField_ComboBox, _previousNumberedFieldNames, false, false);
            IncrementFromField_ComboBox.SelectedIndex = CurrentField.FieldToAddToReusePreviousValue;
        }

        /// <summary>
        /// Binds value-backed items so the selected value, not the position, maps to
        /// PositionRelativeToZone. 0 is "(none)" and the previous numbered fields take values 1, 2,
        /// 3 in order.
        /// </summary>
        private void FillPositionRelativeToZoneComboBox()
        {
            var itemList = new List<ValueBackedComboBoxItem<int>>();
            itemList.Add(new ValueBackedComboBoxItem<int>("(none)", 0));
            var itemIndex = 1;

            foreach (var numberedFieldName in _previousNumberedFieldNames)
            {
                itemList.Add(new ValueBackedComboBoxItem<int>(numberedFieldName, itemIndex++));
            }

            // A stored reference past the current field gets a placeholder item so the saved value
            // is kept and still selectable. For example, with Index 2 and a stored value of 5, the
            // log says "Field '3. Name' references field 5" and the item "5. ** Invalid Field
            // Selection **" is added with value 5.
            if (CurrentField.PositionRelativeToZone > CurrentField.Index)
            {
                _logger.LogWarning(string.Format("Field '{0}. {1}' references field {2} which does not exist",
                    CurrentField.Index + 1, CurrentField.Name, CurrentField.PositionRelativeToZone));
                itemList.Add(new ValueBackedComboBoxItem<int>(
                    string.Format("{0}. ** Invalid Field Selection **", CurrentField.PositionRelativeToZone),
                    CurrentField.PositionRelativeToZone));
            }

            // DisplayMember and ValueMember are set before DataSource, and SelectedValue is
            // assigned after binding so it matches against the item values.
            PositionRelativeToZone_ComboBox.DisplayMember = "Name";
            PositionRelativeToZone_ComboBox.ValueMember = "Value";
            PositionRelativeToZone_ComboBox.DataSource = itemList;
            PositionRelativeToZone_ComboBox.SelectedValue = CurrentField.PositionRelativeToZone;
        }

        /// <summary>
        /// Builds the previous-value source list: special sources first, each carrying its
        /// PreviousValue enum value cast to int, then the previous numbered fields with values from
        /// 1 upward. It binds the list by value, then refills the image file name combo.
        /// </summary>
        private void FillPreviousZoneComboBoxes()
        {
            var itemList = new List<ValueBackedComboBoxItem<int>>();
            itemList.Add(new ValueBackedComboBoxItem<int>("(Pages In Batch)", (int) PreviousValue.PagesInBatch));
            itemList.Add(new ValueBackedComboBoxItem<int>("(Incrementing Document Identifier For Day)",
                (int)PreviousValue.DayIndex));
            itemList.Add(new ValueBackedComboBoxItem<int>("(Pages In Document)", (int) PreviousValue.PagesInDocument));
            itemList.Add(new ValueBackedComboBoxItem<int>("(Base Filename + Next Number)",
                (int) PreviousValue.BaseFilenameWithNextNumberAppended));
            itemList.Add(new ValueBackedComboBoxItem<int>("(Next Number)", (int)PreviousValue.NextNumber));
            itemList.Add(new ValueBackedComboBoxItem<int>("(Base Filename)", (int) PreviousValue.BaseFilename));
            itemList.Add(new ValueBackedComboBoxItem<int>("(Prompted Index Filename)", (int)PreviousValue.PromptIndexFilename));
            itemList.Add(new ValueBackedComboBoxItem<int>("(Operator Email Address)", (int) PreviousValue.OperatorEmailAddress));
            itemList.Add(new ValueBackedComboBoxItem<int>("(Previous Profiled Record ID)",
                (int) PreviousValue.PreviousProfiledRecordId));
            itemList.Add(new ValueBackedComboBoxItem<int>("(Unique Doc ID)", (int) PreviousValue.UniqueDocId));
            itemList.Add(new ValueBackedComboBoxItem<int>("(Batch Doc ID)", (int) PreviousValue.BatchDocId));
            itemList.Add(new ValueBackedComboBoxItem<int>("{Batch Prefix + Suffix)",
                (int) PreviousValue.UsingBatchPrefixAndSuffix));
            itemList.Add(new ValueBackedComboBoxItem<int>("{Batch Suffix Only)", (int) PreviousValue.UsingBatchSuffixOnly));
            itemList.Add(new ValueBackedComboBoxItem<int>("(Batch Prefix Only)", (int) PreviousValue.UsingBatchPrefixOnly));
            itemList.Add(new ValueBackedComboBoxItem<int>("(Job Name)", (int) PreviousValue.JobName));
            itemList.Add(new ValueBackedComboBoxItem<int>("(Operator Name)", (int) PreviousValue.OperatorName));
            itemList.Add(new ValueBackedComboBoxItem<int>("(Computer Name)", (int) PreviousValue.ComputerName));
            itemList.Add(new ValueBackedComboBoxItem<int>("(Use Window Title)", (int) PreviousValue.WindowTitle));
            itemList.Add(new ValueBackedComboBoxItem<int>("(Use filepath)", (int) PreviousValue.FileFilePath));
            itemList.Add(new ValueBackedComboBoxItem<int>("(Use relative filepath)", (int) PreviousValue.RelativeFilePath));
            itemList.Add(new ValueBackedComboBoxItem<int>("(Use filename - ext)", (int) PreviousValue.RelativeWithoutExtension));
            itemList.Add(new ValueBackedComboBoxItem<int>("(none)", (int) PreviousValue.None));
            var itemIndex = 1;

            foreach (var numberedFieldName in _previousNumberedFieldNames)
            {
                itemList.Add(new ValueBackedComboBoxItem<int>(numberedFieldName, itemIndex++));
            }

            // A stored -4 is rewritten to 0 on CurrentField itself before binding, so the change
            // is saved with the field.
            if (CurrentField.PreviousValueField == -4)
            {
                CurrentField.PreviousValueField = 0;
            }

            // Same out-of-range handling as FillPositionRelativeToZoneComboBox: a warning plus a
            // placeholder item carrying the stored value.
            if (CurrentField.PreviousValueField > CurrentField.Index)
            {
                _logger.LogWarning(string.Format("Field '{0}. {1}' references field {2} which does not exist", CurrentField.Index + 1, CurrentField.Name, CurrentField.PreviousValueField));
                itemList.Add(new ValueBackedComboBoxItem<int>(string.Format("{0}. ** Invalid Field Selection **", CurrentField.PreviousValueField), CurrentField.PreviousValueField));
            }

            // Gives this combo box its own BindingContext, so its selection position is tracked
            // apart from the form's shared one.
            PreviousFieldToCopy_ComboBox.BindingContext = new BindingContext();
            PreviousFieldToCopy_ComboBox.DisplayMember = "Name";
            PreviousFieldToCopy_ComboBox.ValueMember = "Value";
            PreviousFieldToCopy_ComboBox.DataSource = itemList;
            PreviousFieldToCopy_ComboBox.SelectedValue = CurrentField.PreviousValueField;

            FillFieldImageFileNameComboBox();
            // The stored ImageFilename index overrides the selection that
            // FillFieldImageFileNameComboBox just kept.
            FieldImageFileName_ComboBox.SelectedIndex = CurrentField.ImageFilename;
        }

        /// <summary>
        /// Refills the list with the none entry and every numbered field name in the kfi, not only
        /// the earlier ones, and tries to keep the previous selection index.
        /// </summary>
        private void FillFieldImageFileNameComboBox()
        {
            var currently_selected_index = FieldImageFileName_ComboBox.SelectedIndex;
            FormUtil.FillComboBox(FieldImageFileName_ComboBox, NONE_ARRAY);
            FormUtil.FillComboBox(FieldImageFileName_ComboBox, _kfi.GetNumberedFieldNames().ToArray(), false, false);

            // Covers -1, when nothing was selected, and a list that shrank. For example, index 7
            // with 5 items after the refill falls back to 0.
            if (currently_selected_index < 0 || currently_selected_index >= FieldImageFileName_ComboBox.Items.Count)
            {
                currently_selected_index = 0;
            }

            FieldImageFileName_ComboBox.SelectedIndex = currently_selected_index;
        }

        /// <summary>
        /// With a BCR licence, only the evaluation case changes the UI, adding red text and a
        /// label. Without the licence, a field set to BCR is switched to OCR on CurrentField, so
        /// the change is saved with the field.
        /// </summary>
        private void CheckBCRLicense()
        {
            if (_appContext.License.LicensedForBcr)
            {
                if (_appContext.License.IsProEvaluation)
                {
                    BCR_GroupBox.ForeColor = Color.Red;
                    BCREvaluation_Label.Visible = true;
                }
            }
            else
            {
                if (CurrentField.RecognitionType == RecognitionTypes.Bcr)
                {
                    CurrentField.RecognitionType = RecognitionTypes.Ocr;
                }
            }
        }

        /// <summary>
        /// Any one of the ICR, Discover or OMR licences keeps KFI recognition, and evaluation only
        /// marks the UI. Without all three, the ICR entry is removed from the type list and a field
        /// set to KFI is switched to OCR.
        /// </summary>
        private void CheckKFILicense()
        {
            if (_appContext.License.LicensedForIcrKfi || _appContext.License.LicensedForDiscoverKfi
                                                      || _appContext.License.LicensedForOmr)
            {
                if (_appContext.License.IsProEvaluation)
                {
                    ICROCR_GroupBox.ForeColor = Color.Red;
                    ICROCREvaluation_Label.Visible = true;
                    KFIICREvalutation_Label.Visible = true;
                    KFIOCREvaluation_Label.Visible = true;
                }
            }
            else
            {
                if (RecognitionType_ComboBox.Items.Contains(ICR_TAB_NAME))
                {
                    RecognitionType_ComboBox.Items.Remove(ICR_TAB_NAME);
                }

                if (CurrentField.RecognitionType == RecognitionTypes.Kfi)
                {
                    CurrentField.RecognitionType = RecognitionTypes.Ocr;
                }
            }
        }

        /// <summary>
        /// Fills the lists that do not depend on which field is selected. The same checksum options
        /// back both the input and the barcode validation combo boxes.
        /// </summary>
        private void FillComboBoxesAndListViews()
        {
            FillGlobalVariablesComboBox(ReadGlobalVariable_ComboBox);
            FormUtil.FillComboBox(ReadVariableType_ComboBox, VARIABLE_TYPES);

            FillGlobalVariablesComboBox(WriteGlobalVariable_ComboBox);
            FormUtil.FillComboBox(WriteVariableType_ComboBox, VARIABLE_TYPES);

            OCRLanguages_ListView.Fill(OcrLanguageNames.OCR_LANGUAGE_NAMES);
            FormUtil.FillComboBox(ICROCRLanguage_ComboBox, OcrLanguageNames.SMARTZONE_LANGUAGE_NAMES);
            FillICRRecognitionFieldTypesComboBox();

            FormUtil.FillComboBox(DiscoveryLanguage_ComboBox, OcrLanguageNames.OCR_LANGUAGE_NAMES);
            FormUtil.FillComboBox(DiscoverySkipPagesLargerThan_ComboBox, DISCOVERY_PAPER_SIZE_OPTIONS.Values.ToArray());

            FillFieldImageOutputTypeComboBox();
            FormUtil.FillComboBox(NegateZoneImage_ComboBox, NEGATE_OPTIONS);

            var checksum_types = new[]
            {
                NEGATE_NONE, "Mod N", "Luhn",
                "Australian Business Number (ABN)", "New Zealand GST Number (IRD)"
            };

            FormUtil.FillComboBox(InputChecksumValidationType_ComboBox, checksum_types);
            FormUtil.FillComboBox(BarcodeChecksumValidationType_ComboBox, checksum_types);
            FormUtil.FillComboBox(OutputOriginalFileCondition_ComboBox, FIELD_CONDITIONS);
            FormUtil.FillComboBox(FieldProcessAction_ComboBox, FIELD_PROCESS_ACTIONS);

            // Value-backed items let SelectedValue return the AutoBrowseIntegrationWhen enum
            // directly instead of display text.
            var auto_browse_options = new List<ValueBackedComboBoxItem<AutoBrowseIntegrationWhen>>
            {
                new("Never", AutoBrowseIntegrationWhen.Never),
                new("Only on First Pass", AutoBrowseIntegrationWhen.OnFirstPass),
                new(NEGATE_ALWAYS, AutoBrowseIntegrationWhen.Always)
            };

            AutoBrowseIntegration_ComboBox.DataSource = auto_browse_options;
            AutoBrowseIntegration_ComboBox.DisplayMember = "Name";
            AutoBrowseIntegration_ComboBox.ValueMember = "Value";
        }

        /// <summary>
        /// Sorted is turned on after adding, so items show alphabetically. The field's current type
        /// is then selected by setting Text to the name from IcrOcrFieldTypeToName.
        /// </summary>
        private void FillICRRecognitionFieldTypesComboBox()
        {
            RecognitionFieldType_ComboBox.Items.Clear();
            RecognitionFieldType_ComboBox.Items.Add(FIELD_TYPE_CURRENCY);
            RecognitionFieldType_ComboBox.Items.Add(FIELD_TYPE_CURRENCY_PLUS);
            RecognitionFieldType_ComboBox.Items.Add(FIELD_TYPE_DATE);
            RecognitionFieldType_ComboBox.Items.Add(FIELD_TYPE_EMAIL);
            RecognitionFieldType_ComboBox.Items.Add(FIELD_TYPE_GENERAL);
            RecognitionFieldType_ComboBox.Items.Add(FIELD_TYPE_REGEX);
            RecognitionFieldType_ComboBox.Items.Add(FIELD_TYPE_TIME);
            RecognitionFieldType_ComboBox.Items.Add(FIELD_TYPE_URL);
            RecognitionFieldType_ComboBox.Items.Add(FIELD_TYPE_USA_PHONE);
            RecognitionFieldType_ComboBox.Items.Add(FIELD_TYPE_USA_SSN);
            RecognitionFieldType_ComboBox.Sorted = true;
            RecognitionFieldType_ComboBox.Text = IcrOcrFieldTypeToName(CurrentField.IcrFieldType);
        }

        private void FillFieldImageOutputTypeComboBox()
        {
            FieldImageOutputType_ComboBox.Items.Clear();
            FieldImageOutputType_ComboBox.Items.Add("BMP");
            FieldImageOutputType_ComboBox.Items.Add("GIF");
            FieldImageOutputType_ComboBox.Items.Add("JPG");
            FieldImageOutputType_ComboBox.Items.Add("JP2");
            FieldImageOutputType_ComboBox.Items.Add("TIF");
            FieldImageOutputType_ComboBox.Items.Add("PDF");
            FieldImageOutputType_ComboBox.Items.Add("PDF (TS)");
            FieldImageOutputType_ComboBox.Items.Add("PNG");
        }

        /// <summary>
        /// "(none)" sits at index 0 and "1" to "50" follow, so each item's index equals the global
        /// variable number it names.
        /// </summary>
        private void FillGlobalVariablesComboBox(ComboBox global_variable_combobox)
        {
            global_variable_combobox.Items.Clear();
            global_variable_combobox.Items.Add("(none)");

            for (int index = 1; index <= 50; index++)
            {
                global_variable_combobox.Items.Add(index.ToString());
            }
        }

        /// <summary>
        /// Casts the shared licensing proxy to the licensing interface and unlocks the imaging
        /// control. A failure is only logged, so the dialog continues to open.
        /// </summary>
        private void UnlockRuntimes()
        {
            try
            {
                ((IImagXpressLicensing) ExternalLicensingProxy.Instance).Unlock(ImagXpress_Control);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Attaches the annotation control to the window of the before-enhancement zone view. Any
        /// error is logged and not rethrown.
        /// </summary>
        private void SetupNotateXpressControl()
        {
            try
            {
                NotateXpress_Control.ClientWindow = ZoneBeforeEnhancement_ImageXView.Handle;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Turning Sorted off does not restore the original order in WinForms, so unchecking
        /// refills the list from _displayListArray.
        /// </summary>
        private void DisplaySortList_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            DisplayList_ComboBox.Sorted = DisplaySortList_CheckBox.Checked;

            if (!DisplaySortList_CheckBox.Checked)
                FormUtil.FillComboBox(DisplayList_ComboBox, _displayListArray);
        }

        /// <summary>
        /// The dialog closes with OK only when SaveSettings succeeds. Otherwise it stays open on
        /// the current field.
        /// </summary>
        private void OK_Button_Click(object sender, EventArgs e)
        {
            if (SaveSettings())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Saves the current field first, and a failed save leaves the dialog on the current field.
        /// It then releases the image controls, clears the previous test output, sets
        /// _currentFieldIndex and only then calls LoadIndex, which loads the field at that index.
        /// The wait cursor is reset in finally even if loading throws.
        /// </summary>
        private void JumpToField(int field_index)
        {
            if (SaveSettings())
            {
                try
                {
                    FormUtil.SetWaitCursor(this);
                    CloseImageControls(false);
                    RecognitionResult_Label.Text = "Recognition Result";
                    ZoneBeforeEnhancement_ImageXView.Visible = false;
                    ZoneAfterEnhancement_ImageXView.Visible = false;
                    RecognitionResult_TextBox.Text = string.Empty;
                    TestConfidence_TextBox.Text = string.Empty;
                    TestFill_TextBox.Text = string.Empty;
                    AfterValidation_TextBox.Text = string.Empty;
                    _currentFieldIndex = field_index;
                    RulerButton_CheckBox.Enabled = false;
                    LoadIndex();
                }
                finally
                {
                    FormUtil.SetDefaultCursor(this);
                }
            }
        }

        private void Next_Button_Click(object sender, EventArgs e)
        {
            // On the last field nothing is loaded, but focus is still restored.
            if (_currentFieldIndex < _kfi.Fields.Count - 1)
            {
                JumpToField(_currentFieldIndex + 1);
            }

            FocusOnPreviouslyActiveControl();
        }

        private void Previous_Button_Click(object sender, EventArgs e)
        {
            // On the first field nothing is loaded, but focus is still restored.
            if (_currentFieldIndex > 0)
            {
                JumpToField(_currentFieldIndex - 1);
            }

            FocusOnPreviouslyActiveControl();
        }

        private void FocusOnPreviouslyActiveControl()
        {
            try
            {
                // Radio buttons are excluded from refocusing, and a failed Focus call is logged
                // instead of thrown.
                if (_currentControl != null && !(_currentControl is System.Windows.Forms.RadioButton))
                {
                    _currentControl.Focus();
                }
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, exception.ToString());
            }
        }

        private void LoadDebug_Button_Click(object sender, EventArgs e)
        {
            // A cancellation is logged at information level with no message box. Any other failure
            // is logged and reported in a message box titled with the application instance name.
            try
            {
                LoadDebugImage();
            }
            catch (OperationCanceledException)
            {
                _logger.LogInformation("Load Debug Image cancelled by the user");
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, exception.ToString());
                MessageBox.Show("Load Debug Image Failed with error - " + exception.Message,
                    ApplicationInstance.ApplicationInfo.ApplicationInstanceName + " - Load Debug Image Failed",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
    }
}
