/*
 * Drives the barcode printing form's live preview, input filtering, close-time saving and
 * automation actions. Key presses and focus loss in the text boxes lead to RefreshBarcodePreview,
 * which rebuilds the barcode details from the controls and redraws the preview only when changes
 * were made and no display is already running. Quick coversheet printing and image export both
 * save a temporary print template under a fixed name, use it, then remove it and refill the
 * template combo box with the user's real selection. The _isLoading flag stops control changes
 * made while loading from marking the form as changed. AutoPrintBarcode turns the automation combo
 * box selection into printing, coversheets, import or image export.
 */
namespace PriraTor.Desktop.Barcodes.UI.WinForms;

using Drarivan.ImagXpressSdk;
using Drarivan.PrintPro8Sdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Barcodes;
using PriraTor.Desktop.Coversheets.UI.WinForms;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Logging;
using PriraTor.Core.Settings;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Uploads;
using PriraTor.Windows.WinForms.Controls;
using PriraTor.IO;

using Microsoft.Extensions.Logging;


internal partial class BarcodePrinting_Form : FenveTia {

	#region Private Methods

	/// <summary>
	/// Hides any earlier tooltip first, so a stale error message never stays visible once the text
	/// has changed.
	/// </summary>
	private void TestForValidEntry(TextBox textbox) {
		this.Main_ToolTip.Hide(textbox);

		// The result is -1 when every character is valid for the type named in the barcode type
		// combo box; an empty box is never flagged as an error, whatever the index is.
		var index = BarcodeUtil.FindFirstInvalidCharacter(textbox.Text, BarcodeUtil.GetBarcodeTypeDetails(this.BarcodeType_ComboBox.Text));

		// If the barcode value has an error and the textbox is not empty.
		if (!string.IsNullOrEmpty(textbox.Text) && index != -1) {
			// Tell the user which character they got wrong and where.
			var message = "Character '" + textbox.Text[index] + "' at position " + (index + 1) + " is invalid for barcode '" + this.BarcodeType_ComboBox.Text + "'";
			// The index is zero-based but the message is one-based, so index 2 is reported as
			// position 3. The tooltip shows just below the box for 3000 ms.
			this.Main_ToolTip.Show(message, textbox, new Point(0, textbox.Height), 3000);
			textbox.ForeColor = Color.Red;
			return;
		}

		// On a valid or empty value, the tooltip is cleared and the red text from an earlier
		// failed check is reset to black.
		this.Main_ToolTip.SetToolTip(textbox, string.Empty);
		textbox.ForeColor = Color.Black;
	}

	private void AnyTextBox_Leave(object sender, EventArgs e) {
		this.RefreshBarcodePreview();
	}

	private void RefreshBarcodePreview() {
		// The preview is only redrawn when _changesMade is set and no display is already running,
		// so nested or repeated triggers do not draw it twice.
		if (_changesMade && !_displayingBarcode) {
			// Need to remember the active control, so we can refocus on it after the barcode preview refreshes.
			var control = this.ActiveControl;
			// Redrawing can move focus, so the control saved above gets focus back afterwards.
			this.ValidateAndDisplayBarcode(this.GetCurrentBarcodeDetails(), false);
			control.Focus();
		}
	}

	//-- Text Box events --//
	private void Integer_TextBox_KeyPress(object sender, KeyPressEventArgs e) {
		// Enter refreshes the preview instead of being typed, and marking it handled keeps the
		// carriage return out of the box.
		if (e.KeyChar == '\r') {
			this.RefreshBarcodePreview();
			e.Handled = true;
			return;
		}
		// This differs from the positive-integer handler only in the last argument passed to
		// AllowDigitsOnly.
		FormUtil.AllowDigitsOnly(sender, e, false);
	}

	private void PositiveInteger_TextBox_KeyPress(object sender, KeyPressEventArgs e) {
		if (e.KeyChar == '\r') {
			this.RefreshBarcodePreview();
			e.Handled = true;
			return;
		}

		FormUtil.AllowDigitsOnly(sender, e, true);
	}

	private void PercentWidthOfPage_TextBox_KeyPress(object sender, KeyPressEventArgs e) {
		if (e.KeyChar == '\r') {
			this.RefreshBarcodePreview();
			e.Handled = true;
			return;
		}

		// The box's current text is passed with the key, so the decimal filter can judge the new
		// character against what is already typed.
		FormUtil.AllowDecimalsOnly(sender, e, this.PercentWidthOfPage_TextBox.Text, false);
	}

