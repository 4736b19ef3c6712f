/*
 * Keeps the field-editing form's controls consistent while the user edits. Checkboxes and combo
 * selections turn dependent controls on and off, the filter checkboxes are kept from conflicting,
 * and choosing a date format fills in the minimum and maximum length boxes. Numeric text boxes
 * filter keystrokes through FormUtil helpers. SetCurrentTab is the single place where the selected
 * tab page becomes a SelectedTabBackwardsCompatibility_Enum value and is stored in
 * _kfi.LastKfiRuleTab; both the tab-change handler and SelectTab end there. Several handlers set
 * another checkbox's Checked property, which runs that checkbox's own CheckedChanged handler in
 * turn.
 */
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Logging;
using PriraTor.Kfis;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.UI.WinForms;
using System.Windows.Forms;
using System;
using System.Linq;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class KfiField_Form : FenveTia
{
	/// <summary>
	/// Runs whenever DataFormat_ComboBox changes selection and overwrites both length boxes from
	/// the chosen format. Fixed ranges are used for the two long name formats, the sample date's
	/// length for variable formats, and the format text's own length otherwise.
	/// </summary>
	private void SetMinAndMaxFieldLengthsForDate()
	{
		// Lengths are filled in only when the format is one of the supported date formats
		// (compared ignoring case), the variable format among them; for any other text the user's
		// own lengths are left untouched.
		if (FieldDateTimeFormatter.SUPPORTED_DATE_FORMATS.Any(v => String.Equals(v, DataFormat_ComboBox.Text, StringComparison.InvariantCultureIgnoreCase)))
		{
			// These equality tests are case-sensitive, unlike the case-ignoring membership test
			// above. Only the exact text "DDDD" or "MMMM" gets these fixed ranges; other casings
			// fall through to the later branches.
			if (DataFormat_ComboBox.Text == "DDDD")
			{
				//windows returns the day both with leading zeros, without leading zeros and Mon/Tu/Wed/etc
				DataMinimumLength_TextBox.Text = "6";
				DataMaximumLength_TextBox.Text = "9";
			}
			else if (DataFormat_ComboBox.Text == "MMMM")
			{
				//windows returns the month both with leading zeros, without leading zeros and JanFebMar/etc
				DataMinimumLength_TextBox.Text = "3";
				DataMaximumLength_TextBox.Text = "9";
			}
			else if (FieldDateTimeFormatter.IsVariableFormat(DataFormat_ComboBox.Text))
			{
				// Uses the sample value shown in DataDisplayDate_TextBox as the expected length. A
				// sample of 10 characters sets both minimum and maximum to 10, so the field must
				// match that width exactly.
				if (!string.IsNullOrEmpty(DataDisplayDate_TextBox.Text))
				{
					DataMinimumLength_TextBox.Text = DataDisplayDate_TextBox.Text.Length.ToString();
					DataMaximumLength_TextBox.Text = DataDisplayDate_TextBox.Text.Length.ToString();
				}
				else
				{
					//if we don't have the NOW value default to a wide range.
					DataMinimumLength_TextBox.Text = "6";
					DataMaximumLength_TextBox.Text = "20";
				}
			}
			else
			{
				// For a fixed format the pattern's own character count sets both bounds. An
				// 8-character pattern gives minimum 8 and maximum 8.
				DataMinimumLength_TextBox.Text = DataFormat_ComboBox.Text.Length.ToString();
				DataMaximumLength_TextBox.Text = DataFormat_ComboBox.Text.Length.ToString();
			}
		}
	}

	/// <summary>
	/// Closes the form; nothing in this handler writes edits back to the field.
	/// </summary>
	private void Cancel_Button_Click(object sender, EventArgs e)
	{
		Close();
	}

	private void EnableDisableOCROptions()
	{
		// The option is usable only when the second-pass checkbox is itself enabled and checked.
		// If RunSecondPass_CheckBox is disabled, this option stays disabled even while that box
		// shows a tick.
		UseHighestConfidenceCharacter_CheckBox.Enabled = RunSecondPass_CheckBox.Enabled && RunSecondPass_CheckBox.Checked;
	}

	private void EnableDisableExceptionOptions()
	{
		// All five exception-routing controls follow the one checkbox, so turning it off greys out
		// the folder, its browse button and the output-file choice together.
		ExceptionFolder_Label.Enabled = SendToExceptions_CheckBox.Checked;
		ExceptionFolder_TextBox.Enabled = SendToExceptions_CheckBox.Checked;
		BrowseForExceptionFolder_Button.Enabled = SendToExceptions_CheckBox.Checked;
		ExceptionOutputFiles_Label.Enabled = SendToExceptions_CheckBox.Checked;
		ExceptionOutputFiles_ComboBox.Enabled = SendToExceptions_CheckBox.Checked;
	}

	private void EnableDisableProcessingOptions()
	{
		// Only the entry at index 1 turns on the modulo and weighting-mask inputs. Index 0, any
		// later index, and -1 when nothing is selected all disable them.
		var c_input_enabled = (InputChecksumValidationType_ComboBox.SelectedIndex == 1);
		InputModulo_Label.Enabled = c_input_enabled;
		InputModulo_TextBox.Enabled = c_input_enabled;
		InputWeightingMask_Label.Enabled = c_input_enabled;
		InputWeightingMask_TextBox.Enabled = c_input_enabled;
	}

	private void EnableDisableBCROptions()
	{
		// Same rule as the input checksum above, for the barcode checksum: only index 1 enables
		// the modulo and weighting-mask controls.
		var c_enabled = (BarcodeChecksumValidationType_ComboBox.SelectedIndex == 1);
		Modulo_Label.Enabled = c_enabled;
		Modulo_TextBox.Enabled = c_enabled;
		WeightingMask_Label.Enabled = c_enabled;
		WeightingMask_TextBox.Enabled = c_enabled;
	}

	private void FilterCustom_CheckBox_CheckedChanged(object sender, EventArgs e)
	{
		// Checking Custom clears every predefined filter and All. Unchecking Custom leaves the
		// others as they are and only disables the custom text box.
		if (FilterCustom_CheckBox.Checked)
		{
			// Each box cleared here raises its own CheckedChanged handler, but those handlers act
			// only when their box becomes checked, so clearing them does not loop back to Custom.
			FilterAll_CheckBox.Checked = false;
			FilterAlphaLower_CheckBox.Checked = false;
			FilterAlphaUpper_CheckBox.Checked = false;
			FilterArithmetic_CheckBox.Checked = false;
			FilterCurrency_CheckBox.Checked = false;
			FilterDigits_CheckBox.Checked = false;
			FilterPunctuation_CheckBox.Checked = false;
		}
		FilterCustom_TextBox.Enabled = FilterCustom_CheckBox.Checked;
	}

	/// <summary>
	/// Each predefined filter handler clears All and Custom only when its box becomes checked.
	/// Clearing Custom then runs FilterCustom_CheckBox_CheckedChanged, which, seeing Custom
	/// unchecked, only disables the custom text box.
	/// </summary>
	private void FilterAlphaUpper_CheckBox_CheckedChanged(object sender, EventArgs e)
	{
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
	/// The thickening values box follows the checkbox. Checking Thicken turns off dynamic
	/// thicken/thin, but Thicken and Thin can both stay checked together.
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
	/// Mirrors the Thicken handler for thinning: enables its values box and clears the dynamic
	/// option when checked.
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
		// A blank box is filled with "1,1" before validation, so leaving the box empty never
		// produces the warning.
		FormUtil.SetTextBoxIfBlank(ThickenValues_TextBox, "1,1");
		if (!FormUtil.IsCommaSeparatedLongPair(ThickenValues_TextBox.Text))
		{
			LoggingNotification.LogWarningAndShowUser("Value entered for Thickening must be a comma-seperated pair of integers (e.g.: 1,1)", string.Empty);
			// Focus goes back to the box, so the user is returned to it after each failed exit.
			// The warning repeats every time the box is left with text that is not a pair.
			ThickenValues_TextBox.Focus();
		}
	}

	private void ThinValues_TextBox_Leave(object sender, EventArgs e)
	{
		// Same default-then-validate sequence as the thickening box: blank becomes "1,1", and any
		// other non-pair text warns and refocuses.
		FormUtil.SetTextBoxIfBlank(ThinValues_TextBox, "1,1");
		if (!FormUtil.IsCommaSeparatedLongPair(ThinValues_TextBox.Text))
		{
			LoggingNotification.LogWarningAndShowUser("Value entered for Thinning must be a comma-seperated pair of integers (e.g.: 1,1)", string.Empty);
			ThinValues_TextBox.Focus();
		}
	}

	private void DataMinimumLength_TextBox_KeyPress(object sender, KeyPressEventArgs e)
	{
		// Keystroke filtering is delegated to FormUtil.AllowDigitsOnly. These handlers differ only
		// in the boolean passed, true for some boxes and false for others, so copy the matching
		// value when adding a new numeric box.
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
		// Passes false, unlike the length boxes above; keep that value if this handler is copied.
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
		// AllowDecimalsOnly also receives the box's current text, so whether a key is accepted can
		// depend on what is already typed, not only on the key pressed.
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
		// Border width uses the false variant of the digit filter, like the other offset-style
		// boxes.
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
		// The character repair size uses false, while the other line-removal boxes around it use
		// true.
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
		// Both mask bounds follow the column-mask checkbox together, so one is never left editable
		// without the other.
		BarcodeMaskStart_TextBox.Enabled = UseColumnMask_CheckBox.Checked;
		BarcodeMaskEnd_TextBox.Enabled = UseColumnMask_CheckBox.Checked;
	}

	private void EnableDisableActionTabControls()
	{
		// Conditional processing controls both the option group and the grid, so neither can be
		// edited while the feature is off.
		ProcessOrSkipActions_GroupBox.Enabled = EnableConditionalProcessing_CheckBox.Checked;
		HideAndSkipActions_GridView.Enabled = EnableConditionalProcessing_CheckBox.Checked;
	}

	private void EnableDisableOdbcAutomationOptions()
	{
		// This reads CurrentField, so CurrentField must be assigned before this runs. The
		// re-evaluate option is enabled only when ODBC population is checked and the field's
		// RebuildOdbcLookupList is PreprocessingWithDependentFieldChanges.
		ReEvaluateOdbcLookupWhenDependencyFieldValuesChange_CheckBox.Enabled = DisplayPopulateUsingODBC_CheckBox.Checked && CurrentField.RebuildOdbcLookupList == OdbcLookupTypes.PreprocessingWithDependentFieldChanges;
	}

	private void DataFormat_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
	{
		// Any change of date format immediately overwrites the length boxes through
		// SetMinAndMaxFieldLengthsForDate, replacing values the user typed earlier.
		SetMinAndMaxFieldLengthsForDate();
	}

	private void DataFillZeros_TextBox_KeyPress(object sender, KeyPressEventArgs e)
	{
		// Zero-fill count uses the false variant of the digit filter.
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
		// Truncation length uses the true variant, like the other length boxes.
		FormUtil.AllowDigitsOnly(sender, e, true);
	}

	private void Main_TabControl_SelectedIndexChanged(object sender, EventArgs e)
	{
		// Records the newly selected tab into _currentTab and _kfi before the test tab is set up.
		SetCurrentTab();
		SetupTestTab();
	}

	private void SelectTab(SelectedTabBackwardsCompatibility_Enum selected_tab)
	{
		// Stays null for any enum value without a case here, and then the current selection is
		// left unchanged.
		TabPage tp_ToSelect = null;
		switch (selected_tab)
		{
			case SelectedTabBackwardsCompatibility_Enum.Format_Tab:
				tp_ToSelect = this.Format_TabPage;
				break;
			case SelectedTabBackwardsCompatibility_Enum.Value_Tab:
				tp_ToSelect = this.Value_TabPage;
				break;
			case SelectedTabBackwardsCompatibility_Enum.Zone_Tab:
				tp_ToSelect = this.Zone_TabPage;
				break;
			case SelectedTabBackwardsCompatibility_Enum.Recognition_Tab:
				tp_ToSelect = this.Recognition_TabPage;
				break;
			case SelectedTabBackwardsCompatibility_Enum.Enhancement_Tab:
				tp_ToSelect = this.Enhancement_TabPage;
				break;
			case SelectedTabBackwardsCompatibility_Enum.Processing_Tab:
				tp_ToSelect = this.Processing_TabPage;
				break;
			case SelectedTabBackwardsCompatibility_Enum.Automation_Tab:
				tp_ToSelect = this.Automation_TabPage;
				break;
			case SelectedTabBackwardsCompatibility_Enum.Output_Tab:
				tp_ToSelect = this.Output_TabPage;
				break;
			case SelectedTabBackwardsCompatibility_Enum.Plugin_Tab:
				tp_ToSelect = this.Plugin_TabPage;
				break;
			case SelectedTabBackwardsCompatibility_Enum.Test_Tab:
				tp_ToSelect = this.Test_TabPage;
				break;
			case SelectedTabBackwardsCompatibility_Enum.AlternativeEDRMS_Tab:
				tp_ToSelect = this.AlternativeEDRMS_TabPage;
				break;
			case SelectedTabBackwardsCompatibility_Enum.GridSettings_Tab:
				tp_ToSelect = this.GridSettings_TabPage;
				break;
			case SelectedTabBackwardsCompatibility_Enum.Action_Tab:
				tp_ToSelect = this.Action_TabPage;
				break;
		}
		// A page that is no longer in Main_TabControl.TabPages is not selected. For example,
		// asking for Test_Tab after the Test page has been removed keeps the previous tab.
		if (tp_ToSelect != null && this.Main_TabControl.TabPages.Contains(tp_ToSelect))
		{
			this.Main_TabControl.SelectedTab = tp_ToSelect;
		}

		// Runs even when no page was selected, so _currentTab and the stored tab always reflect
		// the page actually showing, not the one requested.
		SetCurrentTab();
	}

	private void SetCurrentTab()
	{
		// Tests pages in order and falls back to Format_Tab, including when SelectedTab matches
		// none of them. The Exception page is recorded as Enhancement_Tab, so a later SelectTab
		// with that saved value opens the Enhancement page, not the Exception page.
		if (this.Main_TabControl.SelectedTab == this.Value_TabPage) { _currentTab = SelectedTabBackwardsCompatibility_Enum.Value_Tab; }
		else if (this.Main_TabControl.SelectedTab == this.Zone_TabPage) { _currentTab = SelectedTabBackwardsCompatibility_Enum.Zone_Tab; }
		else if (this.Main_TabControl.SelectedTab == this.Recognition_TabPage) { _currentTab = SelectedTabBackwardsCompatibility_Enum.Recognition_Tab; }
		else if (this.Main_TabControl.SelectedTab == this.Enhancement_TabPage) { _currentTab = SelectedTabBackwardsCompatibility_Enum.Enhancement_Tab; }
		else if (this.Main_TabControl.SelectedTab == this.Processing_TabPage) { _currentTab = SelectedTabBackwardsCompatibility_Enum.Processing_Tab; }
		else if (this.Main_TabControl.SelectedTab == this.Automation_TabPage) { _currentTab = SelectedTabBackwardsCompatibility_Enum.Automation_Tab; }
		else if (this.Main_TabControl.SelectedTab == this.Output_TabPage) { _currentTab = SelectedTabBackwardsCompatibility_Enum.Output_Tab; }
		else if (this.Main_TabControl.SelectedTab == this.Plugin_TabPage) { _currentTab = SelectedTabBackwardsCompatibility_Enum.Plugin_Tab; }
		else if (this.Main_TabControl.SelectedTab == this.Test_TabPage) { _currentTab = SelectedTabBackwardsCompatibility_Enum.Test_Tab; }
		else if (this.Main_TabControl.SelectedTab == this.AlternativeEDRMS_TabPage) { _currentTab = SelectedTabBackwardsCompatibility_Enum.AlternativeEDRMS_Tab; }
		else if (this.Main_TabControl.SelectedTab == this.GridSettings_TabPage) { _currentTab = SelectedTabBackwardsCompatibility_Enum.GridSettings_Tab; }
		//alias for the exception tab
		else if (this.Main_TabControl.SelectedTab == this.Exception_TabPage) { _currentTab = SelectedTabBackwardsCompatibility_Enum.Enhancement_Tab; }
		else if (this.Main_TabControl.SelectedTab == this.Action_TabPage) { _currentTab = SelectedTabBackwardsCompatibility_Enum.Action_Tab; }
		else { _currentTab = SelectedTabBackwardsCompatibility_Enum.Format_Tab; }
		// Stored as the enum's integer value and overwritten on every call, so it always holds the
		// most recent tab.
		_kfi.LastKfiRuleTab = (int)_currentTab;
	}

}
