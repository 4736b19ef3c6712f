/*
 * Copies the settings a user entered in the field dialog's zone and recognition controls onto
 * CurrentField. SaveZoneSettings and SaveRecognitionSettings each wrap their work in a try/catch
 * that logs the exception and returns false. Any property assigned before the failing step keeps
 * its new value. Many numeric boxes are given a fallback text and parsed through the ToInt32 and
 * ToDecimal helpers, and several normalized values are written back into their boxes so the dialog
 * shows what was stored. Recognition saving picks the recognition type first, because
 * SaveDiscoverySettings and the PDF text step branch on it. Two static switches convert between
 * recognition field-type names and IcrFieldTypes values.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Configuration.Contracts.IntegrationServices.Http.Requests.Tokens;
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Manifest;
using PriraTor.Core.Common;
using PriraTor.Core.Interfaces;
using PriraTor.Core.Ocr;
using PriraTor.Core.Recognition;
using PriraTor.Core.Recognition.Text;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Constants;
using PriraTor.Desktop.Integrations;
using PriraTor.Desktop.Kfis.UI.WinForms.ViewModels;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Drawing.Toolkits;
using PriraTor.Kfis.Wpf.Enums;
using PriraTor.Recognition.SmartZone;
using PriraTor.Utilities;
using PriraTor.Windows.WinForms.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Dialogs {
    partial class KFI_Field_Form : FenveTia {
        #region Save Field Setting Methods
        /// <summary>
        /// Returns true when every zone control was copied. Returns false if any step throws, for
        /// example int.Parse on a box holding non-numeric text, which raises FormatException; the
        /// error is logged and nothing is reverted.
        /// </summary>
        private bool SaveZoneSettings() {
            try {
                // zone settings
                CurrentField.ZoneCoordinates = FixedCoordinates_RadioButton.Checked;
                CurrentField.ZoomInOnZone = ZoomInOnZone_CheckBox.Checked;
                CurrentField.HideZoneFromOperator = DontDisplayBlueRectangle_CheckBox.Checked;
                // Each numeric box is handed a fallback of "0" before int.Parse reads it. Text
                // such as "abc" still reaches int.Parse and fails, which sends control to the
                // catch below.
                FormUtil.SetTextBoxIfBlank(Page_TextBox, "0");
                CurrentField.ZonePageNumber = int.Parse(Page_TextBox.Text);
                FormUtil.SetTextBoxIfBlank(Left_TextBox, "0");
                FormUtil.SetTextBoxIfBlank(Top_TextBox, "0");
                FormUtil.SetTextBoxIfBlank(Right_TextBox, "0");
                FormUtil.SetTextBoxIfBlank(Bottom_TextBox, "0");
                // FromLTRB takes edges rather than a size. Left 10, top 20, right 110, bottom 70
                // gives a rectangle 100 wide and 50 high at (10, 20). A right edge smaller than
                // the left gives a negative width.
                CurrentField.Rectangle = Rectangle.FromLTRB(int.Parse(Left_TextBox.Text),
                                                            int.Parse(Top_TextBox.Text),
                                                            int.Parse(Right_TextBox.Text),
                                                            int.Parse(Bottom_TextBox.Text)
                                                           );
                FormUtil.SetTextBoxIfBlank(OverrideZonePage_TextBox, "0");
                FormUtil.SetTextBoxIfBlank(SearchToPageNumber_TextBox, "0");
                // The override page and the search-to page are read from their own boxes, each
                // given a fallback of "0" first.
                CurrentField.ZoneMoveToPageNumber = int.Parse(OverrideZonePage_TextBox.Text);
                CurrentField.ZoneSearchToPageNumber = int.Parse(SearchToPageNumber_TextBox.Text);
                CurrentField.ZoneLocatedRelativeToCorner = PositionRelativeToCorner_CheckBox.Checked;

                CurrentField.EnablePositionIsRelativeTo = PositionRelativeToZone_CheckBox.Checked;

                // Horizontal and vertical movement are OR-ed together as flags, so ticking both
                // stores Horizontal | Vertical. ZoneMovementDirection is always assigned after
                // these branches. With both boxes unchecked, this method stores 0, meaning no
                // movement.
                ZoneMovementDirections zoneDirection = 0;

                if (MoveZoneHorizontally_CheckBox.Checked) {
                    zoneDirection = zoneDirection | ZoneMovementDirections.Horizontal;
                }
                if (MoveZoneVertically_CheckBox.Checked) {
                    zoneDirection = zoneDirection | ZoneMovementDirections.Vertical;
                }
                CurrentField.ZoneMovementDirection = zoneDirection;
                
                // SelectedValue is unboxed to int, and a negative selection is clamped to 0. For
                // example, -1 is stored as 0.
                CurrentField.PositionRelativeToZone = Math.Max((int)PositionRelativeToZone_ComboBox.SelectedValue, 0);
                CurrentField.BlackoutZoneOn1stOutputFile = BlackoutOn1stOutputFile_CheckBox.Checked;
                CurrentField.BlackoutZoneOn2ndOutputFile = BlackoutOn2ndOutputFile_CheckBox.Checked;

                // zone image settings
                CurrentField.UseZoneAsImage = OutputAsSeparateImage_CheckBox.Checked;
                CurrentField.ZoneImageOutputPath = FieldImageOutputPath_TextBox.Text;
                CurrentField.ZoneImageOutputType = FieldImageOutputType_ComboBox.Text;
                // Stores the list position, not the displayed text; SelectedIndex is -1 when
                // nothing is selected.
                CurrentField.ImageFilename = FieldImageFileName_ComboBox.SelectedIndex;
                CurrentField.ExpandZoneImageToWholePage = ExpandToWholePage_CheckBox.Checked;
                CurrentField.EditZoneImageInSecondaryViewer = EditInSecondaryViewer_CheckBox.Checked;
                CurrentField.ZoneImageViewerCaption = ViewerCaption_TextBox.Text;
                FormUtil.SetTextBoxIfBlank(ZoneBorderOffset_TextBox, "0");
                CurrentField.ZoneImageBorderOffset = int.Parse(ZoneBorderOffset_TextBox.Text);
                FormUtil.SetTextBoxIfBlank(FieldImageMinSizeInBytes_TextBox, "0");
                // The custom file name is stored only after ConvertPlaceholdersToShortFormat has
                // rewritten it. An exception from that call is caught like the others.
                var zoneImageMinimumFileSize = int.Parse(FieldImageMinSizeInBytes_TextBox.Text);
                CurrentField.ZoneImageMinimumFileSize = zoneImageMinimumFileSize;
                var zoneImageCustomFileName = ConvertPlaceholdersToShortFormat(FieldImageCustomFileName_TextBox.Text);
                CurrentField.ZoneImageCustomFileName = zoneImageCustomFileName;
                return true;
            } catch (Exception ex) {
                // The full exception text is logged as the message, and false tells the caller the
                // zone settings were not fully saved.
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Writes the settings of every recognition tab (barcode, MICR, discovery, OCR, ICR, OMR
        /// and line marks), whatever type is selected. The selected type only decides
        /// RecognitionType and a few branches. Returns false, after logging, when any step throws,
        /// including the deliberate OMR validation exceptions below.
        /// </summary>
        private bool SaveRecognitionSettings() {
            try {
                #region Shared Recognition

                // The combo box text is matched against the tab-name constants. Text that matches
                // none of them, including an empty selection, stores RecognitionTypes.None. This
                // runs first because SaveDiscoverySettings and the ExtractPdfText step read
                // CurrentField.RecognitionType.
                switch (RecognitionType_ComboBox.Text) {
                    case BCR_TAB_NAME: {
                            CurrentField.RecognitionType = RecognitionTypes.Barcode;
                            break;
                        }
                    case DISCOVERY_TAB_NAME: {
                            CurrentField.RecognitionType = RecognitionTypes.AutoDiscover;
                            break;
                        }
                    case ICR_TAB_NAME: {
                            CurrentField.RecognitionType = RecognitionTypes.Icr;
                            break;
                        }
                    case LINE_MARK_RECOGNITION_TAB_NAME: {
                            CurrentField.RecognitionType = RecognitionTypes.LineMarks;
                            break;
                        }
                    case MICR_TAB_NAME: {
                            CurrentField.RecognitionType = RecognitionTypes.Micr;
                            break;
                        }
                    case OCR_TAB_NAME: {
                            CurrentField.RecognitionType = RecognitionTypes.Ocr;
                            break;
                        }
                    case OMR_TAB_NAME: {
                            CurrentField.RecognitionType = RecognitionTypes.Omr;
                            break;
                        }
                    default: {
                            CurrentField.RecognitionType = RecognitionTypes.None;
                            break;
                        }
                }

                #endregion

                #region BCR Settings

                _logger.LogInformation("Saving BCR Settings");

                CurrentField.ZoneBarcodeTypes = _barcodeTypes;
                FormUtil.SetTextBoxIfBlank(BarcodeNumber_TextBox, "1");
                // The user enters a 1-based barcode number, which is stored 0-based. "1" stores 0
                // and "3" stores 2, and text that does not parse falls back to 1 and so stores 0.
                CurrentField.BarcodeIndex = ToInt32(BarcodeNumber_TextBox.Text, 1) - 1;
                CurrentField.BarcodeStartsWith = StartsWith_TextBox.Text;
                FormUtil.SetTextBoxIfBlank(MinimumLength_TextBox, "0");
                CurrentField.BarcodeMinimumLength = ToInt32(MinimumLength_TextBox.Text, 0);
                FormUtil.SetTextBoxIfBlank(MaximumLength_TextBox, "0");
                CurrentField.BarcodeMaximumLength = ToInt32(MaximumLength_TextBox.Text, 0);
                CurrentField.BarcodeScanDistance = (int)ScanDistance_UpDown.Value;
                
                // The modulo range is checked only when a modulo is entered and the Modulo
                // checksum type is selected. Values outside 1 to 36 are cleared after a warning,
                // for example "40", or "x", which ToInt32 turns into 0. Saving then continues with
                // the emptied box.
                if (!string.IsNullOrEmpty(Modulo_TextBox.Text) && BarcodeChecksumValidationType_ComboBox.SelectedIndex == (int)ChecksumValidationTypes.Modulo) {
                    if (ToInt32(Modulo_TextBox.Text, 0) < 1 || ToInt32(Modulo_TextBox.Text, 0) > 36) {
                        MessageBox.Show("The barcode modulo must be between 1 and 36. Clearing the value", string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        Modulo_TextBox.Text = string.Empty;
                    }
                }
                
                // The checksum type is the combo box index cast to the enum, so the item order in
                // that list must match the ChecksumValidationTypes values. The modulo is stored as
                // text, possibly empty.
                CurrentField.BarcodeChecksumValidation = (ChecksumValidationTypes)BarcodeChecksumValidationType_ComboBox.SelectedIndex;
                CurrentField.BarcodeModuloValue = Modulo_TextBox.Text;
                CurrentField.BarcodeModuloWeightingMask = WeightingMask_TextBox.Text;
                CurrentField.UseBarcodeMask = UseColumnMask_CheckBox.Checked;
                FormUtil.SetTextBoxIfBlank(ColumnMaskStart_TextBox, "1");
                // The mask columns are read through ToInt32, so text that does not parse stores 1
                // for the start column and 255 for the end column.
                CurrentField.BarcodeMaskStartColumn = ToInt32(BarcodeMaskStart_TextBox.Text, 1);
                FormUtil.SetTextBoxIfBlank(ColumnMaskEnd_TextBox, "255");
                CurrentField.BarcodeMaskEndColumn = ToInt32(BarcodeMaskEnd_TextBox.Text, 255);
                CurrentField.BarcodeLocatedAnywhere = SearchEntirePage_CheckBox.Checked;
                CurrentField.RotateAutoBcr = RotateUsingBarcode_CheckBox.Checked;
                CurrentField.BarcodeIgnoreMissingCode39StartStop = IgnoreMissingCode39StartStop_CheckBox.Checked;

                #endregion
                
                #region MICR Settings

                _logger.LogInformation("Saving MICR Settings");
                // The MICR threshold defaults to 99 when the text does not parse and is capped at
                // 101, so "150" stores 101. There is no lower bound.
                CurrentField.MicrConfidenceThreshold = Math.Min(ToInt32(MICRConfidenceThreshold_TextBox.Text, 99), 101);
                CurrentField.MicrMinimumCharacterHeight = ToInt32(MicrMinCharacterHeight_TextBox.Text, 1);
                // Each height is written back so the box shows the stored number. For example,
                // "abc" in the minimum box becomes "1".
                MicrMinCharacterHeight_TextBox.Text = CurrentField.MicrMinimumCharacterHeight.ToString();
                CurrentField.MicrMaximumCharacterHeight = ToInt32(MicrMaxCharacterHeight_TextBox.Text, 200);
                MicrMaxCharacterHeight_TextBox.Text = CurrentField.MicrMaximumCharacterHeight.ToString();

                #endregion
                
                #region Discovery Settings
                
                // Runs after the recognition type switch so its AutoDiscover branch sees the type
                // chosen above. It has no try/catch of its own, so its failures land in this
                // method's catch.
                SaveDiscoverySettings();
                
                #endregion
                
                #region OCR Settings

                _logger.LogInformation("Saving OCR Settings");
                FormUtil.SetTextBoxIfBlank(OCRConfidenceThreshold_TextBox, "90");
                // Unlike its neighbours, this threshold uses int.Parse, so non-numeric text throws
                // and makes the whole method return false. Numbers above 101 are capped to 101.
                CurrentField.OcrConfidenceThreshold = Math.Min(int.Parse(OCRConfidenceThreshold_TextBox.Text), 101);

                // The checked languages pass through OcrLanguagesOrDefault and are stored as one
                // semicolon-joined string, such as two languages stored as "a;b".
                var languages = OcrLanguageNames.OcrLanguagesOrDefault(OCRLanguages_ListView.GetCheckedValues());
                CurrentField.OcrLanguage = string.Join(";", languages);

                // Each checked filter ORs its flag into the set. With none checked,
                // OcrCharacterSets.None is stored.
                var ocrCharacterSet = OcrCharacterSets.None;

                if (OCRFilterAlphaLowercase_CheckBox.Checked) {
                    ocrCharacterSet |= OcrCharacterSets.AlphaLowercase;
                }
                if (OCRFilterAlphaUppercase_CheckBox.Checked) {
                    ocrCharacterSet |= OcrCharacterSets.AlphaUppercase;
                }
                if (OCRFilterArithmetic_CheckBox.Checked) {
                    ocrCharacterSet |= OcrCharacterSets.Arithmetic;
                }
                if (OCRFilterDigits_CheckBox.Checked) {
                    ocrCharacterSet |= OcrCharacterSets.Digits;
                }
                if (OCRFilterPunctuation_CheckBox.Checked) {
                    ocrCharacterSet |= OcrCharacterSets.Punctuation;
                }

                CurrentField.OcrCharacterSets = ocrCharacterSet;
                CurrentField.OcrFindText = FindText_TextBox.Text;
                FormUtil.SetTextBoxIfBlank(SearchAreaPercent_TextBox, "400");
                CurrentField.OcrSearchAreaPercent = ToInt32(SearchAreaPercent_TextBox.Text, 400);
                CurrentField.OcrRunSecondPass = RunSecondPass_CheckBox.Checked;
                CurrentField.OcrUseHighestConfidenceCharacter = UseHighestConfidenceCharacter_CheckBox.Checked;
                // Minimum and maximum OCR heights fall back to 0 when not numeric and are echoed
                // back into their boxes.
                CurrentField.OcrMinimumCharacterHeight = ToInt32(OcrMinCharacterHeight_TextBox.Text, 0);
                OcrMinCharacterHeight_TextBox.Text = CurrentField.OcrMinimumCharacterHeight.ToString();
                CurrentField.OcrMaximumCharacterHeight = ToInt32(OcrMaxCharacterHeight_TextBox.Text, 0);
                OcrMaxCharacterHeight_TextBox.Text = CurrentField.OcrMaximumCharacterHeight.ToString();
                CurrentField.OcrReturnLargestCharacter = OCRReturnLargestCharacter_CheckBox.Checked;

                // For AutoDiscover, ExtractPdfText was already set from the discovery radio
                // buttons in SaveDiscoverySettings, so it is not overwritten here. Every other
                // type takes it from the OCR checkbox.
                if (CurrentField.RecognitionType != RecognitionTypes.AutoDiscover) {
                    CurrentField.ExtractPdfText = ExtractPdfText_CheckBox.Checked ? ExtractPdfTextModes.ExtractFirst : ExtractPdfTextModes.OcrFirst;
                }

                #endregion

                #region ICR Settings

                _logger.LogInformation("Saving ICR Settings");
                CurrentField.IcrSegmentationSplitMergedChars = ICRSplitMergedChars_CheckBox.Checked;
                CurrentField.IcrSegmentationSplitOverlappingChars = ICRSplitOverlappingChars_CheckBox.Checked;
                CurrentField.IcrSegmentationMultipleTextLines = ICRMultipleTextLines_CheckBox.Checked;
                CurrentField.OcrSegmentationSplitOverlappingChars = OCRSplitOverlappingChars_CheckBox.Checked;
                CurrentField.OcrSegmentationMultipleTextLines = OCRMultipleTextLines_CheckBox.Checked;

                // The initial Icr value is always replaced. The ICR radio gives Icr, the OCR radio
                // gives Ocr, and any other state, including neither checked, gives OcrAlt.
                var icr_engine_type = IcrEngineTypes.Icr;
                if (ICR_RadioButton.Checked) {
                    icr_engine_type = IcrEngineTypes.Icr;
                }
                else if (OCR_RadioButton.Checked) {
                    icr_engine_type = IcrEngineTypes.Ocr;
                }
                else {
                    icr_engine_type = IcrEngineTypes.OcrAlt;
                }

                CurrentField.IcrEngineType = icr_engine_type;
                FormUtil.SetTextBoxIfBlank(ICROCRConfidence_TextBox, "90");
                // The ICR threshold falls back to 90 and is capped at 101.
                CurrentField.IcrConfidenceThreshold = Math.Min(ToInt32(ICROCRConfidence_TextBox.Text, 90), 101);
                // The set is rebuilt from zero on every save so unchecked filters do not survive
                // from the previous value.
                CurrentField.IcrZoneRecSet = 0;

                // With "all" checked, 255 is stored and the custom-filter properties are not
                // written, so they keep whatever CurrentField already held.
                if (FilterAll_CheckBox.Checked) {
                    CurrentField.IcrZoneRecSet = 255;
                }
                else {
                    if (FilterAlphaLower_CheckBox.Checked) {
                        // Each checked box ORs in its own constant. Lowercase plus digits gives 1
                        // | 4 = 5, and adding punctuation gives 13.
                        CurrentField.IcrZoneRecSet = CurrentField.IcrZoneRecSet | 1;
                    }
                    if (FilterAlphaUpper_CheckBox.Checked) {
                        CurrentField.IcrZoneRecSet = CurrentField.IcrZoneRecSet | 2;
                    }
                    if (FilterArithmetic_CheckBox.Checked) {
                        CurrentField.IcrZoneRecSet = CurrentField.IcrZoneRecSet | 32;
                    }
                    if (FilterCurrency_CheckBox.Checked) {
                        CurrentField.IcrZoneRecSet = CurrentField.IcrZoneRecSet | 272;
                    }
                    if (FilterDigits_CheckBox.Checked) {
                        CurrentField.IcrZoneRecSet = CurrentField.IcrZoneRecSet | 4;
                    }
                    if (FilterPunctuation_CheckBox.Checked) {
                        CurrentField.IcrZoneRecSet = CurrentField.IcrZoneRecSet | 8;
                    }

                    CurrentField.UseCustomCharacterFilter = FilterCustom_CheckBox.Checked;
                    CurrentField.CustomCharacterFilterValues = FilterCustom_TextBox.Text;                    
                    
                    // When no filter box is checked and no custom filter is used, the set falls
                    // back to 255, the same value as "all". A custom filter alone leaves it at 0.
                    if (CurrentField.IcrZoneRecSet == 0 && !CurrentField.UseCustomCharacterFilter) {
                        CurrentField.IcrZoneRecSet = 255;
                    }
                }

                CurrentField.IcrLanguage = ICROCRLanguage_ComboBox.Text;
                // Converts the combo text with IcrOcrFieldTypeFromName, which throws for text it
                // does not list, so an unknown name makes this method return false.
                CurrentField.IcrFieldType = IcrOcrFieldTypeFromName(RecognitionFieldType_ComboBox.Text);
                CurrentField.IcrFieldTypeRegex = RecognitionFieldTypeRegex_TextBox.Text;

                #endregion

                #region OMR Settings

                _logger.LogInformation("Saving OMR Settings");
                CurrentField.UseFormLevelOmrZoneDefaults = UseTemplateLevelDefaults_CheckBox.Checked;
                FormUtil.SetTextBoxIfBlank(HitFillMinimum_TextBox, "5.0");
                // A minimum above 100 is replaced by "5.0" in the box before being stored. "150"
                // becomes 5, while text that does not parse stays in the box but stores the
                // fallback 5. Values below 0 are not clamped.
                HitFillMinimum_TextBox.Text = ToDecimal(HitFillMinimum_TextBox.Text, 5) > 100
                                                  ? "5.0"
                                                  : HitFillMinimum_TextBox.Text;
                CurrentField.HitFillMinimumPercentage = ToDecimal(HitFillMinimum_TextBox.Text, 5);
                FormUtil.SetTextBoxIfBlank(HitFillMaximum_TextBox, "100.0");
                // The maximum and the questionable percentage follow the same rule with fallbacks
                // 100 and 1. "120" in the maximum box becomes "100.0".
                HitFillMaximum_TextBox.Text = ToDecimal(HitFillMaximum_TextBox.Text, 100) > 100
                                                  ? "100.0"
                                                  : HitFillMaximum_TextBox.Text;
                CurrentField.HitFillMaximumPercentage = ToDecimal(HitFillMaximum_TextBox.Text, 100);
                FormUtil.SetTextBoxIfBlank(HitFillQuestionable_TextBox, "1.0");
                HitFillQuestionable_TextBox.Text = ToDecimal(HitFillQuestionable_TextBox.Text, 1) > 100
                                                       ? "1.0"
                                                       : HitFillQuestionable_TextBox.Text;
                CurrentField.HitFillQuestionablePercentage = ToDecimal(HitFillQuestionable_TextBox.Text, 1);
                FormUtil.SetTextBoxIfBlank(Border_TextBox, "0");
                // The border text is normalized by FormatStringNumericValue and written back
                // before int.Parse, which throws on anything still non-numeric.
                Border_TextBox.Text = FormatStringNumericValue(Border_TextBox.Text, 0, Border_TextBox.Text);
                CurrentField.ZoneOmrBorderPercentage = int.Parse(Border_TextBox.Text);

                int numeric_value;
                // Hit, miss and NA values are checked as integers only when the numeric data radio
                // is checked and the selected recognition item is the OMR tab. Otherwise any text
                // is accepted.
                if (!string.IsNullOrEmpty(HitValue_TextBox.Text)) {
                    if (DataNumeric_RadioButton.Checked && RecognitionType_ComboBox.SelectedItem.ToString() == OMR_TAB_NAME
                     && !int.TryParse(HitValue_TextBox.Text, out numeric_value)) {
                        MessageBox.Show("The OMR Hit Value should be a numeric value.",
                                        string.Empty,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Exclamation
                                       );
                        Main_TabControl.SelectedTab = Recognition_TabPage;
                        HitValue_TextBox.Focus();
                        // After showing the message and moving focus to the bad box, the throw is
                        // caught by this method's own catch, so the caller sees false. The hit
                        // value and earlier settings have already been written by then.
                        throw new ArgumentException("Invalid entry: OMR Hit Value must be numeric.");
                    }

                    // MaxLength only grows to fit the longest OMR value. With MaxLength 1 and hit
                    // value "YES", it becomes 3, and a later shorter miss value does not shrink
                    // it.
                    if (HitValue_TextBox.Text.Length > CurrentField.MaxLength) {
                        CurrentField.MaxLength = HitValue_TextBox.Text.Length;
                    }
                }
                // The hit value is stored even when empty. The miss and NA values below follow the
                // same validate-grow-store pattern.
                CurrentField.HitValue = HitValue_TextBox.Text;
                if (!string.IsNullOrEmpty(MissValue_TextBox.Text)) {
                    if (DataNumeric_RadioButton.Checked && RecognitionType_ComboBox.SelectedItem.ToString() == OMR_TAB_NAME
                     && !int.TryParse(MissValue_TextBox.Text, out numeric_value)) {
                        MessageBox.Show("The OMR Miss Value should be a numeric value.",
                                        string.Empty,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Exclamation
                                       );
                        Main_TabControl.SelectedTab = Recognition_TabPage;
                        MissValue_TextBox.Focus();
                        throw new ArgumentException("Invalid entry: OMR Miss Value must be numeric.");
                    }

                    if (MissValue_TextBox.Text.Length > CurrentField.MaxLength) {
                        CurrentField.MaxLength = MissValue_TextBox.Text.Length;
                    }
                }
                CurrentField.MissValue = MissValue_TextBox.Text;
                if (!string.IsNullOrEmpty(NAValue_TextBox.Text)) {
                    if (DataNumeric_RadioButton.Checked && RecognitionType_ComboBox.SelectedItem.ToString() == OMR_TAB_NAME
                     && !int.TryParse(NAValue_TextBox.Text, out numeric_value)) {
                        MessageBox.Show("The OMR NA Value should be a numeric value.",
                                        string.Empty,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Exclamation
                                       );
                        Main_TabControl.SelectedTab = Recognition_TabPage;
                        NAValue_TextBox.Focus();
                        throw new ArgumentException("Invalid entry: OMR NA Value must be numeric.");
                    }

                    if (NAValue_TextBox.Text.Length > CurrentField.MaxLength) {
                        CurrentField.MaxLength = NAValue_TextBox.Text.Length;
                    }
                }
                CurrentField.NAValue = NAValue_TextBox.Text;

                #endregion
                
                #region Line Mark Settings

                _logger.LogInformation("Saving Line Mark Recognition Settings");

                // Property grid entries are looked up by the line-mark model's property names
                // through nameof, so renaming a model property changes the key used here.
                CurrentField.LineMarkRangeValues        = LineMarkRecognition_PropertyGrid[nameof(PriraTor.Core.Recognition.SmartZone.Models.LineMark.LineMarkRangeValues)].Value;
                // The rounding amount falls back to 0, and the three percentages below fall back
                // to 0.00 when their text does not parse.
                CurrentField.LineMarkRoundingAmount     = ToInt32(LineMarkRecognition_PropertyGrid[nameof(PriraTor.Core.Recognition.SmartZone.Models.LineMark.LineMarkRoundingAmount)].Value, 0);
                CurrentField.LineMarkAllowMultiple      = LineMarkRecognition_PropertyGrid[nameof(PriraTor.Core.Recognition.SmartZone.Models.LineMark.LineMarkAllowMultiple)].Checked;
                CurrentField.LineMarkValueDelimiter     = LineMarkRecognition_PropertyGrid[nameof(PriraTor.Core.Recognition.SmartZone.Models.LineMark.LineMarkValueDelimiter)].Value;
                CurrentField.LineMarkBlockLengthPercent = ToDecimal(LineMarkRecognition_PropertyGrid[nameof(PriraTor.Core.Recognition.SmartZone.Models.LineMark.LineMarkBlockLengthPercent)].Value, 0.00m);
                CurrentField.LineMarkMinimumFillPercent = ToDecimal(LineMarkRecognition_PropertyGrid[nameof(PriraTor.Core.Recognition.SmartZone.Models.LineMark.LineMarkMinimumFillPercent)].Value, 0.00m);
                CurrentField.LineMarkMaximumFillPercent = ToDecimal(LineMarkRecognition_PropertyGrid[nameof(PriraTor.Core.Recognition.SmartZone.Models.LineMark.LineMarkMaximumFillPercent)].Value, 0.00m);
                CurrentField.LineMarkDetectEndPoints    = LineMarkRecognition_PropertyGrid[nameof(PriraTor.Core.Recognition.SmartZone.Models.LineMark.LineMarkDetectEndPoints)].Checked;

                #endregion
                
                CurrentField.AllowMultipleAdhocSelections = AllowMultipleAdhocSelections_CheckBox.Checked;
                CurrentField.AdhocSelectionDelimiter      = AdhocSelectionDelimiter_TextBox.Text;
                
                return true;
            }
            catch (Exception ex) {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns the parsed integer, or default_value when TryParse fails, which covers null,
        /// empty, non-numeric and out-of-range text such as "99999999999".
        /// </summary>
        private int ToInt32(string value, int default_value) {
            return !int.TryParse(value, out var int_value) ? default_value : int_value;
        }

        /// <summary>
        /// Same as ToInt32 for decimals. TryParse uses the current culture, so the decimal
        /// separator follows the user's locale.
        /// </summary>
        private decimal ToDecimal(string value, decimal default_value) {
            return !decimal.TryParse(value, out var dec_value) ? default_value : dec_value;
        }

        /// <summary>
        /// Copies the discovery tab and the current sync selection onto CurrentField. It reads
        /// CurrentField.RecognitionType, so it must run after that property is set.
        /// </summary>
        private void SaveDiscoverySettings() {
            _logger.LogInformation("Saving Discovery Settings");

            FormUtil.SetTextBoxIfBlank(DiscoveryOCRConfidenceThreshold_TextBox, "90");
            // The discovery threshold falls back to 90 and is capped at 101.
            CurrentField.DiscoveryConfidenceThreshold = Math.Min(ToInt32(DiscoveryOCRConfidenceThreshold_TextBox.Text, 90), 101);
            CurrentField.DiscoveryLanguage            = DiscoveryLanguage_ComboBox.Text;

            CurrentField.DiscoveryUseCache                = UseOCRPageCache_CheckBox.Checked;
            // The stored flag is the inverse of the checkbox, so an unchecked "pessimistic" box
            // saves optimistic search as true.
            CurrentField.DiscoveryUseOptimisticPageSearch = !DiscoveryUsePessimisticPageSearch_CheckBox.Checked;
            // The paper-size limit comes from _discoveryPaperSizeMapper, looked up by the combo
            // box text.
            CurrentField.DiscoverySkipPagesLargerThan     = _discoveryPaperSizeMapper[DiscoverySkipPagesLargerThan_ComboBox.Text];
            CurrentField.DiscoveryUsePdfTextOnly          = DiscoveryPdfTextOnly_RadioButton.Checked;
            // Only AutoDiscover takes ExtractPdfText from here. Either the PDF-text or the
            // PDF-text-only radio gives ExtractFirst, and anything else gives OcrFirst.
            if (CurrentField.RecognitionType == RecognitionTypes.AutoDiscover) {
                CurrentField.ExtractPdfText = DiscoveryPdfText_RadioButton.Checked || DiscoveryPdfTextOnly_RadioButton.Checked ? ExtractPdfTextModes.ExtractFirst : ExtractPdfTextModes.OcrFirst;
            }
            CurrentField.SyncDiscoveryProfilesToAuthorityServer = _currentDiscoverySyncSettings.SyncToAuthorityServer;

            // Comparing against the NoneOption sentinel clears both name and uid. A null selection
            // also leaves both null through the ?. operator.
            if (_currentDiscoverySyncSettings.SelectedProfileSet != DiscoveryProfileSetReferenceViewModel.NoneOption) {
                CurrentField.DiscoveryProfileSetName = _currentDiscoverySyncSettings.SelectedProfileSet?.Name;
                CurrentField.DiscoveryProfileSetUid = _currentDiscoverySyncSettings.SelectedProfileSet?.Uid;
            }
            else {
                CurrentField.DiscoveryProfileSetName = null;
                CurrentField.DiscoveryProfileSetUid = null;
            }
       }
        #endregion

        #region Field

        /// <summary>
        /// Maps each IcrFieldTypes value to its display-name constant and throws for any value it
        /// does not list. It is the reverse of IcrOcrFieldTypeFromName, and the two switches must
        /// list the same pairs for a saved type to map back to the same name.
        /// </summary>
        private static string IcrOcrFieldTypeToName(IcrFieldTypes field_type) {
            switch (field_type) {
                case IcrFieldTypes.CurrencyPlus: {
                        return FIELD_TYPE_CURRENCY_PLUS;
                    }
                case IcrFieldTypes.Currency: {
                        return FIELD_TYPE_CURRENCY;
                    }
                case IcrFieldTypes.Date: {
                        return FIELD_TYPE_DATE;
                    }
                case IcrFieldTypes.Email: {
                        return FIELD_TYPE_EMAIL;
                    }
                case IcrFieldTypes.General: {
                        return FIELD_TYPE_GENERAL;
                    }
                case IcrFieldTypes.Regex: {
                        return FIELD_TYPE_REGEX;
                    }
                case IcrFieldTypes.Time: {
                        return FIELD_TYPE_TIME;
                    }
                case IcrFieldTypes.Url: {
                        return FIELD_TYPE_URL;
                    }
                case IcrFieldTypes.UsaSsn: {
                        return FIELD_TYPE_USA_SSN;
                    }
                case IcrFieldTypes.UsaPhone: {
                        return FIELD_TYPE_USA_PHONE;
                    }
                default: {
                        throw new Exception("Unknown recognition field type specified");
                    }
            }
        }

        /// <summary>
        /// Matches the combo text exactly against the name constants. Any other text, including
        /// empty, throws, and in SaveRecognitionSettings that exception is caught and turns into a
        /// false return.
        /// </summary>
        private static IcrFieldTypes IcrOcrFieldTypeFromName(string field_type) {
            switch (field_type) {
                case FIELD_TYPE_CURRENCY_PLUS: {
                        return IcrFieldTypes.CurrencyPlus;
                    }
                case FIELD_TYPE_CURRENCY: {
                        return IcrFieldTypes.Currency;
                    }
                case FIELD_TYPE_DATE: {
                        return IcrFieldTypes.Date;
                    }
                case FIELD_TYPE_EMAIL: {
                        return IcrFieldTypes.Email;
                    }
                case FIELD_TYPE_GENERAL: {
                        return IcrFieldTypes.General;
                    }
                case FIELD_TYPE_REGEX: {
                        return IcrFieldTypes.Regex;
                    }
                case FIELD_TYPE_TIME: {
                        return IcrFieldTypes.Time;
                    }
                case FIELD_TYPE_URL: {
                        return IcrFieldTypes.Url;
                    }
                case FIELD_TYPE_USA_SSN: {
                        return IcrFieldTypes.UsaSsn;
                    }
                case FIELD_TYPE_USA_PHONE: {
                        return IcrFieldTypes.UsaPhone;
                    }
                default: {
                        throw new Exception("Unknown field type specified");
                    }
            }
        }
        #endregion

    }
}
