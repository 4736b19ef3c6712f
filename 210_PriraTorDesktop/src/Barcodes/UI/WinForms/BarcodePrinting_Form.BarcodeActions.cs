using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Serialization;
using Drarivan.BarcodeXpressSdk;
using Drarivan.ImagXpressSdk;
using Drarivan.PrintProSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Barcodes;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Enums;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Settings.UI;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.IO;
using PriraTor.Placeholders;
using PriraTor.Primitives.Constants;
using PriraTor.Primitives.Extensions;
using Microsoft.Extensions.Logging;
using Orientation = Drarivan.PrintProSdk.Orientation;

namespace PriraTor.Desktop.Barcodes.UI.WinForms
{
    internal partial class BarcodePrinting_Form : FenveTia
    {
        /// <summary>
        /// Handles the enabling and disabling of the checksum controls in the user interface
        /// </summary>
        private void ToggleChecksumControls()
        {

            // Each checksum input is enabled only while the checksum box is ticked, so the user
            // cannot edit values that are not used.
            ModuloValue_Label.Enabled = EnableChecksum_CheckBox.Checked;
            ModuloValue_TextBox.Enabled = EnableChecksum_CheckBox.Checked;

            WeightingMask_Label.Enabled = EnableChecksum_CheckBox.Checked;
            WeightingMask_TextBox.Enabled = EnableChecksum_CheckBox.Checked;

            ChecksumValue_TextBox.Enabled = EnableChecksum_CheckBox.Checked;

            // Ticking the box recalculates straight away, so the checksum shown matches the
            // current value, modulo and mask.
            if (EnableChecksum_CheckBox.Checked)
            {
                UpdateChecksum();
            }
            else
            {
                // Unticking wipes the modulo, mask and checksum, so a later re-tick starts from
                // blank inputs rather than reviving old ones.
                ModuloValue_TextBox.Text = string.Empty;
                WeightingMask_TextBox.Text = string.Empty;
                ChecksumValue_TextBox.Text = string.Empty;
            }
        }

        /// <summary>
        /// Updates the checksum valiue based on the _selected checksum algorithm
        /// </summary>
        private void UpdateChecksum()
        {
            try
            {
                // The old checksum is cleared first, so a failed calculation or an unticked box
                // leaves the field empty rather than stale.
                ChecksumValue_TextBox.Text = string.Empty;
                if (EnableChecksum_CheckBox.Checked)
                {
                    // The checksum covers both value parts joined with no separator, e.g. "INV"
                    // and "0042" give "INV0042".
                    var barcode_value = BarcodeValue_TextBox.Text + BarcodePart2_TextBox.Text;
                    // An empty or non-numeric modulo becomes -1 rather than stopping the
                    // calculation.
                    if (!int.TryParse(ModuloValue_TextBox.Text, out var modulo_value))
                    {
                        modulo_value = -1;
                    }

                    // The algorithm type is fixed here; only the modulo and the weighting mask
                    // come from user input.
                    var checksum = ChecksumUtil.GetChecksum(ChecksumValidationTypes.Mod36, barcode_value, modulo_value, WeightingMask_TextBox.Text);
                    ChecksumValue_TextBox.Text = checksum.ToString();
                }
            }
            catch (Exception e)
            {
                // Errors are logged and not shown, so typing a value the calculation rejects
                // leaves the checksum field empty without a prompt.
                _logger.LogError("{ex}", e);
            }
        }

        private void Save_Button_Click(object sender, EventArgs e)
        {
            SaveSettings();
        }

