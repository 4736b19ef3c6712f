/*
 * Keeps the controls of the field form consistent with one another. Checkboxes turn the inputs
 * they govern on or off, filter checkboxes clear choices that conflict with them, and many text
 * boxes pass each key press to FormUtil to limit what can be typed. Choosing a data format fills
 * the minimum and maximum length boxes from that format. A tab change first records the visible
 * tab on _kfi.LastKfiRuleTab through SetCurrentTab, then SetupTestTab loads the template or debug
 * image into the viewer when the test tab is showing. InsertTagText turns a combobox choice into a
 * placeholder tag typed into a text box.
 */
using Drarivan.ImagXpressSdk;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Core.Settings.Models;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Core.Text.Placeholders;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Kfis;
using PriraTor.Windows.WinForms.Extensions;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class KFI_Field_Form : FenveTia
    {
        /// <summary>
        /// Writes the field's minimum and maximum lengths as text into their boxes, using the
        /// chosen format or the display sample; DataFormat_ComboBox_SelectedIndexChanged calls it
        /// whenever the format changes.
        /// </summary>
        private void SetMinAndMaxFieldLengthsForDate()
        {
            // Lengths are only set for formats in the supported list, matched case-insensitively,
            // or for the variable date format;
            // any other text leaves the user's minimum and maximum lengths as they are.
            if (FieldDateTimeFormatter.SUPPORTED_DATE_FORMATS.Any(v => string.Equals(v, DataFormat_ComboBox.Text, StringComparison.InvariantCultureIgnoreCase)) || DataFormat_ComboBox.Text == FieldDateTimeFormatter.VARIABLE_DATE_NAME)
            {
                // These checks compare exactly, while the outer check ignores case. A format that
                // matched the list only because case was ignored skips the named cases and falls
                // to the final branch, which uses the length of its own text.
                if (DataFormat_ComboBox.Text == "DDDD")
                {
                    // A fixed range that does not depend on the text, unlike the final branch,
                    // which would give 4 for these four letters.
                    DataMinimumLength_TextBox.Text = "6";
                    DataMaximumLength_TextBox.Text = "9";
                }
                else if (DataFormat_ComboBox.Text == "MMMM")
                {
                    DataMinimumLength_TextBox.Text = "3";
                    DataMaximumLength_TextBox.Text = "9";
                }
                else if (DataFormat_ComboBox.Text == FieldDateTimeFormatter.VARIABLE_DATE_NAME)
                {
                    // The variable format takes its length from the display sample. A sample of 10
                    // characters sets both boxes to "10", so the field must be exactly that long.
                    if (!string.IsNullOrEmpty(DataDisplayDate_TextBox.Text))
                    {
                        DataMinimumLength_TextBox.Text = DataDisplayDate_TextBox.Text.Length.ToString();
                        DataMaximumLength_TextBox.Text = DataDisplayDate_TextBox.Text.Length.ToString();
                    }
                    else
                    {
                        // With no sample to measure, a fixed range of 6 to 20 is used instead of a
                        // single exact length.
                        DataMinimumLength_TextBox.Text = "6";
                        DataMaximumLength_TextBox.Text = "20";
                    }
                }
                else
                {
                    // The format's own length becomes the exact field length. A format text of 8
                    // characters sets both boxes to "8".
                    DataMinimumLength_TextBox.Text = DataFormat_ComboBox.Text.Length.ToString();
                    DataMaximumLength_TextBox.Text = DataFormat_ComboBox.Text.Length.ToString();
                }
            }
        }

        /// <summary>
        /// Only closes the form; nothing is written back to the field here.
        /// </summary>
        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void EnableDisableOCROptions()
        {
            // Both conditions are required, so a checked second-pass box that is itself disabled
            // still keeps this option disabled.
            UseHighestConfidenceCharacter_CheckBox.Enabled = RunSecondPass_CheckBox.Enabled && RunSecondPass_CheckBox.Checked;
        }

        private void EnableDisableExceptionOptions()
        {
            // The exception folder, its browse button and the output-files choice all follow the
            // one checkbox, so they can never be enabled while exceptions are off.
            ExceptionFolder_Label.Enabled = SendToExceptions_CheckBox.Checked;
            ExceptionFolder_TextBox.Enabled = SendToExceptions_CheckBox.Checked;
            BrowseForExceptionFolder_Button.Enabled = SendToExceptions_CheckBox.Checked;
            ExceptionOutputFiles_Label.Enabled = SendToExceptions_CheckBox.Checked;
            ExceptionOutputFiles_ComboBox.Enabled = SendToExceptions_CheckBox.Checked;
        }

        private void EnableDisableProcessingOptions()
        {
            // Only the item at index 1 enables the modulo and weighting mask inputs; every other
            // selection, including none (-1), disables them.
            var is_modulo_selected = InputChecksumValidationType_ComboBox.SelectedIndex == 1;
            InputModulo_Label.Enabled = is_modulo_selected;
            InputModulo_TextBox.Enabled = is_modulo_selected;
            InputWeightingMask_Label.Enabled = is_modulo_selected;
            InputWeightingMask_TextBox.Enabled = is_modulo_selected;
        }

        private void EnableDisableBCROptions()
        {
            // The barcode tab follows the same rule as the input checksum: only index 1 enables
            // its modulo and weighting mask inputs.
            var is_modulo_selected = BarcodeChecksumValidationType_ComboBox.SelectedIndex == 1;
            Modulo_Label.Enabled = is_modulo_selected;
            Modulo_TextBox.Enabled = is_modulo_selected;
            WeightingMask_Label.Enabled = is_modulo_selected;
            WeightingMask_TextBox.Enabled = is_modulo_selected;
        }

        private void FilterCustom_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // A custom filter is exclusive, so every predefined filter box is cleared. Clearing
            // those boxes raises their own CheckedChanged handlers, but each of those acts only
            // when its box becomes checked, so the changes do not loop back here.
            if (FilterCustom_CheckBox.Checked)
            {
                FilterAll_CheckBox.Checked = false;
                FilterAlphaLower_CheckBox.Checked = false;
                FilterAlphaUpper_CheckBox.Checked = false;
                FilterArithmetic_CheckBox.Checked = false;
                FilterCurrency_CheckBox.Checked = false;
                FilterDigits_CheckBox.Checked = false;
                FilterPunctuation_CheckBox.Checked = false;
            }
            // Runs whether the box was checked or unchecked. This also covers the case where
            // another filter handler clears the custom box, which disables the custom text again.
            FilterCustom_TextBox.Enabled = FilterCustom_CheckBox.Checked;
        }

        private void FilterAlphaUpper_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Any single character class rules out both "all" and "custom". Clearing the custom
            // box runs its handler, which disables the custom text box.
            if (FilterAlphaUpper_CheckBox.Checked)
            {
                FilterAll_CheckBox.Checked = false;
                FilterCustom_CheckBox.Checked = false;
            }
        }

        private void FilterAlphaLower_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (FilterAlphaLower_CheckBox.Checked)
            {
                FilterAll_CheckBox.Checked = false;
                FilterCustom_CheckBox.Checked = false;
            }
        }

        private void FilterArithmetic_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (FilterArithmetic_CheckBox.Checked)
            {
                FilterAll_CheckBox.Checked = false;
                FilterCustom_CheckBox.Checked = false;
            }
        }

        private void FilterPunctuation_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (FilterPunctuation_CheckBox.Checked)
            {
                FilterAll_CheckBox.Checked = false;
                FilterCustom_CheckBox.Checked = false;
            }
        }

        private void FilterCurrency_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (FilterCurrency_CheckBox.Checked)
            {
                FilterAll_CheckBox.Checked = false;
                FilterCustom_CheckBox.Checked = false;
            }
        }

        private void FilterDigits_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (FilterDigits_CheckBox.Checked)
            {
                FilterAll_CheckBox.Checked = false;
                FilterCustom_CheckBox.Checked = false;
            }
        }

        /// <summary>
        /// Thickening and dynamic thicken/thin cannot both be on: checking this box clears the
        /// dynamic option. Unchecking it leaves the dynamic option as it is.
        /// </summary>
        private void Thicken_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ThickenValues_TextBox.Enabled = Thicken_CheckBox.Checked;
            if (Thicken_CheckBox.Checked)
            {
                DynamicallyThickenThin_CheckBox.Checked = false;
            }
        }

        /// <summary>
        /// Mirrors the thicken handler: the values box follows the checkbox, and checking it clears
        /// the dynamic option.
        /// </summary>
        private void Thin_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ThinValues_TextBox.Enabled = Thin_CheckBox.Checked;
            if (Thin_CheckBox.Checked)
            {
                DynamicallyThickenThin_CheckBox.Checked = false;
            }
        }

        private void ThickenValues_TextBox_Leave(object sender, EventArgs e)
        {
            // A blank box is filled with "1,1" before it is checked, so leaving the box empty
            // never raises the warning.
            FormUtil.SetTextBoxIfBlank(ThickenValues_TextBox, "1,1");
            if (!FormUtil.IsCommaSeparatedLongPair(ThickenValues_TextBox.Text))
            {
                LoggingNotification.LogWarningAndShowUser("Value entered for Thickening must be a comma-seperated pair of integers (e.g.: 1,1)", string.Empty);
                // Focus goes back to the box, so the user is sent back to correct the value each
                // time they leave it with bad text.
                ThickenValues_TextBox.Focus();
            }
        }

        private void ThinValues_TextBox_Leave(object sender, EventArgs e)
        {
            // Same rule as the thicken values: blank becomes "1,1", and anything that fails the
            // pair check warns and puts focus back.
            FormUtil.SetTextBoxIfBlank(ThinValues_TextBox, "1,1");
            if (!FormUtil.IsCommaSeparatedLongPair(ThinValues_TextBox.Text))
            {
                LoggingNotification.LogWarningAndShowUser("Value entered for Thinning must be a comma-seperated pair of integers (e.g.: 1,1)", string.Empty);
                ThinValues_TextBox.Focus();
            }
        }

        /// <summary>
        /// Each numeric text box from here on passes its key press to FormUtil.AllowDigitsOnly with
        /// the event args. The third argument is true for some boxes and false for others, so a new
        /// box should copy the value used by a box of the same kind.
        /// </summary>
        private void DataMinimumLength_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void DataMaximumLength_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void DataRangeFrom_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void DataRangeTo_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void ExtractItem_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // One of the boxes that passes false rather than true to AllowDigitsOnly.
            FormUtil.AllowDigitsOnly(sender, e, false);
        }

        private void ColumnMaskStart_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void ColumnMaskEnd_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void KeepLeftNumber_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, false);
        }

        private void KeepRightNumber_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, false);
        }

        private void SequenceNo_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void IncrementItBy_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, false);
        }

        private void SearchToPageNumber_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, false);
        }

        private void ZoneBorderOffset_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, false);
        }

        private void BarcodeNumber_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void MinimumLength_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void MaximumLength_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void BarcodeMaskStart_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void BarcodeMaskEnd_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void MICRConfidenceThreshold_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void DiscoveryOCRConfidenceThreshold_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void HitFillQuestionable_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The hit fill boxes use AllowDecimalsOnly instead and also pass the box's current
            // text, so the helper can judge the new key against what is already typed.
            FormUtil.AllowDecimalsOnly(sender, e, HitFillQuestionable_TextBox.Text, true);
        }

        private void HitFillMinimum_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDecimalsOnly(sender, e, HitFillMinimum_TextBox.Text, true);
        }

        private void HitFillMaximum_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDecimalsOnly(sender, e, HitFillMaximum_TextBox.Text, true);
        }

        private void Border_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, false);
        }

        private void ResizeHorizontally_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void ResizeVertically_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void ShearAngle_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, false);
        }

        private void StartRed_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void StartGreen_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void StartBlue_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void EndRed_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void EndGreen_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void EndBlue_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void ToRed_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void ToGreen_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void ToBlue_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void OcrMinCharacterHeight_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void OcrMaxCharacterHeight_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void MicrMinCharacterHeight_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void MicrMaxCharacterHeight_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void IcrMinCharacterHeight_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void IcrMaxCharacterHeight_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void RemoveHLinesMinLength_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void RemoveVLinesMinLength_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void RemoveLinesCharacterRepairSize_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, false);
        }

        private void RemoveLinesMinimumAspectRatio_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void RemoveLinesMaxThickness_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void RemoveLinesMaxGap_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void Spacing_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void Thickness_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void Height_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void UseColumnMask_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The start and end of the barcode mask are editable only while the column mask is in
            // use; their values are kept when the box is unchecked.
            BarcodeMaskStart_TextBox.Enabled = UseColumnMask_CheckBox.Checked;
            BarcodeMaskEnd_TextBox.Enabled = UseColumnMask_CheckBox.Checked;
        }

        private void EnableDisableActionTabControls()
        {
            // The action group and the hide/skip grid are usable only while conditional processing
            // is on.
            ProcessOrSkipActions_GroupBox.Enabled = EnableConditionalProcessing_CheckBox.Checked;
            HideAndSkipActions_GridView.Enabled = EnableConditionalProcessing_CheckBox.Checked;
        }

        private void EnableDisableOdbcAutomationOptions()
        {
            // The second condition reads CurrentField rather than a control on the form. The
            // field's rebuild setting must already be stored on CurrentField before this runs, or
            // the checkbox follows the old value.
            ReEvaluateOdbcLookupWhenDependencyFieldValuesChange_CheckBox.Enabled = DisplayPopulateUsingODBC_CheckBox.Checked &&
                                                                                   CurrentField.RebuildOdbcLookupList == OdbcLookupTypes.AfterKeyboarding;
        }

        private void DataFormat_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every format change rewrites both length boxes when the format is recognised,
            // replacing any lengths the user typed earlier.
            SetMinAndMaxFieldLengthsForDate();
        }

        private void DataFillZeros_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, false);
        }

        private void OCRConfidenceThreshold_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void ICROCRConfidence_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void Despeckle_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void Despeckle_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The pixel count and its label are usable only while despeckling is on.
            Despeckle_TextBox.Enabled = Despeckle_CheckBox.Checked;
            Pixels_Label.Enabled = Despeckle_CheckBox.Checked;
        }

        private void InputNumberOfRows_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void InputModulo_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void InputWeightingMask_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void EraseFieldValueLength_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void EraseFieldValueConfidence_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void TruncateLength_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            FormUtil.AllowDigitsOnly(sender, e, true);
        }

        private void Main_TabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The new tab is recorded first, then the test tab is prepared; SetupTestTab does its
            // work only when the selected tab is the test tab.
            SetCurrentTab();

            SetupTestTab();
        }

        /// <summary>
        /// Shows the page that matches a stored tab value and then records what is actually shown.
        /// </summary>
        private void SelectTab(SelectedTabBackwardsCompatibility_Enum selected_tab)
        {
            // A value with no case below leaves this null, and the current selection stays as it
            // is.
            TabPage tab = null;

            switch (selected_tab)
            {
                case SelectedTabBackwardsCompatibility_Enum.Format_Tab:
                    tab = Format_TabPage;
                    break;
                case SelectedTabBackwardsCompatibility_Enum.Value_Tab:
                    tab = Value_TabPage;
                    break;
                case SelectedTabBackwardsCompatibility_Enum.Zone_Tab:
                    tab = Zone_TabPage;
                    break;
                case SelectedTabBackwardsCompatibility_Enum.Recognition_Tab:
                    tab = Recognition_TabPage;
                    break;
                case SelectedTabBackwardsCompatibility_Enum.Enhancement_Tab:
                    tab = Enhancement_TabPage;
                    break;
                case SelectedTabBackwardsCompatibility_Enum.Processing_Tab:
                    tab = Processing_TabPage;
                    break;
                case SelectedTabBackwardsCompatibility_Enum.Automation_Tab:
                    tab = Automation_TabPage;
                    break;
                case SelectedTabBackwardsCompatibility_Enum.Output_Tab:
                    tab = Output_TabPage;
                    break;
                case SelectedTabBackwardsCompatibility_Enum.Plugin_Tab:
                    tab = Plugin_TabPage;
                    break;
                case SelectedTabBackwardsCompatibility_Enum.Test_Tab:
                    tab = Test_TabPage;
                    break;
                case SelectedTabBackwardsCompatibility_Enum.AlternativeEDRMS_Tab:
                    tab = AlternativeEDRMS_TabPage;
                    break;
                case SelectedTabBackwardsCompatibility_Enum.GridSettings_Tab:
                    tab = GridSettings_TabPage;
                    break;
                case SelectedTabBackwardsCompatibility_Enum.Action_Tab:
                    tab = Action_TabPage;
                    break;
            }

            // A page that is not in the tab control at the moment is not selected, so the previous
            // selection stays in place.
            if (tab != null && Main_TabControl.TabPages.Contains(tab))
            {
                Main_TabControl.SelectedTab = tab;
            }

            // Reads back the tab that is actually selected, so _currentTab and _kfi.LastKfiRuleTab
            // match the visible page even when the requested page could not be shown.
            SetCurrentTab();
        }

        /// <summary>
        /// Maps the selected page back to the enum and stores it on _kfi.
        /// </summary>
        private void SetCurrentTab()
        {
            if (Main_TabControl.SelectedTab == Value_TabPage)
            {
                _currentTab = SelectedTabBackwardsCompatibility_Enum.Value_Tab;
            }
            else if (Main_TabControl.SelectedTab == Zone_TabPage)
            {
                _currentTab = SelectedTabBackwardsCompatibility_Enum.Zone_Tab;
            }
            else if (Main_TabControl.SelectedTab == Recognition_TabPage)
            {
                _currentTab = SelectedTabBackwardsCompatibility_Enum.Recognition_Tab;
            }
            else if (Main_TabControl.SelectedTab == Enhancement_TabPage)
            {
                _currentTab = SelectedTabBackwardsCompatibility_Enum.Enhancement_Tab;
            }
            else if (Main_TabControl.SelectedTab == Processing_TabPage)
            {
                _currentTab = SelectedTabBackwardsCompatibility_Enum.Processing_Tab;
            }
            else if (Main_TabControl.SelectedTab == Automation_TabPage)
            {
                _currentTab = SelectedTabBackwardsCompatibility_Enum.Automation_Tab;
            }
            else if (Main_TabControl.SelectedTab == Output_TabPage)
            {
                _currentTab = SelectedTabBackwardsCompatibility_Enum.Output_Tab;
            }
            else if (Main_TabControl.SelectedTab == Plugin_TabPage)
            {
                _currentTab = SelectedTabBackwardsCompatibility_Enum.Plugin_Tab;
            }
            else if (Main_TabControl.SelectedTab == Test_TabPage)
            {
                _currentTab = SelectedTabBackwardsCompatibility_Enum.Test_Tab;
            }
            else if (Main_TabControl.SelectedTab == AlternativeEDRMS_TabPage)
            {
                _currentTab = SelectedTabBackwardsCompatibility_Enum.AlternativeEDRMS_Tab;
            }
            else if (Main_TabControl.SelectedTab == GridSettings_TabPage)
            {
                _currentTab = SelectedTabBackwardsCompatibility_Enum.GridSettings_Tab;
            }
            else if (Main_TabControl.SelectedTab == Exception_TabPage)
            {
                _currentTab = SelectedTabBackwardsCompatibility_Enum.Enhancement_Tab;
            }
            else if (Main_TabControl.SelectedTab == Action_TabPage)
            {
                _currentTab = SelectedTabBackwardsCompatibility_Enum.Action_Tab;
            }
            else
            {
                // Any page without a match, including no selection, is recorded as the format tab.
                _currentTab = SelectedTabBackwardsCompatibility_Enum.Format_Tab;
            }
            // The enum is stored as its integer value, so SelectTab can later restore the same
            // page from it.
            _kfi.LastKfiRuleTab = (int)_currentTab;
        }

        /// <summary>
        /// Prepares the test tab: it hides the zone preview views, refreshes the test button, and
        /// when the test tab is showing with the button enabled, loads the template image and
        /// labels it.
        /// </summary>
        private void SetupTestTab()
        {
            bool display_temp_image = true;

            try
            {
                ZoneBeforeEnhancement_ImageXView.Visible = false;
                ZoneAfterEnhancement_ImageXView.Visible = false;
                BrowseDiscoveryOCRWorkList_Button.Visible = false;
                // Must run before the check below, since that check reads Test_Button.Enabled.
                EnableDisableTestButton();

                if (Main_TabControl.SelectedTab == Test_TabPage && Test_Button.Enabled)
                {
                    // The group is hidden while the image loads; the finally block makes it
                    // visible again on every path, including a failed load.
                    Test_GroupBox.Visible = false;
                    string img_path;
                    // A debug image path comes first; otherwise the kfi's template path is
                    // resolved through the app context, and an empty template path gives an empty
                    // image path.
                    if (!string.IsNullOrEmpty(_debugImageFilePath))
                    {
                        img_path = _debugImageFilePath;
                    }
                    else if (string.IsNullOrEmpty(_kfi.TemplatePath))
                    {
                        img_path = string.Empty;
                    }
                    else
                    {
                        img_path = _kfi.GetTemplatePath(_appContext);
                    }

                    if (img_path == null)
                    {
                        // The resolved template path can be null, so it is turned into an empty
                        // string before Trim is called below.
                        img_path = string.Empty;
                    }

                    // A blank path also takes this branch rather than the warning branch, so the
                    // missing-file warning appears only for a named file that does not exist.
                    if (string.IsNullOrEmpty(img_path.Trim()) || File.Exists(img_path))
                    {
                        // The image is reloaded when none is loaded, the file differs from the
                        // loaded file, or the zone's page differs.
                        if (Template_ImageXView.Image == null || _templateImagePath != img_path || CurrentField.ZonePageNumber != Template_ImageXView.Image.Page)
                        {
                            var page_num = CurrentField.ZonePageNumber;
                            // The image is loaded at eight times the viewer's width and height
                            // with its aspect ratio kept. For a 300 by 200 viewer, that is a
                            // target of 2400 by 1600.
                            var load_options = new LoadOptions
                            {
                                Resize = new System.Drawing.Size(Template_ImageXView.Width * 8, Template_ImageXView.Height * 8),
                                MaintainAspectRatio = true,
                                LoadResizeAntiAlias = true
                            };
                            // The path is stored before loading, so the next call's comparison
                            // sees the same path and does not reload just because the path was
                            // checked.
                            _templateImagePath = img_path;
                            Template_ImageXView.Image = ImageX.FromFile(ImagXpress_Control, img_path, load_options);
                            Template_ImageXView.Image.Resolution.Units = System.Drawing.GraphicsUnit.Inch;
                            // The page is set after loading so the zone's page is the one shown;
                            // this same value is compared on the next call to decide whether to
                            // reload.
                            Template_ImageXView.Image.Page = page_num;
                        }
                    }
                    else
                    {
                        // The user is warned and the file name and title labels are left
                        // unchanged, while the group is still shown.
                        LoggingNotification.LogWarningAndShowUser($"Unable to display image, missing file {img_path}", string.Empty);
                        display_temp_image = false;
                    }

                    if (display_temp_image)
                    {
                        ImagePath_Label.Text = Path.GetFileName(img_path);
                        if (string.IsNullOrEmpty(_debugImageFilePath))
                        {
                            // The title tells the user whether a debug image or the template is on
                            // screen, following the same priority used to choose the path.
                            TemplateImage_Label.Text = "Template Image";
                        }
                        else
                        {
                            TemplateImage_Label.Text = "Debug Image";
                        }
                    }

                    Test_GroupBox.Visible = true;
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading or labelling is logged and not rethrown, so a bad
                // image does not stop the tab from opening.
                _logger.LogError(ex, ex.ToString());
            }
            finally
            {
                Test_GroupBox.Visible = true;
            }
        }

        private void CustomExtract_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The custom extract text uses the system placeholders that are not for output as its
            // list of known tags.
            InsertTagText(CustomExtract_TextBox, CustomExtract_ComboBox, _systemNonOutputPlaceholders);
        }

        /// <summary>
        /// Inserts a placeholder tag for the selected combobox item at the text box's position;
        /// nothing is inserted when no item is selected (-1).
        /// </summary>
        private static void InsertTagText(TextBox target_textbox, ComboBox source_combobox, PlaceholderDefinitions placeholders)
        {
            if (source_combobox.SelectedIndex > -1)
            {
                // Items at indexes below the placeholder count are known placeholders and are
                // wrapped as "<<(" text ")>>". Items past that count are handled by the else
                // branch.
                if (source_combobox.SelectedIndex < placeholders.Items.Count())
                {
                    target_textbox.InsertText("<<(" + source_combobox.Text + ")>>");
                }
                else
                {
                    // Items past the placeholder count must contain ". ". Only the first one
                    // splits the text, so "3. Due. Date" gives the tag "<<Due. Date>>"; the prefix
                    // before the first ". " is dropped.
                    var text_array = source_combobox.Text.Split(new [] {". "}, 2, StringSplitOptions.None);
                    target_textbox.InsertText("<<" + text_array[1] + ">>");
                }
            }
        }

    }
}
