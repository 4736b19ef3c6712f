/*
 * Copies the recognition settings shown on the field dialog's controls into CurrentField when the
 * field is saved. SaveRecognitionSettings walks every recognition section in turn (barcode, MICR,
 * discovery, OCR, ICR, OMR, line mark) whatever type is selected, so settings for inactive types
 * are kept too. Blank or unparsable text is replaced with defaults through ToInt32, ToDecimal and
 * FormUtil.SetTextBoxIfBlank, and several boxes are rewritten with the normalized value. The
 * recognition type is set first because the discovery and PDF text steps branch on it. Any
 * exception, including the OMR validation errors thrown on purpose, is logged and turned into a
 * false return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;

using PriraTor.Configuration.Models;
using PriraTor.Configuration.Models.Kfiinitial;
using PriraTor.Core.Kfis;
using PriraTor.Core.Configuration.Models.Sync;
using PriraTor.Core.Recognition.Models;
using PriraTor.Core.Recognition.Toolkits;
using PriraTor.Core.Recognition.Barcodes;
using PriraTor.Core.Recognition.Text;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Security;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Recognition.Toolkits.Compasx.Recognition;
using PriraTor.Settings.Logging;
using PriraTor.Settings.Scanning;
using PriraTor.Windows.WinForms.Extensions;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class KfiField_Form : FenveTia
{
    /// <summary>
    /// Returns true when every section was written and false on any exception. Fields assigned
    /// before the failing step stay changed on CurrentField, because values are written straight to
    /// it and nothing is rolled back.
    /// </summary>
    private bool SaveRecognitionSettings()
    {
        try
        {
            // Save what type of recognition is in use for this field
            CurrentField.RecognitionType = RecognitionType_ComboBox.Text switch
            {
                BCR_TAB_NAME => RecognitionTypes.BarcodeRecognition,
                OCR_TAB_NAME => RecognitionTypes.Ocr,
                OMR_TAB_NAME => RecognitionTypes.Omr,
                MICR_TAB_NAME => RecognitionTypes.Micr,
                ICR_TAB_NAME => RecognitionTypes.Icr,
                LINE_MARK_RECOGNITION_TAB_NAME => RecognitionTypes.LineMarkRecognition,
                DISCOVERY_TAB_NAME => RecognitionTypes.InformationDiscovery,
                _ => RecognitionTypes.None,
            };

            #region BCR 'barcode recognition' Settings
            // BARCODE RECOGNITION SETTINGS
            _logger.LogInformation("Saving BCR Settings");

            // Stores the form's current barcode type list object on the field rather than a value
            // read from a control.
            CurrentField.ZoneBarcodeTypes = _barcodeTypes;

            FormUtil.SetTextBoxIfBlank(BarcodeNumber_TextBox, "1");
            // The box holds a one-based barcode number and the field stores a zero-based index, so
            // "3" becomes 2, and unparsable text becomes 1 - 1 = 0.
            CurrentField.BarcodeIndex = ToInt32(BarcodeNumber_TextBox.Text, 1) - 1;
            CurrentField.BarcodeStartsWith = StartsWith_TextBox.Text;
            FormUtil.SetTextBoxIfBlank(MinimumLength_TextBox, "0");
            // A minimum or maximum length of 0 is the default stored when the box is blank or not
            // an integer.
            CurrentField.BarcodeMinimumLength = ToInt32(MinimumLength_TextBox.Text, 0);
            FormUtil.SetTextBoxIfBlank(MaximumLength_TextBox, "0");
            CurrentField.BarcodeMaximumLength = ToInt32(MaximumLength_TextBox.Text, 0);
            CurrentField.BarcodeScanDistance = (int)ScanDistance_UpDown.Value;

            // mod entered is in range?
            if ((Modulo_TextBox.Text != "") && (BarcodeChecksumValidationType_ComboBox.SelectedIndex == 1))
            {
                // The range check runs only when the checksum combo is at index 1. Non-numeric
                // text parses to the default 0, which is below 1, so it is cleared as well; for
                // example "40" or "x" both show the warning.
                if (((ToInt32(Modulo_TextBox.Text, 0) < 1) || (ToInt32(Modulo_TextBox.Text, 0) > 36)))
                {
                    MessageBox.Show("The barcode modulo must be between 1 and 36. Clearing the value",
                            "",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);

                    // Clearing the box here means the empty string, not the rejected value, is
                    // what gets stored as the modulo just below.
                    Modulo_TextBox.Text = string.Empty;
                }
            }

            // The checksum combo's position is cast straight to the enum, so the item order in the
            // combo must match the enum's numeric values.
            CurrentField.BarcodeChecksumValidation = (ChecksumValidationTypes)(BarcodeChecksumValidationType_ComboBox.SelectedIndex);
            CurrentField.BarcodeModuloValue = Modulo_TextBox.Text;
            CurrentField.BarcodeModuloWeightingMask = WeightingMask_TextBox.Text;

            CurrentField.UseBarcodeMask = UseColumnMask_CheckBox.Checked;
            FormUtil.SetTextBoxIfBlank(ColumnMaskStart_TextBox, "1");
            // The start and end columns fall back to 1 and 255 when the text does not parse as an
            // integer.
            CurrentField.BarcodeMaskStartColumn = ToInt32(BarcodeMaskStart_TextBox.Text, 1);
            FormUtil.SetTextBoxIfBlank(ColumnMaskEnd_TextBox, "255");
            CurrentField.BarcodeMaskEndColumn = ToInt32(BarcodeMaskEnd_TextBox.Text, 255);

            CurrentField.BarcodeLocatedAnywhere = SearchEntirePage_CheckBox.Checked;
            CurrentField.RotateAutoBcr = RotateUsingBarcode_CheckBox.Checked;

            // Code39 barcode start / stop settings
            CurrentField.BarcodeIgnoreMissingCode39StartStop = IgnoreMissingCode39StartStop_CheckBox.Checked;
            #endregion

            #region MICR 'magnetic ink character recognition' Settings
            // MICR SETTINGS
            _logger.LogInformation("Saving MICR Settings");

            // Only the upper end is limited: "150" is stored as 101, text that isn't an integer
            // becomes 99, and smaller numbers pass through unchanged.
            CurrentField.MicrConfidenceThreshold = Math.Min(ToInt32(MICRConfidenceThreshold_TextBox.Text, 99), 101);
            CurrentField.MicrMinimumCharacterHeight = ToInt32(MicrMinCharacterHeight_TextBox.Text, 1);
            // Writes the parsed value back so the box shows what was stored; "abc" is redisplayed
            // as "1".
            MicrMinCharacterHeight_TextBox.Text = CurrentField.MicrMinimumCharacterHeight.ToString();
            CurrentField.MicrMaximumCharacterHeight = ToInt32(MicrMaxCharacterHeight_TextBox.Text, 200);
            MicrMaxCharacterHeight_TextBox.Text = CurrentField.MicrMaximumCharacterHeight.ToString();
            #endregion

            #region Discovery Settings
            // Runs after RecognitionType is assigned, because it sets ExtractPdfText only for
            // InformationDiscovery. The check after the OCR section covers every other type, so
            // exactly one of the two writes it.
            SaveDiscoverySettings();
            #endregion

            #region OCR 'optical character recognition' Settings
            // OCR SETTINGS
            _logger.LogInformation("Saving OCR Settings");

            FormUtil.SetTextBoxIfBlank(OCRConfidenceThreshold_TextBox, "90");
            // Uses int.Parse rather than ToInt32, so text that is not an integer throws here, and
            // the catch below turns that into a false return. The value is then capped at 101, as
            // with MICR.
            CurrentField.OcrConfidenceThreshold = Math.Min(int.Parse(OCRConfidenceThreshold_TextBox.Text), 101);

            // Save currently selected OCR languages
            IEnumerable<string> languages = OcrLanguageNames.OcrLanguagesOrDefault(OCRLanguages_ListView.GetCheckedValues());
            // The checked language values are joined with semicolons, so two entries "A" and "B"
            // are stored as "A;B".
            CurrentField.OcrLanguage = string.Join(";", languages);

            // Work out the OCR character filter and save it to the config
            OcrCharacterSets ocrCharFilter = OcrCharacterSets.None;
            if (OCRFilterAlphaLowercase_CheckBox.Checked)
                ocrCharFilter |= OcrCharacterSets.AlphaLower;
            if (OCRFilterAlphaUppercase_CheckBox.Checked)
                ocrCharFilter |= OcrCharacterSets.AlphaUpper;
            if (OCRFilterArithmetic_CheckBox.Checked)
                ocrCharFilter |= OcrCharacterSets.Arithmetic;
            if (OCRFilterDigits_CheckBox.Checked)
                ocrCharFilter |= OcrCharacterSets.Digits;
            if (OCRFilterPunctuation_CheckBox.Checked)
                ocrCharFilter |= OcrCharacterSets.Punctuation;
            CurrentField.OcrCharacterSets = ocrCharFilter;

            CurrentField.OcrFindText = FindText_TextBox.Text;

            FormUtil.SetTextBoxIfBlank(SearchAreaPercent_TextBox, "400");
            // A blank box becomes "400", and unparsable text is stored as 400 as well.
            CurrentField.OcrSearchAreaPercent = ToInt32(SearchAreaPercent_TextBox.Text, 400);

            CurrentField.OcrRunSecondPass = RunSecondPass_CheckBox.Checked;
            CurrentField.OcrUseHighestConfidenceCharacter = UseHighestConfidenceCharacter_CheckBox.Checked;
            CurrentField.OcrMinimumCharacterHeight = ToInt32(OcrMinCharacterHeight_TextBox.Text, 0);
            // Character heights default to 0 when unparsable and are written back to the boxes, as
            // in the MICR section.
            OcrMinCharacterHeight_TextBox.Text = CurrentField.OcrMinimumCharacterHeight.ToString();
            CurrentField.OcrMaximumCharacterHeight = ToInt32(OcrMaxCharacterHeight_TextBox.Text, 0);
            OcrMaxCharacterHeight_TextBox.Text = CurrentField.OcrMaximumCharacterHeight.ToString();
            CurrentField.OcrReturnLargestCharacter = OCRReturnLargestCharacter_CheckBox.Checked;
            #endregion

            // For discovery fields, ExtractPdfText was already set from the discovery radio
            // buttons in SaveDiscoverySettings and must not be overwritten by the OCR tab's
            // checkbox.
            if (CurrentField.RecognitionType != RecognitionTypes.InformationDiscovery)
            {
                CurrentField.ExtractPdfText = ExtractPdfText_CheckBox.Checked ? ExtractPdfTextModes.ExtractPdfText : ExtractPdfTextModes.KeepPageAsImage;
            }

            #region ICR 'intelligent character recognition' Settings
            // ICR SETTINGS
            _logger.LogInformation("Saving ICR Settings");

            CurrentField.IcrSegmentationSplitMergedChars = ICRSplitMergedChars_CheckBox.Checked;
            CurrentField.IcrSegmentationSplitOverlappingChars = ICRSplitOverlappingChars_CheckBox.Checked;
            CurrentField.IcrSegmentationMultipleTextLines = ICRMultipleTextLines_CheckBox.Checked;
            // The two OCR segmentation options are saved here alongside the ICR ones.
            CurrentField.OcrSegmentationSplitOverlappingChars = OCRSplitOverlappingChars_CheckBox.Checked;
            CurrentField.OcrSegmentationMultipleTextLines = OCRMultipleTextLines_CheckBox.Checked;

            // Save what type of ICR engine is to be used for this field
            IcrEngineTypes icrEngineType = IcrEngineTypes.Icr;

            // If neither the ICR nor the OCR radio button is checked, the engine type becomes
            // Auto; the initial Icr value is always replaced by one of the three branches.
            if (ICR_RadioButton.Checked)
                icrEngineType = IcrEngineTypes.Icr;
            else if (OCR_RadioButton.Checked)
                icrEngineType = IcrEngineTypes.Ocr;
            else
                icrEngineType = IcrEngineTypes.Auto;

            CurrentField.IcrEngineType = icrEngineType;

            FormUtil.SetTextBoxIfBlank(ICROCRConfidence_TextBox, "90");
            // Same handling as the other confidence thresholds: a blank box becomes 90, unparsable
            // text is stored as 90, and the value is capped at 101.
            CurrentField.IcrConfidenceThreshold = Math.Min(ToInt32(ICROCRConfidence_TextBox.Text, 90), 101);

            // The recognition set is rebuilt from zero each save so flags unticked since the last
            // save do not linger.
            CurrentField.IcrZoneRecSet = 0;
            if (FilterAll_CheckBox.Checked)
            {
                // 255 stands for all character sets. In this branch the custom filter properties
                // are not written, so they keep whatever values the field already had.
                CurrentField.IcrZoneRecSet = 255;
            }
            else
            {
                if (FilterAlphaLower_CheckBox.Checked)
                    CurrentField.IcrZoneRecSet |= (int)IcrCharacterSets.AlphaLower;

                if (FilterAlphaUpper_CheckBox.Checked)
                    CurrentField.IcrZoneRecSet |= (int)IcrCharacterSets.AlphaUpper;

                if (FilterArithmetic_CheckBox.Checked)
                    CurrentField.IcrZoneRecSet |= (int)IcrCharacterSets.Arithmetic;

                if (FilterCurrency_CheckBox.Checked)
                    CurrentField.IcrZoneRecSet |= (int)IcrCharacterSets.Currency;

                if (FilterDigits_CheckBox.Checked)
                    CurrentField.IcrZoneRecSet |= (int)IcrCharacterSets.Digits;

                if (FilterPunctuation_CheckBox.Checked)
                    CurrentField.IcrZoneRecSet |= (int)IcrCharacterSets.Punctuation;

                // The custom filter settings are saved only when "all" is not ticked.
                CurrentField.UseCustomCharacterFilter = FilterCustom_CheckBox.Checked;
                CurrentField.CustomCharacterFilterValues = FilterCustom_TextBox.Text;

                // If no set is ticked and no custom filter is in use, the field falls back to 255,
                // so a zone is never saved with an empty filter.
                if ((CurrentField.IcrZoneRecSet == 0) && (CurrentField.UseCustomCharacterFilter == false))
                    CurrentField.IcrZoneRecSet = 255;
            }

            CurrentField.IcrLanguage = ICROCRLanguage_ComboBox.Text;
            // The name-to-enum switch throws on text it does not list, which makes this method
            // return false.
            CurrentField.IcrFieldType = IcrOcrFieldTypeFromName(RecognitionFieldType_ComboBox.Text);
            CurrentField.IcrFieldTypeRegex = RecognitionFieldTypeRegex_TextBox.Text;

            #endregion

            #region OMR 'optical mark recognition' Settings
            // OMR SETTINGS
            _logger.LogInformation("Saving OMR Settings");

            CurrentField.UseFormLevelOmrZoneDefaults = UseTemplateLevelDefaults_CheckBox.Checked;

            FormUtil.SetTextBoxIfBlank(HitFillMinimum_TextBox, "5.0");
            // A value above 100 resets the text to the default, so "150" becomes "5.0".
            // Non-numeric text stays in the box but is stored as the default 5 on the next line.
            // The maximum and questionable percentages follow the same pattern with defaults of
            // 100 and 1.
            HitFillMinimum_TextBox.Text = ToDecimal(HitFillMinimum_TextBox.Text, 5) > 100 ? "5.0" : HitFillMinimum_TextBox.Text;
            CurrentField.HitFillMinimumPercentage = ToDecimal(HitFillMinimum_TextBox.Text, 5);

            FormUtil.SetTextBoxIfBlank(HitFillMaximum_TextBox, "100.0");
            HitFillMaximum_TextBox.Text = ToDecimal(HitFillMaximum_TextBox.Text, 100) > 100 ? "100.0" : HitFillMaximum_TextBox.Text;
            CurrentField.HitFillMaximumPercentage = ToDecimal(HitFillMaximum_TextBox.Text, 100);

            FormUtil.SetTextBoxIfBlank(HitFillQuestionable_TextBox, "1.0");
            HitFillQuestionable_TextBox.Text = ToDecimal(HitFillQuestionable_TextBox.Text, 1) > 100 ? "1.0" : HitFillQuestionable_TextBox.Text;
            CurrentField.HitFillQuestionablePercentage = ToDecimal(HitFillQuestionable_TextBox.Text, 1);

            FormUtil.SetTextBoxIfBlank(Border_TextBox, "0");
            Border_TextBox.Text = FormatStringNumericValue(Border_TextBox.Text, 0, Border_TextBox.Text);
            // int.Parse throws on text that is not an integer, which ends the save with false.
            CurrentField.ZoneOmrBorderPercentage = int.Parse(Border_TextBox.Text);

            // An empty hit value skips validation and leaves MaxLength alone; the empty string is
            // still stored below.
            if (!string.IsNullOrEmpty(HitValue_TextBox.Text))
            {
                if (DataNumeric_RadioButton.Checked)
                {
                    // Make sure the value is numeric
                    if ((RecognitionType_ComboBox.SelectedItem?.ToString() == OMR_TAB_NAME) && (!int.TryParse(HitValue_TextBox.Text, out _)))
                    {
                        MessageBox.Show("The OMR Hit Value should be a numeric value.", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        Main_TabControl.SelectedTab = Recognition_TabPage;
                        HitValue_TextBox.Focus();
                        // After the warning is shown and the OMR box is focused, throwing here
                        // stops the remaining assignments, and the catch below returns false so
                        // the caller can keep the dialog open.
                        throw new ArgumentException("Invalid entry: OMR Hit Value must be numeric.");
                    }
                }

                // keep the length of the longest value as the max length
                if (HitValue_TextBox.Text.Length > CurrentField.MaxLength)
                    CurrentField.MaxLength = HitValue_TextBox.Text.Length;
            }

            CurrentField.HitValue = HitValue_TextBox.Text;

            if (!string.IsNullOrEmpty(MissValue_TextBox.Text))
            {
                if (DataNumeric_RadioButton.Checked)
                {
                    // Make sure the value is numeric
                    if ((RecognitionType_ComboBox.SelectedItem?.ToString() == OMR_TAB_NAME) && (!int.TryParse(MissValue_TextBox.Text, out _)))
                    {
                        MessageBox.Show("The OMR Miss Value should be a numeric value.", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        Main_TabControl.SelectedTab = Recognition_TabPage;
                        MissValue_TextBox.Focus();
                        throw new ArgumentException("Invalid entry: OMR Miss Value must be numeric.");
                    }
                }

                // keep the length of the longest value as the max length
                if (MissValue_TextBox.Text.Length > CurrentField.MaxLength)
                    CurrentField.MaxLength = MissValue_TextBox.Text.Length;
            }

            CurrentField.MissValue = MissValue_TextBox.Text;

            if (!string.IsNullOrEmpty(NAValue_TextBox.Text))
            {
                if (DataNumeric_RadioButton.Checked)
                {
                    // Make sure the value is numeric
                    if ((RecognitionType_ComboBox.SelectedItem?.ToString() == OMR_TAB_NAME) && (!int.TryParse(NAValue_TextBox.Text, out _)))
                    {
                        MessageBox.Show("The OMR NA Value should be a numeric value.", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        Main_TabControl.SelectedTab = Recognition_TabPage;
                        NAValue_TextBox.Focus();
                        throw new ArgumentException("Invalid entry: OMR NA Value must be numeric.");
                    }
                }

                // keep the length of the longest value as the max length
                if (NAValue_TextBox.Text.Length > CurrentField.MaxLength)
                    CurrentField.MaxLength = NAValue_TextBox.Text.Length;
            }

            CurrentField.NAValue = NAValue_TextBox.Text;
            #endregion

            #region Line Mark Recognition Settings
            // Line Mark Recognition SETTINGS
            _logger.LogInformation("Saving Line Mark Recognition Settings");

            // Reads the line mark values by property name from the grid, so these names must match
            // the grid's entries exactly. The boolean entries are read through Checked and the
            // others through Value.
            CurrentField.LineMarkRangeValues = (string)LineMarkRecognition_PropertyGrid["LineMarkRangeValues"].Value;
            CurrentField.LineMarkRoundingAmount = ToInt32(LineMarkRecognition_PropertyGrid["LineMarkRoundingAmount"].Value, 0);
            CurrentField.LineMarkAllowMultiple = (bool)LineMarkRecognition_PropertyGrid["LineMarkAllowMultiple"].Checked;
            CurrentField.LineMarkValueDelimiter = (string)LineMarkRecognition_PropertyGrid["LineMarkValueDelimiter"].Value;
            
            // The percentage entries fall back to 0.00 when their value does not parse as a
            // decimal.
            CurrentField.LineMarkBlockLengthPercent = ToDecimal(LineMarkRecognition_PropertyGrid["LineMarkBlockLengthPercent"].Value, 0.00M);
            CurrentField.LineMarkMinimumFillPercent = ToDecimal(LineMarkRecognition_PropertyGrid["LineMarkMinimumFillPercent"].Value, 0.00M);
            CurrentField.LineMarkMaximumFillPercent = ToDecimal(LineMarkRecognition_PropertyGrid["LineMarkMaximumFillPercent"].Value, 0.00M);
            CurrentField.LineMarkDetectEndPoints = (bool)LineMarkRecognition_PropertyGrid["LineMarkDetectEndPoints"].Checked;
            #endregion

            // The ad hoc selection options are saved whatever recognition type is selected.
            CurrentField.AllowMultipleAdhocSelections = AllowMultipleAdhocSelections_CheckBox.Checked;
            CurrentField.AdhocSelectionDelimiter = AdhocSelectionDelimiter_TextBox.Text;

            return true;
        }
        catch (Exception ex)
        {
            // Logs the full exception, including the deliberate ArgumentExceptions from the OMR
            // checks, before reporting failure.
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Parses with int.TryParse and the current culture. Null, empty, non-numeric or out-of-range
    /// text such as "99999999999" all return default_value instead of throwing.
    /// </summary>
    private int ToInt32(string value, int default_value)
    {
        if (!int.TryParse(value, out int parsedValue))
            return default_value;

        return parsedValue;
    }

    /// <summary>
    /// Same pattern for decimals. Parsing uses the current culture, so the decimal separator the
    /// user types must match the machine's culture setting, or default_value is returned.
    /// </summary>
    private decimal ToDecimal(string value, decimal default_value)
    {
        if (!decimal.TryParse(value, out decimal parsedValue))
            return default_value;

        return parsedValue;
    }

    private void SaveDiscoverySettings()
    {
        _logger.LogInformation("Saving Discovery Settings");
        FormUtil.SetTextBoxIfBlank(DiscoveryOCRConfidenceThreshold_TextBox, "90");
        // A blank box becomes "90", unparsable text is stored as 90, and values above 101 are
        // capped at 101.
        CurrentField.DiscoveryConfidenceThreshold = Math.Min(ToInt32(DiscoveryOCRConfidenceThreshold_TextBox.Text, 90), 101);
        CurrentField.DiscoveryLanguage = DiscoveryLanguage_ComboBox.Text;
        CurrentField.DiscoveryUseCache = UseOCRPageCache_CheckBox.Checked;
        // The checkbox asks for the pessimistic search, so the stored optimistic flag is its
        // inverse.
        CurrentField.DiscoveryUseOptimisticPageSearch = !DiscoveryUsePessimisticPageSearch_CheckBox.Checked;
        // Both settings look up the combo's displayed text in the form's mappers, so the combo
        // items must match the mapper keys.
        CurrentField.DiscoverySkipPagesLargerThan = _discoveryPaperSizeMapper[DiscoverySkipPagesLargerThan_ComboBox.Text];
        CurrentField.DiscoveryMatchReturnMode = _discoveryMatchReturnModeMapper[DiscoveryMatchReturnMode_ComboBox.Text];
        CurrentField.DiscoveryUsePdfTextOnly = DiscoveryPdfTextOnly_RadioButton.Checked;

        if (CurrentField.RecognitionType == RecognitionTypes.InformationDiscovery)
        {
            // For discovery fields, either PDF text option means PDF text is extracted; otherwise
            // the page is kept as an image.
            CurrentField.ExtractPdfText = (DiscoveryPdfText_RadioButton.Checked || DiscoveryPdfTextOnly_RadioButton.Checked)
                ? ExtractPdfTextModes.ExtractPdfText : ExtractPdfTextModes.KeepPageAsImage;
        }

        CurrentField.SyncDiscoveryProfilesToAuthorityServer = _currentDiscoverySyncSettings.SyncToAuthorityServer;

        // NoneOption is compared by reference as a sentinel. Choosing it, or having no selection
        // at all through the null-conditional fallbacks, stores empty name and uid values.
        if (!ReferenceEquals(_currentDiscoverySyncSettings.SelectedProfileSet, DiscoveryProfileSetReferenceViewModel.NoneOption))
        {
            CurrentField.DiscoveryProfileSetName = _currentDiscoverySyncSettings.SelectedProfileSet?.Name ?? string.Empty;
            CurrentField.DiscoveryProfileSetUid = _currentDiscoverySyncSettings.SelectedProfileSet?.Uid ?? string.Empty;
        }
        else
        {
            CurrentField.DiscoveryProfileSetName = string.Empty;
            CurrentField.DiscoveryProfileSetUid = string.Empty;
        }
    }

    /// <summary>
    /// The inverse of IcrOcrFieldTypeFromName. The two switches must list the same pairs so that a
    /// value shown in the combo and saved back maps to the same field type; any enum value not
    /// listed throws.
    /// </summary>
    private static string IcrOcrFieldTypeToName(IcrFieldTypes field_type)
    {
        return field_type switch
        {
            IcrFieldTypes.CurrencyPlus => FIELD_TYPE_CURRENCY_PLUS,
            IcrFieldTypes.Currency => FIELD_TYPE_CURRENCY,
            IcrFieldTypes.Date => FIELD_TYPE_DATE,
            IcrFieldTypes.Email => FIELD_TYPE_EMAIL,
            IcrFieldTypes.General => FIELD_TYPE_GENERAL,
            IcrFieldTypes.Regex => FIELD_TYPE_REGEX,
            IcrFieldTypes.Time => FIELD_TYPE_TIME,
            IcrFieldTypes.Url => FIELD_TYPE_URL,
            IcrFieldTypes.UsaSsn => FIELD_TYPE_USA_SSN,
            IcrFieldTypes.UsaPhone => FIELD_TYPE_USA_PHONE,
            _ => throw new System.Exception("Unknown recognition field type specified"),
        };
    }

    /// <summary>
    /// Maps the field type combo's text back to the enum and throws on any text it does not list,
    /// for example an empty combo.
    /// </summary>
    private static IcrFieldTypes IcrOcrFieldTypeFromName(string field_type)
    {
        return field_type switch
        {
            FIELD_TYPE_CURRENCY_PLUS => IcrFieldTypes.CurrencyPlus,
            FIELD_TYPE_CURRENCY => IcrFieldTypes.Currency,
            FIELD_TYPE_DATE => IcrFieldTypes.Date,
            FIELD_TYPE_EMAIL => IcrFieldTypes.Email,
            FIELD_TYPE_GENERAL => IcrFieldTypes.General,
            FIELD_TYPE_REGEX => IcrFieldTypes.Regex,
            FIELD_TYPE_TIME => IcrFieldTypes.Time,
            FIELD_TYPE_URL => IcrFieldTypes.Url,
            FIELD_TYPE_USA_SSN => IcrFieldTypes.UsaSsn,
            FIELD_TYPE_USA_PHONE => IcrFieldTypes.UsaPhone,
            _ => throw new System.Exception("Unknown field type specified"),
        };
    }

}
