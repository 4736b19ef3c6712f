/*
 * Copies the settings shown on the field form's controls onto CurrentField, one method per group:
 * image enhancement, input processing, output, automation and exceptions. Two further methods
 * check for conflicting options before anything is kept. Every Save method runs inside one try
 * block that logs any exception through _logger and returns false. Within them, blank text boxes
 * receive defaults, numbers are parsed and some are clamped, and some normalised text is written
 * back to the controls. The two Validate methods warn the user and return false at the first
 * conflict they find. ValidateBrowsing also reads CurrentField properties that these methods never
 * set, so it sees whatever those properties held when it is called.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Connectors.Sdk;
using PriraTor.Desktop.Connectors.Sdk.HostFunctions;
using PriraTor.Desktop.Enumerations;
using PriraTor.Desktop.Helpers;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.HostFunctions;
using PriraTor.Desktop.HostInterfaces.PlugIns;
using PriraTor.Desktop.Kfis.Images;
using PriraTor.Desktop.Kfis.Placeholders;
using PriraTor.Desktop.Kfis.UI.Analyser;
using PriraTor.Desktop.Kfis.UI.Controls;
using PriraTor.Desktop.Kfis.UI.Enumerations;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Classes;
using Drarivan.NotateXpress;
using Microsoft.Extensions.Logging;
using PriraTor.Desktop.Kfis.Placeholders.PlaceholdersResolver;
using PriraTor.Hosting;
using PriraTor.Placeholders;
using PriraTor.Primitives;
using PriraTor.Primitives.Extensions;
using PriraTor.Windows.WinForms.Extensions;
using PriraTor.Desktop.Kfis.UI.Forms;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class KfiField_Form: FenveTia
    {

        /// <summary>
        /// Returns true when every enhancement control was read and stored, and false when a parse
        /// or lookup throws. Properties assigned before the failing step keep their new values on
        /// CurrentField, so a false result can leave the field partly updated.
        /// </summary>
        private bool SaveEnhancementSettings()
        {
            try
            {
                this.CurrentField.EnableZoneEnhancementThicker = Thicken_CheckBox.Checked;

                // The text is trimmed and written back to the box before the comma test, so " 2 "
                // is stored as "2,2" and the box then shows "2".
                ThickenValues_TextBox.Text = ThickenValues_TextBox.Text.Trim();

                ThickenValues_TextBox.SetTextBoxIfBlank("1,1");

                string thickerthan = ThickenValues_TextBox.Text;

                // A single number is used for both parts of the pair, so "3" becomes "3,3". Text
                // that already has a comma is kept as typed, and its parts are not checked here.
                if (!thickerthan.Contains(","))
                    thickerthan = thickerthan + "," + thickerthan;

                this.CurrentField.EnhancementThickerCustomValues = thickerthan;

                ThinValues_TextBox.Text = ThinValues_TextBox.Text.Trim();

                ThinValues_TextBox.SetTextBoxIfBlank("1,1");

                // Follows the same trim, default and duplicate steps as the thicken pair, so a
                // blank box is stored as "1,1".
                string thinnerthan = ThinValues_TextBox.Text;

                if (!thinnerthan.Contains(","))
                    thinnerthan = thinnerthan + "," + thinnerthan;

                this.CurrentField.EnhancementThinnerCustomValues = thinnerthan;
                this.CurrentField.UseDynamicEnhancement = DynamicallyThickenThin_CheckBox.Checked;
                this.CurrentField.EnableDotMatrix = DotMatrix_CheckBox.Checked;
                this.CurrentField.EnableZoneEnhancementThinner = Thin_CheckBox.Checked;
                this.CurrentField.EnableZoneDespeckle = Despeckle_CheckBox.Checked;
                this.CurrentField.EnableZoneDeskew = Deskew_CheckBox.Checked;
                this.CurrentField.EnableZoneSmoothing = Smooth_CheckBox.Checked;
                this.CurrentField.NegateZone = NegateZoneFromString(NegateZoneImage_ComboBox.Text);

                // The radio buttons are tested in order and the first checked one wins. +90 is
                // stored as 1, 180 as 2 and -90 as 3. When none of the three is checked, 0 is
                // stored.
                if (RotatePlus90_RadioButton.Checked)
                {
                    this.CurrentField.RotateZoneBy = 1;
                }
                else if (Rotate180_RadioButton.Checked)
                {
                    this.CurrentField.RotateZoneBy = 2;
                }
                else if (RotateMinus90_RadioButton.Checked)
                {
                    this.CurrentField.RotateZoneBy = 3;
                }
                else
                {
                    this.CurrentField.RotateZoneBy = 0;
                }

                Despeckle_TextBox.SetTextBoxIfBlank("1");

                // int.Parse throws on text that is not a whole number. The catch below then turns
                // that into a false result, so CurrentField keeps whatever was assigned before
                // this point.
                this.CurrentField.ZoneDespecklePixels = int.Parse(Despeckle_TextBox.Text);

                ResizeHorizontally_TextBox.SetTextBoxIfBlank("0");

                this.CurrentField.ResizeZoneHorizontally = int.Parse(ResizeHorizontally_TextBox.Text);

                ResizeVertically_TextBox.SetTextBoxIfBlank("0");

                this.CurrentField.ResizeZoneVertically = int.Parse(ResizeVertically_TextBox.Text);

                // The first checked option decides the conversion. When none of the three is
                // checked, ColourConversions.None is stored.
                if (Grayscale_RadioButton.Checked)
                {
                    this.CurrentField.ColourConversion = ColourConversions.GrayScale;
                }
                else if (Bitonal_RadioButton.Checked)
                {
                    this.CurrentField.ColourConversion = ColourConversions.Bitonal;
                }
                else if (BitonalAdvanced_RadioButton.Checked)
                {
                    this.CurrentField.ColourConversion = ColourConversions.BitonalDynamic;
                }
                else
                {
                    this.CurrentField.ColourConversion = ColourConversions.None;
                }

                StartRed_TextBox.SetTextBoxIfBlank("0");
                EndRed_TextBox.SetTextBoxIfBlank("0");
                ToRed_TextBox.SetTextBoxIfBlank("0");

                // Only values above 255 are capped, and the capped text is written back so the box
                // shows what is stored. For example, "300" becomes "255" both in the box and in
                // ColourRedStart. Values below zero pass through unchanged.
                StartRed_TextBox.Text = int.Parse(StartRed_TextBox.Text) > 255 ? "255" : StartRed_TextBox.Text;
                EndRed_TextBox.Text = int.Parse(EndRed_TextBox.Text) > 255 ? "255" : EndRed_TextBox.Text;
                ToRed_TextBox.Text = int.Parse(ToRed_TextBox.Text) > 255 ? "255" : ToRed_TextBox.Text;

                // Each value is parsed a second time from the box, which by now holds the capped
                // text.
                this.CurrentField.ColourRedStart = int.Parse(StartRed_TextBox.Text);
                this.CurrentField.ColourRedEnd = int.Parse(EndRed_TextBox.Text);
                this.CurrentField.ColourRedReplace = int.Parse(ToRed_TextBox.Text);

                StartGreen_TextBox.SetTextBoxIfBlank("0");
                EndGreen_TextBox.SetTextBoxIfBlank("0");
                ToGreen_TextBox.SetTextBoxIfBlank("0");

                // Green follows the same blank default, cap at 255 and write-back as red.
                StartGreen_TextBox.Text = int.Parse(StartGreen_TextBox.Text) > 255 ? "255" : StartGreen_TextBox.Text;
                EndGreen_TextBox.Text = int.Parse(EndGreen_TextBox.Text) > 255 ? "255" : EndGreen_TextBox.Text;
                ToGreen_TextBox.Text = int.Parse(ToGreen_TextBox.Text) > 255 ? "255" : ToGreen_TextBox.Text;

                this.CurrentField.ColourGreenStart = int.Parse(StartGreen_TextBox.Text);
                this.CurrentField.ColourGreenEnd = int.Parse(EndGreen_TextBox.Text);
                this.CurrentField.ColourGreenReplace = int.Parse(ToGreen_TextBox.Text);

                StartBlue_TextBox.SetTextBoxIfBlank("0");
                EndBlue_TextBox.SetTextBoxIfBlank("0");
                ToBlue_TextBox.SetTextBoxIfBlank("0");

                // Blue follows the same blank default, cap at 255 and write-back as red and green.
                StartBlue_TextBox.Text = int.Parse(StartBlue_TextBox.Text) > 255 ? "255" : StartBlue_TextBox.Text;
                EndBlue_TextBox.Text = int.Parse(EndBlue_TextBox.Text) > 255 ? "255" : EndBlue_TextBox.Text;
                ToBlue_TextBox.Text = int.Parse(ToBlue_TextBox.Text) > 255 ? "255" : ToBlue_TextBox.Text;

                this.CurrentField.ColourBlueStart = int.Parse(StartBlue_TextBox.Text);
                this.CurrentField.ColourBlueEnd = int.Parse(EndBlue_TextBox.Text);
                this.CurrentField.ColourBlueReplace = int.Parse(ToBlue_TextBox.Text);

                // A checked box selects the exclusive range type, and a clear box selects the
                // plain range type.
                CurrentField.ColourDropoutType = DropoutExclusiveColourRange_CheckBox.Checked
                    ? ColourDropoutTypes.ExclusiveRange
                    : ColourDropoutTypes.Range;

                // When all three spinners read zero, the shared Empty value is stored instead of a
                // new object. Otherwise each spinner's decimal value is truncated toward zero by
                // Decimal.ToInt32. For example, 0, 0 and 5 give new ColourLevelIntensity(0, 0, 5).
                CurrentField.ColourLevelIntensity = Red_NumericUpDown.Value == 0 &&
                                                    Green_NumericUpDown.Value == 0 &&
                                                    Blue_NumericUpDown.Value == 0
                ? Configuration.Models.ColourLevelIntensity.Empty
                : new ColourLevelIntensity(Decimal.ToInt32(Red_NumericUpDown.Value),
                    Decimal.ToInt32(Green_NumericUpDown.Value),
                    Decimal.ToInt32(Blue_NumericUpDown.Value));

                ShearAngle_TextBox.SetTextBoxIfBlank("0");

                CurrentField.ZoneShearAngle = int.Parse(ShearAngle_TextBox.Text);

                CurrentField.AdjustBrightnessIntensity = Decimal.ToInt32(AdjustBrightness_NumericUpDown.Value);

                // This box gets no blank default, so an empty box makes int.Parse throw and the
                // method return false. int.Parse accepts surrounding whitespace, and writing the
                // number back normalises the text, so " 007" is stored as 7 and the box then shows
                // "7".
                CurrentField.IcrMinimumCharacterHeight = int.Parse(IcrMinCharacterHeight_TextBox.Text);
                IcrMinCharacterHeight_TextBox.Text = CurrentField.IcrMinimumCharacterHeight.ToString();

                CurrentField.IcrMaximumCharacterHeight = int.Parse(IcrMaxCharacterHeight_TextBox.Text);
                IcrMaxCharacterHeight_TextBox.Text = CurrentField.IcrMaximumCharacterHeight.ToString();

                this.CurrentField.EnableZoneRemoveLines = PerformBoxLineRemoval_CheckBox.Checked;

                // The line-removal boxes get their own defaults when blank: 64 for the horizontal
                // and vertical minimum lengths, 6 for the maximum thickness and 1 for the maximum
                // gap.
                RemoveHLinesMinLength_TextBox.SetTextBoxIfBlank("64");
                this.CurrentField.RemoveHLinesMinLength = int.Parse(RemoveHLinesMinLength_TextBox.Text);

                RemoveVLinesMinLength_TextBox.SetTextBoxIfBlank("64");
                this.CurrentField.RemoveVLinesMinLength = int.Parse(RemoveVLinesMinLength_TextBox.Text);

                RemoveLinesMaxThickness_TextBox.SetTextBoxIfBlank("6");
                this.CurrentField.ZoneRemoveLineLteWidthPixels = int.Parse(RemoveLinesMaxThickness_TextBox.Text);

                RemoveLinesMaxGap_TextBox.SetTextBoxIfBlank("1");
                this.CurrentField.ZoneRemoveLineMaxPixelGapWidth = int.Parse(RemoveLinesMaxGap_TextBox.Text);

                RemoveLinesCharacterRepairSize_TextBox.SetTextBoxIfBlank("-1");
                // The text is read through ToInt32 with -1 as the second argument rather than
                // int.Parse. The result is then clamped to the range -1 to 100, so 250 becomes 100
                // and -5 becomes -1.
                int characterRepairSize = ToInt32(RemoveLinesCharacterRepairSize_TextBox.Text, -1);
                characterRepairSize = Math.Max(Math.Min(characterRepairSize, 100), -1);
                this.CurrentField.RemoveLinesCharacterRepairSize = characterRepairSize;

                RemoveLinesMinimumAspectRatio_TextBox.SetTextBoxIfBlank("10");
                // The value is clamped to the range 1 to 1000, so 0 becomes 1 and 5000 becomes
                // 1000.
                int minimumAspectTatio = ToInt32(RemoveLinesMinimumAspectRatio_TextBox.Text, 10);
                minimumAspectTatio = Math.Max(Math.Min(minimumAspectTatio, 1000), 1);
                this.CurrentField.RemoveLinesMinimumAspectRatio = minimumAspectTatio;

                this.CurrentField.EnableZoneRemoveCombs = PerformCombRemoval_CheckBox.Checked;

                // The comb-removal boxes default to 60 for spacing, 5 for thickness and 15 for
                // height when blank.
                Spacing_TextBox.SetTextBoxIfBlank("60");
                this.CurrentField.CombRemovalSpacing = int.Parse(Spacing_TextBox.Text);

                Thickness_TextBox.SetTextBoxIfBlank("5");
                this.CurrentField.CombRemovalThickness = int.Parse(Thickness_TextBox.Text);

                Height_TextBox.SetTextBoxIfBlank("15");
                this.CurrentField.CombRemovalHeight = int.Parse(Height_TextBox.Text);

                // The stored order is the order of the controls in the flow panel at save time.
                // Each control is mapped back to its FieldEnhancements key through
                // _enhancementControls. First throws when a control has no entry there, and the
                // catch then makes the method return false.
                List<FieldEnhancements> enhancementOrder = new List<FieldEnhancements>();

                foreach (Control control in Enhancement_FlowLayoutPanel.Controls)
                {
                    enhancementOrder.Add(_enhancementControls.First(x => x.Value == control).Key);
                }

                this.CurrentField.EnhancementOrder = enhancementOrder;

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Stores the input-processing options. Any parse failure is logged and the method returns
        /// false, leaving earlier assignments in place.
        /// </summary>
        private bool SaveProcessingSettings()
        {
            try
            {
                // Only the two erase boxes get a "0" default. InputNumberOfRows_TextBox gets none,
                // so a blank or non-numeric row count makes Int32.Parse throw, and the method
                // returns false.
                EraseFieldValueLength_TextBox.SetTextBoxIfBlank("0");
                EraseFieldValueConfidence_TextBox.SetTextBoxIfBlank("0");

                CurrentField.RowsInZone = Int32.Parse(InputNumberOfRows_TextBox.Text);
                CurrentField.RowsInZoneDelimiter = InputRowTextDelimiter_TextBox.Text;
                CurrentField.InputCharactersToRemove = InputRemoveCharacters_TextBox.Text;
                CurrentField.ReplaceInputStringFrom = InputReplaceMatching_TextBox.Text;
                CurrentField.ReplaceInputStringTo = InputReplaceWith_TextBox.Text;
                // An empty box stores an empty list rather than splitting empty text.
                if (string.IsNullOrEmpty(InputReplaceTextUsingRegex_TextBox.Text))
                {
                    CurrentField.InputReplaceRegex = new List<string>();
                }
                else
                {
                    CurrentField.InputReplaceRegex = InputReplaceTextUsingRegex_TextBox.Text.SplitExtended(",", true).ToList();
                }
                CurrentField.InputValidationMask = InputValidationMask_TextBox.Text;
                CurrentField.KfiFieldValidationString = InputValidationString_TextBox.Text;
                CurrentField.SetErrorWhenInputStringEquals = SetErrorWhenTextEquals_TextBox.Text;
                CurrentField.SetErrorWhenInputStringNotEquals = SetErrorWhenTextDoesNotEqual_TextBox.Text;
                // The tooltip text is passed through ConvertPlaceholdersToShortFormat before it is
                // stored, in the same way as the prefix, suffix and comparison value in
                // SaveOutputSettings.
                CurrentField.TooltipMessage = ConvertPlaceholdersToShortFormat(TooltipMessage_TextBox.Text);

                // An empty modulo box is left as it is. Any other value outside 1 to 36, such as
                // "40", shows a message and clears the box. ModuloValue then stores an empty
                // string, and saving continues.
                if (!string.IsNullOrEmpty(InputModulo_TextBox.Text))
                {
                    if (this.ToInt32(this.InputModulo_TextBox.Text, 0) < 1 || this.ToInt32(this.InputModulo_TextBox.Text, 0) > 36)
                    {
                        MessageBox.Show("The modulo must be between 1 and 36. Clearing the value.");
                        this.InputModulo_TextBox.Text = string.Empty;
                    }
                }
                // The combo's position is cast directly to the enum, so the order of the list
                // items must match the enum's numeric values.
                CurrentField.ChecksumValidation = (ChecksumValidationTypes)InputChecksumValidationType_ComboBox.SelectedIndex;
                CurrentField.ModuloValue = InputModulo_TextBox.Text;
                CurrentField.ModuloWeightingMask = this.InputWeightingMask_TextBox.Text;
                CurrentField.EraseValueIfLengthLessThan = Int32.Parse(EraseFieldValueLength_TextBox.Text);
                CurrentField.EraseValueIfConfidenceLessThan = Int32.Parse(EraseFieldValueConfidence_TextBox.Text);
                CurrentField.ExpectedFieldAnswer = this.ExpectedAnswer_TextBox.Text;
                CurrentField.DefaultCursorLocation = CursorLocationFromName(DefaultCursorLocation_ComboBox.Text);
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }
        /// <summary>
        /// Stores the output options. Any parse failure is logged and the method returns false,
        /// leaving earlier assignments in place.
        /// </summary>
        private bool SaveOutputSettings()
        {
            try
            {
                CurrentField.EnableOutputOdbcStatement = ExecuteSQLStatement_CheckBox.Checked;
                CurrentField.OutputSQLOnFirstSinglePageOnly = ExecuteForFirstPageOnly_CheckBox.Checked;

                CurrentField.UseFieldAsSubdirectoryName = AsSubfolderName_CheckBox.Checked;

                TruncateLength_TextBox.SetTextBoxIfBlank("0");

                CurrentField.TruncateDirectoryNameAfter = Int32.Parse(TruncateLength_TextBox.Text);
                // The folder-range list values are stored as one string joined with ";", so the
                // entries "A" and "B" become "A;B".
                CurrentField.SubDirectoryRange = string.Join(";", FolderRange_ListView.Values());

                CurrentField.UseFieldAsFilename = AsPartOfOutputFileName_CheckBox.Checked;
                CurrentField.UseFieldAsExceptionFilename = AsPartOfExceptionFileName_CheckBox.Checked;
                CurrentField.UseFieldAsPageNumberOffset = AsPageNumberOffset_CheckBox.Checked;
                CurrentField.UseFieldAsRoutingText = AsRoutingRuleText_CheckBox.Checked;

                // The flags are built up bit by bit, so checking Keyword and Title stores Keyword
                // | Title. When no box is checked, None is stored.
                KfiPdfPropertyTargets pdfOutputType = KfiPdfPropertyTargets.None;
                if (AsPartOfPDFKeyword_CheckBox.Checked)
                    pdfOutputType |= KfiPdfPropertyTargets.Keyword;
                if (AsPartOfPDFBookmarkTitle_CheckBox.Checked)
                    pdfOutputType |= KfiPdfPropertyTargets.Bookmark;
                if (AsPartOfPDFAuthor_CheckBox.Checked)
                    pdfOutputType |= KfiPdfPropertyTargets.Author;
                if (AsPartOfPDFTitle_CheckBox.Checked)
                    pdfOutputType |= KfiPdfPropertyTargets.Title;
                if (AsPartOfPDFSubject_CheckBox.Checked)
                    pdfOutputType |= KfiPdfPropertyTargets.Subject;

                CurrentField.UseAsPartOfPdfProperty = pdfOutputType;

                CurrentField.UseAsMarkup = AsMarkupValue_CheckBox.Checked;
                CurrentField.PrefixCharacters = ConvertPlaceholdersToShortFormat(OutputAddPrefix_TextBox.Text);
                CurrentField.SuffixCharacters = ConvertPlaceholdersToShortFormat(OutputAddSuffix_TextBox.Text);
                CurrentField.ReplaceOutputStringFrom = OutputReplaceTextMatching_TextBox.Text;
                CurrentField.ReplaceOutputStringTo = OutputReplaceWith_TextBox.Text;
                CurrentField.CharactersToRemove = OutputRemoveCharacters_TextBox.Text;
                if (string.IsNullOrEmpty(OutputReplaceTextRegex_TextBox.Text))
                {
                    CurrentField.OutputReplaceRegex = new List<string>();
                }
                else
                {
                    CurrentField.OutputReplaceRegex = OutputReplaceTextRegex_TextBox.Text.SplitExtended(",", true).ToList();
                }

                CurrentField.OutputFieldFormat = UseOutputFieldFormFilter_ComboBox.Text;
                CurrentField.WriteVariableType = (FieldVariableTypes)WriteVariableType_ComboBox.SelectedIndex;
                CurrentField.WriteToGlobalVariable = WriteGlobalVariable_ComboBox.SelectedIndex;

                // The combo position is offset by one, so the first entry maps to the enum value
                // 1. FieldConditions.None is written only when the check box is clear.
                if (EnableOutputOriginalFile_CheckBox.Checked)
                    CurrentField.OutputOriginalFileCondition = (FieldConditions)(OutputOriginalFileCondition_ComboBox.SelectedIndex + 1);
                else
                    CurrentField.OutputOriginalFileCondition = FieldConditions.None;

                CurrentField.OutputOriginalFileComparisonValue = ConvertPlaceholdersToShortFormat(OutputOriginalFileComparisonValue_TextBox.Text);
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Stores the automation and display options. Lookups and casts that throw are logged, and
        /// the method returns false.
        /// </summary>
        private bool SaveAutomationSettings()
        {
            try
            {
                CurrentField.AutoMoveToNextField = AutoMoveToNextField_CheckBox.Checked;
                // The stored value is looked up by the combo's displayed text in
                // _autoSubmitWhenMapper, so the mapper's keys must match the item text exactly.
                CurrentField.AutoSubmitDocumentWhen = _autoSubmitWhenMapper[AutoSubmitWhen_ComboBox.Text];
                // SelectedValue is unboxed straight to the enum. A null value makes the cast
                // throw, and the catch turns that into false.
                CurrentField.AutoBrowseIntegration = (AutoBrowseIntegrationWhen)AutoBrowseIntegration_ComboBox.SelectedValue;
                CurrentField.ReEvaluateOdbcLookupWhenDepedencyFieldValuesChange = ReEvaluateOdbcLookupWhenDependencyFieldValuesChange_CheckBox.Checked;
                CurrentField.AllowFieldValidationOverride = AllowFieldValidationOverride_CheckBox.Checked;
                CurrentField.ActivateAddZonePen = ActivateAddZonePen_CheckBox.Checked;
                CurrentField.ErrorSubstitutionText = IgnoreErrors_TextBox.Text;
                CurrentField.ProcessZoneOnBatchHeaderPageOnly = FieldAppearsOnBatchHeader_CheckBox.Checked;
                CurrentField.DictionaryName = SpellCheckDictionary_ComboBox.Text;
                CurrentField.AutoCompleteDate = AutoCompleteDate_CheckBox.Checked;
                CurrentField.EnableConditionalProcessing = EnableConditionalProcessing_CheckBox.Checked;


                // Only the first entry means processing; every other entry is saved as skip.
                var action = FieldProcessAction_ComboBox.SelectedIndex == 0
                    ? FieldActionTypes.Processing
                    : FieldActionTypes.Skip;

                var processOrSkipRows = ProcessOrSkipActions_GridView.GetRows(action);
                var hideGridRows = HideAndSkipActions_GridView.GetRows(FieldActionTypes.Hide);

                // The process-or-skip rows come first in ProcessActions, followed by the hide
                // rows.
                CurrentField.ProcessActions = processOrSkipRows.Concat(hideGridRows).ToList();
                CurrentField.IgnoreFieldIfPageIsMissing = IgnoreIfPageIsMissing_CheckBox.Checked;
                CurrentField.HideFieldFromOperator = HideField_CheckBox.Checked;
                CurrentField.DisplayAllowWrapping = DisplayAllowWrapping_CheckBox.Checked;
                // These three display values are read through ToInt32 with 0 as the second
                // argument, instead of int.Parse.
                CurrentField.DisplayTextRowCount = this.ToInt32(DisplayTextRowCount_TextBox.Text, 0);
                CurrentField.DisplayIndentCount = this.ToInt32(DisplayIndentCount_TextBox.Text, 0);
                CurrentField.DisplayLength = this.ToInt32(DisplayLength_TextBox.Text, 0);
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        private bool SaveExceptionSettings()
        {
            try
            {
                CurrentField.SendToExceptions = SendToExceptions_CheckBox.Checked;
                // The folder text is wrapped in a new PathSetting each time, even when the text is
                // unchanged.
                CurrentField.ExceptionFolder = new PathSetting(ExceptionFolder_TextBox.Text);
                CurrentField.ExceptionOutputFiles = (KfiExceptionFiles)ExceptionOutputFiles_ComboBox.SelectedIndex;
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// A backslash is rejected in the prefix, the suffix or the custom extract whenever that
        /// value takes part in the output or exception file name. Each later check runs only while
        /// result is still true, so the user sees at most one warning per call.
        /// </summary>
        private bool ValidateFileNameFields()
        {
            bool result = true;

            try
            {
                if (OutputAddPrefix_TextBox.Text.Contains(@"\") && AsPartOfOutputFileName_CheckBox.Checked)
                {
                    LoggingNotification.LogWarningAndShowUser("The field prefix cannot contain '\\' when used in conjunction with the\n'Use Field Output Value In Output File Name' option", string.Empty);

                    result = false;
                }

                if (result && OutputAddSuffix_TextBox.Text.Contains(@"\") && AsPartOfOutputFileName_CheckBox.Checked)
                {
                    LoggingNotification.LogWarningAndShowUser("The field suffix cannot contain '\\' when used in conjunction with the\n'Use Field Output Value In Output File Name' option", string.Empty);

                    result = false;
                }

                if (result && CustomExtract_TextBox.Text.Contains(@"\") && AsPartOfOutputFileName_CheckBox.Checked)
                {
                    LoggingNotification.LogWarningAndShowUser("The Custom Extract value cannot contain '\\' when used in conjunction with the\n'Use Field Output Value In Output File Name' option", string.Empty);

                    result = false;
                }

                // The same three values are checked again against the exception file name option.
                if (result && OutputAddPrefix_TextBox.Text.Contains(@"\") && AsPartOfExceptionFileName_CheckBox.Checked)
                {
                    LoggingNotification.LogWarningAndShowUser("The field prefix cannot contain '\\' when used in conjunction with the\n'Use Field Output Value In Exception File Name' option", string.Empty);

                    result = false;
                }

                if (result && OutputAddSuffix_TextBox.Text.Contains(@"\") && AsPartOfExceptionFileName_CheckBox.Checked)
                {
                    LoggingNotification.LogWarningAndShowUser("The field suffix cannot contain '\\' when used in conjunction with the\n'Use Field Output Value In Exception File Name' option", string.Empty);

                    result = false;
                }

                if (result && CustomExtract_TextBox.Text.Contains(@"\") && AsPartOfExceptionFileName_CheckBox.Checked)
                {
                    LoggingNotification.LogWarningAndShowUser("The Custom Extract value cannot contain '\\' when used in conjunction with the\n'Use Field Output Value In Exception File Name' option", string.Empty);

                    result = false;
                }

                return result;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        private bool ValidateBrowsing()
        {
            bool result = true;

            try
            {
                // && binds tighter than ||, so this reads: subfolder browsing is checked, or ODBC
                // population is checked and the lookup type is WebService. Only then is the
                // integration browse setting consulted.
                if (UseSubfolderName_CheckBox.Checked || DisplayPopulateUsingODBC_CheckBox.Checked && CurrentField.RebuildOdbcLookupList == OdbcLookupTypes.WebService)
                {
                    if (EDRMSBrowseIsEnabled())
                    {
                        if (UseSubfolderName_CheckBox.Checked)
                        {
                            LoggingNotification.LogWarningAndShowUser(
                                "'Use Sub Directory Browsing' may not be selected with Integration browsing. Please disable one of these selections.",
                                string.Empty);

                            result = false;
                        }

                        // This reads EnableOdbcValidation from CurrentField rather than from a
                        // check box, so it uses the value stored on the field before this call. It
                        // is skipped once the subfolder conflict has already failed.
                        if (result && CurrentField.EnableOdbcValidation)
                        {
                            LoggingNotification.LogWarningAndShowUser(
                                "'Populate Using ODBC' may not be selected with Integration browsing. Please disable one of these selections.",
                                string.Empty);

                            result = false;
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Integration browsing counts as enabled only when the plugin tab is present and the
        /// browse category exists. The result is that category's Enabled flag.
        /// </summary>
        private bool EDRMSBrowseIsEnabled()
        {
            bool result = false;

            if (Main_TabControl.TabPages.Contains(Plugin_TabPage))
            {
                if (Plugin_PropertyGrid.Contains(BROWSE_CATEGORY_ID))
                {
                    result = Plugin_PropertyGrid[BROWSE_CATEGORY_ID].Enabled;
                }
            }

            return result;
        }
    }
}
