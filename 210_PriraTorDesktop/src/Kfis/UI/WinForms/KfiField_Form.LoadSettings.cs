/*
 * Copies the stored settings of the current field (CurrentField) into the form's controls, and
 * checks some control combinations before they are accepted. LoadSettings drives loading by
 * calling one loader per settings area in a fixed order. The format, value and zone loaders catch
 * and log any exception, so a failure leaves the remaining controls of that area unchanged without
 * stopping the other loaders. The barcode, discovery, MICR, OCR and OMR loaders have no exception
 * handling, so any exception propagates to their caller. The validators read the controls rather
 * than CurrentField, so they check what the user has typed.
 */
namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using AuthorityServer.Contracts.LineItems;
    using Controls;
    using Common;
    using PriraTor.Core.Common.Enums;
    using Configuration.Models;
    using Core.Recognition.Barcode;
    using Core.Recognition.Text;
    using Core.Settings.Models;
    using Core.Settings.Models.Extensions;
    using PriraTor.Core.Common;
    using Core.Settings.Validation;
    using Documents;
    using PriraTor.Collections.Extensions;
    using PriraTor.Desktop.UI.WinForms;
    using PriraTor.Kfis;
    using PriraTor.Primitives.Extensions;
    using PriraTor.Windows.WinForms.Extensions;
    using Desktop.Logging;
    using Drarivan.NotateXpressSdk;
    using Microsoft.Extensions.Logging;
    using File = System.IO.File;
    using MovementDirection = PriraTor.Configuration.Models.ZoneMovementDirections;
    using PriraTor.Core.Recognition.Text;

    internal partial class KfiField_Form : FenveTia
    {
        /// <summary>
        /// Runs checks in order, and each one is guarded by result == true, so the user sees only
        /// the first failing message. Any exception, such as Int32.Parse meeting non-numeric text,
        /// is caught below, logged and turned into false without a user-facing warning.
        /// </summary>
        private Boolean ValidateRangeValues()
        {
            var result = true;

            try
            {
                // Browsing validation runs first, and its result gates every later check.
                result = ValidateBrowsing();

                // The blank-length checks apply only when the barcode recognition type is
                // selected. Trim makes a box holding only spaces count as blank.
                if (result == true && RecognitionType_ComboBox.Text == BCR_TAB_NAME && String.IsNullOrEmpty(MinimumLength_TextBox.Text.Trim()))
                {
                    LoggingNotification.LogWarningAndShowUser("Minimum Length must not be blank.");
                    result = false;
                }

                if (result == true && RecognitionType_ComboBox.Text == BCR_TAB_NAME && String.IsNullOrEmpty(MaximumLength_TextBox.Text.Trim()))
                {
                    LoggingNotification.LogWarningAndShowUser("Maximum Length must not be blank.");
                    result = false;
                }

                // Compares the numeric values, so for example min 5 and max 3 fails and focus
                // moves to the maximum box on the Format tab.
                if (result == true && RecognitionType_ComboBox.Text == BCR_TAB_NAME && Int32.Parse(MinimumLength_TextBox.Text) > Int32.Parse(MaximumLength_TextBox.Text))
                {
                    LoggingNotification.LogWarningAndShowUser("Minimum length cannot exceed maximum length.");
                    Main_TabControl.SelectedTab = Format_TabPage;
                    MaximumLength_TextBox.Focus();
                    result = false;
                }

                // The range block is entered when either bound has text, so a single filled bound
                // is reported as a missing pair.
                if (result == true && (!String.IsNullOrEmpty(DataRangeFrom_TextBox.Text) || !String.IsNullOrEmpty(DataRangeTo_TextBox.Text)))
                {
                    if (String.IsNullOrEmpty(DataRangeFrom_TextBox.Text))
                    {
                        LoggingNotification.LogWarningAndShowUser("Both range values must be specified.");
                        Main_TabControl.SelectedTab = Format_TabPage;
                        DataRangeFrom_TextBox.Focus();
                        result = false;
                    }

                    if (result == true && String.IsNullOrEmpty(DataRangeTo_TextBox.Text))
                    {
                        LoggingNotification.LogWarningAndShowUser("Both range values must be specified.");
                        Main_TabControl.SelectedTab = Format_TabPage;
                        DataRangeTo_TextBox.Focus();
                        result = false;
                    }

                    // These four checks compare each bound's character count, not its numeric
                    // value, against the parsed length limits. For example, with min 3 and max 5,
                    // a From value of "12" (length 2) fails the minimum check and "123456" (length
                    // 6) fails the maximum check.
                    if (result == true && DataRangeFrom_TextBox.Text.Length < Int32.Parse(MinimumLength_TextBox.Text))
                    {
                        LoggingNotification.LogWarningAndShowUser("'From' Fange value is less than the minimum allowed length.");
                        Main_TabControl.SelectedTab = Format_TabPage;
                        DataRangeFrom_TextBox.Focus();
                        result = false;
                    }

                    if (result == true && DataRangeTo_TextBox.Text.Length < Int32.Parse(MinimumLength_TextBox.Text))
                    {
                        LoggingNotification.LogWarningAndShowUser("'To' Range value is less than the minimum allowed length.");
                        Main_TabControl.SelectedTab = Format_TabPage;
                        DataRangeTo_TextBox.Focus();
                        result = false;
                    }

                    if (result == true && DataRangeFrom_TextBox.Text.Length > Int32.Parse(MaximumLength_TextBox.Text))
                    {
                        LoggingNotification.LogWarningAndShowUser("'From' Fange value is greater than the maximum allowed length.");
                        Main_TabControl.SelectedTab = Format_TabPage;
                        DataRangeFrom_TextBox.Focus();
                        result = false;
                    }

                    if (result == true && DataRangeTo_TextBox.Text.Length > Int32.Parse(MaximumLength_TextBox.Text))
                    {
                        LoggingNotification.LogWarningAndShowUser("'To' Range value is greater than the maximum allowed length.");
                        Main_TabControl.SelectedTab = Format_TabPage;
                        DataRangeTo_TextBox.Focus();
                        result = false;
                    }
                }

                // Reaching this point without an exception returns the accumulated flag, which is
                // true only if every applicable check passed.
                return result;
            }
            catch (Exception exception)
            {
                _logger.LogError("{ex}", exception);
                return false;
            }
        }

        /// <summary>
        /// A zone counts as defined when the four coordinates sum to more than zero. All zeros
        /// gives false, and any single positive value such as Right 10 gives true. Mixed signs can
        /// cancel out: Left -5 and Right 5 sum to 0 and count as undefined.
        /// </summary>
        private bool ZoneAreaDefined()
        {
            return Left_TextBox.Text.ToInt32(0) +
                Top_TextBox.Text.ToInt32(0) +
                Right_TextBox.Text.ToInt32(0) +
                Bottom_TextBox.Text.ToInt32(0) > 0;
        }

        /// <summary>
        /// Fails only when Discovery is the selected recognition type, no zone area is drawn, and
        /// no discovery profile searches the whole page or the header/footer. Any other recognition
        /// type passes at once.
        /// </summary>
        private bool DiscoveryEnabledCorrectly()
        {
            return
                RecognitionType_ComboBox.SelectedItem?.ToString() != DISCOVERY_TAB_NAME ||
                ZoneAreaDefined() ||
                (CurrentField.DiscoveryProfiles ?? new List<DiscoveryProfileConfiguration>()).Any(profile =>
                    profile.DiscoverySearchArea == DiscoveryAreas.WholePage ||
                    profile.DiscoverySearchArea == DiscoveryAreas.HeaderFooter);
        }

        private bool FieldNameIsValid()
        {
            // A blank or whitespace-only name is rejected unless _currentFieldIndex is -1, in
            // which case any name passes.
            return !string.IsNullOrEmpty(FieldName_TextBox.Text.Trim()) || _currentFieldIndex == -1;
        }

        // --- Load ---
        private void LoadSettings()
        {
            // Index is shown one-based in the log, so the field at index 0 logs as "1. Name".
            _logger.LogInformation($"Loading field '{CurrentField.Index + 1}. {CurrentField.Name}'");

            // Each loader reads CurrentField independently. The format, value and zone loaders
            // trap their own exceptions, so a failure in one of them does not stop the loaders
            // that follow.
            LoadFormatSettings();
            LoadValueSettings();
            LoadZoneSettings();
            LoadRecognitionSettings();
            LoadEnhancementSettings();
            LoadProcessingSettings();
            LoadOutputSettings();
            LoadAutomationSettings();
            LoadEDRMSSettings();
            LoadGridSettings();
            LoadExceptionSettings();
        }

        private void LoadGridSettings()
        {
            // Both fields are reset first so that values from a previously loaded field cannot
            // leak into this one.
            _authorityServerGridProfiles = new List<GridProfile>();
            _savedGridProfile = null;

            // A saved grid profile reference is built only when a UID is stored. A name without a
            // UID leaves _savedGridProfile null.
            if (!string.IsNullOrEmpty(CurrentField.GridProfileUid))
            {
                _savedGridProfile = new GridProfileReference(
                    CurrentField.GridProfileName,
                    CurrentField.GridProfileUid,
                    true);
            }

            // The checkbox is set before the list is populated and the controls are enabled, so
            // both later calls see the field's saved choice.
            UseAuthorityServerGridProfile_CheckBox.Checked = CurrentField.UseAuthorityServerGridProfile;
            PopulateGridProfilesList(_savedGridProfile);
            EnableDisableAuthorityServerGridProfileControls();
        }

        private void LoadFormatSettings()
        {
            try
            {
                DataFillZeros_TextBox.Text = CurrentField.FillZeros.ToString();
                DisplayPopulateUsingODBC_CheckBox.Checked = CurrentField.EnableOdbcLookup;
                DisplayAcceptNonListItems_CheckBox.Checked = CurrentField.AcceptNonListEntry;
                DisplayAppendNonListItems_CheckBox.Checked = CurrentField.UpdateList;
                DisplayAutoOpenList_CheckBox.Checked = CurrentField.AutoDropDown;

                DisplayList_ComboBox.Items.Clear();
                // Splits the semicolon-separated default value into the display list entries. A
                // null DefaultValue is replaced with an empty string before splitting.
                _displayListArray = (CurrentField.DefaultValue ?? string.Empty).SplitExtended(";")
                    .ExceptNulls()
                    .ToList();

                // A split that yields one empty entry (for example from an empty default value) is
                // cleared, so the combo box gets no blank item.
                if (_displayListArray.Count == 1 && string.IsNullOrEmpty(_displayListArray[0]))
                {
                    _displayListArray.Clear();
                }

                FormUtil.FillComboBox(DisplayList_ComboBox, _displayListArray, true);

                DisplaySortList_CheckBox.Checked = CurrentField.SortList;
                DisplayDefault_TextBox.Text = ConvertPlaceholdersToLongFormat(CurrentField.ListDefaultValue ?? string.Empty);

                // Any IndexCase value not listed here, including an unrecognised one, selects the
                // None option.
                switch (CurrentField.IndexCase)
                {
                    case CaseChanges.Upper:
                        DataUpper_RadioButton.Checked = true;
                        break;
                    case CaseChanges.Lower:
                        DataLower_RadioButton.Checked = true;
                        break;
                    case CaseChanges.Title:
                        DataTitle_RadioButton.Checked = true;
                        break;
                    case CaseChanges.Sentence:
                        DataSentence_RadioButton.Checked = true;
                        break;
                    default:
                        DataNone_RadioButton.Checked = true;
                        break;
                }

                // Exactly one data type button is chosen, by precedence: numeric, then date, then
                // grid, then alphanumeric. A grid field on a license without grid support falls
                // through to alphanumeric.
                if (CurrentField.IsNumeric)
                {
                    DataNumeric_RadioButton.Checked = true;
                }
                else if (CurrentField.IsDate)
                {
                    DataDate_RadioButton.Checked = true;
                }

                else if (CurrentField.IsGrid && _appContext.License.LicensedForGrids)
                {
                    DataGrid_RadioButton.Checked = true;
                }

                else
                {
                    DataAlphaNumeric_RadioButton.Checked = true;
                }

                UseLegacyInputFilters_CheckBox.Checked = CurrentField.UseLegacyInputFilters;
            }
            catch (Exception exception)
            {
                // Logging here, rather than rethrowing, lets LoadSettings continue with the
                // remaining areas. Assignments after the failing line are skipped.
                _logger.LogError("{ex}", exception);
            }
        }

        private void LoadValueSettings()
        {
            try
            {
                // Null string properties are mapped to empty text throughout, so the text boxes
                // never receive null.
                PreviousFieldToCopy_ComboBox.SelectedValue = CurrentField.PreviousValueField;
                WindowTitle_TextBox.Text = CurrentField.WindowTitle ?? string.Empty;
                EntryInDataFile_TextBox.Text = CurrentField.PositionInFile(_kfi) ?? string.Empty;
                SequenceNo_TextBox.Text = CurrentField.FieldSequenceNumber.ToString();
                IncrementAfterDoc_CheckBox.Checked = CurrentField.IncrementSequenceAfterDoc;
                IncrementAfterBatch_CheckBox.Checked = CurrentField.IncrementSequenceAfterBatch;
                ColumnMaskStart_TextBox.Text = CurrentField.MaskStartColumn.ToString();
                ColumnMaskEnd_TextBox.Text = CurrentField.MaskEndColumn.ToString();
                KeepLeftOf_TextBox.Text = CurrentField.KeepLeftOf ?? string.Empty;
                KeepRightOf_TextBox.Text = CurrentField.KeepRightOf ?? string.Empty;
                KeepLeftNumber_TextBox.Text = CurrentField.KeepLeftChars.ToString();
                KeepRightNumber_TextBox.Text = CurrentField.KeepRightChars.ToString();
                ExtractItem_TextBox.Text = CurrentField.ExtractItem.ToString();
                SplitDelimiter_TextBox.Text = CurrentField.SplitDelimiter ?? string.Empty;
                IncrementBy_TextBox.Text = CurrentField.IncrementValueBy.ToString();

                // The enum is cast straight to an index, so its numeric order must match the combo
                // box item order. An index outside the item range throws, is caught below, and
                // skips the rest of this method, including ConfigureBarcodeControls.
                ReadVariableType_ComboBox.SelectedIndex = (int)CurrentField.ReadVariableType;
                ReadGlobalVariable_ComboBox.SelectedIndex = CurrentField.ReadFromGlobalVariable;
                CustomExtract_TextBox.Text = ConvertPlaceholdersToLongFormat(CurrentField.CustomExtractCharacters);
                LimitExtractValueRegex_TextBox.Text = ConvertPlaceholdersToLongFormat(CurrentField.LimitExtractValueRegex);
                // Fills the custom extract list with the non-output placeholder descriptions first
                // and the previous numbered field names second.
                FormUtil.FillComboBox(CustomExtract_ComboBox, _systemNonOutputPlaceholders.Descriptions.ToArray(), true);
                FormUtil.FillComboBox(CustomExtract_ComboBox, _previousNumberedFieldNames);
                ReusePreviousValue_CheckBox.Checked = CurrentField.ReusePreviousFieldValue;
                IncrementItBy_TextBox.Text = CurrentField.IncrementPreviousValueBy.ToString();
                IncrementFromField_ComboBox.SelectedIndex = CurrentField.FieldToAddToReusePreviousValue;
                UseSubfolderName_CheckBox.Checked = CurrentField.UseBrowseDialogDirectoryName;

                // Runs last, after all value controls hold the field's settings.
                ConfigureBarcodeControls();
            }
            catch (Exception exception)
            {
                _logger.LogError("{ex}", exception);
            }
        }

        private void LoadZoneSettings()
        {
            try
            {
                BlackoutOn1stOutputFile_CheckBox.Checked = CurrentField.BlackoutZoneOn1stOutputFile;
                BlackoutOn2ndOutputFile_CheckBox.Checked = CurrentField.BlackoutZoneOn2ndOutputFile;
                OutputAsSeparateImage_CheckBox.Checked = CurrentField.UseZoneAsImage;
                DontDisplayBlueRectangle_CheckBox.Checked = CurrentField.HideZoneFromOperator;
                FieldImageOutputPath_TextBox.Text = CurrentField.ZoneImageOutputPath;
                FormUtil.SafeComboBoxTextSelect(FieldImageOutputType_ComboBox, CurrentField.ZoneImageOutputType);
                FieldImageFileName_ComboBox.SelectedIndex = CurrentField.ImageFilename;
                ExpandToWholePage_CheckBox.Checked = CurrentField.ExpandZoneImageToWholePage;
                EditInSecondaryViewer_CheckBox.Checked = CurrentField.EditZoneImageInSecondaryViewer;
                ViewerCaption_TextBox.Text = CurrentField.ZoneImageViewerCaption ?? string.Empty;
                ZoneBorderOffset_TextBox.Text = CurrentField.ZoneImageBorderOffset.ToString();
                // Dynamic is checked first so that it stays selected when ZoneCoordinates is
                // false. When it is true, the fixed coordinates button is checked instead.
                DynamicLocation_RadioButton.Checked = true;
                FixedCoordinates_RadioButton.Checked = CurrentField.ZoneCoordinates;
                ZoomInOnZone_CheckBox.Checked = CurrentField.ZoomInOnZone;
                Left_TextBox.Text = CurrentField.ZoneLeft.ToString();
                Top_TextBox.Text = CurrentField.ZoneTop.ToString();
                Right_TextBox.Text = CurrentField.ZoneRight.ToString();
                Bottom_TextBox.Text = CurrentField.ZoneBottom.ToString();
                PositionRelativeToCorner_CheckBox.Checked = CurrentField.ZoneLocatedRelativeToCorner;
                PositionRelativeToZone_CheckBox.Checked = CurrentField.EnablePositionIsRelativeTo;
                // Tests the movement bits separately. Horizontal|Vertical checks both boxes, and a
                // value with neither bit checks none.
                MoveZoneHorizontally_CheckBox.Checked = (CurrentField.ZoneMovementDirection & MovementDirection.Horizontal) == MovementDirection.Horizontal;
                MoveZoneVertically_CheckBox.Checked = (CurrentField.ZoneMovementDirection & MovementDirection.Vertical) == MovementDirection.Vertical;

                // A zero bottom coordinate disables the position-override options and forces their
                // checkboxes off, whatever was stored.
                if (CurrentField.ZoneBottom == 0)
                {
                    OverrideZonePosition_Label.Enabled = false;
                    PositionRelativeToCorner_CheckBox.Enabled = false;
                    PositionRelativeToCorner_CheckBox.Checked = false;
                    PositionRelativeToZone_CheckBox.Enabled = false;
                    PositionRelativeToZone_CheckBox.Checked = false;
                    PositionRelativeToZone_ComboBox.Enabled = false;
                }

                // Keeps the relative-zone combo enabled only while its checkbox is checked,
                // including after it has been cleared above.
                PositionRelativeToZone_ComboBox.Enabled = PositionRelativeToZone_CheckBox.Checked;
                Page_TextBox.Text = CurrentField.ZonePageNumber.ToString();
                OverrideZonePage_TextBox.Text = CurrentField.ZoneMoveToPageNumber.ToString();
                SearchToPageNumber_TextBox.Text = CurrentField.ZoneSearchToPageNumber.ToString();
                FieldImageMinSizeInBytes_TextBox.Text = CurrentField.ZoneImageMinimumFileSize.ToString();
                FieldImageCustomFileName_TextBox.Text = ConvertPlaceholdersToLongFormat(CurrentField.ZoneImageCustomFileName);
                // Offers the placeholder descriptions followed by this KFI's numbered field names
                // for building the custom file name.
                FormUtil.FillComboBox(FieldImageCustomFileName_ComboBox, _systemNonOutputPlaceholders.Descriptions.ToArray(), true);
                FormUtil.FillComboBox(FieldImageCustomFileName_ComboBox, FieldNameFormatter.GetNumberedFieldNames(_kfi).ToArray());

                // Called after the coordinate boxes and location options are set, so it works from
                // this field's values.
                SetZoneLocation();
            }
            catch (Exception exception)
            {
                _logger.LogError("{ex}", exception);
            }
        }

        private void LoadBCRSettings()
        {
            // BarcodeIndex is stored zero-based and shown one-based, so 0 displays as "1".
            BarcodeNumber_TextBox.Text = $"{CurrentField.BarcodeIndex + 1}";
            StartsWith_TextBox.Text = CurrentField.BarcodeStartsWith ?? string.Empty;
            MinimumLength_TextBox.Text = CurrentField.BarcodeMinimumLength.ToString();
            MaximumLength_TextBox.Text = CurrentField.BarcodeMaximumLength.ToString();
            // A NumericUpDown throws if the value lies outside its Minimum/Maximum. This method
            // has no handler, so the exception reaches its caller.
            ScanDistance_UpDown.Value = CurrentField.BarcodeScanDistance;
            BarcodeChecksumValidationType_ComboBox.SelectedIndex = (int)CurrentField.BarcodeChecksumValidation;
            Modulo_TextBox.Text = CurrentField.BarcodeModuloValue ?? string.Empty;
            WeightingMask_TextBox.Text = CurrentField.BarcodeModuloWeightingMask ?? string.Empty;
            // The stored types are kept in _barcodeTypes, and UpdateBarcodeTypesTextBox renders
            // them as text.
            _barcodeTypes = CurrentField.ZoneBarcodeTypes;
            UpdateBarcodeTypesTextBox();
            UseColumnMask_CheckBox.Checked = CurrentField.UseBarcodeMask;
            BarcodeMaskStart_TextBox.Text = CurrentField.BarcodeMaskStartColumn.ToString();
            BarcodeMaskEnd_TextBox.Text = CurrentField.BarcodeMaskEndColumn.ToString();
            SearchEntirePage_CheckBox.Checked = CurrentField.BarcodeLocatedAnywhere;
            RotateUsingBarcode_CheckBox.Checked = CurrentField.RotateAutoBcr;
            IgnoreMissingCode39StartStop_CheckBox.Checked = CurrentField.BarcodeIgnoreMissingCode39StartStop;
            // Called after every barcode control has been set, so option enabling reflects the
            // loaded values.
            EnableDisableBCROptions();
        }

        private void UpdateBarcodeTypesTextBox()
        {
            // Joins the type names with ", ". The tooltip repeats the full text so that a long
            // list stays readable when the box truncates it.
            BarcodeTypes_TextBox.Text = string.Join(", ", BarcodeRecognition.BarcodeNamesFromTypes(_barcodeTypes, _logger));
            Main_ToolTip.SetToolTip(BarcodeTypes_TextBox, BarcodeTypes_TextBox.Text);
        }

        private void LoadDiscoverySettings()
        {
            DiscoveryOCRConfidenceThreshold_TextBox.Text = CurrentField.DiscoveryConfidenceThreshold.ToString();

            // A stored language of "Norweigian" is displayed as "Norwegian". Other values are
            // passed through unchanged.
            FormUtil.SafeComboBoxTextSelect(DiscoveryLanguage_ComboBox, CurrentField.DiscoveryLanguage == "Norweigian" ? "Norwegian" : CurrentField.DiscoveryLanguage);

            // If the selection left the combo box empty, English is shown as the fallback.
            if (string.IsNullOrEmpty(DiscoveryLanguage_ComboBox.Text))
            {
                DiscoveryLanguage_ComboBox.Text = "English";
            }

            // Using only PDF text overrides the mode. Otherwise the OCR or PDF text button follows
            // ExtractPdfText, and any other mode leaves both of those unchecked.
            DiscoveryOcrOnly_RadioButton.Checked = !CurrentField.DiscoveryUsePdfTextOnly && CurrentField.ExtractPdfText == ExtractPdfTextModes.Ocr;
            DiscoveryPdfText_RadioButton.Checked = !CurrentField.DiscoveryUsePdfTextOnly && CurrentField.ExtractPdfText == ExtractPdfTextModes.PdfText;
            DiscoveryPdfTextOnly_RadioButton.Checked = CurrentField.DiscoveryUsePdfTextOnly;

            UseOCRPageCache_CheckBox.Checked = CurrentField.DiscoveryUseCache;
            // The checkbox shows the inverse of the stored optimistic-search flag.
            DiscoveryUsePessimisticPageSearch_CheckBox.Checked = !CurrentField.DiscoveryUseOptimisticPageSearch;

            // Both combo boxes show text taken from the mappers, keyed by the stored enum values.
            DiscoverySkipPagesLargerThan_ComboBox.Text = _discoveryPaperSizeMapper[CurrentField.DiscoverySkipPagesLargerThan];
            DiscoveryMatchReturnMode_ComboBox.Text = _discoveryMatchReturnModeMapper[CurrentField.DiscoveryMatchReturnMode];

            // The profile set list always starts with the None option. The saved set, if there is
            // one, is appended and selected.
            _currentDiscoverySyncSettings = new DiscoverySyncSettingsViewModel
            {
                SyncToAuthorityServer = CurrentField.SyncDiscoveryProfilesToAuthorityServer,
                ProfileSets = new List<DiscoveryProfileSetReferenceViewModel>
                {
                    DiscoveryProfileSetReferenceViewModel.NoneOption
                }
            };

            if (!string.IsNullOrEmpty(CurrentField.DiscoveryProfileSetUid))
            {
                _currentDiscoverySyncSettings.SavedProfileSet =
                    new DiscoveryProfileSetReferenceViewModel(CurrentField.DiscoveryProfileSetName, CurrentField.DiscoveryProfileSetUid, false);
                _currentDiscoverySyncSettings.SelectedProfileSet = _currentDiscoverySyncSettings.SavedProfileSet;
                _currentDiscoverySyncSettings.ProfileSets.Add(_currentDiscoverySyncSettings.SavedProfileSet);
            }
            else
            {
                _currentDiscoverySyncSettings.SelectedProfileSet = DiscoveryProfileSetReferenceViewModel.NoneOption;
            }

            // The binding source is assigned last, so bound controls see the fully built settings
            // object.
            _discoverySyncSettingsBindingSource.DataSource = _currentDiscoverySyncSettings;
        }

        private void LoadMICRSettings()
        {
            MICRConfidenceThreshold_TextBox.Text = CurrentField.MicrConfidenceThreshold.ToString();
            MicrMinCharacterHeight_TextBox.Text = CurrentField.MicrMinimumCharacterHeight.ToString();
            MicrMaxCharacterHeight_TextBox.Text = CurrentField.MicrMaximumCharacterHeight.ToString();
        }

        private void LoadOCRSettings()
        {
            OCRConfidenceThreshold_TextBox.Text = CurrentField.OcrConfidenceThreshold.ToString();

            // Splits the stored semicolon list into languages, so "eng;deu" yields two items. A
            // null value is split as an empty string before OcrLanguagesOrDefault is applied.
            var languages = (CurrentField.OcrLanguage ?? string.Empty).Split(';')
                .OcrLanguagesOrDefault()
                .ToArray();

            // Clears the previous field's checked languages before checking this field's, so the
            // two sets cannot merge.
            OCRLanguages_ListView.ClearCheckedItems();
            OCRLanguages_ListView.CheckItems(languages);

            // Each character-set checkbox mirrors one flag bit. A value combining Numbers and
            // AlphaUpper checks exactly those two boxes.
            var filters = CurrentField.OcrCharacterSets;
            OCRFilterDigits_CheckBox.Checked = filters.HasFlag(OcrCharacterSets.Numbers);
            OCRFilterAlphaLowercase_CheckBox.Checked = filters.HasFlag(OcrCharacterSets.AlphaLower);
            OCRFilterArithmetic_CheckBox.Checked = filters.HasFlag(OcrCharacterSets.Arithmetic);
            OCRFilterPunctuation_CheckBox.Checked = filters.HasFlag(OcrCharacterSets.Punctuation);
            OCRFilterAlphaUppercase_CheckBox.Checked = filters.HasFlag(OcrCharacterSets.AlphaUpper);
            // Refreshes the filter buttons after all five boxes are set.
            RefreshOcrFilterButtonsEnabledProperty();

            FindText_TextBox.Text = CurrentField.OcrFindText ?? string.Empty;
            SearchAreaPercent_TextBox.Text = CurrentField.OcrSearchAreaPercent.ToString();
            RunSecondPass_CheckBox.Checked = CurrentField.OcrRunSecondPass;
            UseHighestConfidenceCharacter_CheckBox.Checked = CurrentField.OcrUseHighestConfidenceCharacter;
            OcrMinCharacterHeight_TextBox.Text = CurrentField.OcrMinimumCharacterHeight.ToString();
            OcrMaxCharacterHeight_TextBox.Text = CurrentField.OcrMaximumCharacterHeight.ToString();
            OCRReturnLargestCharacter_CheckBox.Checked = CurrentField.OcrReturnLargestCharacter;
            // Checked only for the PdfText mode. The OCR mode and any other mode leave it
            // unchecked.
            ExtractPdfText_CheckBox.Checked = CurrentField.ExtractPdfText == ExtractPdfTextModes.PdfText;
            // Called after every OCR control has been loaded.
            EnableDisableOCROptions();
        }

        private bool ValidateOCRFilter()
        {
            // Passes at once for fields not configured as OCR. An OCR field passes only if at
            // least one character filter is checked.
            if(!IsConfiguredAsOcrField() || 
                OCRFilterDigits_CheckBox.Checked || OCRFilterAlphaLowercase_CheckBox.Checked ||
                OCRFilterArithmetic_CheckBox.Checked || OCRFilterPunctuation_CheckBox.Checked ||
                OCRFilterAlphaUppercase_CheckBox.Checked)
                return true;

            LoggingNotification.LogWarningAndShowUser("At least one OCR filter must be set to ensure valid processing of this field", PriraTor.Core.Common.ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
            return false;
        }

        private void LoadOMRSettings()
        {
            UseTemplateLevelDefaults_CheckBox.Checked = CurrentField.UseFormLevelOmrZoneDefaults;
            // The three hit-fill percentages are formatted with an argument of 2 and the border
            // with 0, after converting each number to a string.
            HitFillMinimum_TextBox.Text = FormatStringNumericValue(CurrentField.HitFillMinimumPercentage.ToString(), 2);
            HitFillMaximum_TextBox.Text = FormatStringNumericValue(CurrentField.HitFillMaximumPercentage.ToString(), 2);
            HitFillQuestionable_TextBox.Text = FormatStringNumericValue(CurrentField.HitFillQuestionablePercentage.ToString(), 2);
            Border_TextBox.Text = FormatStringNumericValue(CurrentField.ZoneOmrBorderPercentage.ToString(), 0);
            // Null hit, miss and not-applicable values are shown as empty text.
            HitValue_TextBox.Text = CurrentField.HitValue ?? string.Empty;
            MissValue_TextBox.Text = CurrentField.MissValue ?? string.Empty;
            NAValue_TextBox.Text = CurrentField.NAValue ?? string.Empty;
        }
    }
}