	//-- Control events --//

	private void FitToPreview_CheckBox_CheckedChanged(object sender, EventArgs e) {
		if (this.FitToPreview_CheckBox.Checked) {
			this.Preview_ImageXView.AutoResize = AutoResizeType.BestFit;
		}
		else {
			// When unchecked, the zoom is reset to 1, so the scaling from best fit is not kept.
			this.Preview_ImageXView.AutoResize = AutoResizeType.ResizeToViewerSize;
			this.Preview_ImageXView.ZoomFactor = 1;
		}

		// Loading sets this checkbox itself, so the preview is not redrawn then.
		if (!_isLoading) {
			this.ValidateAndDisplayBarcode(this.GetCurrentBarcodeDetails(), true);
		}
	}

	private void Close_Button_Click(object sender, EventArgs e) {
		// Cancel is the default result. It becomes OK whenever the save prompt was shown, whether
		// the user answered Yes or No.
		this.DialogResult = DialogResult.Cancel;
		if (_unsavedChanges && !_suppressMessages) {
			var answer = MessageBox.Show("Do you want to save your changes?", string.Empty, MessageBoxButtons.YesNo);
			if (answer == DialogResult.Yes) {
				this.SaveSettings();
			}
			this.DialogResult = DialogResult.OK;
		}
		else if (_appContext.AppConfig.CurrentBarcodePrintTemplateName != this.Barcodes_ComboBox.Text) {
			// With nothing to save, a change of selected template is still stored right away, so
			// the next session opens on it.
			_appContext.AppConfig.CurrentBarcodePrintTemplateName = this.Barcodes_ComboBox.Text;
			SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
		}

		this.Close();
	}

	private void SetLastBarcodeName() {
		// An empty combo box leaves the stored template name unchanged.
		if (!string.IsNullOrEmpty(this.Barcodes_ComboBox.Text)) {
			_appContext.AppConfig.CurrentBarcodePrintTemplateName = this.Barcodes_ComboBox.Text;
		}
	}

	private void HandleCheckBoxChangedEvent() {
		// Any change after loading marks the form as changed; a change during loading clears the
		// flag.
		_unsavedChanges = !_isLoading;
	}

	private void FormFeed_CheckBox_CheckedChanged(object sender, EventArgs e) {
		this.HandleCheckBoxChangedEvent();
	}

	private void PrintVertically_CheckBox_CheckedChanged(object sender, EventArgs e) {
		this.HandleCheckBoxChangedEvent();
	}

	private void Increment_CheckBox_CheckedChanged(object sender, EventArgs e) {
		this.HandleCheckBoxChangedEvent();
	}

	private void PrintQuickCoversheets(BarcodeDetails_Struct barcode_details, bool preview_coversheets) {
		try {

			FormUtil.SetWaitCursor(this);
			this.SuspendDrawing();

			// The temporary template is saved under this fixed name, then looked up by the same
			// name from the template collection.
			var barcode_name = "PriraTor_Temp_Barcode";
			var real_barcode_name = this.Barcodes_ComboBox.Text;
			barcode_details.BarcodeName = barcode_name;

			this.SaveImportedBarcode(barcode_details);

			var barcode_profile = _appContext.AppConfig.BarcodePrintTemplates[barcode_name];
			// Preview opens the coversheet form on the temporary template. Otherwise it prints
			// directly, using the template's copy count and the printer named in the text box.
			using (var coversheet_print_form = new CoversheetPrinting_Form(_appContext, _logger)) {
				if (preview_coversheets) {
					coversheet_print_form.ShowCoversheetPrintingForm(this, barcode_profile.Name);
				}
				else {
					coversheet_print_form.QuickPrintCoversheet(this, this.Barcodes_ComboBox.Text, barcode_profile, barcode_profile.BarcodePrinterCopies, this.BarcodePrinter_TextBox.Text);
				}
			}

			// The temporary template is removed, and the combo box is refilled with the name the
			// user had selected before.
			_appContext.AppConfig.BarcodePrintTemplates.Remove(_appContext.AppConfig.BarcodePrintTemplates[barcode_name]);
			this.FillBarcodeProfilesComboBox(real_barcode_name);
		}
		catch (Exception ex) {
			_logger.LogError("{ex}", ex);
		}
		finally {
			// Drawing and the cursor are restored even after an exception has been logged.
			this.ResumeDrawing();
			FormUtil.SetDefaultCursor(this);
		}
	}

