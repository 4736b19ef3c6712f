/*
 * Handles the field-settings dialog's control events and keeps its controls consistent with the
 * field being edited. Checkbox handlers keep choices exclusive: one barcode source, one increment
 * point, the all-filter against the specific filters, and auto-move against auto-submit.
 * Left-button drags on the zone image view become either a ruler readout or a zoom. The data-type
 * radio buttons go through ChangeFieldType into SelectFieldDataType, which writes the type flags
 * onto CurrentField, refills the format list through one of the Configure methods, and for grid
 * fields swaps tab pages and locks options that do not apply. The _isLoading flag holds back the
 * zone-pen prompt and the type change while the form is being filled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Drarivan.NotateXpress13.Net.Wrappers;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Kfis.UI.WinForms.Helpers;
using PriraTor.Kfis;
using PriraTor.Localisation;
using Microsoft.Extensions.Logging;
using NodaTime.Extensions;
using Drarivan.ImagXpressSdk;

#pragma warning disable IDE0059
#pragma warning disable IDE1006
#pragma warning disable CA2208
namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    partial class KfiField_Form
    {
        private void ReusePreviousValue_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The increment amount and the increment source field only mean something when the
            // previous value is reused, so all three controls follow this one checkbox.
            IncrementItBy_Label.Enabled = ReusePreviousValue_CheckBox.Checked;
            IncrementItBy_TextBox.Enabled = ReusePreviousValue_CheckBox.Checked;
            IncrementFromField_ComboBox.Enabled = ReusePreviousValue_CheckBox.Checked;
        }


        private void Doc1Barcode1_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Only a box turning on selects a source; unchecking the selected box leaves no
            // barcode source selected at all.
            if (Barcode1Value1_CheckBox.Checked == false) return;

            SelectBarcodeToUse(BarcodeTypeSelected.Document1_Barcode1);
        }

        /// <summary>
        /// Works like a radio group across six checkboxes: the chosen box is set true and the other
        /// five false. Each box cleared here whose handler above runs again stops at that handler's
        /// Checked == false guard, so the calls do not loop. Setting the already checked box to
        /// true again does not change its state.
        /// </summary>
        private void SelectBarcodeToUse(BarcodeTypeSelected barcode_type)
        {
            Barcode1Value1_CheckBox.Checked = (barcode_type == BarcodeTypeSelected.Document1_Barcode1);
            Barcode1Value2_CheckBox.Checked = (barcode_type == BarcodeTypeSelected.Document1_Barcode2);
            Barcode2Value1_CheckBox.Checked = (barcode_type == BarcodeTypeSelected.Document2_Barcode1);
            Barcode2Value2_CheckBox.Checked = (barcode_type == BarcodeTypeSelected.Document2_Barcode2);
            Batch1Barcode1_CheckBox.Checked = (barcode_type == BarcodeTypeSelected.Batch1_Barcode1);
            Batch1Barcode2_CheckBox.Checked = (barcode_type == BarcodeTypeSelected.Batch1_Barcode2);
        }

        private void Doc1Barcode2_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (Barcode1Value2_CheckBox.Checked == false) return;

            SelectBarcodeToUse(BarcodeTypeSelected.Document1_Barcode2);
        }

        private void Doc2Barcode1_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (Barcode2Value1_CheckBox.Checked == false) return;

            SelectBarcodeToUse(BarcodeTypeSelected.Document2_Barcode1);
        }

        private void Doc2Barcode2_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (Barcode2Value2_CheckBox.Checked == false) return;

            SelectBarcodeToUse(BarcodeTypeSelected.Document2_Barcode2);
        }

        private void Batch1Barcode1_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (Batch1Barcode1_CheckBox.Checked == false) return;

            SelectBarcodeToUse(BarcodeTypeSelected.Batch1_Barcode1);
        }

        private void Batch1Barcode2_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (Batch1Barcode2_CheckBox.Checked == false) return;

            SelectBarcodeToUse(BarcodeTypeSelected.Batch1_Barcode2);
        }

        private void IncrementAfterDoc_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The two increment points exclude each other, but both may be left unchecked.
            if (IncrementAfterDoc_CheckBox.Checked)
                IncrementAfterBatch_CheckBox.Checked = false;
        }

        private void IncrementAfterBatch_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (IncrementAfterBatch_CheckBox.Checked)
                IncrementAfterDoc_CheckBox.Checked = false;
        }

        private void FilterAll_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Checking All clears every specific character filter; unchecking All changes nothing
            // else.
            if (FilterAll_CheckBox.Checked)
            {
                FilterAlphaLower_CheckBox.Checked = false;
                FilterAlphaUpper_CheckBox.Checked = false;
                FilterArithmetic_CheckBox.Checked = false;
                FilterCurrency_CheckBox.Checked = false;
                FilterDigits_CheckBox.Checked = false;
                FilterPunctuation_CheckBox.Checked = false;
                FilterCustom_CheckBox.Checked = false;
            }
        }

        private void AutoMoveToNextField_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Moving to the next field automatically and auto-submitting cannot both be on, so the
            // submit combo is reset to the text that the two-way mapper gives for Never.
            if (AutoMoveToNextField_CheckBox.Checked)
                AutoSubmitWhen_ComboBox.Text = _autoSubmitWhenMapper[AutoSubmitDocumentWhen.Never];
        }

        private void AutoSubmitDocument_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The combo text is mapped back to its enum value; any setting other than Never turns
            // automatic moving to the next field off, the reverse of the handler above.
            if (_autoSubmitWhenMapper[AutoSubmitWhen_ComboBox.Text] != AutoSubmitDocumentWhen.Never)
                AutoMoveToNextField_CheckBox.Checked = false;
        }

        private void ActivateAddZonePen_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Skipped while the form loads, so filling in a saved field never raises the prompt
            // below.
            if (_isLoading) return;

            // The prompt appears only when the pen is being turned on, the location is not dynamic
            // and no recognition type is chosen.
            if (ActivateAddZonePen_CheckBox.Checked &&
                DynamicLocation_RadioButton.Checked == false &&
                CurrentFieldUsesRecognition() == false)
            {
                var response = MessageBox.Show(
                    "Would you like to enable the OCR Engine and Dynamic Positioning as well?",
                    "Enable OCR?",
                    MessageBoxButtons.YesNo);

                if (response == DialogResult.Yes)
                {
                    DynamicLocation_RadioButton.Checked = true;
                    RecognitionType_ComboBox.SelectedItem = OCR_TAB_NAME;
                    AllowMultipleAdhocSelections_CheckBox.Checked = true;

                    // A field that allows several ad hoc selections gets a single space as its
                    // delimiter when none has been typed, and any delimiter already entered is
                    // kept.
                    if (AdhocSelectionDelimiter_TextBox.Text.Length == 0)
                        AdhocSelectionDelimiter_TextBox.Text = " ";
                }
            }

            // Runs whether or not the prompt was shown or answered Yes, so the advanced options
            // match the pen checkbox.
            EnableDisableAdvancedRecognitionOptions();
        }

        private bool CurrentFieldUsesRecognition()
        {
            // Recognition counts as off only when the selected item's text is "(None)"; with no
            // selection the null-conditional gives null, the comparison fails and the method
            // returns true.
            if (RecognitionType_ComboBox.SelectedItem?.ToString() == "(None)")
                return false;

            return true;
        }

        private void ShowRuler()
        {
            // Turns on ruler mode; later drags on the zone image report the selection's size
            // instead of zooming. Nothing in this file turns the mode off again.
            ZoneBeforeEnhancement_ImageXView.Cursor = Cursors.Cross;
            _usingRuler = true;
        }

        private void ZoneBeforeEnhancement_ImageXView_MouseDown(object sender, MouseEventArgs e)
        {
            // With no image loaded, a click neither starts nor clears a selection.
            if (ZoneBeforeEnhancement_ImageXView.Image is null) return;

            // Any button press drops the previous selection, but only the left button starts a new
            // one.
            ZoneBeforeEnhancement_ImageXView.Rubberband.Clear();

            if (e.Button == MouseButtons.Left)
            {
                _rubberBandActive = true;
                ZoneBeforeEnhancement_ImageXView.Rubberband.Enabled = true;
                ZoneBeforeEnhancement_ImageXView.Rubberband.Start(new Point(e.X, e.Y), false);
            }
        }

        private void ZoneBeforeEnhancement_ImageXView_MouseUp(object sender, MouseEventArgs e)
        {
            // Only a drag started by MouseDown with the left button is finished here; the flag is
            // reset first so a later MouseUp with no drag does nothing.
            if (_rubberBandActive)
            {
                _rubberBandActive = false;

                // A selection with zero height or width, such as a plain click, changes neither
                // the label nor the zoom and is only cleared.
                if (ZoneBeforeEnhancement_ImageXView.Rubberband.Dimensions.Height > 0)
                {
                    if (ZoneBeforeEnhancement_ImageXView.Rubberband.Dimensions.Width > 0)
                    {
                        // The label is blanked first, so in zoom mode it no longer shows a reading
                        // from an earlier ruler drag.
                        Dimensions_Label.Text = string.Empty;
                        Dimensions_Label.ForeColor = Color.Transparent;

                        if (_usingRuler)
                        {
                            Dimensions_Label.ForeColor = Color.DarkOrange;
                            Dimensions_Label.Text = string.Format(RULER_TEXT,
                                ZoneBeforeEnhancement_ImageXView.Rubberband.Dimensions.Width,
                                ZoneBeforeEnhancement_ImageXView.Rubberband.Dimensions.Height);
                        }
                        else
                        {
                            // Zooming can take a while, so the wait cursor is shown for its
                            // duration.
                            Cursor = Cursors.WaitCursor;
                            ZoomToRubberbandArea();
                            Cursor = Cursors.Default;
                        }
                    }
                }

                ZoneBeforeEnhancement_ImageXView.Rubberband.Clear();
            }
        }

        private void ZoneBeforeEnhancement_ImageXView_MouseMove(object sender, MouseEventArgs e)
        {
            // While the left button is held during a drag the band follows the pointer, and in
            // ruler mode the label shows the size as it changes.
            if (e.Button == MouseButtons.Left)
            {
                if (_rubberBandActive)
                {
                    ZoneBeforeEnhancement_ImageXView.Rubberband.Update(new Point(e.X, e.Y));

                    if (_usingRuler)
                    {
                        Dimensions_Label.ForeColor = Color.DarkOrange;
                        Dimensions_Label.Text = string.Format(RULER_TEXT,
                            ZoneBeforeEnhancement_ImageXView.Rubberband.Dimensions.Width,
                            ZoneBeforeEnhancement_ImageXView.Rubberband.Dimensions.Height);
                    }
                }
            }
        }

        /// <summary>
        /// The zoom factor is the smaller of image width divided by band width and image height
        /// divided by band height. For a 2000 x 1000 image and a 500 x 400 band these ratios are
        /// 4.0 and 2.5, so 2.5 is used. The scroll position is the band's top-left corner times
        /// that factor, truncated to whole pixels: a band at (100, 80) scrolls to (250, 200).
        /// </summary>
        private void ZoomToRubberbandArea()
        {
            ZoneBeforeEnhancement_ImageXView.AutoResize = AutoResizeType.BestFitOnlyShrink;

            var image_view = ZoneBeforeEnhancement_ImageXView;

            var width_zoom_factor = (double)image_view.Image.ImageXData.Width / image_view.Rubberband.Dimensions.Width;
            var height_zoom_factor = (double)image_view.Image.ImageXData.Height / image_view.Rubberband.Dimensions.Height;

            ZoneBeforeEnhancement_ImageXView.ZoomFactor = width_zoom_factor > height_zoom_factor ? height_zoom_factor : width_zoom_factor;

            // image_view refers to the same control, so the ZoomFactor read here is the value set
            // just above.
            ZoneBeforeEnhancement_ImageXView.ScrollPosition =
                new Point((int)(image_view.Rubberband.Dimensions.Left * image_view.ZoomFactor),
                    (int)(image_view.Rubberband.Dimensions.Top * image_view.ZoomFactor));

            ZoneBeforeEnhancement_ImageXView.Rubberband.Clear();
        }

        private void DataNumeric_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // An unchecked radio button also raises CheckedChanged, so each of these handlers acts
            // only for the button that became checked, and ChangeFieldType runs once per switch.
            if (DataNumeric_RadioButton.Checked)
                ChangeFieldType();
        }

        private void DataAlphaNumeric_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (DataAlphaNumeric_RadioButton.Checked)
                ChangeFieldType();
        }

        private void DataDate_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (DataDate_RadioButton.Checked)
                ChangeFieldType();
        }

        private void ChangeFieldType()
        {
            // Loading a field sets the radio buttons without reapplying the type, so the stored
            // settings are not overwritten during loading.
            if (_isLoading) return;

            var fieldDataType = CurrentFieldDataType();

            SelectFieldDataType(fieldDataType);

            // Apply sensible defaults from grid selection...
            if (fieldDataType == FieldDataType_Enum.Grid_DataType)
                ApplyOptimalDefaultEnhancementsForGrid();
        }

        private void ApplyOptimalDefaultEnhancementsForGrid()
        {
            if (!PerformBoxLineRemoval_CheckBox.Checked)
                PerformBoxLineRemoval_CheckBox.Checked = true;

            // A negation the user already chose is kept; only "no negation" is replaced by white
            // background on black text.
            if (NegateZoneFromString(NegateZoneImage_ComboBox.Text) == NegateTypes.NoNegation)
            {
                FormUtil.SafeComboBoxTextSelect(
                    NegateZoneImage_ComboBox,
                    NegateZoneToString(NegateTypes.WhiteBackgroundOnBlackText));
            }
        }

        /// <summary>
        /// The buttons are checked in a fixed order (numeric, date, grid), and alphanumeric is also
        /// the result when none of those is checked.
        /// </summary>
        private FieldDataType_Enum CurrentFieldDataType()
        {
            if (DataNumeric_RadioButton.Checked)
                return FieldDataType_Enum.Numeric_DataType;

            if (DataDate_RadioButton.Checked)
                return FieldDataType_Enum.Date_DataType;

            if (DataGrid_RadioButton.Checked)
                return FieldDataType_Enum.Grid_DataType;

            return FieldDataType_Enum.AlphaNumeric_DataType;
        }

        /// <summary>
        /// The format list is cleared first so that each Configure method fills it afresh. Exactly
        /// one of IsNumeric, IsDate and IsGrid ends up true, and all three are false for
        /// alphanumeric. The grid case calls no Configure method, so the format list stays empty
        /// and the increment controls keep their previous state. Any exception is logged and not
        /// rethrown, and the steps after the failing one are skipped.
        /// </summary>
        private void SelectFieldDataType(FieldDataType_Enum data_type)
        {
            try
            {
                DataFormat_ComboBox.Items.Clear();

                switch (data_type)
                {
                    case FieldDataType_Enum.AlphaNumeric_DataType:
                        CurrentField.IsNumeric = false;
                        CurrentField.IsDate = false;
                        CurrentField.IsGrid = false;

                        // Only the numeric case enables these increment controls.
                        IncrementBy_Label.Enabled = false;
                        IncrementBy_TextBox.Enabled = false;

                        EnableDisableGridSettingsControls(false);
                        ConfigureFieldAlphaNumericSettings();
                        break;

                    case FieldDataType_Enum.Numeric_DataType:
                        CurrentField.IsNumeric = true;
                        CurrentField.IsDate = false;
                        CurrentField.IsGrid = false;

                        IncrementBy_Label.Enabled = true;
                        IncrementBy_TextBox.Enabled = true;

                        EnableDisableGridSettingsControls(false);
                        ConfigureFieldNumericSettings();
                        break;

                    case FieldDataType_Enum.Date_DataType:
                        CurrentField.IsNumeric = false;
                        CurrentField.IsDate = true;
                        CurrentField.IsGrid = false;

                        IncrementBy_Label.Enabled = false;
                        IncrementBy_TextBox.Enabled = false;

                        EnableDisableGridSettingsControls(false);
                        ConfigureFieldDateSettings();
                        break;

                    case FieldDataType_Enum.Grid_DataType:
                        CurrentField.IsNumeric = false;
                        CurrentField.IsDate = false;
                        CurrentField.IsGrid = true;

                        EnableDisableGridSettingsControls(true);

                        break;
                }

                // Runs after the grid controls are set because
                // EnableDisableGridSettingsControls(false) enables the date controls for every
                // non-grid type; this call disables them again unless the type is date.
                EnableDisableDateControls(data_type == FieldDataType_Enum.Date_DataType);
                EnableDisableFolderRangeControls();
                ConfigureBarcodeControls();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private void EnableDisableDateControls(bool enable_controls)
        {
            DataDisplayDate_Label.Enabled = enable_controls;
            DataDisplayDate_TextBox.Enabled = enable_controls;
            DataOutputDateMask_Label.Enabled = enable_controls;
            DataOutputDateMask_TextBox.Enabled = enable_controls;
            AutoCompleteDate_CheckBox.Enabled = enable_controls;
        }

        /// <summary>
        /// Calling this again does no harm: a page already shown is not inserted twice and an
        /// absent page is not removed, and insert_at is ignored when removing.
        /// </summary>
        private void InsertOrRemoveTabPage(TabPage tab_page, bool add_page, int insert_at)
        {
            if (add_page)
            {
                if (!Main_TabControl.TabPages.Contains(tab_page))
                    Main_TabControl.TabPages.Insert(insert_at, tab_page);
            }
            else
            {
                if (Main_TabControl.TabPages.Contains(tab_page))
                    Main_TabControl.TabPages.Remove(tab_page);
            }
        }

        private void EnableDisableGridSettingsControls(bool using_grid)
        {
            // Switching to a non-grid type while the grid tab is absent means the non-grid layout
            // is already in place, so the tabs and controls are left alone and recognition
            // settings are not reloaded.
            if (!using_grid && !Main_TabControl.TabPages.Contains(GridSettings_TabPage))
                return;

            // The Value and Grid Settings pages take turns at index 1. Removing one before
            // inserting the other keeps the inserted page at that position.
            InsertOrRemoveTabPage(Value_TabPage, !using_grid, 1);
            InsertOrRemoveTabPage(GridSettings_TabPage, using_grid, 1);

            // Positions are read from anchor pages after the earlier inserts, so the restored
            // pages come back in order: if Enhancement sits at index 2, Processing goes to 3 and
            // Output to 4, and the same happens after Automation.
            var new_index = Main_TabControl.TabPages.IndexOf(Enhancement_TabPage) + 1;
            InsertOrRemoveTabPage(Processing_TabPage, !using_grid, new_index);
            new_index += 1;
            InsertOrRemoveTabPage(Output_TabPage, !using_grid, new_index);
            new_index = Main_TabControl.TabPages.IndexOf(Automation_TabPage) + 1;
            InsertOrRemoveTabPage(AlternativeEDRMS_TabPage, !using_grid, new_index);
            new_index += 1;
            InsertOrRemoveTabPage(Plugin_TabPage, !using_grid, new_index);
            new_index += 1;
            InsertOrRemoveTabPage(Test_TabPage, !using_grid, new_index);


            DataCase_FlowLayoutPanel.Enabled = !using_grid;
            DataMinimumLength_Label.Enabled = !using_grid;
            DataMinimumLength_TextBox.Enabled = !using_grid;
            DataMaximumLength_Label.Enabled = !using_grid;
            DataMaximumLength_TextBox.Enabled = !using_grid;
            DataRangeFrom_Label.Enabled = !using_grid;
            DataRangeFrom_TextBox.Enabled = !using_grid;
            DataRangeTo_Label.Enabled = !using_grid;
            DataRangeTo_TextBox.Enabled = !using_grid;

            DataFormat_Label.Enabled = !using_grid;
            DataFormat_ComboBox.Enabled = !using_grid;
            DataPCDateFormat_Label.Enabled = !using_grid;
            DataDisplayDate_Label.Enabled = !using_grid;
            DataDisplayDate_TextBox.Enabled = !using_grid;
            DataOutputDateMask_Label.Enabled = !using_grid;
            DataOutputDateMask_TextBox.Enabled = !using_grid;

            DataFillZeros_Label.Enabled = !using_grid;
            DataFillZeros_TextBox.Enabled = !using_grid;
            DisplayValues_GroupBox.Enabled = !using_grid;

            if (using_grid)
            {
                // The recognition type is set before the settings are reloaded so the controls
                // show Full recognition, and the combo is then locked so a grid field cannot leave
                // it.
                CurrentField.RecognitionType = RecognitionTypes.Full;
                LoadRecognitionSettings();
                RecognitionType_ComboBox.Enabled = false;
            }
            else
            {
                RecognitionType_ComboBox.Enabled = true;
                LoadRecognitionSettings();
            }

            if (using_grid)
                ZoneEnhancement_GroupBox.Text = "Enhancement Defaults";
            else
                ZoneEnhancement_GroupBox.Text = "Zone Enhancement";


            AutoBrowseIntegration_Label.Enabled = !using_grid;
            AutoBrowseIntegration_ComboBox.Enabled = !using_grid;
            AllowFieldValidationOverride_CheckBox.Enabled = !using_grid;
            ActivateAddZonePen_CheckBox.Enabled = !using_grid;
            AutoCompleteDate_CheckBox.Enabled = !using_grid;

            Validation_Button.Enabled = !using_grid;
            IgnoreErrors_Label.Enabled = !using_grid;
            IgnoreErrors_TextBox.Enabled = !using_grid;


            SpellCheckInputData_Label.Enabled = !using_grid;
            SpellCheckDictionary_ComboBox.Enabled = !using_grid;

            FieldAppearsOnBatchHeader_CheckBox.Enabled = !using_grid;

            // Grid fields have these options cleared so hidden values are not kept; switching back
            // to a non-grid type does not restore them.
            if (using_grid)
            {
                AutoBrowseIntegration_ComboBox.SelectedValue = AutoBrowseIntegrationWhen.Never;
                AllowFieldValidationOverride_CheckBox.Checked = false;
                ActivateAddZonePen_CheckBox.Checked = false;
                AutoCompleteDate_CheckBox.Checked = false;
                IgnoreErrors_TextBox.Text = string.Empty;
                SpellCheckDictionary_ComboBox.Text = NEGATE_NONE;
                FieldAppearsOnBatchHeader_CheckBox.Checked = false;
            }

            // The authority-server profile option exists only for grid fields, and the call below
            // derives the profile controls from it.
            UseAuthorityServerGridProfile_CheckBox.Enabled = using_grid;

            EnableDisableAuthorityServerGridProfileControls();
        }

        private void EnableDisableAuthorityServerGridProfileControls()
        {
            // The profile list and its drop-down button need the checkbox both enabled and
            // checked, so they are off for every non-grid type.
            GridProfiles_ComboBox.Enabled =
                UseAuthorityServerGridProfile_CheckBox.Enabled && UseAuthorityServerGridProfile_CheckBox.Checked;
            GridProfiles_DropDownButton.Enabled =
                UseAuthorityServerGridProfile_CheckBox.Enabled && UseAuthorityServerGridProfile_CheckBox.Checked;

            var selected = GridProfiles_ComboBox.SelectedItem as GridProfileReference;
            // NONE_GRID_PROFILE is matched by reference. Rename and delete are enabled only for a
            // real profile and stay off when nothing is selected or the item is not a
            // GridProfileReference.
            var selectedIsNotNone = selected != null && !ReferenceEquals(selected, NONE_GRID_PROFILE);

            DeleteGridProfile_ToolStripMenuItem.Enabled = selectedIsNotNone;
            RenameGridProfile_ToolStripMenuItem.Enabled = selectedIsNotNone;
        }

        private void ConfigureBarcodeControls()
        {
            // Without a barcode licence every barcode box is disabled and unchecked, whatever
            // flags the field holds.
            var useBarcodeRecognition = _appContext.License.LicensedForBcr;

            Barcode1Value1_CheckBox.Enabled = _appContext.License.LicensedForBcr;
            // When these Checked assignments run the handlers above, each box turned on clears the
            // others, so if the field holds several barcode flags the last box set true is the one
            // left checked.
            Barcode1Value1_CheckBox.Checked = useBarcodeRecognition && CurrentField.UseBarcode;

            Barcode1Value2_CheckBox.Enabled = useBarcodeRecognition;
            Barcode1Value2_CheckBox.Checked = useBarcodeRecognition && CurrentField.UseBarcode2;

            Barcode2Value1_CheckBox.Enabled = useBarcodeRecognition;
            Barcode2Value1_CheckBox.Checked = useBarcodeRecognition && CurrentField.UseDoc2Barcode;

            Barcode2Value2_CheckBox.Enabled = useBarcodeRecognition;
            Barcode2Value2_CheckBox.Checked = useBarcodeRecognition && CurrentField.UseDoc2Barcode2;

            Batch1Barcode1_CheckBox.Enabled = useBarcodeRecognition;
            Batch1Barcode1_CheckBox.Checked = useBarcodeRecognition && CurrentField.UseBatchHeaderBarcode;

            Batch1Barcode2_CheckBox.Enabled = useBarcodeRecognition;
            Batch1Barcode2_CheckBox.Checked = useBarcodeRecognition && CurrentField.UseBatchHeaderBarcode2;
        }

        private void ConfigureFieldDateSettings()
        {
            // The supported formats are copied and sorted so the list appears in alphabetical
            // order.
            var date_display_formats = FieldDateTimeFormatter.SUPPORTED_DATE_FORMATS.ToList();
            date_display_formats.Sort();

            FormUtil.FillComboBox(DataFormat_ComboBox, date_display_formats);

            // Unlike the other types, the date format combo allows typing, so a format not in the
            // list can still be entered.
            DataFormat_ComboBox.DropDownStyle = ComboBoxStyle.DropDown;

            var selected_date_display_format = CurrentField.Format;

            // An empty format, or "All" left over from an alphanumeric field, falls back to
            // DDMMYY.
            if (string.IsNullOrEmpty(selected_date_display_format) ||
                selected_date_display_format.Equals("All", StringComparison.InvariantCultureIgnoreCase))
            {
                selected_date_display_format = "DDMMYY";
            }

            FormUtil.SafeComboBoxTextSelect(DataFormat_ComboBox, selected_date_display_format, _logger);

            DataDisplayDate_TextBox.Text = CurrentField.DateMask;
            DataOutputDateMask_TextBox.Text = CurrentField.OutputDateMask;
            // Ranges do not apply to dates, so both boxes are cleared as well as disabled.
            DataRangeFrom_Label.Enabled = false;
            DataRangeFrom_TextBox.Enabled = false;
            DataRangeFrom_TextBox.Text = string.Empty;
            DataRangeTo_Label.Enabled = false;
            DataRangeTo_TextBox.Enabled = false;
            DataRangeTo_TextBox.Text = string.Empty;

            // Only a format that is in the list and not of variable length gets its minimum and
            // maximum lengths set by SetMinAndMaxFieldLengthsForDate; a typed or variable format
            // shows the field's stored lengths.
            if (date_display_formats.Contains(DataFormat_ComboBox.Text) && !FieldDateTimeFormatter.IsVariableFormat(DataFormat_ComboBox.Text))
            {
                SetMinAndMaxFieldLengthsForDate();
            }
            else
            {
                DataMinimumLength_TextBox.Text = CurrentField.MinLength.ToString();
                DataMaximumLength_TextBox.Text = CurrentField.MaxLength.ToString();
            }

            DataFillZeros_Label.Enabled = false;
            DataFillZeros_TextBox.Enabled = false;


            // Today's date can be the value of a date field, but the current time cannot.
            CurrentDate_CheckBox.Enabled = true;
            CurrentDate_CheckBox.Checked = CurrentField.UseTodaysDate;

            CurrentTime_CheckBox.Enabled = false;
            CurrentTime_CheckBox.Checked = false;
        }

        private void ConfigureFieldNumericSettings()
        {
            var numeric_display_formats = new[]
            {
                "999",
                "999.99",
                "9.0",
                "999.9999",
                "99:99",
                "9P9P9P9",
                "99 9999 9999",
                "9999 999 999",
                "999 999",
                "999 999 999",
                "99 999 999 999",
                "9999 9999 9999 9999",
                "9999 999999 99999"
            };

            // A drop-down list accepts only these numeric masks; the field's stored format is
            // selected through the safe selection helper.
            FormUtil.FillComboBox(DataFormat_ComboBox, numeric_display_formats);

            DataFormat_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            FormUtil.SafeComboBoxTextSelect(DataFormat_ComboBox, CurrentField.Format);
            // Numeric fields are the only type whose range boxes are filled from the field and
            // enabled, together with zero filling and the current-time option.
            DataRangeFrom_Label.Enabled = true;
            DataRangeFrom_TextBox.Enabled = true;
            DataRangeFrom_TextBox.Text = CurrentField.RangeFrom;
            DataRangeTo_Label.Enabled = true;
            DataRangeTo_TextBox.Enabled = true;
            DataRangeTo_TextBox.Text = CurrentField.RangeTo;

            DataFillZeros_Label.Enabled = true;
            DataFillZeros_TextBox.Enabled = true;

            CurrentDate_CheckBox.Enabled = false;
            CurrentDate_CheckBox.Checked = false;

            CurrentTime_CheckBox.Enabled = true;
            CurrentTime_CheckBox.Checked = CurrentField.UseCurrentTime;

            DataMinimumLength_TextBox.Text = CurrentField.MinLength.ToString();
            DataMaximumLength_TextBox.Text = CurrentField.MaxLength.ToString();
        }

        private void ConfigureFieldAlphaNumericSettings()
        {
            // These five character-set choices are the only alphanumeric formats, and the
            // drop-down list style rules out any other text.
            string[] alphanumeric_display_formats = { "All", "A-Z", "A-Z,Punc", "A-Z,0-9", "A-Z,0-9,Punc" };

            FormUtil.FillComboBox(DataFormat_ComboBox, alphanumeric_display_formats);

            DataFormat_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

            FormUtil.SafeComboBoxTextSelect(DataFormat_ComboBox, CurrentField.Format);

            // Ranges, zero filling, current date and current time do not apply to text, so they
            // are cleared and disabled; only the length limits are loaded from the field.
            DataRangeFrom_Label.Enabled = false;
            DataRangeFrom_TextBox.Enabled = false;
            DataRangeFrom_TextBox.Text = string.Empty;
            DataRangeTo_Label.Enabled = false;
            DataRangeTo_TextBox.Enabled = false;
            DataRangeTo_TextBox.Text = string.Empty;

            DataFillZeros_Label.Enabled = false;
            DataFillZeros_TextBox.Enabled = false;

            CurrentDate_CheckBox.Enabled = false;
            CurrentDate_CheckBox.Checked = false;

            CurrentTime_CheckBox.Enabled = false;
            CurrentTime_CheckBox.Checked = false;

            DataMinimumLength_TextBox.Text = CurrentField.MinLength.ToString();
            DataMaximumLength_TextBox.Text = CurrentField.MaxLength.ToString();
        }
    }
}
