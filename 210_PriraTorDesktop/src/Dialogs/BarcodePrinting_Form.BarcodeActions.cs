/*
 * Builds the barcode dialog's actions: drawing a preview image from the current barcode settings,
 * checking values, tracking edits, managing named print templates, and attaching, exporting,
 * printing, coversheets and imports. Text box edits set the _changesMade and _unsavedChanges flags
 * through HandleTextChangedEvent, unless the form is loading. ValidateAndDisplayBarcode redraws
 * only when changes are pending or an update is forced, and it reports success by whether the
 * viewer holds an image. Attach, export and print all pass through that check and then read the
 * image from Preview_ImageXView, so the viewer also serves as the shared output buffer. Template
 * commands edit _appContext.AppConfig and then refill the template combo box.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Drarivan.ImagXpressSdk;
using Drarivan.PrintProSdk;
using System.Text.RegularExpressions;
using PriraTor.Configuration.Models;
using System.Threading.Tasks;
using System.Threading;
using PriraTor.Desktop.Barcodes.UI;
using PriraTor.Desktop.Common;
using PriraTor.Core.Barcodes;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Settings.UI;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.IO;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Primitives.Extensions;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Common;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class BarcodePrinting_Form : FenveTia
    {
        /// <summary>
        /// Draws the barcode for current_barcode into Preview_ImageXView and also writes it to
        /// DEFAULT_IMAGE_NAME in the pictures folder. barcode_value only decides whether anything
        /// is drawn. The encoded text is built again from the value, suffix and checksum fields of
        /// current_barcode.
        /// </summary>
        private void DisplayBarcode(BarcodeDetails_Struct current_barcode, string barcode_value)
        {
            // Any exception is logged and nothing is shown to the user. The finally block still
            // restores viewer visibility, the cursor and the _displayingBarcode flag, so a failed
            // draw never leaves the form stuck in its busy state.
            try
            {
                // Stays true for the whole draw. Other code can read it to tell that the viewer is
                // being rebuilt.
                _displayingBarcode = true;
                FormUtil.SetWaitCursor(this);
                // The viewer stays hidden while its image is swapped. Whether it comes back is
                // decided by _previewOff in the finally block, not by the state it had before.
                Preview_ImageXView.Visible = false;
                // The old image is disposed first. An empty value, a failed CreateBarcode or an
                // exception therefore leaves the viewer empty, and ValidateAndDisplayBarcode reads
                // an empty viewer as failure.
                CloseViewedImage(Preview_ImageXView);
                if (!string.IsNullOrEmpty(barcode_value))
                {
                    // Copies every layout setting from the struct. The 2D fields are passed even
                    // for 1D types, and the encoding decides which ones apply.
                    var options = new CreateBarcodeOptions()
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

                    // A null header is treated as empty before placeholders are replaced, so
                    // Replace never receives null.
                    var replaced_header = _placeholderReplacer.Replace(current_barcode.BarcodeHeader?? string.Empty);

                    // The pattern is a verbatim string, so it matches a literal backslash followed
                    // by n, not a newline character. A header typed as Dept A\nBox 3 prints on two
                    // lines, Dept A and Box 3.
                    options.Header = replaced_header.Replace(@"\n", Environment.NewLine);

                    // CreateBarcode fills hd with a device-independent bitmap handle and message
                    // with the failure text. Both start empty so a failed call leaves nothing
                    // stale behind.
                    var hd = IntPtr.Zero;
                    var message = string.Empty;
                    // The barcode engine lives only for this one render and is disposed after the
                    // image has been taken from hd.
                    using (var barcodeXpress = BarcodeXpressFactory.Create(_logger))
                    {
                        if (BarcodeUtil.CreateBarcode(barcodeXpress, options, ref hd, ref message, _logger))
                        {
                            // The image is normally already null after CloseViewedImage. The
                            // null-conditional dispose guards the case where something was
                            // assigned in between.
                            Preview_ImageXView.Image?.Dispose();
                            // The final argument to FromHdib is passed as true, and the bitmap
                            // handle is not used again after this call.
                            Preview_ImageXView.Image = ImageX.FromHdib(ImagXpress_Control, hd, true);

                            // Uses a single-page Group 4 TIFF, a bilevel compression that fits
                            // black-and-white barcode images.
                            var save_options = new SaveOptions()
                            {
                                Format = ImageXFormat.Tiff,
                                Tiff =
                                {
                                    Compression = Compression.Group4,
                                    MultiPage = false
                                }
                            };

                            // The same fixed file name is overwritten on every successful draw, so
                            // it always holds the latest preview.
                            var default_filename = PathUtil.Combine(BarcodeUtil.PicturesPath(_appContext), DEFAULT_IMAGE_NAME);
                            Preview_ImageXView.Image.Save(default_filename,save_options);
                        }
                        else
                        {
                            // Shows the engine's own message. For example, a value that the chosen
                            // symbology rejects appears after the dash.
                            MessageBox.Show("Failed to create barcode - " + message);
                        }
                    }
                }
                else
                {
                    _logger.LogInformation("No Barcode value: Removing image");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.ToString());
            }
            finally
            {
                Preview_ImageXView.Visible = !_previewOff;
                FormUtil.SetDefaultCursor(this);
                _displayingBarcode = false;
            }
        }

        /// <summary>
        /// Disposes and detaches the viewer's image. A null control or an empty viewer is ignored,
        /// so it is safe to call repeatedly.
        /// </summary>
        private static void CloseViewedImage(ImageXView image_control)
        {
            if (image_control?.Image != null)
            {
                image_control.Image.Dispose();
                image_control.Image = null;
            }
        }

        /// <summary>
        /// True only when the 2D settings page is both present in the tab control's collection and
        /// reported visible by TabIsVisible. A page that exists but is hidden counts as 1D.
        /// </summary>
        private bool Using2DBarcode()
        {
            return (BarcodeSettings_TablessTabControl.TabPages.Contains(Settings2D_TabPage)) &&
                   (BarcodeSettings_TablessTabControl.TabIsVisible(Settings2D_TabPage));
        }

        /// <summary>
        /// Joins the three parts in the same order DisplayBarcode uses. A null part is treated as
        /// empty by string concatenation, so value INV, suffix 0042 and checksum 7 give INV00427.
        /// </summary>
        private string GetFullBarcodeValue(BarcodeDetails_Struct current_barcode)
        {
            return (current_barcode.BarcodeValue + current_barcode.BarcodeSuffix + current_barcode.Checksum);
        }

        /// <summary>
        /// Redraws only when _changesMade is set or force_update is true. In both cases it clears
        /// _changesMade afterwards. The result is whether the viewer holds an image now, so without
        /// a redraw it reports the state left by the last call.
        /// </summary>
        private bool ValidateAndDisplayBarcode(BarcodeDetails_Struct current_barcode,
            bool force_update)
        {
            // The single bar is a non-short-circuit OR. With bool operands it gives the same
            // result as ||.
            if (_changesMade | force_update)
            {
                // A checksum needs both a modulo and a weighting mask. If either is blank, the
                // checksum part is dropped before the value is built.
                if (string.IsNullOrEmpty(current_barcode.ModuloValue) ||
                    string.IsNullOrEmpty(current_barcode.ModuloWeightingMask))
                {
                    current_barcode.Checksum = string.Empty;
                }

                // An unknown type or a missing pattern falls back to .+, which needs at least one
                // character. An empty full value therefore fails and clears the viewer.
                var validation_string = BarcodeUtil.GetBarcodeTypeDetails(current_barcode.BarcodeType)?.ValidationString ?? ".+";

                var full_value = GetFullBarcodeValue(current_barcode);

                // IsMatch is unanchored unless the pattern itself anchors, so a pattern without ^
                // and $ only needs to match somewhere inside the value.
                if (Regex.IsMatch(full_value, validation_string))
                {
                    DisplayBarcode(current_barcode, GetFullBarcodeValue(current_barcode));
                    
                }
                else
                {
                    // An invalid value clears the previous image, so the return value is false.
                    CloseViewedImage(Preview_ImageXView);
                }
                _changesMade = false;
            }
            return Preview_ImageXView.Image != null;
        }

        /// <summary>
        /// Sets both flags to the opposite of _isLoading. Text written while the form is loading
        /// therefore resets them to false instead of leaving earlier values in place.
        /// </summary>
        private void HandleTextChangedEvent()
        {
            _changesMade = (!_isLoading);
            _unsavedChanges = (!_isLoading);
        }

        private void BarcodeValue_TextBox_TextChanged(object sender, EventArgs e)
        {
            // Checks the entry first, then recomputes the checksum from the new value, and only
            // then marks the change. The checksum text box changing on the way also runs
            // HandleTextChangedEvent.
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

        private void ChecksumValue_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }

        private void BarcodeHeader_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }

        /// <summary>
        /// Each change to the modulo first clears the old checksum, because it was computed with
        /// the previous modulo. A number that passes the range check, such as 10, triggers a new
        /// checksum. Text such as 40 or abc shows a warning and moves focus back to the box. Empty
        /// text skips all of this, but the edit is still marked as a change.
        /// </summary>
        private void ModuloValue_TextBox_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(ModuloValue_TextBox.Text))
            {
                ChecksumValue_TextBox.Text = string.Empty;

                Int32 new_value;
                // TryParse fails for non-numbers and for values outside the Int32 range, so both
                // cases reach the warning.
                if (Int32.TryParse(ModuloValue_TextBox.Text, out new_value) &&
                    (new_value.IsBetween(1, 36)))
                {
                    UpdateChecksum();
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser("Modulo value must be between 1 and 36.",
                       "Invalid Modulo - " + ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                    ModuloValue_TextBox.Focus();
                    
                }
            }
            HandleTextChangedEvent();
        }

        /// <summary>
        /// The weighting mask feeds the checksum, so it is recomputed before the change is
        /// recorded.
        /// </summary>
        private void WeightingMask_TextBox_TextChanged(object sender, EventArgs e)
        {
            UpdateChecksum();
            HandleTextChangedEvent();
        }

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

        private void AttachmentXOffset_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }

        private void AttachmentYOffset_TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleTextChangedEvent();
        }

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

        private void New_Button_Click(object sender, EventArgs e)
        {
            // An empty source name means a new template built from defaults, not a copy.
            AddBarcode(string.Empty);
        }

        /// <summary>
        /// Asks for a unique template name and adds a new or copied template to the configuration,
        /// then selects it and saves. A blank entry prompts again silently, and a name already in
        /// use shows a message and prompts again. Cancel ends the loop without changes.
        /// </summary>
        private void AddBarcode(string copy_from_name)
        {
            string barcode_name = string.Empty;

            if (!string.IsNullOrEmpty(copy_from_name))
            {
                // The counter is incremented before its first use, so the first suggestion for a
                // copy of Labels is Labels 2, then Labels 3, and so on until the name is free.
                long extension = 1;
                do
                {
                    extension++;
                    barcode_name = $"{copy_from_name} {extension}";
                } while (_appContext.AppConfig.BarcodePrintTemplates.ContainsName(barcode_name));
            }

            // Despite its name, this flag ends the loop when it becomes true. That happens after a
            // successful add or a cancel.
            var continue_prompting = false;
            do
            {
                // barcode_name is passed by reference, so after a rejected name the dialog opens
                // again showing what the user typed.
                if (global::PriraTor.Desktop.Dialogs.InputBox_Dialog.InputBox(@"Enter a new barcode name:",
                        @"Save barcode As", ref barcode_name) == DialogResult.OK)
                {
                    if (!string.IsNullOrWhiteSpace(barcode_name))
                    {
                        FormUtil.SetWaitCursor(this);
                        if (!_appContext.AppConfig.BarcodePrintTemplates.ContainsName(barcode_name))
                        {
                            // CloneAsNew gives the clone the new name. When copying, the source is
                            // looked up by name, so it must still exist in BarcodePrintTemplates.
                            var barcode_print_template = string.IsNullOrEmpty(copy_from_name)
                                ? new BarcodePrintTemplateConfiguration().CloneAsNew(barcode_name)
                                : _appContext.AppConfig.BarcodePrintTemplates[copy_from_name].CloneAsNew(barcode_name);

                            // If empty, initialise with the default printer:
                            if (string.IsNullOrEmpty(copy_from_name))
                            {
                                SetPrinterToDefault(barcode_print_template);
                            }

                            // Added before the combo box is refilled, so
                            // FillBarcodeProfilesComboBox can find and select the new name.
                            // Settings are saved after that.
                            _appContext.AppConfig.BarcodePrintTemplates.Add(barcode_print_template);

                            FillBarcodeProfilesComboBox(barcode_name);
                            SaveSettings();
                            continue_prompting = true;
                        }
                        else
                        {
                            MessageBox.Show("Barcode name " + barcode_name + " is already in use, try another name");
                        }

                        // Resets the cursor on both the success and the duplicate-name path. For a
                        // blank name the wait cursor was never set.
                        FormUtil.SetDefaultCursor(this);
                    }
                }
                else
                {
                    continue_prompting = true;
                }
            }
            while (!continue_prompting);
        }

        /// <summary>
        /// Stores the name of the printer that SelectPrinter returns without the dialog flag, and
        /// sets the printer number to -1. Any exception is logged and leaves the template's printer
        /// fields as they came from the clone.
        /// </summary>
        private void SetPrinterToDefault(BarcodePrintTemplateConfiguration barcode_print_template)
        {
            try
            {
                using (var print_pro = new PrintPro())
                {
                    // The PrintPro instance is unlocked through the licensing proxy before any
                    // printer call is made on it.
                    PriraTor.Core.Common.ExternalLicensingProxy.Instance.Unlock(print_pro);

                    var default_printer = Drarivan.PrintProSdk.Printer.SelectPrinter(print_pro);
                    barcode_print_template.BarcodePrinterName = default_printer.Name;
                }
                // Runs only after the name lookup succeeds, so a failed lookup changes neither
                // field.
                barcode_print_template.BarcodePrinterNumber = -1;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        private void Copy_Button_Click(object sender, EventArgs e)
        {
            CopyCurrentBarcode();
        }

        /// <summary>
        /// Uses the combo box text as the source template, so AddBarcode suggests a numbered copy
        /// of the shown template.
        /// </summary>
        private void CopyCurrentBarcode()
        {
            AddBarcode(Barcodes_ComboBox.Text);
        }

        private void Rename_Button_Click(object sender, EventArgs e)
        {
            var control_name = Barcodes_ComboBox.Text;
            // This rename guard compares against ApplicationConstants.DEFAULT_ITEM, while
            // DeleteBarcode compares against DEFAULT_BARCODE_NAME.
            if (control_name == ApplicationConstants.DEFAULT_ITEM)
            {
                LoggingNotification.LogWarningAndShowUser("You are not allowed to rename the default entry from the list.", string.Empty);
                return;
            }
            RenameBarcode(control_name);
        }

        /// <summary>
        /// PromptForNewName gets the existing names, so it can turn down a name that is already
        /// taken with the formatted message. It returns true only when a new name is accepted.
        /// </summary>
        private void RenameBarcode(string current_name)
        {
            var new_name = string.Empty;
            try
            {
                if (SettingsItemNameUIUtil.PromptForNewName("Enter a new name for this barcode",
                        "Rename Barcode As",
                        "The barcode name '{0}' is already in use. Please try another name.", current_name, ref new_name,
                        _appContext.AppConfig.BarcodePrintTemplates.Names, true))
                {
                    FormUtil.SetWaitCursor(this);
                    // Takes the template recorded as current in the configuration, not the one
                    // looked up by current_name. The two have to match for the rename to hit the
                    // selected template.
                    var barcode_print_template = _appContext.AppConfig.BarcodePrintTemplates[_appContext.AppConfig.CurrentBarcodePrintTemplateName];

                    // Order matters here. The name is updated first, and only then is the
                    // last-used name recorded, references are rewritten from old to new, the list
                    // is refilled and settings are saved.
                    _appContext.AppConfig.BarcodePrintTemplates.UpdateName(barcode_print_template, new_name);
                    SetLastBarcodeName();

                    // Other settings that refer to this barcode by its old name are rewritten. The
                    // template uid is passed along with both names.
                    ConfigurationReferenceRenamer.RenameBarcodeReferences(_appContext.AppConfig, current_name, new_name, barcode_print_template.Meta.Uid, _logger);

                    // Refilling the combo box fires change events. _isLoading makes
                    // HandleTextChangedEvent clear the change flags rather than set them.
                    _isLoading = true;
                    FillBarcodeProfilesComboBox(new_name);
                    _isLoading = false;

                    SaveSettings();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
            finally
            {
                FormUtil.SetDefaultCursor(this);
            }
        }

        private void Delete_Button_Click(object sender, EventArgs e)
        {
            DeleteBarcode();
        }

        /// <summary>
        /// Removes the selected template after a Yes/No confirmation and selects the default entry.
        /// The default entry itself cannot be deleted.
        /// </summary>
        private void DeleteBarcode()
        {
            var control_name = Barcodes_ComboBox.Text;
            if (control_name != DEFAULT_BARCODE_NAME)
            {
                if (MessageBox.Show("Are you sure you want to delete Barcode '" + control_name + "'", "Are you sure?",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // The indexer looks the template up by the combo box text before Remove is
                    // called, so the text must name an existing template.
                    _appContext.AppConfig.BarcodePrintTemplates.Remove(_appContext.AppConfig.BarcodePrintTemplates[control_name]);

                    FillBarcodeProfilesComboBox(DEFAULT_BARCODE_NAME);
                }
            }
            else
            {
                MessageBox.Show("You are not allowed to delete the default entry from the list", "Cannot Delete",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void BrowseForBarcodePrinter_Button_Click(object sender, EventArgs e)
        {
            BrowseForPrinter();
        }

        /// <summary>
        /// Lets the user pick a printer. Only a non-null result is written into the printer text
        /// box, and that write fires its TextChanged handler, which marks the form as changed.
        /// </summary>
        private void BrowseForPrinter()
        {
            try
            {
                FormUtil.SetWaitCursor(this);
                using (PrintPro printpro_control = new PrintPro())
                {
                    PriraTor.Core.Common.ExternalLicensingProxy.Instance.Unlock(printpro_control);
                    var printer_dialog = Drarivan.PrintProSdk.Printer.SelectPrinter(printpro_control, true);
                    if (printer_dialog != null)
                    {
                        BarcodePrinter_TextBox.Text = printer_dialog.Name;
                    }
                }
            }
            finally
            {
                FormUtil.SetDefaultCursor(this);
            }
        }

        private void Attach_Button_Click(object sender, EventArgs e)
        {
            AttachBarcode();
        }

        /// <summary>
        /// Forces a fresh draw and checks the offsets. It then saves the image under a numbered
        /// name that is not yet taken, stores the path, the annotated flag and the offset in
        /// fields, and closes the dialog with OK.
        /// </summary>
        private void AttachBarcode()
        {
            if (ValidateAndDisplayBarcode(GetCurrentBarcodeDetails(), true))
            {
                // GetCurrentBarcodeDetails has set blank offsets to 0; any other non-number stops
                // the attach before the file is written.
                int x_offset, y_offset;
                if (!int.TryParse(AttachmentXOffset_TextBox.Text, out x_offset) ||
                    !int.TryParse(AttachmentYOffset_TextBox.Text, out y_offset))
                {
                    LoggingNotification.LogWarningAndShowUser("Attachment offsets must be whole numbers.", string.Empty);
                    return;
                }
                var save_options = new SaveOptions()
                {
                    Format = ImageXFormat.Tiff,
                    Tiff =
                    {
                        Compression = Compression.Group4
                    }
                };
                // Looks for the first free suffix starting at 1. If _1 and _2 already exist, the
                // image is written to _3, so earlier attachments are never overwritten.
                int index = 1;
                while (File.Exists(PathUtil.Combine(BarcodeUtil.PicturesPath(_appContext), $"{DEFAULT_IMAGE_NAME}_{index}")))
                {
                    index++;
                }

                var default_filename = PathUtil.Combine(BarcodeUtil.PicturesPath(_appContext), $"{DEFAULT_IMAGE_NAME}_{index}");
                // The image is saved without the MultiPage setting that DisplayBarcode uses, so
                // only compression is set here.
                Preview_ImageXView.Image.Save(default_filename, save_options);

                _barcodeImagePath = default_filename;
                _barcodeAnnotated = true;
                _barcodeOffset = new Point();
                // The offsets were checked as whole numbers above.
                _barcodeOffset.X = x_offset;
                _barcodeOffset.Y = y_offset;
                // Setting DialogResult on a form shown modally closes it anyway. The explicit
                // Close also covers a form that was not shown modally.
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                LoggingNotification.LogErrorAndShowUser("The barcode could not be attached (no image in viewer)",
                    string.Empty);
            }
        }

        private void Print_Button_Click(object sender, EventArgs e)
        {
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
        /// Prints current_barcode Copies times on the printer named in the text box. If that
        /// printer is not found, the printer dialog is shown. Each copy is drawn again from the
        /// struct, because PrintBarcodeImage can advance the suffix by reference when Increment is
        /// set. For example, suffix 0041 with three copies prints 0041, 0042 and 0043 if the helper
        /// adds one each time.
        /// </summary>
        private void PrintBarcode(BarcodeDetails_Struct current_barcode, bool update_interface)
        {
            try
            {
                FormUtil.SetWaitCursor(this);
                // The whole form is disabled while printing, so no other action can change the
                // viewer or the settings mid-run. The finally block enables it again.
                Enabled = false;
                

                using(var print_pro_control = new PrintPro())
                {
                    PriraTor.Core.Common.ExternalLicensingProxy.Instance.Unlock(print_pro_control);
                    // A name that cannot be resolved falls back to the interactive dialog.
                    // Cancelling there returns null, and the return still passes through the
                    // finally block.
                    var printer = Drarivan.PrintProSdk.Printer.SelectPrinter(print_pro_control, BarcodePrinter_TextBox.Text) ?? Drarivan.PrintProSdk.Printer.SelectPrinter(print_pro_control, true);
                    if (printer == null)
                    {
                        _logger.LogInformation("User cancelled printer selection or no printer found"); 
                        return;
                    }

                    // PrintVertically true maps to Portrait and false maps to Landscape.
                    printer.Orientation = (current_barcode.PrintVertically) ? Drarivan.PrintProSdk.Orientation.Portrait : Drarivan.PrintProSdk.Orientation.Landscape;

                    for (int barcode_copy = 0; barcode_copy < current_barcode.Copies; barcode_copy++)
                    {
                        // The forced redraw makes the viewer match the suffix that the previous
                        // copy produced. If validation fails, a warning is shown for that copy and
                        // the loop goes on to the next.
                        if (ValidateAndDisplayBarcode(current_barcode, true))
                        {
                            // The bitmap is a separate object from the viewer's image and is
                            // disposed in the finally block after each copy.
                            var bitmap  = Preview_ImageXView.Image.ToBitmap(false);
                            try
                            {
                                var label_height = bitmap.Height;
                                var label_width = bitmap.Width;

                                // Calculate label size so it fits on the page. Take a proportion of the page width as defined by the user
                                var size = BarcodeUtil.ApplyBarcodeAutoSizing(printer, bitmap, current_barcode.PercentWidthOfPage, _logger);
                                label_height = size.Height;
                                label_width = size.Width;

                                _logger.LogInformation($"Printing copy: {barcode_copy + 1}");

                                // The title is reset before the copy counter is appended. Without
                                // the reset, each copy would add another suffix, as in Title -
                                // Copy 1 of 3 - Copy 2 of 3.
                                ResetFormTitle();
                                Text = $@"{Text} - Copy {barcode_copy + 1} of {current_barcode.Copies}";

                                var barcode_suffix = current_barcode.BarcodeSuffix;
                                if (barcode_copy < current_barcode.Copies)
                                {
                                    bitmap.PrintBarcodeImage(printer, ref barcode_suffix, current_barcode.Increment,
                                        current_barcode.FormFeed, current_barcode.DelayPrinting,
                                        current_barcode.DelayValue, label_height, label_width,
                                        current_barcode.PrinterXOffset, current_barcode.PrinterYOffset,
                                        _logger);
                                }

                                // Writes the possibly advanced suffix back to the struct, so the
                                // next copy's redraw and the final redraw use it.
                                current_barcode.BarcodeSuffix = barcode_suffix;
                            }
                            finally
                            {
                                bitmap?.Dispose();
                            }

                            if (update_interface)
                            {
                                // Writing the text box also runs its TextChanged handler, which
                                // checks the entry, updates the checksum and marks the change.
                                // Refresh repaints at once, because this loop does not return to
                                // the message loop between copies.
                                BarcodePart2_TextBox.Text = current_barcode.BarcodeSuffix;
                                BarcodePart2_TextBox.Refresh();
                            }
                        }
                        else
                        {
                            LoggingNotification.LogWarningAndShowUser("No barcode has been defined. Please check that valid barcode values have been used.", string.Empty);
                        }
                    }
                    // One last forced redraw leaves the preview showing the barcode for the suffix
                    // after the final copy.
                    ValidateAndDisplayBarcode(current_barcode, true);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
            finally
            {
                ResetFormTitle();
                Enabled = true;
                FormUtil.SetDefaultCursor(this);
            }
        }

        private void ResetFormTitle()
        {
            Text = ApplicationInstance.ApplicationInfo.ApplicationName + @" - Barcode Printing";
        }
        
        private void Coversheet_Button_Click(object sender, EventArgs e)
        {
            // Without increment, the coversheet form opens once. With increment, the user chooses
            // to preview each coversheet (Yes), print them all at once (No) or do nothing
            // (Cancel).
            if (!Increment_CheckBox.Checked)
            {
                ShowCoversheetForm();
            }
            else
            {
                var increment_dialog = MessageBox.Show(
                    "Increment barcode has been selected. Do you want to preview each coversheet before printing?", string.Empty,
                    MessageBoxButtons.YesNoCancel);

                if (increment_dialog != DialogResult.Cancel)
                {
                    var show_coversheet_forms = increment_dialog == DialogResult.Yes;

                    using (var coversheet_printing_form = new CoversheetPrinting_Form(_appContext, _logger))
                    {
                        var barcode_print_template = _appContext.AppConfig.BarcodePrintTemplates[Barcodes_ComboBox.Text];

                        if (show_coversheet_forms)
                        {
                            // For each of BarcodePrinterCopies copies, the form is shown, the
                            // template suffix is advanced and the settings are saved. The suffix
                            // is therefore persisted before the next form opens by template name.
                            for (int count = 1; count <= barcode_print_template.BarcodePrinterCopies; count++)
                            {
                                coversheet_printing_form.ShowCoversheetPrintingForm(this, Barcodes_ComboBox.Text);
                                barcode_print_template.BarcodeSuffix = BarcodeUtil.IncrementBarcodeSuffix(barcode_print_template.BarcodeSuffix);
                                SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
                            }
                        }
                        else
                        {
                            // The no-preview path hands the template, the copy count and the
                            // printer text to QuickPrintCoversheet in a single call.
                            coversheet_printing_form.QuickPrintCoversheet(this, Barcodes_ComboBox.Text, barcode_print_template, barcode_print_template.BarcodePrinterCopies, BarcodePrinter_TextBox.Text);
                        }

                        // The suffix from the template is copied back into the text box. The next
                        // steps repeat what the suffix TextChanged handler does, and the preview
                        // is then refreshed to show the new value.
                        BarcodePart2_TextBox.Text = barcode_print_template.BarcodeSuffix;

                        TestForValidEntry(BarcodePart2_TextBox);
                        UpdateChecksum();
                        HandleTextChangedEvent();
                        RefreshBarcodePreview();
                    }
                }
            }
        }

        private void ShowCoversheetForm()
        {
            try
            {
                // Pending edits are saved before the coversheet form opens, because that form
                // receives only the template name.
                if (_unsavedChanges)
                {
                    SaveSettings();
                }
                FormUtil.SetWaitCursor(this);
                using (var coversheet_printing_form = new CoversheetPrinting_Form(_appContext, _logger))
                {
                    coversheet_printing_form.ShowCoversheetPrintingForm(this, Barcodes_ComboBox.Text);
                }
            }
            finally
            {
                FormUtil.SetDefaultCursor(this);
            }
        }

        private void ExportImage_Button_Click(object sender, EventArgs e)
        {
            ExportBarcodeImage();
        }

        /// <summary>
        /// Asks for a file name and forces a fresh draw, then writes the image to the chosen file
        /// and also over the default preview file. The dialog's result is not checked; an empty
        /// FileName is what stops the export.
        /// </summary>
        private void ExportBarcodeImage()
        {
            try
            {
                FormUtil.SetWaitCursor(this);
                using (var dialog = new SaveFileDialog())
                {
                    dialog.InitialDirectory = _lastSaveLocation;
                    dialog.Filter = @"tif files (*.tif)|*.tif|bitmap files (*.bmp)|*.bmp|All files (*.*)|*.*";
                    dialog.FilterIndex = 1;
                    dialog.Title = @"Save Barcode Image";
                    dialog.ShowDialog();
                    if (!string.IsNullOrEmpty(dialog.FileName))
                    {
                        var save_options = new SaveOptions();
                        // Only the bitmap filter (index 2) saves as BMP. The TIFF filter and All
                        // files both save as Group 4 TIFF, whatever extension was typed.
                        if (dialog.FilterIndex == 2)
                        {
                            save_options.Format = ImageXFormat.Bmp;
                        }
                        else
                        {
                            save_options.Format = ImageXFormat.Tiff;
                            save_options.Tiff.Compression = Compression.Group4;
                        }
                        // Validate and display in the viewer too
                        if (ValidateAndDisplayBarcode(GetCurrentBarcodeDetails(), true))
                        {
                            // The folder is remembered only after a successful draw, so a failed
                            // export does not change the next starting folder.
                            _lastSaveLocation = Path.GetDirectoryName(dialog.FileName);
                            Preview_ImageXView.Image.Save(dialog.FileName, save_options);
                            // Save the preview one as well
                            Preview_ImageXView.Image.Save(PathUtil.Combine(BarcodeUtil.PicturesPath(_appContext), DEFAULT_IMAGE_NAME), save_options);
                        }
                        else
                        {
                            LoggingNotification.LogErrorAndShowUser("Unable to create barcode image. Export aborted.",
                                string.Empty);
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
        /// An async void handler is needed for the event signature. Import catches its own
        /// exceptions, so none escape to the UI thread from here.
        /// </summary>
        private async void Import_Button_Click(object sender, EventArgs e)
        {
            await Import(false, CancellationToken.None);
        }

        /// <summary>
        /// When auto_importing is false, the user picks the import action in a dialog. When it is
        /// true, the template's last action is reused and treated as confirmed. The chosen action
        /// is stored back on the template, and settings are saved unless the action is None. The
        /// import runs only when the result is Import. An auto import closes the form when it
        /// finishes.
        /// </summary>
        private async Task Import(bool auto_importing, CancellationToken cancellation_token)
        {
            using (var import_type_dialog = new BarcodeImportAction_Dialog(_appContext, _logger))
            {
                var barcode_print_template = _appContext.AppConfig.BarcodePrintTemplates.ItemOrNullByName(_currentBarcode);

                // Starts as Cancel, so an exception raised before the dialog returns can never
                // lead to an import.
                var result = BarcodeImportAction_Dialog.ImportFormResult.Cancel;
                try
                {
                    Enabled = false;
                    Preview_ImageXView.Visible = false;

                    var action = barcode_print_template.LastImportAction;
                    if (!auto_importing)
                    {
                        _logger.LogInformation("Showing Import Action dialog");

                        action =
                            import_type_dialog.ShowBarcodeImportActionDialog(
                                this, action,
                                barcode_print_template, ref result);
                    }
                    else
                    {
                        result = BarcodeImportAction_Dialog.ImportFormResult.Import;
                    }

                    barcode_print_template.LastImportAction = action;
                    if (action != BarcodeImportActions.None)
                    {
                        SaveSettings();
                        if (result == BarcodeImportAction_Dialog.ImportFormResult.Import)
                        {
                            SetLastBarcodeName();
                            await ImportBarcodes(action, cancellation_token);
                            // The import may change the current template name in the
                            // configuration. If that name is empty, the combo box falls back to
                            // the default entry.
                            Barcodes_ComboBox.Text = _appContext.AppConfig.CurrentBarcodePrintTemplateName;

                            if (string.IsNullOrEmpty(Barcodes_ComboBox.Text))
                            {
                                Barcodes_ComboBox.Text = DEFAULT_BARCODE_NAME;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, ex.ToString());
                }
                finally
                {
                    Enabled = true;
                    Preview_ImageXView.Visible = !_previewOff;
                    if (auto_importing)
                    {
                        Close();
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns the first name BarcodeN, counting from 1, that the combo box does not already
        /// contain. With Barcode1 and Barcode2 listed, it returns Barcode3.
        /// </summary>
        private string CreateBarcodeName()
        {
            string barcode_name;
            int counter = 0;

            do
            {
                counter++;
                barcode_name = $"Barcode{counter}";
            } while (Barcodes_ComboBox.Items.Contains(barcode_name));

            return barcode_name;
        }
    }
}