	private void SaveImportedBarcodeImage(BarcodeDetails_Struct barcode_details) {
		try {
			FormUtil.SetWaitCursor(this);
			this.SuspendDrawing();

			var barcode_name = "Temp_Barcode";
			var real_barcode_name = this.Barcodes_ComboBox.Text;
			barcode_details.BarcodeName = barcode_name;

			this.SaveImportedBarcode(barcode_details);
			// Selecting and displaying the temporary template draws the barcode into the preview
			// viewer, and that image is what gets saved below.
			this.Barcodes_ComboBox.SelectedItem = barcode_name;
			this.ValidateAndDisplayBarcode(barcode_details, true);

			SaveOptions save_options = new SaveOptions();
			save_options.Format = ImageXFormat.Tiff;
			// TIFF with CCITT Group 3 compression, a compression scheme for black-and-white
			// images.
			save_options.Tiff.Compression = Compression.CCITT3;

			// Finds the first unused file number; if ImportedBarcode(1).tif and
			// ImportedBarcode(2).tif exist, file_count ends at 3.
			var file_count = 1;
			while (File.Exists(PathUtil.Combine(BarcodeUtil.PicturesPath(_appContext), "ImportedBarcode(" + file_count + ").tif"))) {
				file_count++;
			}

			this.Preview_ImageXView.Image.Save(PathUtil.Combine(BarcodeUtil.PicturesPath(_appContext), "ImportedBarcode(" + file_count + ").tif"), save_options);

			_appContext.AppConfig.BarcodePrintTemplates.Remove(_appContext.AppConfig.BarcodePrintTemplates[barcode_name]);
			this.FillBarcodeProfilesComboBox(real_barcode_name);
		}
		catch (Exception ex) {
			_logger.LogError("{ex}", ex);
		}
		finally {
			this.ResumeDrawing();
			FormUtil.SetDefaultCursor(this);
		}
	}

	/// <summary>
	/// Copies each struct field into its control; if one fails, the error is logged and the fields
	/// after it are left as they were.
	/// </summary>
	private void FillControlsFromBarcodeDetails(BarcodeDetails_Struct barcode_details) {
		try {
			Cursor.Current = Cursors.WaitCursor;

			this.Barcodes_ComboBox.Text = barcode_details.BarcodeName;
			this.BarcodeValue_TextBox.Text = barcode_details.BarcodeValue;
			// Like the other lines, this copies from the struct into the control.
			this.BarcodePart2_TextBox.Text = barcode_details.BarcodeSuffix;

			// The style is set before the Using2DBarcode checks below, which choose between the 1D
			// and 2D height and font boxes.
			var barcode_type = BarcodeUtil.DrarivanBarcodeTypeToInteger(barcode_details.BarcodeType);
			this.SetCurrentBarcodeStyle(barcode_type);
			this.BarcodeHeader_TextBox.Text = barcode_details.BarcodeHeader;

			if (this.Using2DBarcode()) {
				this.Height2D_TextBox.Text = barcode_details.BarcodeHeight.ToString();
			}
			else {
				this.Height1D_TextBox.Text = barcode_details.BarcodeHeight.ToString();
			}

			this.MinimumBarSize1D_TextBox.Text = barcode_details.BarcodeBarSize.ToString();
			this.ValueGap1D_TextBox.Text = barcode_details.BarcodeValueGap.ToString();
			if (this.Using2DBarcode()) {
				this.TextFontSize2D_TextBox.Text = barcode_details.BarcodeFontSize.ToString();
			}
			else {
				this.TextFontSize1D_TextBox.Text = barcode_details.BarcodeFontSize.ToString();
			}

			this.Width2D_TextBox.Text = barcode_details.Barcode2DWidth.ToString();
			this.Columns2D_TextBox.Text = barcode_details.Barcode2DColumns.ToString();
			this.Rows2D_TextBox.Text = barcode_details.Barcode2DRows.ToString();
			this.ErrorCorrection2D_TextBox.Text = barcode_details.Barcode2DErrorCorrection.ToString();

			// A null printer name is shown as an empty box.
			this.BarcodePrinter_TextBox.Text = barcode_details.PrinterName ?? string.Empty;
			this.PrintVertically_CheckBox.Checked = barcode_details.PrintVertically;
			this.XOffset_TextBox.Text = barcode_details.PrinterXOffset.ToString();
			this.YOffset_TextBox.Text = barcode_details.PrinterYOffset.ToString();
			this.Copies_TextBox.Text = barcode_details.Copies.ToString();
			this.Increment_CheckBox.Checked = barcode_details.Increment;
			this.FormFeed_CheckBox.Checked = barcode_details.FormFeed;
			this.Delay_CheckBox.Checked = barcode_details.DelayPrinting;
			this.Delay_TextBox.Text = barcode_details.DelayValue.ToString();
			this.PercentWidthOfPage_TextBox.Text = barcode_details.PercentWidthOfPage.ToString();

			this.AttachBarcode_CheckBox.Checked = barcode_details.AttachAsAnnotation;
			this.AttachmentXOffset_TextBox.Text = barcode_details.ViewerXOffset.ToString();
			this.AttachmentYOffset_TextBox.Text = barcode_details.ViewerYOffset.ToString();
			this.ModuloValue_TextBox.Text = barcode_details.ModuloValue;
			this.WeightingMask_TextBox.Text = barcode_details.ModuloWeightingMask;
		}
		catch (Exception ex) {
			_logger.LogError("{ex}", ex);
		}
		finally {
			Cursor.Current = Cursors.Default;
		}
	}

