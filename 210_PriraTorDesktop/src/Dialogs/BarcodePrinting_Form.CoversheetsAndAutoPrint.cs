/*
 * Event handlers and helpers for the barcode printing dialog. They refresh the preview when Enter
 * is pressed, set how the preview fits, and track unsaved checkbox edits through `_unsavedChanges`
 * (ignored while `_isLoading` is set). They also copy a `BarcodeDetails_Struct` into the controls
 * and run the chosen auto-print action. Coversheet printing and image export share one pattern
 * against `_appContext.AppConfig.BarcodePrintTemplates`: save the current details under a
 * temporary template name, use that template, remove it, then refill the template combo box with
 * the name the user had selected. Closing either asks to save pending edits or persists the last
 * selected template name.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Barcodes;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.IO;
using PriraTor.Windows.WinForms.Controls;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class BarcodePrinting_Form : FenveTia
    {
        private void PercentWidthOfPage_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter redraws the preview and is marked handled so the text box does not process it
            // further. Every other key is passed to `FormUtil.AllowDecimalsOnly` along with the
            // box's current text.
            if (e.KeyChar == (char)Keys.Enter)
            {
                RefreshBarcodePreview();
                e.Handled = true;
            }
            else
            {
                FormUtil.AllowDecimalsOnly(sender, e, PercentWidthOfPage_TextBox.Text, false);
            }
        }

        private void FitToPreview_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (FitToPreview_CheckBox.Checked)
            {
                // Fit mode keeps scaling the image to the view. Turning it off also resets zoom to
                // 1.0, so the image shows at actual size rather than staying at the last fitted
                // zoom.
                Preview_ImageXView.AutoResize = AutoResizeType.FitAlways;
            }
            else
            {
                Preview_ImageXView.AutoResize = AutoResizeType.NoResize;
                Preview_ImageXView.ZoomFactor = 1.0;
            }
            // Redrawing is skipped while the form is loading, so toggling the box during setup
            // does not trigger validation.
            if (!_isLoading) ValidateAndDisplayBarcode(GetCurrentBarcodeDetails(), true);
        }

        private void Close_Button_Click(object sender, EventArgs e)
        {
            // The result starts as Cancel and becomes OK only when the save prompt is shown. It is
            // OK even if the user answers No.
            DialogResult = DialogResult.Cancel;

            if (_unsavedChanges && !_suppressMessages)
            {
                var response = MessageBox.Show("Do you want to save your changes?", string.Empty, MessageBoxButtons.YesNo);

                if (response == DialogResult.Yes) SaveSettings();

                DialogResult = DialogResult.OK;
            }
            else if (_appContext.AppConfig.CurrentBarcodePrintTemplateName != Barcodes_ComboBox.Text)
            {
                _appContext.AppConfig.CurrentBarcodePrintTemplateName = Barcodes_ComboBox.Text;
                SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
            }

            Close();
        }

        private void SetLastBarcodeName()
        {
            // An empty combo box leaves the stored template name unchanged.
            if (!string.IsNullOrEmpty(Barcodes_ComboBox.Text)) _appContext.AppConfig.CurrentBarcodePrintTemplateName = Barcodes_ComboBox.Text;
        }

        private void HandleCheckBoxChangedEvent()
        {
            // After loading, any change marks the form as edited. While loading, the flag is set
            // to false instead, so changes made during setup never count as unsaved edits.
            _unsavedChanges = (!_isLoading);
        }

        private void FormFeed_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            HandleCheckBoxChangedEvent();
        }

        private void PrintVertically_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            HandleCheckBoxChangedEvent();
        }

        private void Increment_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            HandleCheckBoxChangedEvent();
        }

        /// <summary>
        /// Prints or previews coversheets from the unsaved form values by registering them as a
        /// throwaway template named "PriraTor_Temp_Barcode", since the coversheet form works from a
        /// template in the app config. The template is removed and the combo box refilled
        /// afterwards so the user's selection comes back.
        /// </summary>
        private void PrintQuickCoversheets(BarcodeDetails_Struct barcode_details, bool preview_coversheets)
        {
            try
            {
                // The wait cursor and suspended drawing are undone in the `finally` block, even
                // when a step below throws.
                FormUtil.SetWaitCursor(this);
                ControlUtil.SuspendDrawing(this);

                var tempBarcodeProfile = "PriraTor_Temp_Barcode";
                var current_barcode_name = Barcodes_ComboBox.Text;

                barcode_details.BarcodeName = tempBarcodeProfile;

                SaveImportedBarcode(barcode_details);

                // The template is looked up by name right after `SaveImportedBarcode`, which is
                // expected to have added it under the temporary name.
                var oiBarcodeProfile = _appContext.AppConfig.BarcodePrintTemplates[tempBarcodeProfile];

                using (var coversheetPrintingForm = new CoversheetPrinting_Form(_appContext, _logger))
                {
                    if (preview_coversheets)
                    {
                        coversheetPrintingForm.ShowCoversheetPrintingForm(this, oiBarcodeProfile.Name);
                    }
                    else
                    {
                        // Quick printing passes the combo box's visible name rather than the
                        // temporary one, together with the template's copy count and the printer
                        // typed in the dialog.
                        coversheetPrintingForm.QuickPrintCoversheet(this, Barcodes_ComboBox.Text, oiBarcodeProfile, oiBarcodeProfile.BarcodePrinterCopies, BarcodePrinter_TextBox.Text);
                    }
                }

                // Removal happens only after the coversheet form has been disposed. If any earlier
                // step throws, the catch just logs, so this removal and the combo refill are
                // skipped.
                _appContext.AppConfig.BarcodePrintTemplates.Remove(_appContext.AppConfig.BarcodePrintTemplates[tempBarcodeProfile]);

                FillBarcodeProfilesComboBox(current_barcode_name);
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown, so the caller carries on as if the call had
                // finished.
                _logger.LogError(e, e.ToString());
            }
            finally
            {
                ControlUtil.ResumeDrawing(this);
                FormUtil.SetDefaultCursor(this);
            }
        }

        /// <summary>
        /// Saves the current details as a temporary template, renders them into the preview and
        /// writes the preview image to the pictures folder as a numbered TIFF. The temporary
        /// template is then removed and the user's selection restored.
        /// </summary>
        private void SaveImportedBarcodeImage(BarcodeDetails_Struct barcode_details)
        {
            try
            {
                FormUtil.SetWaitCursor(this);
                ControlUtil.SuspendDrawing(this);

                var tempBarcodeProfile = "Temp_Barcode";
                var current_barcode_name = Barcodes_ComboBox.Text;

                barcode_details.BarcodeName = tempBarcodeProfile;

                SaveImportedBarcode(barcode_details);

                // The temporary template is selected and rendered here so that
                // `Preview_ImageXView.Image` holds this barcode when it is saved below.
                Barcodes_ComboBox.SelectedItem = tempBarcodeProfile;

                ValidateAndDisplayBarcode(barcode_details, true);

                var save_options = new SaveOptions
                {
                    Format = ImageXFormat.Tiff,
                };
                // CCITT Group 4 compression suits black-and-white images such as barcodes.
                save_options.Tiff.Compression = Compression.Group4;

                // Finds the lowest unused file number starting at 1. For example, if
                // ImportedBarcode(1).tif and ImportedBarcode(2).tif exist, the loop stops at 3.
                var fileNumber = 1;

                while (File.Exists(PathUtil.Combine(BarcodeUtil.PicturesPath(_appContext),
                    string.Format("ImportedBarcode({0}).tif", fileNumber))))
                {
                    fileNumber++;
                }

                // Saves whatever the preview control currently shows, so this depends on the
                // render at the `ValidateAndDisplayBarcode` call above.
                Preview_ImageXView.Image.Save(PathUtil.Combine(BarcodeUtil.PicturesPath(_appContext),
                    string.Format("ImportedBarcode({0}).tif", fileNumber)), save_options);

                _appContext.AppConfig.BarcodePrintTemplates.Remove(_appContext.AppConfig.BarcodePrintTemplates[tempBarcodeProfile]);

                FillBarcodeProfilesComboBox(current_barcode_name);
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.ToString());
            }
            finally
            {
                ControlUtil.ResumeDrawing(this);
                FormUtil.SetDefaultCursor(this);
            }
        }

        private void FillControlsFromBarcodeDetails(BarcodeDetails_Struct barcode_details)
        {
            try
            {
                // Uses `Cursor.Current` rather than the form helpers, and is reset in `finally`
                // whether or not copying fails.
                Cursor.Current = Cursors.WaitCursor;

                Barcodes_ComboBox.Text = barcode_details.BarcodeName;

                BarcodeValue_TextBox.Text = barcode_details.BarcodeValue;
                BarcodePart2_TextBox.Text = barcode_details.BarcodeSuffix;
                // The Drarivan barcode type is stored as an integer style, which is what
                // SetCurrentBarcodeStyle takes.
                var barcodeStyle = BarcodeUtil.DrarivanBarcodeTypeToInteger(barcode_details.BarcodeType);
                SetCurrentBarcodeStyle(barcodeStyle);
                BarcodeHeader_TextBox.Text = barcode_details.BarcodeHeader;

                // The struct has a single height and font size. Each goes into either the 1D or
                // the 2D box according to `Using2DBarcode`, and the other box keeps its previous
                // text.
                if (Using2DBarcode())
                {
                    Height2D_TextBox.Text = barcode_details.BarcodeHeight.ToString();
                }
                else
                {
                    Height1D_TextBox.Text = barcode_details.BarcodeHeight.ToString();
                }

                MinimumBarSize1D_TextBox.Text = barcode_details.BarcodeBarSize.ToString();
                ValueGap1D_TextBox.Text = barcode_details.BarcodeValueGap.ToString();

                if (Using2DBarcode())
                {
                    TextFontSize2D_TextBox.Text = barcode_details.BarcodeFontSize.ToString();
                }
                else
                {
                    TextFontSize1D_TextBox.Text = barcode_details.BarcodeFontSize.ToString();
                }

                Width2D_TextBox.Text = barcode_details.Barcode2DWidth.ToString();
                Columns2D_TextBox.Text = barcode_details.Barcode2DColumns.ToString();
                Rows2D_TextBox.Text = barcode_details.Barcode2DRows.ToString();
                ErrorCorrection2D_TextBox.Text = barcode_details.Barcode2DErrorCorrection.ToString();

                // A null printer name is shown as an empty box.
                BarcodePrinter_TextBox.Text = barcode_details.PrinterName ?? string.Empty;
                PrintVertically_CheckBox.Checked = barcode_details.PrintVertically;
                XOffset_TextBox.Text = barcode_details.PrinterXOffset.ToString();
                YOffset_TextBox.Text = barcode_details.PrinterYOffset.ToString();
                Copies_TextBox.Text = barcode_details.Copies.ToString();
                Increment_CheckBox.Checked = barcode_details.Increment;
                FormFeed_CheckBox.Checked = barcode_details.FormFeed;
                Delay_CheckBox.Checked = barcode_details.DelayPrinting;
                Delay_TextBox.Text = barcode_details.DelayValue.ToString();
                PercentWidthOfPage_TextBox.Text = barcode_details.PercentWidthOfPage.ToString();
                AttachBarcode_CheckBox.Checked = barcode_details.AttachAsAnnotation;
                AttachmentXOffset_TextBox.Text = barcode_details.ViewerXOffset.ToString();
                AttachmentYOffset_TextBox.Text = barcode_details.ViewerYOffset.ToString();

                ModuloValue_TextBox.Text = barcode_details.ModuloValue;
                WeightingMask_TextBox.Text = barcode_details.ModuloWeightingMask;
            }
            catch (Exception e)
            {
                // A failure part way through is only logged. Controls set before it keep their new
                // values and the rest keep their old ones.
                _logger.LogError(e, e.ToString());
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void Automation_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            string action = Automation_ComboBox.Text;

            // Choosing "(None)" or "Automation..." just displays "Automation..." as the box text.
            if (action == "(None)" || action == "Automation...")
            {
                Automation_ComboBox.Text = "Automation...";
            }
        }

        private BarcodeAutoPrintAction GetAutoPrintAction()
        {
            // The selected position is cast straight to the enum, so the combo box's item order
            // must match the enum's numeric values.
            return (BarcodeAutoPrintAction)Automation_ComboBox.SelectedIndex;
        }

        private void SetAutoPrintAction(BarcodeAutoPrintAction action_index)
        {
            // Values above zero select the matching item. Zero or below only sets the displayed
            // text to "Manual Printing".
            if (action_index > 0)
            {
                Automation_ComboBox.SelectedIndex = (int)action_index;
            }
            else
            {
                Automation_ComboBox.Text = "Manual Printing";
            }
        }

        private async Task AutoPrintBarcode(BarcodeAutoPrintAction auto_print_action, CancellationToken cancellation_token)
        {
            // Values not listed below do nothing.
            switch (auto_print_action)
            {
                case BarcodeAutoPrintAction.ImportLabels:
                    // Labels, coversheets and images all need a barcode value. When it is blank,
                    // the user sees a warning and focus moves to the value box.
                    if (!string.IsNullOrEmpty(BarcodeValue_TextBox.Text))
                    {
                        PrintBarcode(GetCurrentBarcodeDetails(), true);
                    }
                    else
                    {
                        LoggingNotification.LogWarningAndShowUser("Unable to print Labels. Barcode Value cannot be blank,", string.Empty);
                        BarcodeValue_TextBox.Focus();
                    }
                    break;
                case BarcodeAutoPrintAction.ImportCoversheets:
                    if (!string.IsNullOrEmpty(BarcodeValue_TextBox.Text))
                    {
                        ShowCoversheetForm();
                    }
                    else
                    {
                        LoggingNotification.LogWarningAndShowUser("Unable to print Coversheets. Barcode Value cannot be blank,", string.Empty);
                        BarcodeValue_TextBox.Focus();
                    }
                    break;
                case BarcodeAutoPrintAction.ImportToOI:
                    // The dialog is hidden before the import is awaited, and the import is given
                    // `CancellationToken.None`.
                    Visible = false;
                    await Import(true, CancellationToken.None);
                    break;
                case BarcodeAutoPrintAction.CreateImages:
                    if (!string.IsNullOrEmpty(BarcodeValue_TextBox.Text))
                    {
                        ExportBarcodeImage();
                    }
                    else
                    {
                        LoggingNotification.LogWarningAndShowUser("Unable to Create images. Barcode Value cannot be blank,", string.Empty);
                        BarcodeValue_TextBox.Focus();
                    }
                    break;
            }
        }

        private void Text_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Unlike the percent-width box, other keys pass through with no filtering.
            if (e.KeyChar == (char)Keys.Enter)
            {
                RefreshBarcodePreview();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // `components` holds designer-created resources and is disposed only on an explicit
            // dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