        private void DisplayBarcode(BarcodeDetails_Struct current_barcode, string barcode_value)
        {
            try
            {
                // The flag stays set for the whole render and is cleared in the finally block,
                // even when creation throws.
                _displayingBarcode = true;
                FormUtil.SetWaitCursor(this);
                // The viewer is hidden and its old image disposed before rendering, so a failed
                // render never leaves the previous barcode on screen.
                Preview_ImageXView.Visible = false;
                CloseViewedImage(Preview_ImageXView);

                if (!string.IsNullOrEmpty(barcode_value))
                {
                    // The encoded value is value, then suffix, then checksum, e.g. "INV" + "0042"
                    // + "7" gives "INV00427".
                    var barcode_options = new CreateBarcodeOptions
                    {
                        Value = current_barcode.BarcodeValue + current_barcode.BarcodeSuffix + current_barcode.Checksum,
                        Type = current_barcode.BarcodeType,
                        Height = current_barcode.BarcodeHeight,
                        BarSize = current_barcode.BarcodeBarSize,
                        ValueGap = current_barcode.BarcodeValueGap,
                        Width2D = current_barcode.Barcode2DWidth,
                        Columns2D = current_barcode.Barcode2DColumns,
                        Rows2D = current_barcode.Barcode2DRows,
                        ErrorCorrection2D = current_barcode.Barcode2DErrorCorrection,
                        FontSize = current_barcode.BarcodeFontSize
                    };
                    
                    // Placeholders are replaced before the newline step, so a replacement holding
                    // the two characters "\n" also becomes a line break.
                    var header = _placeholderReplacer.Replace(current_barcode.BarcodeHeader ?? string.Empty);
                    // The header stores line breaks as a literal backslash followed by "n"; e.g.
                    // "Batch\nA" is shown on two lines.
                    barcode_options.Header = header.Replace("\\n", System.Environment.NewLine);

                    // The barcode engine is disposed at the end of this block, after the image has
                    // been taken out of it.
                    using var barcode = BarcodeXpressFactory.Create(_logger);

                    if (BarcodeUtil.CreateBarcode(barcode, barcode_options, out var hdib, out var error, _logger))
                    {
                        Preview_ImageXView.Image?.Dispose();
                        Preview_ImageXView.Image = ImageX.FromHdib(ImagXpress_Control, hdib, true);

                        var save_options = new SaveOptions();
                        save_options.Format = ImageXFormat.Tiff;
                        save_options.Tiff.Compression = Compression.Group4;
                        save_options.Tiff.MultiPage = false;

                        // Each successful render overwrites the same default file in the pictures
                        // folder, so it always holds the most recent preview.
                        var filename = PathUtil.Combine(BarcodeUtil.PicturesPath(_appContext), DEFAULT_IMAGE_NAME);
                        Preview_ImageXView.Image.Save(filename, save_options);
                    }
                    else
                    {
                        MessageBox.Show("Failed to create barcode - " + error);
                    }
                }
                else
                {
                    _logger.LogInformation("No Barcode value: Removing image");
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e.ToString());
            }
            finally
            {
                // Visibility is restored from the preview setting and not simply set to true, so a
                // user who turned the preview off keeps it off.
                Preview_ImageXView.Visible = !_previewOff;
                FormUtil.SetDefaultCursor(this);
                _displayingBarcode = false;
            }
        }

        /// <summary>
        /// Closes the specified image
        /// </summary>
        /// <param name="image_control">An <see cref="ImageXView"/></param>
        private static void CloseViewedImage(ImageXView image_control)
        {
            if (image_control?.Image != null)
            {
                image_control.Image.Dispose();
                image_control.Image = null;
            }
        }

        /// <summary>
        /// Determines if the 2D barcode settings are meaningful or not
        /// </summary>
        /// <returns>A <see cref="bool"/></returns>
        private bool Using2DBarcode()
        {
            // A 2D tab that is still in the control but hidden does not count; both checks must
            // pass.
            return BarcodeSettings_TablessTabControl.TabPages.Contains(Settings2D_TabPage) && BarcodeSettings_TablessTabControl.TabIsVisible(Settings2D_TabPage);
        }

        /// <summary>
        /// Gets the full barcode value including checksums and suffixes
        /// </summary>
        /// <param name="current_barcode">The current barcode</param>
        /// <returns>A <see cref="string"/></returns>
        private string GetFullBarcodeValue(BarcodeDetails_Struct current_barcode)
        {
            return current_barcode.BarcodeValue + current_barcode.BarcodeSuffix + current_barcode.Checksum;
        }

        /// <summary>
        /// Validates the current barcode and displays it when valid
        /// </summary>
        /// <param name="current_barcode">The current barcode</param>
        /// <param name="force_update">True to update the image otherwise the image will be displayed when changes have been made</param> 
        /// <returns>True if the image is currently being displayed otherwise false</returns>
        private bool ValidateAndDisplayBarcode(BarcodeDetails_Struct current_barcode, bool force_update)
        {
            // Only change the image if the barcode value is different to the image displayed
            if ((_changesMade) || (force_update))
            {
                // Without both a modulo and a weighting mask there is no checksum, so it is
                // dropped before validating and displaying.
                if (string.IsNullOrEmpty(current_barcode.ModuloValue) || string.IsNullOrEmpty(current_barcode.ModuloWeightingMask))
                {
                    current_barcode.Checksum = string.Empty;
                }

                // A barcode type with no known details falls back to ".+", which only requires a
                // non-empty value.
                if (Regex.IsMatch(GetFullBarcodeValue(current_barcode), BarcodeUtil.GetBarcodeTypeDetails(current_barcode.BarcodeType)?.ValidationString ?? ".+"))
                {
                    DisplayBarcode(current_barcode, GetFullBarcodeValue(current_barcode));
                }
                else
                {
                    // An invalid value clears the previous image, so the result is false.
                    CloseViewedImage(Preview_ImageXView);
                }
                // The change flag is reset whatever the outcome, so the next non-forced call
                // redraws only after another edit.
                _changesMade = false;
            }

            // The result reflects the viewer's current image, not whether this call drew anything.
            return (Preview_ImageXView.Image != null);
        }

        /// <summary>
        /// Checks to see if any changes have been made to the form
        /// </summary>
        private void HandleTextChangedEvent()
        {
            // While the form is loading, text changes come from filling the controls, so neither
            // flag is set.
            _changesMade = !_isLoading;
            _unsavedChanges = !_isLoading;
        }

