/*
 * Copies the settings of the field being edited (CurrentField) into the controls of the KFI field
 * dialog, one tab at a time. LoadSettings is the entry point and calls a loader for each tab in a
 * fixed order. The recognition loader first pre-fills every recognition sub-tab, then picks which
 * tab to show from the stored recognition type and the licence flags in _appContext. Several
 * loaders also set form-level state that other parts of the dialog use, such as _displayListArray,
 * _barcodeTypes, _savedGridProfile and the discovery sync view model. Most loaders log and swallow
 * their own exceptions, so one failing tab does not stop the rest from loading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using PriraTor.Collections.Extensions;
using PriraTor.Core.Common;
using PriraTor.Core.Exceptions;
using PriraTor.Core.Imaging.Common;
using PriraTor.Core.Prompts.PromptReaders;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Core.Recognition.MICR;
using PriraTor.Core.Recognition.OCR;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Settings.Models;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Desktop.Berta.Models;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Dialogs.DriveQuery;
using PriraTor.Desktop.Dialogs.MessageBox;
using PriraTor.Desktop.Kfis.UI.WinForms.Common;
using PriraTor.Desktop.Kfis.UI.WinForms.ViewModels;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Kfis;
using PriraTor.Primitives;
using PriraTor.Primitives.Extensions;
using PriraTor.Windows.WinForms.Extensions;
using PriraTor.Xml.Helpers;
using Languages;
using Microsoft.Extensions.Logging;
using Microsoft.Xaml.Behaviors.Core;
using WeifenLuo.WinFormsUI.Docking;
using PriraTor.Core.Recognition.SmartZone;
using PriraTor.Windows.WinForms.Prompters;
using PriraTor.Server.Web.Client.KeyedItems;
using PriraTor.Connectors.Sdk.Client.KeyedItems;
using PriraTor.Authority.Client.Helpers;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Contracts.Extensions;
using PriraTor.AuthorityServer.Contracts.Paging;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Kfis.UI.WinForms.Helpers;
using Microsoft.Extensions.Primitives;
using PriraTor.Scanning.BrightNess;

namespace PriraTor.Desktop.Dialogs
{
    partial class KFI_Field_Form
    {
        /// <summary>
        /// Runs every tab loader in sequence for CurrentField. The log line shows the field index
        /// as 1-based, so an Index of 0 is logged as "1. Name". LoadGridSettings has no try/catch
        /// of its own, so an exception there reaches the caller, while the other loaders log and
        /// continue.
        /// </summary>
        private void LoadSettings()
        {
            _logger.LogInformation("Loading field '{index}. {name}'", CurrentField.Index + 1, CurrentField.Name);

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

        /// <summary>
        /// Does the actual work of loading the Grid settings
        /// </summary>
        private void LoadGridSettings()
        {
            #region Load Grid settings

            // Both fields are cleared first so a profile loaded for an earlier field cannot carry
            // over into this one.
            _authorityServerGridProfiles = null;
            _savedGridProfile = null;

            // A saved profile reference is built only when a UID is stored. An empty or null UID
            // leaves _savedGridProfile null, and the list is then populated with nothing
            // preselected.
            if (!string.IsNullOrEmpty(CurrentField.GridProfileUid))
            {
                _savedGridProfile = new GridProfileReference(CurrentField.GridProfileName, CurrentField.GridProfileUid, true);
            }

            // The checkbox is set before the list is populated and before the enable/disable pass,
            // so both steps see the stored choice.
            UseAuthorityServerGridProfile_CheckBox.Checked = CurrentField.UseAuthorityServerGridProfile;

            PopulateGridProfilesList(_savedGridProfile);

            EnableDisableAuthorityServerGridProfileControls();
            #endregion
        }

        /// <summary>
        ///     Does the actual work of loading the KFI Field Format settings
        /// </summary>
        private void LoadFormatSettings()
        {
            #region Load Settings for Format Tab
            // Any exception is logged and swallowed, so the remaining tabs still load, but the
            // controls on this tab after the failing line keep whatever they held before.
            try
            {
                DataFillZeros_TextBox.Text = CurrentField.FillZeros.ToString();
                DisplayPopulateUsingODBC_CheckBox.Checked = CurrentField.EnableOdbcLookup;
                DisplayAcceptNonListItems_CheckBox.Checked = CurrentField.AcceptNonListEntry;
                DisplayAppendNonListItems_CheckBox.Checked = CurrentField.UpdateList;
                DisplayAutoOpenList_CheckBox.Checked = CurrentField.AutoDropDown;
                DisplayList_ComboBox.Items.Clear();
                // The stored DefaultValue holds the list items joined by ';', so "A;B;C" becomes
                // three entries. A null DefaultValue is treated as empty, and null entries are
                // dropped.
                _displayListArray =
                    ((CurrentField.DefaultValue ?? string.Empty).SplitExtended(";")).ExceptNulls().ToList();
                // An empty source can split into one empty entry. That entry is removed here so
                // the dropdown starts empty rather than with a blank item.
                if (_displayListArray.Count == 1 && string.IsNullOrEmpty(_displayListArray[0])) _displayListArray.Clear();
                DisplayList_ComboBox.FillComboBox(_displayListArray);
                DisplaySortList_CheckBox.Checked = CurrentField.SortList; ;
                DisplayDefault_TextBox.Text = ConvertPlaceholdersToLongFormat(CurrentField.ListDefaultValue ?? string.Empty);

                // Any case value not listed here, including NoChange, selects the "none" option.
                switch (CurrentField.IndexCase)
                {
                    case CaseChanges.Uppercase:
                        DataUpper_RadioButton.Checked = true;
                        break;
                    case CaseChanges.Lowercase:
                        DataLower_RadioButton.Checked = true;
                        break;
                    case CaseChanges.Titlecase:
                        DataTitle_RadioButton.Checked = true;
                        break;
                    case CaseChanges.Sentencecase:
                        DataSentence_RadioButton.Checked = true;
                        break;
                    case CaseChanges.NoChange:
                    default:
                        DataNone_RadioButton.Checked = true;
                        break;
                }

                // The data types are tested in priority order: numeric, then date, then grid. A
                // field flagged as grid falls back to alphanumeric when the licence does not cover
                // grids, so an unlicensed install never shows the grid option selected.
                if (CurrentField.IsNumeric)
                    DataNumeric_RadioButton.Checked = true;
                else if (CurrentField.IsDate)
                    DataDate_RadioButton.Checked = true;
                else if (CurrentField.IsGrid && _appContext.License.LicensedForGrids)
                    DataGrid_RadioButton.Checked = true;
                else
                    DataAlphaNumeric_RadioButton.Checked = true;

                UseLegacyInputFilters_CheckBox.Checked = CurrentField.UseLegacyInputFilters;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
            #endregion
        }

        /// <summary>
        ///     Does the actual work of loading the KFI Field Value settings
        /// </summary>
        private void LoadValueSettings()
        {
            #region Load Settings for Value Tab
            try
            {
                // SelectedValue is used here, so the match is made on the combo's value member and
                // not on its display text.
                PreviousFieldToCopy_ComboBox.SelectedValue = CurrentField.PreviousValueField;
                WindowTitle_TextBox.Text = CurrentField.WindowTitle ?? string.Empty;
                // The position depends on the whole KFI passed in, not only on this field. A null
                // result is shown as an empty box.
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
                // The enum value is used directly as the item index, so the combo's items must
                // stay in the same order as the ReadVariableType enum values.
                ReadVariableType_ComboBox.SelectedIndex = (int)CurrentField.ReadVariableType;
                // ReadFromGlobalVariable and FieldToAddToReusePreviousValue (below) are stored as
                // plain indexes into their combos, so reordering those items changes what saved
                // settings mean.
                ReadGlobalVariable_ComboBox.SelectedIndex = CurrentField.ReadFromGlobalVariable;
                // Stored placeholder tokens are passed through ConvertPlaceholdersToLongFormat
                // before display. The same conversion is applied to the regex, the default value
                // and the custom file name.
                CustomExtract_TextBox.Text = ConvertPlaceholdersToLongFormat(CurrentField.CustomExtractCharacters);
                LimitExtractValueRegex_TextBox.Text =
                    ConvertPlaceholdersToLongFormat(CurrentField.LimitExtractValueRegex);

                // The custom-extract picker gets the system placeholder descriptions, then a
                // second call adds the numbered names of earlier fields.
                CustomExtract_ComboBox.FillComboBox(_systemNonOutputPlaceholders.Descriptions.ToArray());
                CustomExtract_ComboBox.FillComboBox(_previousNumberedFieldNames, false);

                ReusePreviousValue_CheckBox.Checked = CurrentField.ReusePreviousFieldValue;
                IncrementItBy_TextBox.Text = CurrentField.IncrementPreviousValueBy.ToString();
                IncrementFromField_ComboBox.SelectedIndex = CurrentField.FieldToAddToReusePreviousValue;
                UseSubfolderName_CheckBox.Checked = CurrentField.UseBrowseDialogDirectoryName;
                // Runs after all value controls are filled, so the barcode controls are set up
                // against this field's loaded values.
                ConfigureBarcodeControls();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
            #endregion
        }

        /// <summary>
        ///     Does the actual work of loading the KFI Field Zone settings
        /// </summary>
        private void LoadZoneSettings()
        {
            #region Load Settings for Zone Tab
            try
            {
                BlackoutOn1stOutputFile_CheckBox.Checked = CurrentField.BlackoutZoneOn1stOutputFile;
                BlackoutOn2ndOutputFile_CheckBox.Checked = CurrentField.BlackoutZoneOn2ndOutputFile;
                OutputAsSeparateImage_CheckBox.Checked = CurrentField.UseZoneAsImage;
                DontDisplayBlueRectangle_CheckBox.Checked = CurrentField.HideZoneFromOperator;
                FieldImageOutputPath_TextBox.Text = CurrentField.ZoneImageOutputPath;
                FieldImageOutputType_ComboBox.SafeComboBoxTextSelect(CurrentField.ZoneImageOutputType);
                FieldImageFileName_ComboBox.SelectedIndex = CurrentField.ImageFilename;
                ExpandToWholePage_CheckBox.Checked = CurrentField.ExpandZoneImageToWholePage;
                EditInSecondaryViewer_CheckBox.Checked = CurrentField.EditZoneImageInSecondaryViewer;
                ViewerCaption_TextBox.Text = CurrentField.ZoneImageViewerCaption ?? string.Empty;
                ZoneBorderOffset_TextBox.Text = CurrentField.ZoneImageBorderOffset.ToString();

                // Dynamic location is checked first as the default. The fixed-coordinates option
                // is checked on the next line only when ZoneCoordinates is true.
                DynamicLocation_RadioButton.Checked = true;
                FixedCoordinates_RadioButton.Checked = CurrentField.ZoneCoordinates;
                ZoomInOnZone_CheckBox.Checked = CurrentField.ZoomInOnZone;
                Left_TextBox.Text = CurrentField.ZoneLeft.ToString();
                Top_TextBox.Text = CurrentField.ZoneTop.ToString();
                Right_TextBox.Text = CurrentField.ZoneRight.ToString();
                Bottom_TextBox.Text = CurrentField.ZoneBottom.ToString();
                PositionRelativeToCorner_CheckBox.Checked = CurrentField.ZoneLocatedRelativeToCorner;
                PositionRelativeToZone_CheckBox.Checked = CurrentField.EnablePositionIsRelativeTo;
                // ZoneMovementDirection is a flag set. Each checkbox tests its own bit, so when
                // both bits are set both boxes end up checked.
                MoveZoneHorizontally_CheckBox.Checked =
                    (CurrentField.ZoneMovementDirection & ZoneMovement.HorizontalTranslationOnly) ==
                    ZoneMovement.HorizontalTranslationOnly;
                MoveZoneVertically_CheckBox.Checked =
                    (CurrentField.ZoneMovementDirection & ZoneMovement.VerticalTranslationOnly) ==
                    ZoneMovement.VerticalTranslationOnly;

                // A ZoneBottom of 0 is treated as "no zone drawn". With no zone there is nothing
                // to position relative to, so those options are disabled and cleared even if they
                // were stored as on.
                if (CurrentField.ZoneBottom == 0)
                {
                    OverrideZonePosition_Label.Enabled = false;
                    PositionRelativeToCorner_CheckBox.Enabled = false;
                    PositionRelativeToCorner_CheckBox.Checked = false;
                    PositionRelativeToZone_CheckBox.Enabled = false;
                    PositionRelativeToZone_CheckBox.Checked = false;
                    PositionRelativeToZone_ComboBox.Enabled = false;
                }
                // Brings the zone combo's enabled state back into line with its checkbox. In the
                // ZoneBottom == 0 case the checkbox was just cleared, so the combo stays disabled.
                PositionRelativeToZone_ComboBox.Enabled = PositionRelativeToZone_CheckBox.Checked;

                // Dynamic Location
                Page_TextBox.Text = CurrentField.ZonePageNumber.ToString();
                // The page fields are shown as raw stored numbers, with no 1-based conversion as
                // is done for the barcode number.
                OverrideZonePage_TextBox.Text = CurrentField.ZoneMoveToPageNumber.ToString();
                SearchToPageNumber_TextBox.Text = CurrentField.ZoneSearchToPageNumber.ToString();
                FieldImageMinSizeInBytes_TextBox.Text = CurrentField.ZoneImageMinimumFileSize.ToString();
                FieldImageCustomFileName_TextBox.Text = ConvertPlaceholdersToLongFormat(CurrentField.ZoneImageCustomFileName);

                FieldImageCustomFileName_ComboBox.FillComboBox(_systemNonOutputPlaceholders.Descriptions.ToArray());
                // The names offered here come from every field in _kfi, whereas the custom-extract
                // picker on the Value tab uses _previousNumberedFieldNames.
                FieldImageCustomFileName_ComboBox.FillComboBox(FieldNameFormatter.GetNumberedFieldNames(_kfi).ToArray(), false);

                // Called last, after all zone coordinates and options are in their controls.
                SetZoneLocation();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
            #endregion
        }

        /// <summary>
        ///     Does the actual work of loading the KFI Field Barcode settings
        /// </summary>
        private void LoadBCRSettings()
        {
            #region Load Settings for Barcode Tab

            // BarcodeIndex is stored 0-based and shown 1-based, so a stored 0 appears as "1".
            BarcodeNumber_TextBox.Text = string.Format($"{CurrentField.BarcodeIndex + 1}"); /* convert to (1-N)*/
            StartsWith_TextBox.Text = CurrentField.BarcodeStartsWith ?? string.Empty;
            MinimumLength_TextBox.Text = CurrentField.BarcodeMinimumLength.ToString();
            MaximumLength_TextBox.Text = CurrentField.BarcodeMaximumLength.ToString();
            // This loader has no try/catch. It runs inside LoadRecognitionSettings, so an
            // exception here skips the loaders after it and the tab selection there.
            ScanDistance_UpDown.Value = CurrentField.BarcodeScanDistance;
            BarcodeChecksumValidationType_ComboBox.SelectedIndex = (int)CurrentField.BarcodeChecksumValidation;
            Modulo_TextBox.Text = CurrentField.BarcodeModuloValue ?? string.Empty;
            WeightingMask_TextBox.Text = CurrentField.BarcodeModuloWeightingMask ?? string.Empty;

            // The barcode types are kept in a form field so the text box summary can be rebuilt
            // from it whenever it changes.
            _barcodeTypes = CurrentField.ZoneBarcodeTypes;
            UpdateBarcodeTypesTextBox();

            UseColumnMask_CheckBox.Checked = CurrentField.UseBarcodeMask;
            BarcodeMaskStart_TextBox.Text = CurrentField.BarcodeMaskStartColumn.ToString();
            BarcodeMaskEnd_TextBox.Text = CurrentField.BarcodeMaskEndColumn.ToString();
            SearchEntirePage_CheckBox.Checked = CurrentField.BarcodeLocatedAnywhere;
            RotateUsingBarcode_CheckBox.Checked = CurrentField.RotateAutoBcr;
            IgnoreMissingCode39StartStop_CheckBox.Checked = CurrentField.BarcodeIgnoreMissingCode39StartStop;
            EnableDisableBCROptions();
            #endregion
        }

        private void UpdateBarcodeTypesTextBox()
        {
            // The selected types are turned into display names and joined with ", ". The same text
            // is put in the tooltip so a list longer than the box can still be read in full.
            BarcodeTypes_TextBox.Text = string.Join(", ", BarcodeRecognition.BarcodeNamesFromTypes(_barcodeTypes, _logger));

            Main_ToolTip.SetToolTip(BarcodeTypes_TextBox, BarcodeTypes_TextBox.Text);
        }

        /// <summary>
        ///     Does the actual work of loading the KFI Field Discovery settings
        /// </summary>
        private void LoadDiscoverySettings()
        {
            #region Load Settings for Discovery Tab

            DiscoveryOCRConfidenceThreshold_TextBox.Text = CurrentField.DiscoveryConfidenceThreshold.ToString();

            // A stored language of "Norweigian" is shown as the list entry "Norwegian". Any other
            // value is selected as it is stored.
            DiscoveryLanguage_ComboBox.SafeComboBoxTextSelect(
                CurrentField.DiscoveryLanguage == "Norweigian"
                    ? "Norwegian"
                    : CurrentField.DiscoveryLanguage);

            // If the stored language matched no entry and the box is left empty, "English" is
            // shown.
            if (string.IsNullOrEmpty(DiscoveryLanguage_ComboBox.Text))
                DiscoveryLanguage_ComboBox.Text = "English";

            // The three options come from two settings. DiscoveryUsePdfTextOnly takes precedence:
            // when it is true only the third option is checked. Otherwise ExtractPdfText decides
            // between OCR-only and PDF text. A mode that is neither of those leaves all three
            // unchecked.
            DiscoveryOcrOnly_RadioButton.Checked =
                !CurrentField.DiscoveryUsePdfTextOnly &&
                CurrentField.ExtractPdfText == ExtractPdfTextModes.OcrOnly;
            DiscoveryPdfText_RadioButton.Checked =
                !CurrentField.DiscoveryUsePdfTextOnly &&
                CurrentField.ExtractPdfText == ExtractPdfTextModes.PdfText;
            DiscoveryPdfTextOnly_RadioButton.Checked =
                CurrentField.DiscoveryUsePdfTextOnly;
            
            UseOCRPageCache_CheckBox.Checked = CurrentField.DiscoveryUseCache;
            // The setting is inverted for display: the checkbox means pessimistic search, while
            // the stored flag means optimistic search. Stored true therefore shows as unchecked.
            DiscoveryUsePessimisticPageSearch_CheckBox.Checked = !CurrentField.DiscoveryUseOptimisticPageSearch;
            // The stored paper-size value is mapped to its display text through
            // _discoveryPaperSizeMapper.
            DiscoverySkipPagesLargerThan_ComboBox.Text = _discoveryPaperSizeMapper[CurrentField.DiscoverySkipPagesLargerThan];

            // The list of profile sets always starts with the None option, so a choice exists
            // before any sets are fetched.
            _currentDiscoverySyncSettings = new DiscoverySyncSettingsViewModel()
            {
                SyncToAuthorityServer = CurrentField.SyncDiscoveryProfilesToAuthorityServer,
                ProfileSets = new List<DiscoveryProfileSetReferenceViewModel>() {DiscoveryProfileSetReferenceViewModel.NoneOption}
            };
            
            // When a profile set UID is saved, that set is added to the list and selected, so the
            // saved choice shows even though the rest of the list has not been loaded. With no
            // UID, None is selected.
            if (!string.IsNullOrEmpty(CurrentField.DiscoveryProfileSetUid))
            {
                _currentDiscoverySyncSettings.SavedProfileSet =
                    new DiscoveryProfileSetReferenceViewModel(
                        CurrentField.DiscoveryProfileSetName,
                        CurrentField.DiscoveryProfileSetUid, false);
                _currentDiscoverySyncSettings.SelectedProfileSet = _currentDiscoverySyncSettings.SavedProfileSet;
                
                _currentDiscoverySyncSettings.ProfileSets.Add(_currentDiscoverySyncSettings.SavedProfileSet);
            }
            else
            {                
                _currentDiscoverySyncSettings.SelectedProfileSet =
                    DiscoveryProfileSetReferenceViewModel.NoneOption;
            }
            // The binding source gets the view model only after it is fully built, so bound
            // controls read a complete selection.
            _discoverySyncSettingsBindingSource.DataSource = _currentDiscoverySyncSettings;
            
            #endregion
        }

        /// <summary>
        ///     Does the actual work of loading the KFI Field MICR settings
        /// </summary>
        private void LoadMICRSettings()
        {
            #region Load Settings for MICR Tab
            MICRConfidenceThreshold_TextBox.Text = CurrentField.MicrConfidenceThreshold.ToString();
            MicrMinCharacterHeight_TextBox.Text = CurrentField.MicrMinimumCharacterHeight.ToString();
            MicrMaxCharacterHeight_TextBox.Text = CurrentField.MicrMaximumCharacterHeight.ToString();
            #endregion
        }

        /// <summary>
        ///     Does the actual work of loading the KFI Field Text settings
        /// </summary>
        private void LoadOCRSettings()
        {
            #region Load Settings for OCR Tab
            OCRConfidenceThreshold_TextBox.Text = CurrentField.OcrConfidenceThreshold.ToString();

            // OcrLanguage is a ';'-separated list, and null is treated as empty. The split values
            // pass through OcrLanguagesOrDefault before they are checked in the list.
            var languages = (CurrentField.OcrLanguage ?? string.Empty).Split(';').OcrLanguagesOrDefault().ToArray();
            // Existing checks are cleared first so languages from another field do not stay
            // checked alongside this field's languages.
            OCRLanguages_ListView.ClearCheckedItems();
            OCRLanguages_ListView.CheckItems(languages);

            var charSets = CurrentField.OcrCharacterSets;
            // Each character-set flag is tested on its own, so any combination of the five boxes
            // can end up checked.
            OCRFilterDigits_CheckBox.Checked = charSets.HasFlag(OcrCharacterSets.Digits);
            OCRFilterAlphaLowercase_CheckBox.Checked = charSets.HasFlag(OcrCharacterSets.AlphaLowercase);
            OCRFilterArithmetic_CheckBox.Checked = charSets.HasFlag(OcrCharacterSets.Arithmetic);
            OCRFilterPunctuation_CheckBox.Checked = charSets.HasFlag(OcrCharacterSets.Punctuation);
            OCRFilterAlphaUppercase_CheckBox.Checked = charSets.HasFlag(OcrCharacterSets.AlphaUppercase);
            RefreshOcrFilterButtonsEnabledProperty();
            
            FindText_TextBox.Text = CurrentField.OcrFindText ?? string.Empty;
            SearchAreaPercent_TextBox.Text = CurrentField.OcrSearchAreaPercent.ToString();

            RunSecondPass_CheckBox.Checked = CurrentField.OcrRunSecondPass;
            UseHighestConfidenceCharacter_CheckBox.Checked = CurrentField.OcrUseHighestConfidenceCharacter;

            OcrMinCharacterHeight_TextBox.Text = CurrentField.OcrMinimumCharacterHeight.ToString();
            OcrMaxCharacterHeight_TextBox.Text = CurrentField.OcrMaximumCharacterHeight.ToString();
            OCRReturnLargestCharacter_CheckBox.Checked = CurrentField.OcrReturnLargestCharacter;

            // The checkbox is on only for PdfText mode. Any other ExtractPdfText value shows as
            // unchecked.
            ExtractPdfText_CheckBox.Checked =
                CurrentField.ExtractPdfText == ExtractPdfTextModes.PdfText;

            EnableDisableOCROptions();
            #endregion
        }

        /// <summary>
        /// Returns false and warns the user only when the field is set up as an OCR field and none
        /// of the five OCR character filters is checked. Fields of any other kind always pass.
        /// </summary>
        private bool ValidateOCRFilter()
        {
            if (IsConfiguredAsOcrField() &&
                !OCRFilterDigits_CheckBox.Checked && !OCRFilterAlphaLowercase_CheckBox.Checked &&
                !OCRFilterArithmetic_CheckBox.Checked && !OCRFilterPunctuation_CheckBox.Checked &&
                !OCRFilterAlphaUppercase_CheckBox.Checked)
            {
                LoggingNotification.LogWarningAndShowUser("At least one OCR filter must be set to ensure valid processing of this field",ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                return false;
            }

            return true;
        }

        /// <summary>
        ///     Does the actual work of loading the KFI Field OMR settings
        /// </summary>
        private void LoadOMRSettings()
        {
            #region Load Settings for OMR Tab
            UseTemplateLevelDefaults_CheckBox.Checked = CurrentField.UseFormLevelOmrZoneDefaults;
            // The fill percentages are formatted with 2 as the second argument, while the border
            // percentage below uses 0.
            HitFillMinimum_TextBox.Text = FormatStringNumericValue(CurrentField.HitFillMinimumPercentage.ToString(), 2);
            HitFillMaximum_TextBox.Text = FormatStringNumericValue(CurrentField.HitFillMaximumPercentage.ToString(), 2);
            HitFillQuestionable_TextBox.Text =
                FormatStringNumericValue(CurrentField.HitFillQuestionablePercentage.ToString(), 2);
            Border_TextBox.Text = FormatStringNumericValue(CurrentField.ZoneOmrBorderPercentage.ToString(), 0);
            HitValue_TextBox.Text = CurrentField.HitValue ?? string.Empty;
            MissValue_TextBox.Text = CurrentField.MissValue ?? string.Empty;
            NAValue_TextBox.Text = CurrentField.NAValue ?? string.Empty;
            #endregion
        }

        /// <summary>
        ///     Does the actual work of loading the KFI Field ICR settings
        /// </summary>
        private void LoadICRSettings()
        {
            #region Load Settings for ICR Tab
            // Each radio button matches one exact engine type. An engine value outside these three
            // leaves all three unchecked.
            ICR_RadioButton.Checked = CurrentField.IcrEngineType == IcrEngineTypes.Icr;
            OCR_RadioButton.Checked = CurrentField.IcrEngineType == IcrEngineTypes.Ocr;
            ICROCR_RadioButton.Checked = CurrentField.IcrEngineType == IcrEngineTypes.IcrOcr;

            ICROCRConfidence_TextBox.Text = CurrentField.IcrConfidenceThreshold.ToString();
            ICROCRLanguage_ComboBox.SafeComboBoxTextSelect(CurrentField.IcrLanguage);
            // The stored ICR field type is turned into a display name by IcrOcrFieldTypeToName
            // before it is selected, with FIELD_TYPE_GENERAL passed as the fallback.
            RecognitionFieldType_ComboBox.SafeComboBoxTextSelect_Deprecated(IcrOcrFieldTypeToName(CurrentField.IcrFieldType), FIELD_TYPE_GENERAL, 0, StringComparison.CurrentCultureIgnoreCase);
            
            RecognitionFieldTypeRegex_TextBox.Text = CurrentField.IcrFieldTypeRegex;

            ICRSplitMergedChars_CheckBox.Checked = CurrentField.IcrSegmentationSplitMergedChars;
            ICRSplitOverlappingChars_CheckBox.Checked = CurrentField.IcrSegmentationSplitOverlappingChars;
            ICRMultipleTextLines_CheckBox.Checked = CurrentField.IcrSegmentationMultipleTextLines;

            OCRSplitOverlappingChars_CheckBox.Checked = CurrentField.OcrSegmentationSplitOverlappingChars;
            OCRMultipleTextLines_CheckBox.Checked = CurrentField.OcrSegmentationMultipleTextLines;
            
            // Every filter control is reset before the stored set is applied, so only the checks
            // that follow decide the final state.
            FilterCustom_TextBox.Text = string.Empty;
            FilterAll_CheckBox.Checked = false;
            FilterAlphaLower_CheckBox.Checked = false;
            FilterAlphaUpper_CheckBox.Checked = false;
            FilterArithmetic_CheckBox.Checked = false;
            FilterCurrency_CheckBox.Checked = false;
            FilterCustom_CheckBox.Checked = false;
            FilterDigits_CheckBox.Checked = false;
            FilterPunctuation_CheckBox.Checked = false;
            // The filters are applied in precedence order: all, then custom, then individual sets.
            // The "all" test needs every bit of ALL_CHAR_SET to be present. When it passes, the
            // individual boxes stay unchecked even though their bits are set.
            if ((CurrentField.IcrZoneRecSet & (int)CharSetTypes.ALL_CHAR_SET) == (int)CharSetTypes.ALL_CHAR_SET)
                FilterAll_CheckBox.Checked = true;
            else if (CurrentField.UseCustomCharacterFilter)
            {
                FilterCustom_CheckBox.Checked = true;
                FilterCustom_TextBox.Text = CurrentField.CustomCharacterFilterValues;
            }
            else
            {
                // Each character-set bit is tested independently. For example, a value holding
                // both the NUMERICS and UCASE_ALPHA bits checks the digits and uppercase boxes and
                // no others.
                if ((CurrentField.IcrZoneRecSet & (int)CharSetTypes.NUMERICS) == (int)CharSetTypes.NUMERICS)
                    FilterDigits_CheckBox.Checked = true;
                if ((CurrentField.IcrZoneRecSet & (int)CharSetTypes.ARITHMETIC) == (int)CharSetTypes.ARITHMETIC)
                    FilterArithmetic_CheckBox.Checked = true;
                if ((CurrentField.IcrZoneRecSet & (int)CharSetTypes.CURRENCY) == (int)CharSetTypes.CURRENCY)
                    FilterCurrency_CheckBox.Checked = true;
                if ((CurrentField.IcrZoneRecSet & (int)CharSetTypes.LCASE_ALPHA) == (int)CharSetTypes.LCASE_ALPHA)
                    FilterAlphaLower_CheckBox.Checked = true;
                if ((CurrentField.IcrZoneRecSet & (int)CharSetTypes.PUNCTUATION) == (int)CharSetTypes.PUNCTUATION)
                    FilterPunctuation_CheckBox.Checked = true;
                if ((CurrentField.IcrZoneRecSet & (int)CharSetTypes.UCASE_ALPHA) == (int)CharSetTypes.UCASE_ALPHA)
                    FilterAlphaUpper_CheckBox.Checked = true;
            }
            #endregion
        }

        /// <summary>
        ///     Does the actual work of loading the KFI Field Recognition settings
        /// </summary>
        private void LoadRecognitionSettings()
        {
            #region Load Settings for Recognition Tab
            try
            {
                // The type list is rebuilt on every load. It starts with "(None)" selected, so a
                // field whose type is unlicensed or unmatched shows "(None)".
                RecognitionType_ComboBox.Items.Clear();
                RecognitionType_ComboBox.Items.Add("(None)");
                RecognitionType_ComboBox.SelectedItem = "(None)";

                // Each recognition tab is listed only when licensed, except OCR, which is always
                // offered.
                if (_appContext.License.LicensedForBcr) RecognitionType_ComboBox.Items.Add(BCR_TAB_NAME);
                if (_appContext.License.LicensedForDiscoverKfi) RecognitionType_ComboBox.Items.Add(DISCOVERY_TAB_NAME);
                RecognitionType_ComboBox.Items.Add(OCR_TAB_NAME);
                if (_appContext.License.LicensedForIcrKfi) RecognitionType_ComboBox.Items.Add(ICR_TAB_NAME);
                if (_appContext.License.LicensedForOmr) RecognitionType_ComboBox.Items.Add(OMR_TAB_NAME);
                if (_appContext.License.LicensedForMicr) RecognitionType_ComboBox.Items.Add(MICR_TAB_NAME);
                if (_appContext.License.LicensedForLineMarkRecognition)
                    RecognitionType_ComboBox.Items.Add(LINE_MARK_RECOGNITION_TAB_NAME);


                //Force load of all the settings first, this allows discovery to save it's default settings to the IcrOcrORSettings xml file
                _logger.LogDebug("Pre-loading Recognition settings to allow saving of defaults");
                // Each sub-tab loader fills its controls from CurrentField whatever the chosen
                // type, so switching type later shows the stored values for that type.
                LoadBCRSettings();
                LoadDiscoverySettings();
                LoadMICRSettings();
                LoadOCRSettings();
                LoadOMRSettings();
                LoadICRSettings();

                // These checks are independent, and at most one matches the stored type. The
                // licence checks mirror the ones used when the items were added, so an unlicensed
                // type is never selected. OCR needs no licence check because its item is always
                // present.
                if (CurrentField.RecognitionType == RecognitionTypes.Barcode &&
                    _appContext.License.LicensedForBcr) RecognitionType_ComboBox.SelectedItem = BCR_TAB_NAME;

                if (CurrentField.RecognitionType == RecognitionTypes.Discovery &&
                    _appContext.License.LicensedForDiscoverKfi) RecognitionType_ComboBox.SelectedItem = DISCOVERY_TAB_NAME;

                if (CurrentField.RecognitionType == RecognitionTypes.Ocr) RecognitionType_ComboBox.SelectedItem = OCR_TAB_NAME;
                if (CurrentField.RecognitionType == RecognitionTypes.Icr &&
                    _appContext.License.LicensedForIcrKfi) RecognitionType_ComboBox.SelectedItem = ICR_TAB_NAME;
                if (CurrentField.RecognitionType == RecognitionTypes.Omr &&
                    _appContext.License.LicensedForOmr) RecognitionType_ComboBox.SelectedItem = OMR_TAB_NAME;
                if (CurrentField.RecognitionType == RecognitionTypes.Micr &&
                    _appContext.License.LicensedForMicr) RecognitionType_ComboBox.SelectedItem = MICR_TAB_NAME;

                // The line mark recognition tab page is added here by name, whether or not that
                // type is licensed.
                RecognitionType_StackPanel.TabPages.Add(LINE_MARK_RECOGNITION_TAB_NAME);

                // The property grid is cleared first so a repeated load starts from an empty grid.
                LineMarkRecognition_PropertyGrid.Clear();

                // Each property is registered under a key matching its CurrentField property name,
                // with the stored value, a help text and a validation mode.
                LineMarkRecognition_PropertyGrid.AddTextProperty("LineMarkRangeValues", string.Empty,
                    "Enter the range of values for the line (ie. \"1-20\")", CurrentField.LineMarkRangeValues,
                    string.Empty,
                    TextBoxValidations.None, "Range Values");

                LineMarkRecognition_PropertyGrid.AddTextProperty("LineMarkRoundingAmount", string.Empty,
                    "Enter the rounding amount to apply to marks, or leave as 0 to ignore",
                    CurrentField.LineMarkRoundingAmount.ToString(), string.Empty, TextBoxValidations.Integer,
                    "Rounding Amount");

                LineMarkRecognition_PropertyGrid.AddCheckBoxProperty("LineMarkAllowMultiple", string.Empty,
                    "Check this to allow multiple marks to be found", CurrentField.LineMarkAllowMultiple, false, "Y",
                    "N", "Allow Multiple");

                LineMarkRecognition_PropertyGrid.AddTextProperty("LineMarkValueDelimiter",
                    string.Empty, "Enter the delimiter to use when multuple marks are found",
                    CurrentField.LineMarkValueDelimiter, string.Empty,
                    TextBoxValidations.None, "Value Delimiter");

                // The percentage values are formatted with two decimals, so a stored 5 shows as
                // "5.00". "0.00" is also passed as the default, and decimal validation is applied.
                LineMarkRecognition_PropertyGrid.AddTextProperty("LineMarkBlockLengthPercent", string.Empty,
                    "Enter the length of block to check for marks, this is expressed as a percentage of the line length (ie. \"5.00\")",
                    CurrentField.LineMarkBlockLengthPercent.ToString("0.00"), "0.00", TextBoxValidations.Decimal,
                    "Block Length Percent");

                LineMarkRecognition_PropertyGrid.AddTextProperty("LineMarkMinimumFillPercent", string.Empty,
                    "Enter the minimum fill percentage required for a block to be detected as a mark (ie. \"30.00\")",
                    CurrentField.LineMarkMinimumFillPercent.ToString("0.00"), "0.00", TextBoxValidations.Decimal,
                    "Minimum Fill Percent");

                LineMarkRecognition_PropertyGrid.AddTextProperty("LineMarkMaximumFillPercent", string.Empty,
                    "Enter the maximum fill percentage allowed for a block to be detected as a mark (ie. \"70.00\"), leave this as 0 to ignore the maximum fill",
                    CurrentField.LineMarkMaximumFillPercent.ToString("0.00"), "0.00", TextBoxValidations.Decimal,
                    "Maximum Fill Percent");

                LineMarkRecognition_PropertyGrid.AddCheckBoxProperty("LineMarkDetectEndPoints", string.Empty,
                    "Check this to restrict the search area to between the horizontal line start and end. Ignored if no horizontal line can be found.",
                    CurrentField.LineMarkDetectEndPoints, false, "Y",
                    "N", "Detect Endpoints");

                // The line mark type is selected only after its grid has been built, and only when
                // that type is licensed.
                if (CurrentField.RecognitionType == RecognitionTypes.LineMarkRecognition &&
                    _appContext.License.LicensedForLineMarkRecognition)
                    RecognitionType_ComboBox.SelectedItem = LINE_MARK_RECOGNITION_TAB_NAME;

                AllowMultipleAdhocSelections_CheckBox.Checked = CurrentField.AllowMultipleAdhocSelections;
                AdhocSelectionDelimiter_TextBox.Text = CurrentField.AdhocSelectionDelimiter;

                // Shows the sub-tab whose name matches the selected combo text, then updates
                // dependent controls. This has to come after the selection so those controls
                // follow the chosen type.
                SelectRecognitionTab(RecognitionType_ComboBox.Text);
                EnableDisableAdvancedRecognitionOptions();
                EnableDisableTestButton();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
            #endregion
        }
    }
}