	private void Automation_ComboBox_SelectedIndexChanged(object sender, EventArgs e) {
		var text = this.Automation_ComboBox.Text;
		// Choosing "(None)" shows the placeholder text "Automation..." instead.
		if (text == "(None)" || text == "Automation...") {
			this.Automation_ComboBox.Text = "Automation...";
		}
	}

	private BarcodeAutoPrintAction GetAutoPrintAction() {
		// The selected index is cast straight to the enum, so the combo box items must be listed
		// in the same order as the enum values.
		return (BarcodeAutoPrintAction)this.Automation_ComboBox.SelectedIndex;
	}

	private void SetAutoPrintAction(BarcodeAutoPrintAction action_index) {
		// Zero or a negative value shows "Manual Printing" as text instead of selecting an item.
		if ((int)action_index > 0) {
			this.Automation_ComboBox.SelectedIndex = (int)action_index;
		}
		else {
			this.Automation_ComboBox.Text = "Manual Printing";
		}
	}

	private async Task AutoPrintBarcode(BarcodeAutoPrintAction auto_print_action, CancellationToken cancellation_token) {
		// Printing, coversheets and image export need a non-empty barcode value; otherwise the
		// user is warned and the value box gets focus.
		switch (auto_print_action) {
			case BarcodeAutoPrintAction.PrintBarcodeOnly:
				if (!string.IsNullOrEmpty(this.BarcodeValue_TextBox.Text)) {
					this.PrintBarcode(this.GetCurrentBarcodeDetails(), true);
				}
				else {
					LoggingNotification.LogWarningAndShowUser("Unable to print Labels. Barcode Value cannot be blank,", string.Empty);
					this.BarcodeValue_TextBox.Focus();
				}

				break;
			case BarcodeAutoPrintAction.PrintBarcodeAndCoversheet:
				if (!string.IsNullOrEmpty(this.BarcodeValue_TextBox.Text)) {
					this.ShowCoversheetForm();
				}
				else {
					LoggingNotification.LogWarningAndShowUser("Unable to print Coversheets. Barcode Value cannot be blank,", string.Empty);
					this.BarcodeValue_TextBox.Focus();
				}

				break;
			case BarcodeAutoPrintAction.ImportIntoTemporaryFolder:
				// The form is hidden before the automated import runs.
				this.Visible = false;
				await this.Import(isAutomation: true, CancellationToken.None);
				break;
			case BarcodeAutoPrintAction.SaveToImageFile:
				if (!string.IsNullOrEmpty(this.BarcodeValue_TextBox.Text)) {
					this.ExportBarcodeImage();
				}
				else {
					LoggingNotification.LogWarningAndShowUser("Unable to Create images. Barcode Value cannot be blank,", string.Empty);
					this.BarcodeValue_TextBox.Focus();
				}

				break;
			// Any other action, including manual printing, does nothing.
			default:
				break;
		}
	}

	private void Text_TextBox_KeyPress(object sender, KeyPressEventArgs e) {
		// Unlike the numeric handlers, this one does not filter characters; it only turns Enter
		// into a preview refresh.
		if (e.KeyChar == '\r') {
			this.RefreshBarcodePreview();
			e.Handled = true;
		}
	}

	#endregion

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
	protected override void Dispose(bool disposing) {
		// The components container is disposed only for managed disposal and only when it exists,
		// and the base class always runs afterwards.
		if (disposing && (components != null)) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}
}
