/*
 * Keeps the controls of the field-definition dialog consistent with the options chosen on it.
 * Several handlers hide, disable or clear dependent controls, and some make pairs or groups of
 * checkboxes mutually exclusive. Choosing a data type writes the IsNumeric, IsDate and IsGrid
 * flags onto CurrentField and rebuilds the format list. A grid field also swaps whole tab pages in
 * and out. The shared flag _isLoading stops several handlers from reacting while the form is being
 * filled. _usingRuler and _rubberBandActive link the mouse-down, mouse-move and mouse-up handlers
 * of the zone image view, which either measure a dragged rectangle or zoom to it.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.AuthorityServer.Contracts;
using PriraTor.Configuration.Models;
using PriraTor.Connectors.Sdk;
using PriraTor.Data.CsvDb;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Extensions;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Environment;
using PriraTor.Integrations.AuthorityServer;
using PriraTor.Integrations.Contracts;
using PriraTor.Integrations.Models.Requests;
using PriraTor.Integrations.Services;
using PriraTor.Kfis;
using PriraTor.Ocr;
using PriraTor.Pdf.Contracts;
using PriraTor.Recognition.Models;
using PriraTor.Recognition.Services;
using PriraTor.Settings;
using PriraTor.Settings.Serialisers;
using PriraTor.Uploads.Empty;
using PriraTor.Xml;
using FluentResults;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class KFI_Field_Form : FenveTia
    {
        private void UpdateLineRemovalControls()
        {
            // The six label/textbox pairs of line-removal settings follow the checkbox twice: once
            // for Enabled and again for Visible. Unchecking the box both disables and hides them,
            // so the flow panel closes up the space they used.
            bool enabled = PerformBoxLineRemoval_CheckBox.Checked;
            RemoveHLinesMinLength_Label.Enabled = enabled;
            RemoveHLinesMinLength_TextBox.Enabled = enabled;

            RemoveVLinesMinLength_Label.Enabled = enabled;
            RemoveVLinesMinLength_TextBox.Enabled = enabled;

            RemoveLinesMaxThickness_Label.Enabled = enabled;
            RemoveLinesMaxThickness_TextBox.Enabled = enabled;

            LineMaxGap_Label.Enabled = enabled;
            RemoveLinesMaxGap_TextBox.Enabled = enabled;

            RemoveLinesCharacterRepairSize_Label.Enabled = enabled;
            RemoveLinesCharacterRepairSize_TextBox.Enabled = enabled;

            RemoveLinesMinimumAspectRatio_Label.Enabled = enabled;
            RemoveLinesMinimumAspectRatio_TextBox.Enabled = enabled;

            // Layout is suspended around the twelve Visible changes so the flow panel rearranges
            // its children once, at ResumeLayout, instead of after each change.
            LineRemovalOptions_FlowLayoutPanel.SuspendLayout();

            RemoveHLinesMinLength_Label.Visible = enabled;
            RemoveHLinesMinLength_TextBox.Visible = enabled;

            RemoveVLinesMinLength_Label.Visible = enabled;
            RemoveVLinesMinLength_TextBox.Visible = enabled;

            RemoveLinesMaxThickness_Label.Visible = enabled;
            RemoveLinesMaxThickness_TextBox.Visible = enabled;

            LineMaxGap_Label.Visible = enabled;
            RemoveLinesMaxGap_TextBox.Visible = enabled;

            RemoveLinesCharacterRepairSize_Label.Visible = enabled;
            RemoveLinesCharacterRepairSize_TextBox.Visible = enabled;

            RemoveLinesMinimumAspectRatio_Label.Visible = enabled;
            RemoveLinesMinimumAspectRatio_TextBox.Visible = enabled;

            LineRemovalOptions_FlowLayoutPanel.ResumeLayout();
        }

        private void PerformCombRemoval_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // While _isLoading is true, the comb controls are not refreshed when the checkbox
            // changes.
            if (!_isLoading)
                UpdateCombRemovalControls();
        }

        private void UpdateCombRemovalControls()
        {
            // Same pattern as the line-removal controls, for the three comb settings: spacing,
            // thickness and height. Each label and textbox is enabled and shown only while comb
            // removal is checked.
            bool enabled = PerformCombRemoval_CheckBox.Checked;

            Spacing_Label.Enabled = enabled;
            Spacing_TextBox.Enabled = enabled;

            Thickness_Label.Enabled = enabled;
            Thickness_TextBox.Enabled = enabled;

            Height_Label.Enabled = enabled;
            Height_TextBox.Enabled = enabled;

            CombRemovalOptions_FlowLayoutPanel.SuspendLayout();

            Spacing_Label.Visible = enabled;
            Spacing_TextBox.Visible = enabled;

            Thickness_Label.Visible = enabled;
            Thickness_TextBox.Visible = enabled;

            Height_Label.Visible = enabled;
            Height_TextBox.Visible = enabled;

            CombRemovalOptions_FlowLayoutPanel.ResumeLayout();
        }

        /// <summary>
        /// Only stores the mode in _recognitionMode; no control is updated here.
        /// </summary>
        private void SelectRecognitionMode(RecognitionMode_Enum recognition_mode) => _recognitionMode = recognition_mode;

        private void EnableDisableICROCRControls()
        {
            // The general KFI licence enables every radio button. Otherwise each button needs its
            // own ICR or OCR licence, and the combined ICR/OCR button follows the ICR licence.
            Using_Label.Enabled = true;
            bool icr_licensed = (_appContext.License.LicensedForIcrKfi || _appContext.License.LicensedForKfi);
            bool ocr_licensed = (_appContext.License.LicensedForOcrKfi || _appContext.License.LicensedForKfi);
            bool icr_ocr_licensed = (_appContext.License.LicensedForIcrKfi || _appContext.License.LicensedForKfi);

            ICR_RadioButton.Enabled = icr_licensed;
            OCR_RadioButton.Enabled = ocr_licensed;
            ICROCR_RadioButton.Enabled = icr_ocr_licensed;

            // A button that is disabled is also unchecked, so a selection never stays on an option
            // the licence does not allow.
            if (!icr_licensed) ICR_RadioButton.Checked = false;
            if (!ocr_licensed) OCR_RadioButton.Checked = false;
            if (!icr_ocr_licensed) ICROCR_RadioButton.Checked = false;

            // Called after the radio states are final, so the dependent options see the corrected
            // selection.
            EnableDisableICROCROptions();
        }

        private void DisplayList_ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Return in the display list combo box moves focus to the Add button; other
            // keys are left alone.
            if (e.KeyCode == Keys.Return)
                DisplayAdd_Button.Focus();
        }

        /// <summary>
        /// The markup settings button can be used only while the value is marked as a markup value.
        /// </summary>
        private void AsMarkupValue_CheckBox_CheckedChanged(object sender, EventArgs e) => MarkupSettings_Button.Enabled = AsMarkupValue_CheckBox.Checked;

        private void UseSubfolderName_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // When the ODBC lookup for this field is of type SubFolderName, the subfolder-name
            // option and ODBC population are not left on together. Checking the subfolder box
            // clears the ODBC box and shows the user a warning.
            if (UseSubfolderName_CheckBox.Checked && DisplayPopulateUsingODBC_CheckBox.Checked && CurrentField.RebuildOdbcLookupList == OdbcLookupTypes.SubFolderName)
            {
                LoggingNotification.LogWarningAndShowUser("Disabling 'Populate List Using ODBC' option", string.Empty);
                DisplayPopulateUsingODBC_CheckBox.Checked = false;
            }
        }

        private void ReusePreviousValue_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The increment amount and the source-field combo are usable only while reuse of the
            // previous value is checked.
            IncrementItBy_Label.Enabled = ReusePreviousValue_CheckBox.Checked;
            IncrementItBy_TextBox.Enabled = ReusePreviousValue_CheckBox.Checked;
            IncrementFromField_ComboBox.Enabled = ReusePreviousValue_CheckBox.Checked;
        }

        private void Doc1Barcode1_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The six barcode checkboxes act as one group: checking any of them calls
            // SelectBarcodeToUse, which unchecks the other five. Unchecking a box does nothing, so
            // it is also possible for no barcode to be selected.
            if (Barcode1Value1_CheckBox.Checked)
                SelectBarcodeToUse(BarcodeTypeSelected.Document1_Barcode1);
        }

        private void SelectBarcodeToUse(BarcodeTypeSelected barcode_type)
        {
            // Each checkbox is set to whether it matches the requested source. For example,
            // Document2_Barcode1 leaves only Barcode2Value1_CheckBox checked. The other boxes
            // become unchecked, so the guarded handlers of those boxes do not call back into this
            // method.
            Barcode1Value1_CheckBox.Checked = (barcode_type == BarcodeTypeSelected.Document1_Barcode1);
            Barcode1Value2_CheckBox.Checked = (barcode_type == BarcodeTypeSelected.Document1_Barcode2);
            Barcode2Value1_CheckBox.Checked = (barcode_type == BarcodeTypeSelected.Document2_Barcode1);
            Barcode2Value2_CheckBox.Checked = (barcode_type == BarcodeTypeSelected.Document2_Barcode2);
            Batch1Barcode1_CheckBox.Checked = (barcode_type == BarcodeTypeSelected.Batch1_Barcode1);
            Batch1Barcode2_CheckBox.Checked = (barcode_type == BarcodeTypeSelected.Batch1_Barcode2);
        }

        private void Doc1Barcode2_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (Barcode1Value2_CheckBox.Checked)
                SelectBarcodeToUse(BarcodeTypeSelected.Document1_Barcode2);
        }

        private void Doc2Barcode1_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (Barcode2Value1_CheckBox.Checked)
                SelectBarcodeToUse(BarcodeTypeSelected.Document2_Barcode1);
        }

        private void Doc2Barcode2_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (Barcode2Value2_CheckBox.Checked)
                SelectBarcodeToUse(BarcodeTypeSelected.Document2_Barcode2);
        }

        private void Batch1Barcode1_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (Batch1Barcode1_CheckBox.Checked)
                SelectBarcodeToUse(BarcodeTypeSelected.Batch1_Barcode1);
        }

        private void Batch1Barcode2_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (Batch1Barcode2_CheckBox.Checked)
                SelectBarcodeToUse(BarcodeTypeSelected.Batch1_Barcode2);
        }

        private void IncrementAfterDoc_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // After-document and after-batch incrementing exclude each other. Checking one clears
            // the other, but both may be off.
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
            // Checking "All" clears every individual filter category. Only this direction is
            // enforced here: checking a single category does not clear "All".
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
            // Moving to the next field automatically and submitting the document automatically
            // exclude each other. Either box clears the other when it is checked.
            if (AutoMoveToNextField_CheckBox.Checked)
                AutoSubmitDocument_CheckBox.Checked = false;
        }

        private void AutoSubmitDocument_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (AutoSubmitDocument_CheckBox.Checked)
                AutoMoveToNextField_CheckBox.Checked = false;
        }

        private void ActivateAddZonePen_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Ignored during loading, so filling the form from the stored field never triggers the
            // prompt below.
            if (_isLoading)
                return;

            if (ActivateAddZonePen_CheckBox.Checked)
            {
                // The offer appears only when the pen is switched on while the field uses fixed
                // positioning and no recognition type.
                if (!DynamicLocation_RadioButton.Checked && !CurrentFieldUsesRecognition())
                {
                    // Answering Yes switches to dynamic location, selects the OCR recognition tab
                    // and allows several ad hoc selections at once. Answering No leaves the pen on
                    // without changing any of these.
                    if (MessageBox.Show("Would you like to enable the OCR Engine and Dynamic Positioning as well?", "Enable OCR?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        DynamicLocation_RadioButton.Checked = true;
                        RecognitionType_ComboBox.SelectedItem = OCR_TAB_NAME;
                        AllowMultipleAdhocSelections_CheckBox.Checked = true;
                        // A single space becomes the delimiter only if none is set yet, so a
                        // delimiter the user entered is kept.
                        if (AdhocSelectionDelimiter_TextBox.Text.Length == 0)
                            AdhocSelectionDelimiter_TextBox.Text = " ";
                    }
                }
            }
            // Runs whether the pen was turned on or off and whatever the answer was, so the
            // advanced recognition options always reflect the new state.
            EnableDisableAdvancedRecognitionOptions();
        }

        /// <summary>
        /// The combo item "(None)" is the marker for no recognition; any other selected item counts
        /// as using recognition.
        /// </summary>
        private bool CurrentFieldUsesRecognition() => RecognitionType_ComboBox.SelectedItem.ToString() != "(None)";

        //Begin toolkit control methods
        private void ShowRuler()
        {
            // Puts the view into ruler mode with a cross cursor. In this mode a drag on the image
            // shows the rectangle's size instead of zooming to it.
            ZoneBeforeEnhancement_ImageXView.Cursor = Cursors.Cross;
            _usingRuler = true;
        }

        private void ZoneBeforeEnhancement_ImageXView_MouseDown(object sender, MouseEventArgs e)
        {
            // With no image loaded, clicks are ignored and no rubber band is started.
            if (ZoneBeforeEnhancement_ImageXView.Image == null)
                return;

            // Any previous band is cleared on every button press. Only the left button starts a
            // new band at the cursor position.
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
            // Only a drag begun by a left-button press in MouseDown is finished here; a stray
            // mouse-up is ignored.
            if (_rubberBandActive)
            {
                _rubberBandActive = false;
                // A band with zero height or width, such as a plain click without moving, neither
                // measures nor zooms.
                if (ZoneBeforeEnhancement_ImageXView.Rubberband.Dimensions.Height > 0)
                {
                    if (ZoneBeforeEnhancement_ImageXView.Rubberband.Dimensions.Width > 0)
                    {
                        // The label is cleared first, so zooming removes any old measurement. In
                        // ruler mode it is then written again in orange with the final width and
                        // height.
                        Dimensions_Label.Text = string.Empty;
                        Dimensions_Label.ForeColor = Color.Transparent;

                        if (_usingRuler)
                        {
                            Dimensions_Label.ForeColor = Color.DarkOrange;
                            Dimensions_Label.Text = string.Format(RULER_TEXT, ZoneBeforeEnhancement_ImageXView.Rubberband.Dimensions.Width, ZoneBeforeEnhancement_ImageXView.Rubberband.Dimensions.Height);
                        }
                        else
                        {
                            // The wait cursor covers the zoom, which changes the zoom factor and
                            // scroll position of the view.
                            Cursor = Cursors.WaitCursor;
                            ZoomToRubberbandArea();
                            Cursor = Cursors.Default;
                        }
                    }
                }
                // The band is cleared once the drag ends, whatever the outcome, so it never stays
                // drawn on the image.
                ZoneBeforeEnhancement_ImageXView.Rubberband.Clear();
            }
        }

        private void ZoneBeforeEnhancement_ImageXView_MouseMove(object sender, MouseEventArgs e)
        {
            // The band follows the cursor only while the left button is held during an active
            // drag. In ruler mode the size label updates live as the rectangle grows.
            if ((e.Button == MouseButtons.Left) && _rubberBandActive)
            {
                ZoneBeforeEnhancement_ImageXView.Rubberband.Update(new Point(e.X, e.Y));
                if (_usingRuler)
                {
                    Dimensions_Label.ForeColor = Color.DarkOrange;
                    Dimensions_Label.Text = string.Format(RULER_TEXT, ZoneBeforeEnhancement_ImageXView.Rubberband.Dimensions.Width, ZoneBeforeEnhancement_ImageXView.Rubberband.Dimensions.Height);
                }
            }
        }

        private void ZoomToRubberbandArea()
        {
            ZoneBeforeEnhancement_ImageXView.AutoResize = AutoResizeType.SmartSize;

            // Each ratio is an image dimension divided by the matching band dimension, and the
            // smaller ratio becomes the zoom factor. For example, a 2000x1000 image with a 500x400
            // band gives x 4 and y 2.5, so the zoom factor is 2.5. The width and height are never
            // zero here, because MouseUp only calls this method for a band larger than zero in
            // both directions.
            double x_ratio = ZoneBeforeEnhancement_ImageXView.Image.ImageXData.Width / (double)ZoneBeforeEnhancement_ImageXView.Rubberband.Dimensions.Width;
            double y_ratio = ZoneBeforeEnhancement_ImageXView.Image.ImageXData.Height / (double)ZoneBeforeEnhancement_ImageXView.Rubberband.Dimensions.Height;
            ZoneBeforeEnhancement_ImageXView.ZoomFactor = (x_ratio > y_ratio ? y_ratio : x_ratio);
            // The scroll position is the band's top-left corner scaled by the new zoom factor.
            // Continuing the example, a band at left 100 and top 40 scrolls to 250 and 100.
            ZoneBeforeEnhancement_ImageXView.ScrollPosition = new Point(
                (int)(ZoneBeforeEnhancement_ImageXView.Rubberband.Dimensions.Left * ZoneBeforeEnhancement_ImageXView.ZoomFactor),
                (int)(ZoneBeforeEnhancement_ImageXView.Rubberband.Dimensions.Top * ZoneBeforeEnhancement_ImageXView.ZoomFactor)
            );
            ZoneBeforeEnhancement_ImageXView.Rubberband.Clear();
        }

        private void DataNumeric_RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // A radio button raises CheckedChanged both when it loses and when it gains the check.
            // The guard makes ChangeFieldType run only for the button that became checked.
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
            // Skipped during loading. The data type is read back from the radio buttons, applied
            // to the field and controls, and a grid field additionally receives the default
            // enhancements.
            if (_isLoading)
                return;

            FieldDataType_Enum data_type = CurrentFieldDataType();
            SelectFieldDataType(data_type);

            if (data_type == FieldDataType_Enum.Grid_DataType)
                ApplyOptimalDefaultEnhancementsForGrid();
        }

        private void ApplyOptimalDefaultEnhancementsForGrid()
        {
            // Grid fields get box-line removal switched on. Negation is set to black-to-white only
            // when it is currently "no negate", so any other negate choice already made is kept.
            if (!PerformBoxLineRemoval_CheckBox.Checked)
                PerformBoxLineRemoval_CheckBox.Checked = true;

            if (NegateZoneFromString(NegateZoneImage_ComboBox.Text) == NegateTypes.NoNegate)
                NegateZoneImage_ComboBox.SafeComboBoxTextSelect(NegateZoneToString(NegateTypes.BlackToWhite), 0);
        }

        private FieldDataType_Enum CurrentFieldDataType()
        {
            // The checks run in this order: numeric, date, grid. If none of these three radio
            // buttons is checked, the type falls back to alphanumeric.
            if (DataNumeric_RadioButton.Checked) return FieldDataType_Enum.Numeric_DataType;
            if (DataDate_RadioButton.Checked) return FieldDataType_Enum.Date_DataType;
            if (DataGrid_RadioButton.Checked) return FieldDataType_Enum.Grid_DataType;

            return FieldDataType_Enum.AlphaNumeric_DataType;
        }

        private void SelectFieldDataType(FieldDataType_Enum data_type)
        {
            try
            {
                // The format list is emptied before the switch. Each non-grid case refills it
                // through its Configure method; the grid case leaves it empty.
                DataFormat_ComboBox.Items.Clear();
                switch (data_type)
                {
                    case FieldDataType_Enum.AlphaNumeric_DataType:
                        // Each case sets at most one of the three type flags on CurrentField;
                        // alphanumeric sets none. Only numeric enables the increment-by controls,
                        // and the grid case leaves them as they were.
                        CurrentField.IsNumeric = false;
                        CurrentField.IsDate = false;
                        CurrentField.IsGrid = false;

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

                // Date controls are enabled only for the date type. For a grid field this keeps
                // disabled the date controls that EnableDisableGridSettingsControls has already
                // turned off.
                EnableDisableDateControls(data_type == FieldDataType_Enum.Date_DataType);
                EnableDisableFolderRangeControls();
                ConfigureBarcodeControls();
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, so the field and form may be left partly
                // updated, with no message shown to the user.
                _logger.LogError(ex, ex.ToString());
            }
        }

        private void EnableDisableDateControls(bool enable_controls)
        {
            // Auto-complete of dates is switched together with the date display and output mask
            // controls.
            DataDisplayDate_Label.Enabled = enable_controls;
            DataDisplayDate_TextBox.Enabled = enable_controls;
            DataOutputDateMask_Label.Enabled = enable_controls;
            DataOutputDateMask_TextBox.Enabled = enable_controls;

            AutoCompleteDate_CheckBox.Enabled = enable_controls;
        }

        private void InsertOrRemoveTabPage(TabPage tab_page, bool add_page, int insert_at)
        {
            // The Contains checks make the call idempotent. A page already present is never
            // inserted twice, and removing a page that is absent does nothing. insert_at is used
            // only when the page is actually added.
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
            // Leaving grid mode when the grid settings page is not present means the tabs already
            // have the non-grid layout. In that case the method returns at once, and none of the
            // tab, control or recognition changes below are made.
            if (!(using_grid) && !Main_TabControl.TabPages.Contains(GridSettings_TabPage))
                return;

            // The value page and the grid settings page take turns at index 1. For a grid field
            // the value page is removed before the grid page is inserted there. When switching
            // back, the value page is inserted first and the grid page then removed.
            InsertOrRemoveTabPage(Value_TabPage, !using_grid, 1);
            InsertOrRemoveTabPage(GridSettings_TabPage, using_grid, 1);

            // Insert positions are computed from the current index of the Enhancement page,
            // because the swaps above may have shifted it. Processing and Output then follow it
            // directly; with Enhancement at index 3 they land at 4 and 5.
            int insert_index = Main_TabControl.TabPages.IndexOf(Enhancement_TabPage);
            insert_index++;
            InsertOrRemoveTabPage(Processing_TabPage, !using_grid, insert_index);
            insert_index++;
            InsertOrRemoveTabPage(Output_TabPage, !using_grid, insert_index);

            // Recomputed from the Automation page after the inserts above. Alternative EDRMS,
            // Plugin and Test are placed after it in that order.
            insert_index = Main_TabControl.TabPages.IndexOf(Automation_TabPage);
            insert_index++;
            InsertOrRemoveTabPage(AlternativeEDRMS_TabPage, !using_grid, insert_index);
            insert_index++;
            InsertOrRemoveTabPage(Plugin_TabPage, !using_grid, insert_index);
            insert_index++;
            InsertOrRemoveTabPage(Test_TabPage, !using_grid, insert_index);

            // The basic value settings, such as case, lengths, range, format, date masks, fill
            // zeros and display values, are usable only for non-grid fields.
            bool basic_value_tab_enabled = !using_grid;
            DataCase_FlowLayoutPanel.Enabled = basic_value_tab_enabled;
            DataMinimumLength_Label.Enabled = basic_value_tab_enabled;
            DataMinimumLength_TextBox.Enabled = basic_value_tab_enabled;
            DataMaximumLength_Label.Enabled = basic_value_tab_enabled;
            DataMaximumLength_TextBox.Enabled = basic_value_tab_enabled;
            DataRangeFrom_Label.Enabled = basic_value_tab_enabled;
            DataRangeFrom_TextBox.Enabled = basic_value_tab_enabled;
            DataRangeTo_Label.Enabled = basic_value_tab_enabled;
            DataRangeTo_TextBox.Enabled = basic_value_tab_enabled;
            DataFormat_Label.Enabled = basic_value_tab_enabled;
            DataFormat_ComboBox.Enabled = basic_value_tab_enabled;
            DataPCDateFormat_Label.Enabled = basic_value_tab_enabled;
            DataDisplayDate_Label.Enabled = basic_value_tab_enabled;
            DataDisplayDate_TextBox.Enabled = basic_value_tab_enabled;
            DataOutputDateMask_Label.Enabled = basic_value_tab_enabled;
            DataOutputDateMask_TextBox.Enabled = basic_value_tab_enabled;
            DataFillZeros_Label.Enabled = basic_value_tab_enabled;
            DataFillZeros_TextBox.Enabled = basic_value_tab_enabled;
            DisplayValues_GroupBox.Enabled = basic_value_tab_enabled;

            if (using_grid)
            {
                // A grid field is forced to grid recognition, and the recognition type combo is
                // locked after the settings are reloaded. For other types the combo is unlocked
                // and the settings are reloaded from the field.
                CurrentField.RecognitionType = RecognitionTypes.Grid;
                LoadRecognitionSettings();
                RecognitionType_ComboBox.Enabled = false;
            }
            else
            {
                RecognitionType_ComboBox.Enabled = true;
                LoadRecognitionSettings();
            }

            // Only the group box caption changes; for a grid field its enhancement settings serve
            // as defaults.
            if (using_grid)
                ZoneEnhancement_GroupBox.Text = "Enhancement Defaults";
            else
                ZoneEnhancement_GroupBox.Text = "Zone Enhancement";

            // These per-value options do not apply to grid fields and are disabled for them.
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

            if (using_grid)
            {
                // In grid mode the same options are also reset to their off or empty values, so
                // none of them stays active on a grid field.
                AutoBrowseIntegration_ComboBox.SelectedValue = AutoBrowseIntegrationWhen.None;
                AllowFieldValidationOverride_CheckBox.Checked = false;
                ActivateAddZonePen_CheckBox.Checked = false;
                AutoCompleteDate_CheckBox.Checked = false;
                IgnoreErrors_TextBox.Text = string.Empty;
                SpellCheckDictionary_ComboBox.Text = NEGATE_NONE;
                FieldAppearsOnBatchHeader_CheckBox.Checked = false;
            }

            // The authority server grid profile option is available only for grid fields. Its
            // dependent controls are refreshed straight after, so they follow the new enabled
            // state.
            UseAuthorityServerGridProfile_CheckBox.Enabled = using_grid;
            EnableDisableAuthorityServerGridProfileControls();
        }
		
		private void EnableDisableAuthorityServerGridProfileControls()
        {
            // The profile combo and its drop-down button need the option checkbox to be both
            // enabled and checked. Rename and delete are enabled only when a profile is selected
            // that is not NONE_GRID_PROFILE, whether or not the combo itself is enabled.
            GridProfiles_ComboBox.Enabled = (UseAuthorityServerGridProfile_CheckBox.Enabled && UseAuthorityServerGridProfile_CheckBox.Checked);
            GridProfiles_DropDownButton.Enabled = (UseAuthorityServerGridProfile_CheckBox.Enabled && UseAuthorityServerGridProfile_CheckBox.Checked);

            GridProfileReference selected_profile = GridProfiles_ComboBox.SelectedItem as GridProfileReference;
            bool can_modify_delete = (selected_profile != null && selected_profile != NONE_GRID_PROFILE);
            DeleteGridProfile_ToolStripMenuItem.Enabled = can_modify_delete;
            RenameGridProfile_ToolStripMenuItem.Enabled = can_modify_delete;
        }

        private void ConfigureBarcodeControls()
        {
            // Without the barcode-recognition licence, all six barcode checkboxes are disabled and
            // unchecked. With it, each box is enabled and checked from the matching barcode flag
            // on CurrentField.
            bool licensed = _appContext.License.LicensedForBcr;

            Barcode1Value1_CheckBox.Enabled = _appContext.License.LicensedForBcr;
            Barcode1Value1_CheckBox.Checked = licensed && CurrentField.UseBarcode;

            Barcode1Value2_CheckBox.Enabled = licensed;
            Barcode1Value2_CheckBox.Checked = licensed && CurrentField.UseBarcode2;

            Barcode2Value1_CheckBox.Enabled = licensed;
            Barcode2Value1_CheckBox.Checked = licensed && CurrentField.UseDoc2Barcode;

            Barcode2Value2_CheckBox.Enabled = licensed;
            Barcode2Value2_CheckBox.Checked = licensed && CurrentField.UseDoc2Barcode2;

            Batch1Barcode1_CheckBox.Enabled = licensed;
            Batch1Barcode1_CheckBox.Checked = licensed && CurrentField.UseBatchHeaderBarcode;

            Batch1Barcode2_CheckBox.Enabled = licensed;
            Batch1Barcode2_CheckBox.Checked = licensed && CurrentField.UseBatchHeaderBarcode2;
        }

        private void ConfigureFieldDateSettings()
        {
            // The supported date formats are copied and sorted alphabetically for the list. The
            // combo uses DropDown style, so a format that is not in the list can also be typed.
            List<string> supported_date_formats = FieldDateTimeFormatter.SUPPORTED_DATE_FORMATS.ToList();
            supported_date_formats.Sort();
            DataFormat_ComboBox.FillComboBox(supported_date_formats, true);
            DataFormat_ComboBox.DropDownStyle = ComboBoxStyle.DropDown;

            string date_format = CurrentField.Format;
            // An empty format or "All" (any case) falls back to "DDMMYY". "All" is one of the
            // alphanumeric masks and can remain in Format when the type switches.
            if (string.IsNullOrEmpty(date_format) || string.Equals(date_format, "All", StringComparison.InvariantCultureIgnoreCase))
                date_format = "DDMMYY";

            DataFormat_ComboBox.SafeComboBoxTextSelect(date_format, _logger);
            DataDisplayDate_TextBox.Text = CurrentField.DateMask;
            DataOutputDateMask_TextBox.Text = CurrentField.OutputDateMask;
            // Date fields have no value range, so both range boxes are disabled and cleared.
            DataRangeFrom_Label.Enabled = false;
            DataRangeFrom_TextBox.Enabled = false;
            DataRangeFrom_TextBox.Text = string.Empty;
            DataRangeTo_Label.Enabled = false;
            DataRangeTo_TextBox.Enabled = false;
            DataRangeTo_TextBox.Text = string.Empty;
            // Lengths are derived from the format only when the combo text is one of the listed
            // formats and is not the variable-date entry. For a typed custom format or the
            // variable entry, the lengths stored on the field are shown instead.
            if (supported_date_formats.Contains(DataFormat_ComboBox.Text) && (DataFormat_ComboBox.Text != FieldDateTimeFormatter.VARIABLE_DATE_NAME))
                SetMinAndMaxFieldLengthsForDate();
            else
            {
                DataMinimumLength_TextBox.Text = CurrentField.MinLength.ToString();
                DataMaximumLength_TextBox.Text = CurrentField.MaxLength.ToString();
            }

            // Fill-zeros does not apply to dates. The current-date option is offered and read from
            // the field, while the current-time option is turned off.
            DataFillZeros_Label.Enabled = false;
            DataFillZeros_TextBox.Enabled = false;

            CurrentDate_CheckBox.Enabled = true;
            CurrentDate_CheckBox.Checked = CurrentField.UseTodaysDate;
            CurrentTime_CheckBox.Enabled = false;
            CurrentTime_CheckBox.Checked = false;
        }

        private void ConfigureFieldNumericSettings()
        {
            // The fixed list of numeric masks; DropDownList style below allows only these to be
            // chosen.
            string[] numeric_masks = {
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
            DataFormat_ComboBox.FillComboBox(numeric_masks, true);
            DataFormat_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            DataFormat_ComboBox.SafeComboBoxTextSelect(CurrentField.Format, 0);
            // Numeric fields enable and fill the range and fill-zeros settings. They allow the
            // current-time option, read from the field, but not the current-date option.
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
            // The five alphanumeric masks, including "All". DropDownList style restricts the
            // choice to them.
            string[] alpha_numeric_masks = { "All", "A-Z", "A-Z,Punc", "A-Z,0-9", "A-Z,0-9,Punc" };
            DataFormat_ComboBox.FillComboBox(alpha_numeric_masks, true);
            DataFormat_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            DataFormat_ComboBox.SafeComboBoxTextSelect(CurrentField.Format, 0);
            // Alphanumeric fields have no range, fill-zeros, current-date or current-time
            // settings. These are all disabled, and the range boxes are cleared. The lengths are
            // shown as stored on the field.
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