        #region Barcode Value Events
        /// <summary>
        /// Handles the TextChanged event on the BarcodeValue/BarcodePart2 textboxes
        /// </summary>
        /// <param name="sender">The object raising the event</param>
        /// <param name="e">Ignored</param>
        private void BarcodeValue_TextBox_TextChanged(object sender, EventArgs e)
        {
            // Each value box checks its own entry, then the checksum is recalculated from both
            // parts before the change is recorded.
            TestForValidEntry(BarcodeValue_TextBox);
            UpdateChecksum();
            HandleTextChangedEvent();
        }

        private void BarcodePart2_TextBox_TextChanged(object sender, EventArgs e)
        {
            TestForValidEntry(BarcodePart2_TextBox);
            UpdateChecksum();
            HandleTextChangedEvent();
        }

        #endregion

        #region  Checksum Events

        private void ChecksumValue_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }
        /// <summary>
        /// Handles the header text box changing.
        /// </summary>
        /// <param name="sender">An <see cref="object"/> the object from where this event was called.</param>
        /// <param name="e">An <see cref="EventArgs"/> the change Event's Arguments</param>
        private void BarcodeHeader_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }

        private void ModuloValue_TextBox_TextChanged(object sender, EventArgs e)
        {
            // An empty modulo is allowed without a warning, so the user can clear the box while
            // editing.
            if (!string.IsNullOrEmpty(ModuloValue_TextBox.Text))
            {
                // The checksum is blanked first, so an out-of-range modulo never leaves a checksum
                // made with the old modulo.
                ChecksumValue_TextBox.Text = string.Empty;
                // Only whole numbers passing IsBetween(1, 36) trigger a recalculation; anything
                // else warns the user.
                if (int.TryParse(ModuloValue_TextBox.Text, out int number) && number.IsBetween(1, 36))
                {
                    UpdateChecksum();
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser("Modulo value must be between 1 and 36.", "Invalid Modulo - " + ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                    // Focus goes back to the modulo box so the user corrects it before moving on.
                    ModuloValue_TextBox.Focus();
                }
            }
            HandleTextChangedEvent();
        }

        private void WeightingMask_TextBox_TextChanged(object sender, EventArgs e)
        {
            // Any mask edit recalculates at once; an empty mask still reaches the calculation
            // here.
            UpdateChecksum();
            HandleTextChangedEvent();
        }

        #endregion

        #region Barcode Settings 1D Events

        private void Height1D_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }

        private void MinimumBarSize1D_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }

        private void ValueGap1D_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }

        private void TextFontSize1D_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }
        #endregion

        #region Barcode Print Settings Events
        private void BarcodePrinter_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }

        private void Copies_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();    
        }

        private void XOffet_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }

        private void YOffset_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }

        private void Delay_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }

        private void PercentWidthOfPage_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }

        #endregion

        #region Attachment Events

        private void AttachmentXOffset_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }

        private void AttachmentYOffset_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }

        #endregion

        #region 2D Barcode Settings Events

        private void TextFontSize2D_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }

        private void Height2D_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }

        private void Width2D_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }

        private void Columns2D_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }

        private void Rows2D_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }

        private void ErrorCorrection2D_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }
        #endregion

        /// <summary>
        /// Adds a new barcode
        /// </summary>
        /// <param name="sender">The object raising the event</param>
        /// <param name="e">Ignored</param>
        private void New_Button_Click(object sender, EventArgs e)
        {
            AddBarcode(string.Empty);
        }

        /// <summary>
        /// Adds a new barcode using the settings in the specified barcode
        /// </summary>
        /// <param name="copy_from_name">The name of the barcode to copy values from if any</param>
        private void AddBarcode(string copy_from_name)
        {
            // With no source template the name prompt starts blank.
            var barcode_name = string.Empty;

            // If a 'copy from' name is specified generate a default copy name
            // i.e. <barcode name> <next number up>
            if (!string.IsNullOrEmpty(copy_from_name))
            {
                // Numbering starts at 2, so copying "Label" suggests "Label 2", then "Label 3" if
                // that is taken, and so on.
                long number = 1;
                do
                {
                    number++;
                    barcode_name = $"{copy_from_name} {number}";

                } while (_appContext.AppConfig.BarcodePrintTemplates.ContainsName(barcode_name));
            }

            var okay_pressed = false;
            // The prompt repeats until a unique, non-blank name is accepted or the dialog is
            // cancelled; a blank name re-prompts silently.
            do
            {
                if (InputBox_Dialog.InputBox("Enter a new barcode name:", "Save barcode As", ref barcode_name) == DialogResult.OK)
                {
                    if (!string.IsNullOrWhiteSpace(barcode_name))
                    {
                        // The wait cursor covers only the add path and is restored before the next
                        // prompt or exit.
                        FormUtil.SetWaitCursor(this);

                        // Names must be unique among templates; a duplicate shows a message and
                        // the prompt is shown again with the same text.
                        if (!_appContext.AppConfig.BarcodePrintTemplates.ContainsName(barcode_name))
                        {
                            BarcodePrintTemplateConfiguration new_barcode;

                            if (string.IsNullOrEmpty(copy_from_name))
                            {
                                // New barcode, create new values ...
                                new_barcode = new BarcodePrintTemplateConfiguration().CloneAsNew(barcode_name);

                                // Set the printer to the default printer ...
                                SetPrinterToDefault(new_barcode);
                            }
                            else
                            {
                                // Copy from existing barcode ...
                                new_barcode = _appContext.AppConfig.BarcodePrintTemplates[copy_from_name].CloneAsNew(barcode_name);
                            }

                            // The new template is added before the combo box is refilled, so it
                            // can be selected by name.
                            _appContext.AppConfig.BarcodePrintTemplates.Add(new_barcode);

                            FillBarcodeProfilesComboBox(barcode_name);
                            // The new template is saved to disk straight away, not when the form
                            // closes.
                            SaveSettings();
                            okay_pressed = true;
                        }
                        else
                        {
                            MessageBox.Show("Barcode name " + barcode_name + " is already in use, try another name");
                        }

                        FormUtil.SetDefaultCursor(this);
                    }
                }
                else
                {
                    okay_pressed = true;
                }
            }
            while (!(okay_pressed));
        }

        /// <summary>
        /// Sets the default printer on a particular barcode
        /// </summary>
        /// <param name="barcode_print_template">The barcode template</param>
        private void SetPrinterToDefault(BarcodePrintTemplateConfiguration barcode_print_template)
        {
            try
            {
                using var print_pro = new PrintPro();
                ExternalLicensingProxy.Instance.Unlock(print_pro);
                // The printer chosen here becomes the new template's default; the number is set to
                // -1 next to the name.
                var printer = Printer.SelectPrinter(print_pro);
                barcode_print_template.BarcodePrinterName = printer.Name;
                barcode_print_template.BarcodePrinterNumber = -1;
            }
            catch (Exception e)
            {
                // A printer failure is only logged, so the new template is still created, without
                // a printer name.
                _logger.LogError("{ex}", e);
            }
        }

        /// <summary>
        /// Copies the current barcode
        /// </summary>
        /// <param name="sender">The object raising the event</param>
        /// <param name="e">Ignored</param>
        private void Copy_Button_Click(object sender, EventArgs e)
        {
            CopyCurrentBarcode();
        }

        /// <summary>
        /// Copies the current barcode
        /// </summary>
        private void CopyCurrentBarcode()
        {
            AddBarcode(Barcodes_ComboBox.Text);
        }


        /// <summary>
        /// Handles the Rename button being clicked.
        /// </summary>
        /// <param name="sender">An <see cref="object"/> the object from where this event was called.</param>
        /// <param name="e">An <see cref="EventArgs"/> the change Event's Arguments</param>
        private void Rename_Button_Click(object sender, EventArgs e)
        {
            // Get the currently selected barcode ...
            var current_barcode = Barcodes_ComboBox.Text;

            // check to make sure the rename is not for the "Default" barcode ...
            if (current_barcode == ApplicationConstants.DEFAULT_ITEM)
            {
                // The default entry is protected so other settings that use it by name keep
                // working.
                LoggingNotification.LogWarningAndShowUser("You are not allowed to rename the default entry from the list.", string.Empty);
                return;
            }

            // Rename the barcode
            RenameBarcode(current_barcode);
        }

        /// <summary>
        /// Prompts user to name the barcode and updates the configuration
        /// </summary>
        /// <param name="current_name"></param>
        private void RenameBarcode(string current_name)
        {
            var new_name = string.Empty;
            try
            {
                // The prompt gets the existing names and refuses one already in use with the given
                // message.
                if (SettingsItemNameUIUtil.PromptForNewName("Enter a new name for this barcode", "Rename Barcode As", "The barcode name '{0}' is already in use. Please try another name.", current_name, ref new_name, _appContext.AppConfig.BarcodePrintTemplates.Names, true))
                {
                    FormUtil.SetWaitCursor(this);
                    // The template is looked up by the current template name in the configuration,
                    // not by the combo box text.
                    var barcode = _appContext.AppConfig.BarcodePrintTemplates[_appContext.AppConfig.CurrentBarcodePrintTemplateName];

                    // The name is changed before references are renamed, so those references point
                    // to a template that exists under the new name.
                    _appContext.AppConfig.BarcodePrintTemplates.UpdateName(barcode, new_name);

                    // The last-used name is stored after the rename, so it refers to the new name.
                    SetLastBarcodeName();

                    // Other settings that refer to the old name are moved to the new one, matched
                    // by name and by the template's unique id.
                    ConfigurationReferenceRenamer.RenameBarcodeReferences(_appContext.AppConfig, current_name, new_name, barcode.Meta.Uid, _logger);

                    // Refilling the combo box with the loading flag set stops the refill from
                    // marking the form as changed.
                    _isLoading = true;
                    FillBarcodeProfilesComboBox(new_name);
                    _isLoading = false;

                    // The rename and the updated references are saved together in one write.
                    SaveSettings();
                }
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);
            }
            finally
            {
                FormUtil.SetDefaultCursor(this);
            }
        }

        /// <summary>
        /// Deletes the current barcode
        /// </summary>
        /// <param name="sender">The object raising the event</param>
        /// <param name="e">Ignored</param>
        private void Delete_Button_Click(object sender, EventArgs e)
        {
            DeleteBarcode();
        }

        private void DeleteBarcode()
        {
            var barcode_name = this.Barcodes_ComboBox.Text;
            // The default template cannot be deleted; the form always falls back to it.
            if (barcode_name != DEFAULT_BARCODE_NAME)
            {
                if (MessageBox.Show("Are you sure you want to delete Barcode '" + barcode_name + "'", "Are you sure?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Removal only changes the in-memory list; it is not saved here.
                    _appContext.AppConfig.BarcodePrintTemplates.Remove(_appContext.AppConfig.BarcodePrintTemplates[barcode_name]);
                    // After a delete the default template is selected, since the removed one can
                    // no longer be shown.
                    FillBarcodeProfilesComboBox(DEFAULT_BARCODE_NAME);
                }
            }
            else
            {
                MessageBox.Show("You are not allowed to delete the default entry from the list", "Cannot Delete", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Prompts the user to browse for a different barcode printer
        /// </summary>
        /// <param name="sender">The object raising the event</param>
        /// <param name="e">Ignored</param>
        private void BrowseForBarcodePrinter_Button_Click(object sender, EventArgs e)
        {
            BrowseForPrinter();
        }

        /// <summary>
        /// Prompts the user to browse for a different printer
        /// </summary>
        private void BrowseForPrinter()
        {
            try
            {
                FormUtil.SetWaitCursor(this);

                using (var print_pro = new PrintPro())
                {
                    PriraTor.Core.Common.ExternalLicensingProxy.Instance.Unlock(print_pro);
                    // Passing true shows the printer dialog; a cancel returns null and the current
                    // printer name is kept.
                    var new_printer = Printer.SelectPrinter(print_pro, true);
                    if (new_printer != null)
                    {
                        BarcodePrinter_TextBox.Text = new_printer.Name;
                    }
                }
            }
            finally
            {
                FormUtil.SetDefaultCursor(this);
            }
        }

        /// <summary>
        /// Handles the attach button being clicked.
        /// </summary>
        /// <param name="sender">An <see cref="object"/> the object from where this event was called.</param>
        /// <param name="e">An <see cref="EventArgs"/> the change Event's Arguments</param>
        private void Attach_Button_Click(object sender, EventArgs e)
        {
            AttachBarcode();
        }

        /// <summary>
        /// Attaches and exits form if barcode image successfully saved
        /// </summary>
        private void AttachBarcode()
        {
            // Make sure the barcode is valid before attempting to attach it ...
            if (ValidateAndDisplayBarcode(GetCurrentBarcodeDetails(), true))
            {
                // GetCurrentBarcodeDetails has set blank offsets to 0; any other non-number stops
                // the attach before the file is written.
                if (!int.TryParse(AttachmentXOffset_TextBox.Text, out var x_offset) ||
                    !int.TryParse(AttachmentYOffset_TextBox.Text, out var y_offset))
                {
                    LoggingNotification.LogWarningAndShowUser("Attachment offsets must be whole numbers.", string.Empty);
                    return;
                }

                // Save the generated barcode image to the pictures folder under an unused name ...

                var filename = string.Empty;

                var save_options = new SaveOptions();
                save_options.Format = ImageXFormat.Tiff;
                save_options.Tiff.Compression = Compression.Group4;

                // The first unused number is chosen, e.g. with "_1" and "_2" present the image is
                // saved as "_3", so earlier attachments are not overwritten.
                int i = 1;
                while (System.IO.File.Exists(PathUtil.Combine(BarcodeUtil.PicturesPath(_appContext), $"{DEFAULT_IMAGE_NAME}_{i}")))
                {
                    i++;
                }

                filename = PathUtil.Combine(BarcodeUtil.PicturesPath(_appContext), $"{DEFAULT_IMAGE_NAME}_{i}");
                

                Preview_ImageXView.Image.Save(filename, save_options);

                // Retain the attachment details (file path & annotation offset) so that they can be used to annotate
                // the current page later in the scan process (see 'BarcodeManager:ExtractBarcodeAsPageAttachment' -
                // used by 'HardwareAttachmentBarcodePopup_Page')...

                _barcodeImagePath = filename;
                // These fields carry the attachment back to the caller, which reads them after the
                // dialog closes with OK.
                _barcodeAnnotated = true;
                _barcodeOffset = new Point();
                // The offsets are read from the attachment boxes when attaching, not from the
                // saved template; they were checked as whole numbers above.
                _barcodeOffset.X = x_offset;
                _barcodeOffset.Y = y_offset;

                // An OK result tells the caller an attachment is ready; any other close means
                // nothing was attached.
                DialogResult = DialogResult.OK;

                Close();
            }
            else
            {
                LoggingNotification.LogErrorAndShowUser("The barcode could not be attached (no image in viewer)", string.Empty);
            }
        }

        /// <summary>
        /// Handles the print button being clicked.
        /// </summary>
        /// <param name="sender">An <see cref="object"/> the object from where this event was called.</param>
        /// <param name="e">An <see cref="EventArgs"/> the change Event's Arguments</param>
        private void Print_Button_Click(object sender, EventArgs e)
        {
            
            // Printing needs a printer name; without one the user is asked to choose one first.
            if (!string.IsNullOrEmpty(BarcodePrinter_TextBox.Text))
            {
                PrintBarcode(GetCurrentBarcodeDetails(), true);
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser("Please select a printer.", string.Empty);
            }
        }

        /// <summary>
        /// Sends the currently generated barcode label to the printer
        /// </summary>
        /// <param name="current_barcode"> The current barcode number</param>
        /// <param name="update_interface">True to update the user inteface with any changes to the barcode data</param>
        private void PrintBarcode(BarcodeDetails_Struct current_barcode, bool update_interface)
        {
            try
            {
                FormUtil.SetWaitCursor(this);

                // Disable this form while printing, otherwise the user can change the barcode component
                // values and cause a 'Collection was modified...' exception when attempting to print ...

                Enabled = false;

                var barcode_suffix = string.Empty;

                using (var print_pro = new PrintPro())
                {
                    ExternalLicensingProxy.Instance.Unlock(print_pro);
                    // If the named printer cannot be found, the printer dialog is shown as a
                    // fallback.
                    var printer = Printer.SelectPrinter(print_pro, BarcodePrinter_TextBox.Text) ?? Printer.SelectPrinter(print_pro, true);

                    // If no printer is found the printer name will be empty ...
                    if (printer is null)
                    {
                        _logger.LogInformation("User cancelled printer selection or no printer found");
                        return;
                    }

                    // Vertical printing maps to portrait, otherwise the label prints landscape.
                    printer.Orientation = current_barcode.PrintVertically ? Orientation.Portrait : Orientation.Landscape;

                    // With zero or negative copies the loop does not run and nothing prints; only
                    // the final redisplay happens.
                    for (var copy = 0; copy < current_barcode.Copies; copy++)
                    {
                        // Create the barcode image and display it in the viewer ...
                        if (ValidateAndDisplayBarcode(current_barcode, true))
                        {
                            int width, height;
                            using (var barcode_image = Preview_ImageXView.Image.ToBitmap(false))
                            {
                                height = barcode_image.Height;
                                width = barcode_image.Width;
                                // The size is worked out from the printer page and the
                                // percentage-of-width setting; the raw image size read before it
                                // is replaced.
                                var barcode_size = BarcodeUtil.ApplyBarcodeAutoSizing(printer, barcode_image, current_barcode.PercentWidthOfPage, _logger);
                                height = barcode_size.Height;
                                width = barcode_size.Width;

                                _logger.LogInformation($"Printing copy: {copy + 1}");
                                ResetFormTitle();

                                // The title shows progress, e.g. "- Copy 2 of 5", and is reset
                                // before each copy so the text does not pile up.
                                Text = $"{Text} - Copy {copy + 1} of {current_barcode.Copies}";

                                // Get the suffix value again in case its been increased in the print method ...
                                barcode_suffix = current_barcode.BarcodeSuffix;
                                // The suffix is passed by ref; the print helper may increase it
                                // when incrementing is on.
                                if (copy < current_barcode.Copies) BarcodeUIUtil.PrintBarcodeImage(barcode_image, printer, ref barcode_suffix, current_barcode.Increment, current_barcode.FormFeed, current_barcode.DelayPrinting, current_barcode.DelayValue, height, width, current_barcode.PrinterXOffset, current_barcode.PrinterYOffset, _logger);
                            }

                            // Update the UI (or the current barcode object if no update was requested) with the latest barcode suffix value ...
                            current_barcode.BarcodeSuffix = barcode_suffix;
                            if (update_interface)
                            {
                                // Refresh forces the box to repaint while the form is disabled and
                                // the loop is still running.
                                BarcodePart2_TextBox.Text = current_barcode.BarcodeSuffix;
                                BarcodePart2_TextBox.Refresh();
                            }
                        }
                        else
                        {
                            LoggingNotification.LogWarningAndShowUser("No barcode has been defined. Please check that valid barcode values have been used.", string.Empty);
                        }
                    }

                    // Redisplay the original barcode image ...
                    ValidateAndDisplayBarcode(current_barcode, true);
                }
            }
            catch (Exception e)
            {
                _logger.LogError("{ex}", e);
            }
            finally
            {
                // The title and the enabled state are restored on every exit path, including
                // errors and a cancelled printer choice.
                ResetFormTitle();

                // Re-enable this form ...
                Enabled = true;

                FormUtil.SetDefaultCursor(this);
            }
        }

        /// <summary>
        /// Resets the form title;
        /// </summary>
        private void ResetFormTitle()
        {
            Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Barcode Printing";
        }

        /// <summary>
        /// Handles a coversheet being printed when the user clicks the relevant button
        /// </summary>
        /// <param name="sender">The object raising the event</param>
        /// <param name="e">Ignored</param>
        private void Coversheet_Button_Click(object sender, EventArgs e)
        {
            // Without incrementing, one coversheet is opened for the template as saved.
            if (!Increment_CheckBox.Checked)
            {
                ShowCoversheetForm();
            }
            else
            {
                // Yes previews every coversheet, No quick-prints them all, and Cancel does
                // nothing.
                var result = MessageBox.Show("Increment barcode has been selected. Do you want to preview each coversheet before printing?", string.Empty, MessageBoxButtons.YesNoCancel);

                if (result != DialogResult.Cancel)
                {
                    var preview = result == DialogResult.Yes;

                    using (var coversheet_form = new CoversheetPrinting_Form(_appContext, _logger))
                    {
                        // The template comes from the configuration by the combo box name, so
                        // unsaved form edits are not used.
                        var barcode = _appContext.AppConfig.BarcodePrintTemplates[Barcodes_ComboBox.Text];

                        if (preview)
                        {
                            // Each previewed coversheet increases the suffix and saves settings at
                            // once, so stopping partway keeps the numbers already used.
                            for (var copy = 1; copy <= barcode.BarcodePrinterCopies; copy++)
                            {
                                coversheet_form.ShowCoversheetPrintingForm(this, Barcodes_ComboBox.Text);
                                barcode.BarcodeSuffix = BarcodeUtil.IncrementBarcodeSuffix(barcode.BarcodeSuffix);
                                SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
                            }
                        }
                        else
                        {
                            // Quick print is given the copy count and the printer name, and
                            // handles incrementing itself.
                            coversheet_form.QuickPrintCoversheet(this, Barcodes_ComboBox.Text, barcode, barcode.BarcodePrinterCopies, BarcodePrinter_TextBox.Text);
                        }

                        // The form is refreshed from the template suffix so the next print
                        // continues from the latest number.
                        BarcodePart2_TextBox.Text = barcode.BarcodeSuffix;
                        TestForValidEntry(BarcodePart2_TextBox);
                        UpdateChecksum();
                        // Writing the new suffix counts as a change, so the preview redraws and
                        // the form shows unsaved changes.
                        HandleTextChangedEvent();
                        RefreshBarcodePreview();
                    }
                }
            }
        }

        /// <summary>
        /// Shows the coversheet
        /// </summary>
        private void ShowCoversheetForm()
        {
            try
            {
                // Before showing the coversheet form ensure all changes (if any) have been saved to disk ...

                if (_unsavedChanges)
                {
                    SaveSettings();
                }

                FormUtil.SetWaitCursor(this);

                // The coversheet form is disposed when this block ends, after its dialog has
                // closed.
                using var coversheet_form = new CoversheetPrinting_Form(_appContext, _logger);
                coversheet_form.ShowCoversheetPrintingForm(this, Barcodes_ComboBox.Text);
            }
            finally
            {
                FormUtil.SetDefaultCursor(this);
            }
        }

        /// <summary>
        /// Handles the export image button being clicked.
        /// </summary>
        /// <param name="sender">An <see cref="object"/> the object from where this event was called.</param>
        /// <param name="e">An <see cref="EventArgs"/> the change Event's Arguments</param>
        private void ExportImage_Button_Click(object sender, EventArgs e)
        {
            ExportBarcodeImage();
        }

        /// <summary>
        /// Exports the currently generated barcode image to a file
        /// </summary>
        private void ExportBarcodeImage()
        {
            try
            {
                FormUtil.SetWaitCursor(this);

                using (var file_up = new SaveFileDialog())
                {
                    file_up.InitialDirectory = _lastSaveLocation;

                    file_up.Filter = @"tif files (*.tif)|*.tif|bitmap files (*.bmp)|*.bmp|All files (*.*)|*.*";
                    file_up.FilterIndex = 1;
                    file_up.Title = "Save Barcode Image";

                    // The dialog result is not checked; a cancelled dialog leaves the file name
                    // empty, which skips the save.
                    file_up.ShowDialog();

                    if (!string.IsNullOrEmpty(file_up.FileName))
                    {
                        var save_options = new SaveOptions();

                        // Only the bitmap filter saves as BMP; the TIFF and "All files" filters
                        // both save as Group 4 TIFF.
                        if (file_up.FilterIndex == 2)
                        {
                            save_options.Format = ImageXFormat.Bmp;
                        }
                        else
                        {
                            save_options.Format = ImageXFormat.Tiff;
                            save_options.Tiff.Compression = Compression.Group4;
                        }

                        // The image is drawn again before saving so the export matches the current
                        // settings.
                        if (ValidateAndDisplayBarcode(GetCurrentBarcodeDetails(), true))
                        {
                            // The folder is remembered only after a successful export, so the next
                            // export opens there.
                            _lastSaveLocation = Path.GetDirectoryName(file_up.FileName);
                            Preview_ImageXView.Image.Save(file_up.FileName, save_options);

                            // The default preview file in the pictures folder is also overwritten
                            // with the exported image.
                            Preview_ImageXView.Image.Save(PathUtil.Combine(BarcodeUtil.PicturesPath(_appContext), DEFAULT_IMAGE_NAME), save_options);
                        }
                        else
                        {
                            LoggingNotification.LogErrorAndShowUser("Unable to create barcode image. Export aborted.", string.Empty);
                        }
                    }
                }
            }
            finally
            {
                FormUtil.SetDefaultCursor(this);
            }
        }

        /// <summary>
        /// Handles the import barcode button being clicked.
        /// </summary>
        /// <param name="sender">An <see cref="object"/> the object from where this event was called.</param>
        /// <param name="e">An <see cref="EventArgs"/> the change Event's Arguments</param>
        private async void Import_Button_Click(object sender, EventArgs e)
        {
           // This is an async void handler, so the import catches and logs its own errors rather
           // than letting them escape.
           await Import(false, CancellationToken.None);
        }

        /// <summary>
        /// Imports the currently stored barcode image in the 'Barcodes' folder.
        /// </summary>
        /// <param name="auto_importing">True to perform a silent import based on the last import
        /// method otherwise false to prompt the user and allow them to change the import settings
        /// </param>
        /// <param name="cancellation_token">The cancellation token</param>
        private async Task Import(bool auto_importing, CancellationToken cancellation_token)
        {
            // Put this here so that we can dispose of it nicely ...
            var import_type_dialog = new BarcodeImportAction_Dialog(_appContext, _logger);
            // The dialog is created before the outer try, so the outer finally disposes it on
            // every path.
            try
            {
                var barcode = _appContext.AppConfig.BarcodePrintTemplates.ItemOrNullByName(_currentBarcode);

                var import_form_result = BarcodeImportAction_Dialog.ImportFormResult.Cancel;

                try
                {
                    // The form is disabled and the preview hidden for the whole import, including
                    // the await.
                    Enabled = false;
                    Preview_ImageXView.Visible = false;
                    // An automatic import reuses the template's last import action without asking
                    // the user.
                    var import_type = barcode.LastImportAction;
                    if (!auto_importing)
                    {
                        _logger.LogInformation("Showing Import Action dialog");

                        import_type = import_type_dialog.ShowBarcodeImportActionDialog(this, import_type, barcode, ref import_form_result);
                    }
                    else
                    {
                        // An automatic import always counts as confirmed.
                        import_form_result = BarcodeImportAction_Dialog.ImportFormResult.Import;
                    }

                    // Save the last import option ...

                    barcode.LastImportAction = import_type;

                    // The user has selected an item so save it and import the appropriate barcodes ...

                    if (import_type != BarcodeImportActions.Unknown)
                    {
                        // Save the last import option - even if the user changed their mind and cancelled ...
                        SaveSettings();

                        if (import_form_result == BarcodeImportAction_Dialog.ImportFormResult.Import)
                        {
                            // Save the latest changes ...
                            SetLastBarcodeName();
                            // Settings are saved and the last template name stored before
                            // importing, so the import works from what is on disk.
                            await ImportBarcodes(import_type, cancellation_token);

                            // Update the main form's barcode combo box - note we need to set the text to 'Default' ...
                            Barcodes_ComboBox.Text = _appContext.AppConfig.CurrentBarcodePrintTemplateName;

                            // If no current template name is stored, the combo box falls back to
                            // the default entry.
                            if (string.IsNullOrEmpty(Barcodes_ComboBox.Text))
                            {
                                Barcodes_ComboBox.Text = DEFAULT_BARCODE_NAME;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    _logger.LogError("{ex}", e);
                }
                finally
                {
                    Enabled = true;
                    Preview_ImageXView.Visible = !_previewOff;
                    // An automatic import closes the form when it ends, whether it worked or not.
                    if (auto_importing)
                    {
                        Close();
                    }
                }
            }
            finally
            {
                import_type_dialog?.Dispose();
            }
        }

        /// <summary>
        /// Create a barcode profile name (BarcodexMM) as these are required to be unique.  This function will
        /// ensure that a default name is attached correctly
        /// </summary>
        /// <returns>The barcode name</returns>
        private string CreateBarcodeName()
        {
            var barcode_name = "";
            var count = 0;

            // Names are tried from "Barcode1" upward, and the first one not in the combo box is
            // returned.
            do
            {
                count++;
                barcode_name = "Barcode" + count;
            } while (Barcodes_ComboBox.Items.Contains(barcode_name));

            return barcode_name;
        }

    }
}
