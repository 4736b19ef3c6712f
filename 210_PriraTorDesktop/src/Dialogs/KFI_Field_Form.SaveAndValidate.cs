/*
 * Copies the values a user entered in this field dialog into CurrentField, one group at a time:
 * enhancement, processing, output, automation and exception settings. It also checks those values
 * before they are accepted. Each Save method assigns properties in sequence and returns true. If a
 * parse or cast throws, the method logs it through _logger and returns false, so properties
 * already assigned keep their new values. Several Save steps write defaults or capped numbers back
 * into their text boxes, so the form shows what was stored. The Validate methods read controls and
 * CurrentField, show at most one warning per call, and some switch to the Format tab and focus the
 * offending box.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.IO;
using PriraTor.Pdf;
using PriraTor.Primitives.Extensions;
using PriraTor.Windows.WinForms.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class KFI_Field_Form : FenveTia
    {
        #region Private / Protected Methods 

        /// <summary>
        /// Copies image-enhancement options into CurrentField. A blank numeric box is given a
        /// default before it is parsed, and the default is written into the box itself. Any
        /// non-numeric text makes int.Parse throw, which is caught below and returns false.
        /// </summary>
        private bool SaveEnhancementSettings()
        {
            try
            {
                CurrentField.EnableZoneEnhancementThicker = Thicken_CheckBox.Checked;
                // Trims first, so a box of spaces counts as blank and receives the "1,1" default.
                ThickenValues_TextBox.Text = ThickenValues_TextBox.Text.Trim();
                FormUtil.SetTextBoxIfBlank(ThickenValues_TextBox, "1,1");

                var thickenValue = ThickenValues_TextBox.Text;
                // A single value is doubled into a pair, so "2" is stored as "2,2". Text that
                // already holds a comma is stored exactly as typed.
                if (!thickenValue.Contains(","))
                    thickenValue = $"{thickenValue},{thickenValue}";

                CurrentField.EnhancementThickerCustomValues = thickenValue;

                ThinValues_TextBox.Text = ThinValues_TextBox.Text.Trim();
                FormUtil.SetTextBoxIfBlank(ThinValues_TextBox, "1,1");

                // The thin value goes through the same trim, default and pair steps as the thicken
                // value above.
                var thinValue = ThinValues_TextBox.Text;
                if (!thinValue.Contains(","))
                    thinValue = $"{thinValue},{thinValue}";

                CurrentField.EnhancementThinnerCustomValues = thinValue;


                CurrentField.UseDynamicEnhancement = DynamicallyThickenThin_CheckBox.Checked;
                CurrentField.EnableDotMatrix = DotMatrix_CheckBox.Checked;

                CurrentField.EnableZoneEnhancementThinner = Thin_CheckBox.Checked;
                CurrentField.EnableZoneDespeckle = Despeckle_CheckBox.Checked;
                CurrentField.EnableZoneDeskew = Deskew_CheckBox.Checked;
                CurrentField.EnableZoneSmoothing = Smooth_CheckBox.Checked;
                // The combo's display text, not its index, is what NegateZoneFromString converts.
                CurrentField.NegateZone = NegateZoneFromString(NegateZoneImage_ComboBox.Text);

                // Radio buttons map to codes: +90 to 1, 180 to 2, -90 to 3, and none checked to 0.
                // They are tested in this order, so the first checked button wins.
                if (RotatePlus90_RadioButton.Checked)
                    CurrentField.RotateZoneBy = 1;
                else if (Rotate180_RadioButton.Checked)
                    CurrentField.RotateZoneBy = 2;
                else if (RotateMinus90_RadioButton.Checked)
                    CurrentField.RotateZoneBy = 3;
                else
                    CurrentField.RotateZoneBy = 0;

                // Despeckle defaults to 1, while both resize boxes below default to 0.
                FormUtil.SetTextBoxIfBlank(Despeckle_TextBox, "1");
                CurrentField.ZoneDespecklePixels = int.Parse(Despeckle_TextBox.Text);

                FormUtil.SetTextBoxIfBlank(ResizeHorizontally_TextBox, "0");
                CurrentField.ResizeZoneHorizontally = int.Parse(ResizeHorizontally_TextBox.Text);

                FormUtil.SetTextBoxIfBlank(ResizeVertically_TextBox, "0");
                CurrentField.ResizeZoneVertically = int.Parse(ResizeVertically_TextBox.Text);

                CurrentField.BinariseImage = BinariseImage_CheckBox.Checked;

                FormUtil.SetTextBoxIfBlank(StartRed_TextBox, "0");
                FormUtil.SetTextBoxIfBlank(EndRed_TextBox, "0");
                FormUtil.SetTextBoxIfBlank(ToRed_TextBox, "0");

                // Each channel box is capped at 255 and the capped text is written back, so "300"
                // becomes "255" in the box and 255 in the field. Only the upper end is capped;
                // lower values stay as typed.
                StartRed_TextBox.Text = int.Parse(StartRed_TextBox.Text) > 255 ? "255"
                                           : StartRed_TextBox.Text;
                EndRed_TextBox.Text = int.Parse(EndRed_TextBox.Text) > 255 ? "255"
                                         : EndRed_TextBox.Text;
                ToRed_TextBox.Text = int.Parse(ToRed_TextBox.Text) > 255 ? "255"
                                         : ToRed_TextBox.Text;

                // Parsed a second time, after the write-back, so the stored numbers match the text
                // now shown.
                CurrentField.ColourRedStart = int.Parse(StartRed_TextBox.Text);
                CurrentField.ColourRedEnd = int.Parse(EndRed_TextBox.Text);
                CurrentField.ColourRedReplace = int.Parse(ToRed_TextBox.Text);

                FormUtil.SetTextBoxIfBlank(StartGreen_TextBox, "0");
                FormUtil.SetTextBoxIfBlank(EndGreen_TextBox, "0");
                FormUtil.SetTextBoxIfBlank(ToGreen_TextBox, "0");

                StartGreen_TextBox.Text = int.Parse(StartGreen_TextBox.Text) > 255 ? "255"
                                            : StartGreen_TextBox.Text;
                EndGreen_TextBox.Text = int.Parse(EndGreen_TextBox.Text) > 255 ? "255"
                                          : EndGreen_TextBox.Text;
                ToGreen_TextBox.Text = int.Parse(ToGreen_TextBox.Text) > 255 ? "255"
                                          : ToGreen_TextBox.Text;

                CurrentField.ColourGreenStart = int.Parse(StartGreen_TextBox.Text);
                CurrentField.ColourGreenEnd = int.Parse(EndGreen_TextBox.Text);
                CurrentField.ColourGreenReplace = int.Parse(ToGreen_TextBox.Text);

                FormUtil.SetTextBoxIfBlank(StartBlue_TextBox, "0");
                FormUtil.SetTextBoxIfBlank(EndBlue_TextBox, "0");
                FormUtil.SetTextBoxIfBlank(ToBlue_TextBox, "0");

                StartBlue_TextBox.Text = int.Parse(StartBlue_TextBox.Text) > 255 ? "255"
                                           : StartBlue_TextBox.Text;
                EndBlue_TextBox.Text = int.Parse(EndBlue_TextBox.Text) > 255 ? "255"
                                         : EndBlue_TextBox.Text;
                ToBlue_TextBox.Text = int.Parse(ToBlue_TextBox.Text) > 255 ? "255"
                                         : ToBlue_TextBox.Text;

                CurrentField.ColourBlueStart = int.Parse(StartBlue_TextBox.Text);
                CurrentField.ColourBlueEnd = int.Parse(EndBlue_TextBox.Text);
                CurrentField.ColourBlueReplace = int.Parse(ToBlue_TextBox.Text);

                // A checked box stores Exclusive and an unchecked one stores Inclusive.
                CurrentField.ColourDropoutType = DropoutExclusiveColourRange_CheckBox.Checked ? ColourDropoutTypes.Exclusive : ColourDropoutTypes.Inclusive;

                FormUtil.SetTextBoxIfBlank(ShearAngle_TextBox, "0");
                CurrentField.ZoneShearAngle = int.Parse(ShearAngle_TextBox.Text);

                // This box gets no blank default, so an empty value throws here and the method
                // returns false. After a successful parse the text is rewritten from the number,
                // so " 012" is shown as "12".
                CurrentField.IcrMinimumCharacterHeight = int.Parse(IcrMinCharacterHeight_TextBox.Text);
                IcrMinCharacterHeight_TextBox.Text = CurrentField.IcrMinimumCharacterHeight.ToString();

                CurrentField.IcrMaximumCharacterHeight = int.Parse(IcrMaxCharacterHeight_TextBox.Text);
                IcrMaxCharacterHeight_TextBox.Text = CurrentField.IcrMaximumCharacterHeight.ToString();

                CurrentField.EnableZoneRemoveLines = PerformBoxLineRemoval_CheckBox.Checked;

                // The line-removal defaults are 64 for both minimum lengths, 6 for maximum
                // thickness and 1 for maximum gap.
                FormUtil.SetTextBoxIfBlank(RemoveHLinesMinLength_TextBox, "64");
                CurrentField.RemoveHLinesMinLength = int.Parse(RemoveHLinesMinLength_TextBox.Text);

                FormUtil.SetTextBoxIfBlank(RemoveVLinesMinLength_TextBox, "64");
                CurrentField.RemoveVLinesMinLength = int.Parse(RemoveVLinesMinLength_TextBox.Text);

                FormUtil.SetTextBoxIfBlank(RemoveLinesMaxThickness_TextBox, "6");
                CurrentField.ZoneRemoveLineLteWidthPixels = int.Parse(RemoveLinesMaxThickness_TextBox.Text);

                FormUtil.SetTextBoxIfBlank(RemoveLinesMaxGap_TextBox, "1");
                CurrentField.ZoneRemoveLineMaxPixelGapWidth = int.Parse(RemoveLinesMaxGap_TextBox.Text);

                FormUtil.SetTextBoxIfBlank(RemoveLinesCharacterRepairSize_TextBox, "-1");
                // Unlike the int.Parse calls above, this goes through ToInt32 with -1. The result
                // is then clamped to the range -1..100, so 150 becomes 100 and -5 becomes -1. The
                // clamped value is stored, but the box keeps the typed text.
                var characterRepairSize = RemoveLinesCharacterRepairSize_TextBox.Text.ToInt32(-1);
                characterRepairSize = Math.Max(Math.Min(characterRepairSize, 100), -1); //Min = -1, 100 = Max;
                CurrentField.RemoveLinesCharacterRepairSize = characterRepairSize;

                FormUtil.SetTextBoxIfBlank(RemoveLinesMinimumAspectRatio_TextBox, "10");
                var removeLinesMinimumAspectRatio = RemoveLinesMinimumAspectRatio_TextBox.Text.ToInt32(10);
                // Clamped to 1..1000, so 0 becomes 1 and 5000 becomes 1000. Again only the field
                // receives the clamped number.
                removeLinesMinimumAspectRatio = Math.Max(Math.Min(removeLinesMinimumAspectRatio, 1000), 1);  //Max=1000 Min=1
                CurrentField.RemoveLinesMinimumAspectRatio = removeLinesMinimumAspectRatio;

                CurrentField.EnableZoneRemoveCombs = PerformCombRemoval_CheckBox.Checked;

                // The comb-removal defaults are 60 for spacing, 5 for thickness and 15 for height.
                FormUtil.SetTextBoxIfBlank(Spacing_TextBox, "60");
                CurrentField.CombRemovalSpacing = int.Parse(Spacing_TextBox.Text);

                FormUtil.SetTextBoxIfBlank(Thickness_TextBox, "5");
                CurrentField.CombRemovalThickness = int.Parse(Thickness_TextBox.Text);

                FormUtil.SetTextBoxIfBlank(Height_TextBox, "15");
                CurrentField.CombRemovalHeight = int.Parse(Height_TextBox.Text);

                // The enhancement order is the current visual order of controls in the flow panel.
                // Each control is mapped back to its enhancement key through _enhancementControls.
                // First throws InvalidOperationException if a panel control has no entry, and that
                // is caught below.
                var enhancementOrder = new List<FieldEnhancements>();
                foreach (Control c in Enhancement_FlowLayoutPanel.Controls)
                    enhancementOrder.Add(
                        _enhancementControls.First(x => x.Value == c).Key
                        );
                CurrentField.EnhancementOrder = enhancementOrder;

                return true;
            }
            catch (Exception ex)
            {
                // Logs the full exception text. The caller only sees false and gets no message
                // box.
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Copies input-processing rules into CurrentField, using the same log-and-return-false
        /// handling for failed parses.
        /// </summary>
        private bool SaveProcessingSettings()
        {
            try
            {
                // Only the two erase boxes get a "0" default. The number-of-rows box has none, so
                // a blank or non-numeric value throws and the method returns false.
                FormUtil.SetTextBoxIfBlank(EraseFieldValueLength_TextBox, "0");
                FormUtil.SetTextBoxIfBlank(EraseFieldValueConfidence_TextBox, "0");

                CurrentField.RowsInZone = int.Parse(InputNumberOfRows_TextBox.Text);
                CurrentField.RowsInZoneDelimiter = InputRowTextDelimiter_TextBox.Text;
                CurrentField.InputCharactersToRemove = InputRemoveCharacters_TextBox.Text;
                CurrentField.ReplaceInputStringFrom = InputReplaceMatching_TextBox.Text;
                CurrentField.ReplaceInputStringTo = InputReplaceWith_TextBox.Text;
                if (!string.IsNullOrEmpty(InputReplaceTextUsingRegex_TextBox.Text))
                {
                    // Comma-separated patterns become a list through SplitExtended. An empty box
                    // stores an empty list rather than null.
                    CurrentField.InputReplaceRegex = InputReplaceTextUsingRegex_TextBox.Text.SplitExtended(",").ToList();
                }
                else
                {
                    CurrentField.InputReplaceRegex = new List<string>();
                }
                CurrentField.InputValidationMask = InputValidationMask_TextBox.Text;
                CurrentField.KfiFieldValidationString = InputValidationString_TextBox.Text;
                CurrentField.SetErrorWhenInputStringEquals = SetErrorWhenTextEquals_TextBox.Text;
                CurrentField.SetErrorWhenInputStringNotEquals = SetErrorWhenTextDoesNotEqual_TextBox.Text;

                // The tooltip is stored after passing through ConvertPlaceholdersToShortFormat,
                // not as typed.
                CurrentField.TooltipMessage = ConvertPlaceholdersToShortFormat(TooltipMessage_TextBox.Text);

                if (!string.IsNullOrEmpty(InputModulo_TextBox.Text))
                {
                    // A modulo outside 1..36, such as "0" or "40", triggers a message and clears
                    // the box. An empty string is then stored, and saving still returns true.
                    if (InputModulo_TextBox.Text.ToInt32(0) < 1 || InputModulo_TextBox.Text.ToInt32(0) > 36)
                    {
                        System.Windows.Forms.MessageBox.Show("The modulo must be between 1 and 36. Clearing the value.");
                        InputModulo_TextBox.Text = string.Empty;
                    }
                }
                
                // Cast straight from the combo index, so the combo items must stay in the same
                // order as the ChecksumValidationTypes values.
                CurrentField.ChecksumValidation = (ChecksumValidationTypes) InputChecksumValidationType_ComboBox.SelectedIndex;
                CurrentField.ModuloValue = InputModulo_TextBox.Text;
                CurrentField.ModuloWeightingMask = InputWeightingMask_TextBox.Text;
                CurrentField.EraseValueIfLengthLessThan = int.Parse(EraseFieldValueLength_TextBox.Text);
                CurrentField.EraseValueIfConfidenceLessThan = int.Parse(EraseFieldValueConfidence_TextBox.Text);
                CurrentField.ExpectedFieldAnswer = ExpectedAnswer_TextBox.Text;
                // Stored from the combo's text through CursorLocationFromName.
                CurrentField.DefaultCursorLocation = CursorLocationFromName(DefaultCursorLocation_ComboBox.Text);

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Copies output options into CurrentField, including the PDF property flags, prefix and
        /// suffix text, replace rules, variable target and original-file condition.
        /// </summary>
        private bool SaveOutputSettings()
        {
            try
            {
                CurrentField.EnableOutputOdbcStatement = ExecuteSQLStatement_CheckBox.Checked;
                CurrentField.OutputSQLOnFirstSinglePageOnly = ExecuteForFirstPageOnly_CheckBox.Checked;
                CurrentField.UseFieldAsSubdirectoryName = AsSubfolderName_CheckBox.Checked;

                // Only the truncate length is parsed here, and a blank box becomes 0 first.
                FormUtil.SetTextBoxIfBlank(TruncateLength_TextBox, "0");

                CurrentField.TruncateDirectoryNameAfter = int.Parse(TruncateLength_TextBox.Text);
                // The folder range list is stored as one string joined by ";", so entries A and B
                // become "A;B" and an empty list becomes "".
                CurrentField.SubDirectoryRange = string.Join(";", FolderRange_ListView.Values());
                CurrentField.UseFieldAsFilename = AsPartOfOutputFileName_CheckBox.Checked;
                CurrentField.UseFieldAsExceptionFilename = AsPartOfExceptionFileName_CheckBox.Checked;
                CurrentField.UseFieldAsPageNumberOffset = AsPageNumberOffset_CheckBox.Checked;
                CurrentField.UseFieldAsRoutingText = AsRoutingRuleText_CheckBox.Checked;

                // Starts from None, and each checked PDF box ORs in one flag. With Keyword and
                // Author checked, the stored value is Keyword | Author.
                var pdfPropertyTarget = KfiPdfPropertyTargets.None;
                if (AsPartOfPDFKeyword_CheckBox.Checked)
                {
                    pdfPropertyTarget |= KfiPdfPropertyTargets.Keyword;
                }

                if (AsPartOfPDFBookmarkTitle_CheckBox.Checked)
                {
                    pdfPropertyTarget |= KfiPdfPropertyTargets.Bookmark;
                }

                if (AsPartOfPDFAuthor_CheckBox.Checked)
                {
                    pdfPropertyTarget |= KfiPdfPropertyTargets.Author;
                }

                if (AsPartOfPDFTitle_CheckBox.Checked)
                {
                    pdfPropertyTarget |= KfiPdfPropertyTargets.PdfTitle;
                }

                if (AsPartOfPDFSubject_CheckBox.Checked)
                {
                    pdfPropertyTarget |= KfiPdfPropertyTargets.Subject;
                }

                CurrentField.UseAsPartOfPdfProperty = pdfPropertyTarget;

                CurrentField.UseAsMarkup = AsMarkupValue_CheckBox.Checked;
                // Prefix and suffix are converted by ConvertPlaceholdersToShortFormat. The
                // replace-from, replace-to and remove-characters texts are stored raw.
                CurrentField.PrefixCharacters = ConvertPlaceholdersToShortFormat(OutputAddPrefix_TextBox.Text);
                CurrentField.SuffixCharacters = ConvertPlaceholdersToShortFormat(OutputAddSuffix_TextBox.Text);
                CurrentField.ReplaceOutputStringFrom = OutputReplaceTextMatching_TextBox.Text;
                CurrentField.ReplaceOutputStringTo = OutputReplaceWith_TextBox.Text;
                CurrentField.CharactersToRemove = OutputRemoveCharacters_TextBox.Text;

                // Same rule as the input regex list: split on commas, with an empty list when the
                // box is blank.
                if (!string.IsNullOrEmpty(OutputReplaceTextRegex_TextBox.Text))
                {
                    CurrentField.OutputReplaceRegex = OutputReplaceTextRegex_TextBox.Text.SplitExtended(",").ToList();
                }
                else
                {
                    CurrentField.OutputReplaceRegex = new List<string>();
                }

                CurrentField.OutputFieldFormat = UseOutputFieldFormFilter_ComboBox.Text;
                // Both casts take SelectedIndex directly, so combo item order must match the
                // target values. The global variable is stored as the plain index.
                CurrentField.WriteVariableType = (FieldVariableTypes) WriteVariableType_ComboBox.SelectedIndex;
                CurrentField.WriteToGlobalVariable = WriteGlobalVariable_ComboBox.SelectedIndex;
                if (EnableOutputOriginalFile_CheckBox.Checked)
                {
                    // The index is shifted by one, so the first combo entry maps to underlying
                    // value 1 and index 0 never produces value 0. When the checkbox is clear, None
                    // is stored regardless of the combo.
                    CurrentField.OutputOriginalFileCondition = (FieldConditions)(OutputOriginalFileCondition_ComboBox.SelectedIndex + 1);
                }
                else
                {
                    CurrentField.OutputOriginalFileCondition = FieldConditions.None;
                }
                
                // The comparison value is stored even when original-file output is disabled.
                CurrentField.OutputOriginalFileComparisonValue = ConvertPlaceholdersToShortFormat(OutputOriginalFileComparisonValue_TextBox.Text);

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Copies automation, action-grid and display options into CurrentField.
        /// </summary>
        private bool SaveAutomationSettings()
        {
            try
            {
                CurrentField.AutoMoveToNextField = AutoMoveToNextField_CheckBox.Checked;
                CurrentField.AutoSubmitDocument = AutoSubmitDocument_CheckBox.Checked;
                // Unboxes SelectedValue into the enum. A null selection, or a value whose type
                // cannot be unboxed that way, throws and is caught below.
                CurrentField.AutoBrowseIntegration =
                    (AutoBrowseIntegrationWhen)
                    AutoBrowseIntegration_ComboBox.SelectedValue;

                CurrentField.ReEvaluateOdbcLookupWhenDepedencyFieldValuesChange =
                    ReEvaluateOdbcLookupWhenDependencyFieldValuesChange_CheckBox.Checked;
                CurrentField.AllowFieldValidationOverride = AllowFieldValidationOverride_CheckBox.Checked;
                CurrentField.ActivateAddZonePen = ActivateAddZonePen_CheckBox.Checked;
                CurrentField.ErrorSubstitutionText = IgnoreErrors_TextBox.Text;
                CurrentField.ProcessZoneOnBatchHeaderPageOnly =
                    FieldAppearsOnBatchHeader_CheckBox.Checked;

                // The dictionary is taken from the combo's text, so typed text not in the list is
                // stored too.
                CurrentField.DictionaryName =
                    SpellCheckDictionary_ComboBox.Text;

                CurrentField.AutoCompleteDate = AutoCompleteDate_CheckBox.Checked;
                CurrentField.EnableConditionalProcessing = EnableConditionalProcessing_CheckBox.Checked;

                // Combo index 0 means Process, and any other index, including -1, means Skip.
                var skip_Process = FieldProcessAction_ComboBox.SelectedIndex == 0 ? FieldActionTypes.Process : FieldActionTypes.Skip;
                // Each grid's rows are read with the action type passed to GetRows. Process/skip
                // rows come first in the combined list, followed by hide rows.
                var processOrSkipActions = ProcessOrSkipActions_GridView.GetRows(skip_Process);
                var hideAndSkipActions = HideAndSkipActions_GridView.GetRows(FieldActionTypes.Hide);

                CurrentField.ProcessActions = processOrSkipActions.Concat(hideAndSkipActions).ToList();

                CurrentField.IgnoreFieldIfPageIsMissing = IgnoreIfPageIsMissing_CheckBox.Checked;
                CurrentField.HideFieldFromOperator = HideField_CheckBox.Checked;

                CurrentField.DisplayAllowWrapping = DisplayAllowWrapping_CheckBox.Checked;
                // These use ToInt32 with 0 instead of int.Parse.
                CurrentField.DisplayTextRowCount = DisplayTextRowCount_TextBox.Text.ToInt32(0);
                CurrentField.DisplayIndentCount = DisplayIndentCount_TextBox.Text.ToInt32(0);
                CurrentField.DisplayLength = DisplayLength_TextBox.Text.ToInt32(0);

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Copies exception routing: the flag, the folder wrapped in a PathSetting, and the file
        /// choice cast from the combo index.
        /// </summary>
        private bool SaveExceptionSettings()
        {
            try
            {
                CurrentField.SendToExceptions = SendToExceptions_CheckBox.Checked;
                CurrentField.ExceptionFolder = new PathSetting(ExceptionFolder_TextBox.Text);
                CurrentField.ExceptionOutputFiles =
                    (KfiExceptionFiles)ExceptionOutputFiles_ComboBox.SelectedIndex;

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Rejects a backslash in the prefix, suffix or custom extract text when the field value
        /// feeds the output or exception file name. Each later check requires isValid, so only the
        /// first conflict found is reported. For example, prefix "a\b" with the output file name
        /// option checked shows one warning and returns false.
        /// </summary>
        private bool ValidateFileNameFields()
        {
            var isValid = true;

            try
            {
                if (OutputAddPrefix_TextBox.Text.Contains("\\") &&
                    AsPartOfOutputFileName_CheckBox.Checked)
                {
                    LoggingNotification.LogWarningAndShowUser("The field prefix cannot contain '\\' when used in conjunction with the\n" +
                        "'Use Field Output Value In Output File Name' option");

                    isValid = false;
                }

                if (isValid && OutputAddSuffix_TextBox.Text.Contains("\\") &&
                    AsPartOfOutputFileName_CheckBox.Checked)
                {
                    LoggingNotification.LogWarningAndShowUser("The field suffix cannot contain '\\' when used in conjunction with the\n" +
                        "'Use Field Output Value In Output File Name' option");

                    isValid = false;
                }

                if (isValid && CustomExtract_TextBox.Text.Contains("\\") &&
                    AsPartOfOutputFileName_CheckBox.Checked)
                {
                    LoggingNotification.LogWarningAndShowUser("The Custom Extract value cannot contain '\\' when used in conjunction with the\n" +
                        "'Use Field Output Value In Output File Name' option");

                    isValid = false;
                }

                // The same three texts are checked again, this time against the exception file
                // name option.
                if (isValid && OutputAddPrefix_TextBox.Text.Contains("\\") &&
                    AsPartOfExceptionFileName_CheckBox.Checked)
                {
                    LoggingNotification.LogWarningAndShowUser("The field prefix cannot contain '\\' when used in conjunction with the\n" +
                                   "'Use Field Output Value In Exception File Name' option");

                    isValid = false;
                }

                if (isValid && OutputAddSuffix_TextBox.Text.Contains("\\") &&
                    AsPartOfExceptionFileName_CheckBox.Checked)
                {
                    LoggingNotification.LogWarningAndShowUser("The field suffix cannot contain '\\' when used in conjunction with the\n" +
                                   "'Use Field Output Value In Exception File Name' option");

                    isValid = false;
                }

                if (isValid && CustomExtract_TextBox.Text.Contains("\\") &&
                    AsPartOfExceptionFileName_CheckBox.Checked)
                {
                    LoggingNotification.LogWarningAndShowUser("The Custom Extract value cannot contain '\\' when used in conjunction with the\n" +
                                   "'Use Field Output Value In Exception File Name' option");

                    isValid = false;
                }

                return isValid;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Flags a conflict only when integration browsing is on and either subfolder browsing is
        /// checked or ODBC population uses the document management folder browse lookup. Otherwise
        /// it returns true.
        /// </summary>
        private bool ValidateBrowsing()
        {
            var isValid = true;

            try
            {
                if (UseSubfolderName_CheckBox.Checked ||
                    (DisplayPopulateUsingODBC_CheckBox.Checked && CurrentField.RebuildOdbcLookupList ==
                     OdbcLookupTypes.DocumentManagementSystemFolderBrowse))
                {
                    if (EDRMSBrowseIsEnabled())
                    {
                        if (UseSubfolderName_CheckBox.Checked)
                        {
                            LoggingNotification.LogWarningAndShowUser("'Use Sub Directory Browsing' may not be selected with Integration browsing. Please disable one of these selections.");
                            isValid = false;
                        }
                        // This test reads CurrentField.EnableOdbcValidation rather than a
                        // checkbox, so it uses whatever value the field object holds when this
                        // runs.
                        if (isValid && CurrentField.EnableOdbcValidation)
                        {
                            LoggingNotification.LogWarningAndShowUser("'Populate Using ODBC' may not be selected with Integration browsing. Please disable one of these selections.");
                            isValid = false;
                        }
                    }
                }

                return isValid;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        private bool EDRMSBrowseIsEnabled()
        {
            // Stays false when the plugin tab is not in the tab control or the grid lacks the
            // browse category.
            var isEnabled = false;
            if (Main_TabControl.TabPages.Contains(Plugin_TabPage) && Plugin_PropertyGrid.Contains(BROWSE_CATEGORY_ID))
            {
                // Browsing counts as enabled when the plugin page is shown, its browse category
                // exists and that entry's Enabled flag is set.
                isEnabled = Plugin_PropertyGrid[BROWSE_CATEGORY_ID].Enabled;
            }

            return isEnabled;
        }

        /// <summary>
        /// Runs ValidateBrowsing first, then checks the length limits and the data range. Every
        /// check after a failure is skipped. A non-numeric length box makes int.Parse throw, which
        /// returns false with only a log entry.
        /// </summary>
        private bool ValidateRangeValues()
        {
            var isValid = true;

            try
            {
                isValid = ValidateBrowsing();
                // Blank length limits are rejected only when the recognition type combo shows
                // BCR_TAB_NAME.
                if (isValid && RecognitionType_ComboBox.Text == BCR_TAB_NAME &&
                    string.IsNullOrEmpty(MinimumLength_TextBox.Text.Trim()))
                {
                    LoggingNotification.LogWarningAndShowUser("Minimum Length must not be blank.");
                    isValid = false;
                }
                if (isValid && RecognitionType_ComboBox.Text == BCR_TAB_NAME &&
                    string.IsNullOrEmpty(MaximumLength_TextBox.Text.Trim()))
                {
                    LoggingNotification.LogWarningAndShowUser("Maximum Length must not be blank.");
                    isValid = false;
                }
                // Example: minimum 6 with maximum 4 fails, and focus moves to the maximum box on
                // the Format tab.
                if (isValid && RecognitionType_ComboBox.Text == BCR_TAB_NAME &&
                    int.Parse(MinimumLength_TextBox.Text) > int.Parse(MaximumLength_TextBox.Text))
                {
                    LoggingNotification.LogWarningAndShowUser("Minimum length cannot exceed maximum length.");

                    Main_TabControl.SelectedTab = Format_TabPage;
                    MaximumLength_TextBox.Focus();
                    isValid = false;
                }
                // If either range box has text, both are required and each one's character count
                // must fall between the minimum and maximum lengths. This applies for every
                // recognition type.
                if (isValid &&
                    (!string.IsNullOrEmpty(DataRangeFrom_TextBox.Text) ||
                     !string.IsNullOrEmpty(DataRangeTo_TextBox.Text)))
                {
                    if (string.IsNullOrEmpty(DataRangeFrom_TextBox.Text))
                    {
                        LoggingNotification.LogWarningAndShowUser("Both range values must be specified.");

                        Main_TabControl.SelectedTab = Format_TabPage;
                        DataRangeFrom_TextBox.Focus();
                        isValid = false;
                    }
                    if (isValid && string.IsNullOrEmpty(DataRangeTo_TextBox.Text))
                    {
                        LoggingNotification.LogWarningAndShowUser("Both range values must be specified.");

                        Main_TabControl.SelectedTab = Format_TabPage;
                        DataRangeTo_TextBox.Focus();
                        isValid = false;
                    }
                    // Compares text length, not numeric value. With a minimum of 3, "AB" fails
                    // because its length is 2. A blank minimum box throws here and returns false.
                    if (isValid &&
                        DataRangeFrom_TextBox.Text.Length <
                        int.Parse(MinimumLength_TextBox.Text))
                    {
                        LoggingNotification.LogWarningAndShowUser("'From' Fange value is less than the minimum allowed length.");

                        Main_TabControl.SelectedTab = Format_TabPage;
                        DataRangeFrom_TextBox.Focus();
                        isValid = false;
                    }
                    if (isValid &&
                        DataRangeTo_TextBox.Text.Length <
                        int.Parse(MinimumLength_TextBox.Text))
                    {
                        LoggingNotification.LogWarningAndShowUser("'To' Range value is less than the minimum allowed length.");

                        Main_TabControl.SelectedTab = Format_TabPage;
                        DataRangeTo_TextBox.Focus();
                        isValid = false;
                    }
                    // With a maximum of 5, "123456" fails because its length is 6 and exceeds the
                    // maximum.
                    if (isValid &&
                        DataRangeFrom_TextBox.Text.Length >
                        int.Parse(MaximumLength_TextBox.Text))
                    {
                        LoggingNotification.LogWarningAndShowUser("'From' Fange value is greater than the maximum allowed length.");

                        Main_TabControl.SelectedTab = Format_TabPage;
                        DataRangeFrom_TextBox.Focus();
                        isValid = false;
                    }
                    if (isValid &&
                        DataRangeTo_TextBox.Text.Length >
                        int.Parse(MaximumLength_TextBox.Text))
                    {
                        LoggingNotification.LogWarningAndShowUser("'To' Range value is greater than the maximum allowed length.");

                        Main_TabControl.SelectedTab = Format_TabPage;
                        DataRangeTo_TextBox.Focus();
                        isValid = false;
                    }
                }

                return isValid;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// True when the four edge boxes sum above zero, where blank or non-numeric text counts as
        /// 0. For example, 0,0,0,0 gives false and 10,0,0,0 gives true. Values that cancel, such as
        /// -5 and 5, also give false.
        /// </summary>
        private bool ZoneAreaDefined()
        {
            return Left_TextBox.Text.ToInt32(0)
                                + Top_TextBox.Text.ToInt32(0)
                                + Right_TextBox.Text.ToInt32(0)
                                + Bottom_TextBox.Text.ToInt32(0) > 0;
        }

        private bool DiscoveryEnabledCorrectly()
        {
            // A discovery field with no zone area (all four edges summing to zero) is accepted
            // only when one of its profiles searches the full page or a band; a null profile list
            // counts as empty and fails.
            if (RecognitionType_ComboBox.SelectedItem.ToString() == DISCOVERY_TAB_NAME && ZoneAreaDefined() == false)
                return (CurrentField.DiscoveryProfiles ?? new List<DiscoveryProfileConfiguration>()).Any(profile => profile.DiscoverySearchArea == DiscoveryAreas.FullPage || profile.DiscoverySearchArea == DiscoveryAreas.Band);

            // Any other recognition type, or a discovery field with a zone area, passes.
            return true;
        }

        /// <summary>
        /// Passes when the trimmed name is not empty. A blank name is accepted only while
        /// _currentFieldIndex is -1.
        /// </summary>
        private bool FieldNameIsValid()
        {
            return FieldName_TextBox.Text.Trim() != string.Empty || _currentFieldIndex == -1;
        }

        #endregion Private / Protected Methods
    }
}
