/*
 * Builds and prints a barcode coversheet. A template TIFF is loaded into the preview viewer,
 * barcodes generated from the configured print templates are stamped onto it, and the result is
 * printed through the print control. The running pixel row _topPosition and the list of added
 * templates are shared state. Reset, a margin change or quick-print reprocessing reloads the blank
 * sheet, sets that row back to zero and, except for Reset, re-attaches barcodes. SetupForm must
 * run first, because it creates the barcode engine, unlocks the imaging and printing controls, and
 * loads the sheet that every later step draws on. In quick-print mode the form is never shown, and
 * the same setup then drives unattended printing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using Drarivan.BarcodeXpressSdk;
using Drarivan.ImagXpressSdk;
using Drarivan.PrintProSdk;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Barcodes;
using PriraTor.Core.Common;
using PriraTor.Core.Images;
using PriraTor.Core.Documents.ImportRendering.Images;
using PriraTor.Core.Printing;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Properties;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Configuration.Models;
using PriraTor.Images;
using PriraTor.Images.Drarivan;
using PriraTor.IO;
using PriraTor.Windows.WinForms.Controls;
using AppContext = PriraTor.Core.Common.AppContext;
using Size = System.Windows.Size;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class CoversheetPrinting_Form : FenveTia
    {
        /// <summary>
        /// Templates that were attached successfully, in the order they were added; RedrawBarcodes
        /// replays this list after the blank sheet is reloaded.
        /// </summary>
        private List<BarcodePrintTemplateConfiguration> _addedBarcodePrintTemplates;
        private BarcodeXpress _barcodeXpress;
        private string _defaultBarcode;
        /// <summary>
        /// Chooses between the interactive dialog and unattended printing in
        /// ShowCoversheetPrintingFormCommon.
        /// </summary>
        private bool _quickPrintMode;
        private Printer _printer;

        /// <summary>
        /// Static, so the flag is shared by every instance of this form, not held per dialog.
        /// </summary>
        private static bool _isPrinting;
        /// <summary>
        /// Pixel row where the next barcode's top edge goes. Zero means no barcode is placed yet,
        /// so AttachBarcode derives the row from the top margin setting.
        /// </summary>
        private int _topPosition;

        private BarcodePrintTemplateConfiguration _quickBarcodePrintTemplate;
        private int _quickPrintCopies;
        private string _quickPrintPrinterName;

        /// <summary>
        /// Vertical gap left below each barcode and kept clear at the bottom of the page.
        /// </summary>
        private const double MARGIN_BOTTOM_INCHES = 0.6;
        /// <summary>
        /// Each zoom step multiplies or divides the current zoom by this, so steps are geometric
        /// rather than fixed increments.
        /// </summary>
        private const double ZOOM_FACTOR = 0.9;
        private const string DEFAULT_COVERSHEET_NAME = "PriratorCoversheet.tif";
        private const string CURRENT_COVERSHEET_NAME = "recent_coversheet.tif";

        public CoversheetPrinting_Form(AppContext app_context, ILogger logger)
            : base(app_context, logger)
        {
            InitializeComponent();
        }

        private void AddBarcode_Button_Click(object sender, EventArgs e)
        {
            AddBarcode();
        }

        /// <summary>
        /// Writes the current margin control values back to the application config before closing,
        /// so they carry over to the next session.
        /// </summary>
        private void Close_Button_Click(object sender, EventArgs e)
        {
            _appContext.AppConfig.CoversheetBarcodeLeftMarginInches = Convert.ToDouble(LeftMargin_NumericUpDown.Value);
            _appContext.AppConfig.CoversheetBarcodeTopMarginInches = Convert.ToDouble(TopMargin_NumericUpDown.Value);
            Close();
        }

        private void Print_Button_Click(object sender, EventArgs e)
        {
            // Passing true shows the printer selection dialog on every manual print; the empty
            // name means no printer is forced by name.
            Print(true, string.Empty);
        }

        private void Reset_Button_Click(object sender, EventArgs e)
        {
            Reset();
        }

        /// <summary>
        /// Adds the template currently selected in the combo box to the sheet below any earlier
        /// barcodes. On success it records the template and saves the sheet to the recent
        /// coversheet file.
        /// </summary>
        private void AddBarcode()
        {
            try
            {
                // Drawing and the wait cursor are restored in the finally block, so an early
                // return or an exception still leaves the viewer drawing.
                Main_ImageXView.SuspendDrawing();
                FormUtil.SetWaitCursor(this);
                _logger.LogInformation("Adding Barcode to Coversheet");

                // The indexer is keyed by the combo box text, which FillComboBoxes fills from the
                // same template names.
                var barcode_print_template = _appContext.AppConfig.BarcodePrintTemplates[Barcodes_ComboBox.Text];

                // Templates without a base value produce no barcode; this returns before anything
                // is attached or saved.
                if (string.IsNullOrEmpty(barcode_print_template.BarcodeValue))
                {
                    _logger.LogInformation("Skipping add barcode, a valid value is required");
                    return;
                }

                // Width carries the left margin and Height the top margin, both in inches;
                // AttachBarcode converts them to pixels using the sheet resolution.
                var location_offset_in_inches = new Size(
                    _appContext.AppConfig.CoversheetBarcodeLeftMarginInches,
                    _appContext.AppConfig.CoversheetBarcodeTopMarginInches
                    );

                var success = AttachBarcode(barcode_print_template, location_offset_in_inches, out var error_message);

                if (success)
                {
                    _addedBarcodePrintTemplates.Add(barcode_print_template);
                    SaveToRecentCoversheetFile();
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser(error_message, "Add Barcode Error");
                }
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, exception.ToString());
            }
            finally
            {
                Main_ImageXView.ResumeDrawing();
                FormUtil.SetDefaultCursor(this);
            }
        }

        /// <summary>
        /// Rebuilds the preview from the blank sheet, with every barcode added so far, at the
        /// current margins; the margin controls call it after a change.
        /// </summary>
        private void RedrawBarcodes()
        {
            try
            {
                Main_ImageXView.SuspendDrawing();
                FormUtil.SetWaitCursor(this);

                _logger.LogInformation("Redrawing barcodes on the Coversheet");

                // Resets _topPosition to zero, so the first replayed barcode starts again at the
                // top margin.
                LoadEmptyCoversheet();

                var location_offset_in_inches = new Size(
                    _appContext.AppConfig.CoversheetBarcodeLeftMarginInches,
                    _appContext.AppConfig.CoversheetBarcodeTopMarginInches
                    );

                AttachBarcodes(_addedBarcodePrintTemplates, location_offset_in_inches);
                SaveToRecentCoversheetFile();
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, exception.ToString());
            }
            finally
            {
                Main_ImageXView.ResumeDrawing();
                FormUtil.SetDefaultCursor(this);
            }
        }

        /// <summary>
        /// Attaches templates in list order and stops at the first failure, showing its message, so
        /// later templates are not tried once space runs out.
        /// </summary>
        private void AttachBarcodes(IList<BarcodePrintTemplateConfiguration> barcode_print_templates, Size location_offset_in_inches)
        {
            foreach (var barcode_print_template in barcode_print_templates)
            {
                var success = AttachBarcode(barcode_print_template, location_offset_in_inches, out var error_message);

                if (!success)
                {
                    LoggingNotification.LogWarningAndShowUser(error_message, "Add Barcode Error");
                    break;
                }
            }
        }

        /// <summary>
        /// Creates one barcode image, scales it to the sheet resolution and merges it at the left
        /// margin and the current _topPosition. It then moves _topPosition down past the barcode
        /// plus the bottom gap. It returns false with a message if creation fails, the barcode
        /// would run into the bottom gap, or an exception occurs.
        /// </summary>
        private bool AttachBarcode(BarcodePrintTemplateConfiguration barcode_print_template, Size location_offset_in_inches, out string error_message)
        {
            var success = true;
            var barcode_hdib = IntPtr.Zero;
            ImageX barcode_image = null;
            error_message = string.Empty;

            try
            {

                _logger.LogDebug("Creating barcode image for profile: " + barcode_print_template.Name);
                success = CreateBarcode(barcode_print_template, out barcode_hdib, out error_message);

                if (success)
                {
                    // With takeOwnership set, the native handle belongs to the image object, so
                    // disposing barcode_image in the finally block also frees it.
                    barcode_image = ImageX.FromHdib(ImagXpress_Control, barcode_hdib, takeOwnership: true);

                    var coversheet_image_info = Main_ImageXView.Image.GetImageInfo(_logger);
                    var barcode_image_info = barcode_image.GetImageInfo(_logger);

                    // Example: a 1.5 inch top margin on a 300 dpi sheet gives a first row of 450
                    // pixels.
                    if (_topPosition == 0)
                    {
                        _topPosition = Convert.ToInt32(location_offset_in_inches.Height * coversheet_image_info.ResolutionY);
                    }

                    // The barcode is scaled by the ratio of sheet to barcode resolution. A 400
                    // pixel wide barcode at 150 dpi on a 300 dpi sheet becomes 800 pixels wide, so
                    // it keeps its physical size.
                    var barcode_image_resized_width = Convert.ToInt32(barcode_image.Width * (coversheet_image_info.ResolutionX / barcode_image_info.ResolutionX));
                    var barcode_image_resized_height = Convert.ToInt32(barcode_image.Height * (coversheet_image_info.ResolutionY / barcode_image_info.ResolutionY));

                    // Despite its name, this is the left edge of the drawing area: the left margin
                    // in inches times the horizontal resolution.
                    var right_position = Convert.ToInt32(location_offset_in_inches.Width * coversheet_image_info.ResolutionX);
                    var bottom_margin_in_pixels = Convert.ToInt32(MARGIN_BOTTOM_INCHES * coversheet_image_info.ResolutionY);

                    var draw_rectangle = new Rectangle(right_position, _topPosition, barcode_image_resized_width, barcode_image_resized_height);

                    // On an 11 inch page at 300 dpi (3300 rows), the 0.6 inch gap is 180 rows, so
                    // the barcode must end at or above row 3120.
                    if (draw_rectangle.Bottom <= coversheet_image_info.ImageHeight - bottom_margin_in_pixels)
                    {
                        _logger.LogInformation("Attaching barcode image");
#pragma warning disable SA1312
                        using (var _processor = new Processor(ImagXpress_Control, Main_ImageXView.Image))
#pragma warning restore SA1312
                        {
                            _processor.SetArea(draw_rectangle);
                            // The processor's area was set to the target rectangle, so the merge
                            // lands there; the area is switched off afterwards so later operations
                            // cover the whole image.
                            _processor.Merge(ref barcode_image, MergeSize.OnlyIfLarger, MergeStyle.Normal, false, Color.White, 100, 0);
                            _processor.EnableArea = false;

                            // Images deeper than 24 bits per pixel after the merge are reduced to
                            // 24 bit with no dithering.
                            if (Main_ImageXView.Image.BitsPerPixel > 24)
                            {
                                _processor.ColorDepth(24, PaletteType.Optimized, DitherType.None);
                            }
                        }

                        // Example: row 450, a 300 pixel tall barcode and a 180 pixel gap put the
                        // next barcode at row 930.
                        _topPosition = _topPosition + barcode_image_resized_height + bottom_margin_in_pixels;
                    }
                    else
                    {
                        error_message = "Unable to add barcode, not enough space available.";
                        success = false;
                    }
                }
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, exception.ToString());
                error_message = exception.Message;
                success = false;
            }
            finally
            {
                barcode_image?.Dispose();
            }

            return success;
        }

        /// <summary>
        /// Saves the current preview as a TIFF. The save options start from a fallback TIFF set and
        /// are narrowed by the bit depth of the current image.
        /// </summary>
        private void SaveToRecentCoversheetFile()
        {
            var coversheet_save_options = ImageDocumentRenderUtil.FallbackImageSaveOptions(ImageXFormat.Tiff)
                .SelectSaveOptions(new BitDepthForSaving(Main_ImageXView.Image).Query());

            var current_coversheet_path = PathUtil.Combine(BarcodeUtil.PicturesPath(_appContext), CURRENT_COVERSHEET_NAME);
            Main_ImageXView.Image.Save(current_coversheet_path, coversheet_save_options);
        }

        /// <summary>
        /// The encoded value is the base value plus the suffix, optionally followed by a check
        /// digit. On success barcode_hdib holds a native image handle that the caller must take
        /// over.
        /// </summary>
        private bool CreateBarcode(BarcodePrintTemplateConfiguration barcode_print_template, out IntPtr barcode_hdib, out string error_message)
        {
            var success = false;
            barcode_hdib = IntPtr.Zero;
            error_message = string.Empty;

            try
            {
                var barcode_value = barcode_print_template.BarcodeValue + barcode_print_template.BarcodeSuffix;

                if (!string.IsNullOrWhiteSpace(barcode_print_template.ModuloValue))
                {
                    // A modulo value that is set but does not parse as an integer falls back to
                    // modulus 11 rather than skipping the checksum.
                    if (!int.TryParse(barcode_print_template.ModuloValue, out var parsed_modulo_value))
                    {
                        parsed_modulo_value = 11;
                    }

                    // The checksum is computed over value plus suffix and appended to that same
                    // string, so the suffix is covered by it.
                    barcode_value += ChecksumUtil.GetChecksum(ChecksumValidationTypes.Barcode, barcode_value, parsed_modulo_value, barcode_print_template.ModuloWeightingMask);
                }

                var barcode_creation_args = barcode_print_template.CreateOptionsFromBarcode(barcode_value);
                barcode_creation_args.IncludeText2D = true;

                success = BarcodeUtil.CreateBarcode(_barcodeXpress, barcode_creation_args, ref barcode_hdib, ref error_message, _logger);

            }
            catch (Exception exception)
            {
                _logger.LogError(exception, exception.ToString());
                error_message = exception.Message;
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Lists the configured template names, then selects the caller's default barcode if
        /// present. The combo box is Sorted, so list order follows the names, not the config order.
        /// </summary>
        private void FillComboBoxes()
        {
            FormUtil.FillComboBox(Barcodes_ComboBox, _appContext.AppConfig.BarcodePrintTemplates.Names, true, false);
            FormUtil.SafeComboBoxTextSelect(Barcodes_ComboBox, _defaultBarcode, -1);
        }

        /// <summary>
        /// Sends the current preview image to a printer as one page. It uses the dialog-chosen
        /// printer, the previously chosen one, or the one named by printer_name, which takes
        /// precedence when given. Nothing is printed if no printer results.
        /// </summary>
        private void Print(bool show_dialog, string printer_name)
        {
            try
            {
                _isPrinting = true;

                while (_isPrinting)
                {
                    Task.Delay(100).Wait();

                    _logger.LogInformation("Print: Getting printing parameters");

                    // A stored printer is reused unless a dialog is requested; with show_dialog
                    // false and no stored printer, SelectPrinter is still asked for one.
                    if (_printer == null || show_dialog)
                    {
                        _printer = Printer.SelectPrinter(PrintPro_Control, show_dialog);
                    }

                    if (!string.IsNullOrEmpty(printer_name))
                    {
                        _printer = Printer.SelectPrinter(PrintPro_Control, printer_name);
                    }

                    if (_printer != null)
                    {
                        _printer.Collate = false;

                        using (var print_job = new PrintJob(_printer, ApplicationInstance.ApplicationInfo.ApplicationName + " Barcode Coversheet"))
                        {
                            _logger.LogInformation("Print: Printing page(s)");
                            print_job.PrintPageDIB(Main_ImageXView.Image.ToHdib(false), _logger);
                            print_job.Finish();
                        }
                    }

                    _isPrinting = false;
                }
            }
            catch (Exception exception)
            {
                _isPrinting = false;
                _logger.LogError(exception, exception.ToString());
            }
        }

        /// <summary>
        /// Loads the blank template sheet from the pictures folder into the viewer. If the file is
        /// missing it only warns the user, and the viewer keeps whatever image it had.
        /// </summary>
        private void LoadCoversheetImage()
        {
            try
            {
                if (File.Exists(PathUtil.Combine(BarcodeUtil.PicturesPath(_appContext), DEFAULT_COVERSHEET_NAME)))
                {
                    _logger.LogInformation("Using default Coversheet");
                    Main_ImageXView.Image = ImageX.FromFile(ImagXpress_Control,
                        PathUtil.Combine(BarcodeUtil.PicturesPath(_appContext), DEFAULT_COVERSHEET_NAME));
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser(
                        "Coversheet file not found. (Search failed for file at: " + PathUtil.Combine(BarcodeUtil.PicturesPath(_appContext), DEFAULT_COVERSHEET_NAME) + ")");
                }
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, exception.ToString());
            }
        }

        /// <summary>
        /// Prints the given number of copies to the named printer. When the template increments its
        /// suffix, each copy is followed by bumping the suffix, saving the settings and rebuilding
        /// the sheet, so the next copy carries the next barcode value.
        /// </summary>
        public void QuickPrint(BarcodePrintTemplateConfiguration barcode_print_template, int copies, string printer_name)
        {
            try
            {
                _logger.LogInformation("Setting printer to " + printer_name);
                _printer = Printer.SelectPrinter(PrintPro_Control, printer_name);
                _logger.LogInformation("Printer set to " + _printer.Name);

                _logger.LogInformation(string.Format("Quick Print: Printing {0} copies", copies));

                for (var i = 0; i < copies; i++)
                {
                    if (i > 1)
                    {
                        Task.Delay(3000).Wait();
                    }

                    Print(false, printer_name);

                    if (barcode_print_template.BarcodeIncrementSuffix)
                    {
                        // The suffix is changed on the template object itself and then persisted,
                        // so the new value survives into later sessions.
                        barcode_print_template.BarcodeSuffix = BarcodeUtil.IncrementBarcodeSuffix(barcode_print_template.BarcodeSuffix);
                        SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

                        // Zeroing the row and reloading the blank sheet makes the rebuilt copy
                        // hold only the newly added barcode; AddBarcode takes its template from
                        // the combo box selection.
                        _topPosition = 0;
                        CloseViewedImage(Main_ImageXView);
                        LoadCoversheetImage();
                        AddBarcode();
                    }
                }
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, exception.ToString());
            }
        }

        /// <summary>
        /// Forgets every added barcode and restores the blank sheet at a fixed one-third zoom. On
        /// failure the viewer is emptied.
        /// </summary>
        private void Reset()
        {
            try
            {
                _addedBarcodePrintTemplates = new List<BarcodePrintTemplateConfiguration>();

                LoadEmptyCoversheet();
                Main_ImageXView.ZoomFactor = 0.33;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, exception.ToString());
                Main_ImageXView.Image = null;
            }
        }

        /// <summary>
        /// Deletes the saved recent coversheet and reloads the blank template, leaving no barcodes
        /// on screen or on disk. File.Delete does not throw when the file is already absent.
        /// </summary>
        private void LoadEmptyCoversheet()
        {
            _topPosition = 0;

            File.Delete(PathUtil.Combine(BarcodeUtil.PicturesPath(_appContext), CURRENT_COVERSHEET_NAME));

            CloseViewedImage(Main_ImageXView);
            LoadCoversheetImage();
        }

        /// <summary>
        /// Disposes the viewer's image before clearing the reference, so the image is not left
        /// undisposed when replaced; null viewers and empty viewers are ignored.
        /// </summary>
        private static void CloseViewedImage(ImageXView image_control)
        {
            if (image_control?.Image != null)
            {
                image_control.Image.Dispose();
                image_control.Image = null;
            }
        }

        public DialogResult ShowCoversheetPrintingForm(IWin32Window owner, string default_barcode)
        {
            _quickPrintMode = false;
            return ShowCoversheetPrintingFormCommon(owner, default_barcode);
        }

        /// <summary>
        /// Stores the quick-print arguments in fields because the common path reads them there
        /// rather than taking them as parameters.
        /// </summary>
        public DialogResult QuickPrintCoversheet(IWin32Window owner, string default_barcode, BarcodePrintTemplateConfiguration barcode_print_template, int copies, string printer_name)
        {
            _quickPrintMode = true;
            _quickBarcodePrintTemplate = barcode_print_template;
            _quickPrintCopies = copies;
            _quickPrintPrinterName = printer_name;

            return ShowCoversheetPrintingFormCommon(owner, default_barcode);
        }

        /// <summary>
        /// Interactive mode shows the dialog, with SetupForm run as its setup callback. Quick mode
        /// never displays the form: it runs setup and printing directly and reports OK unless an
        /// exception reaches this method.
        /// </summary>
        private DialogResult ShowCoversheetPrintingFormCommon(IWin32Window owner, string default_barcode)
        {
            _defaultBarcode = default_barcode;
            Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Coversheet Printing";

            DialogResult result;
            if (!_quickPrintMode)
            {
                result = ShowOIDialog(owner, SetupForm);
            }
            else
            {
                try
                {
                    SetupForm();
                    QuickPrint(_quickBarcodePrintTemplate, _quickPrintCopies, _quickPrintPrinterName);
                    result = DialogResult.OK;
                }
                catch (Exception exception)
                {
                    _logger.LogError(exception, exception.ToString());
                    result = DialogResult.Cancel;
                }
            }

            return result;
        }

        /// <summary>
        /// Order matters: the barcode engine and unlocked controls must exist before any barcode is
        /// created or printed, and the default sheet must be in place before LoadCoversheetImage
        /// and AddBarcode. Returns false if any step throws.
        /// </summary>
        private bool SetupForm()
        {
            try
            {
                _barcodeXpress = BarcodeXpressFactory.Create(_logger);

                Main_ImageXView.Workspace = ImagXpress_Control;

                ((IImagXpressLicensing)ExternalLicensingProxy.Instance).Unlock(ImagXpress_Control);
                ((IPrintProControl)ExternalLicensingProxy.Instance).Unlock(PrintPro_Control);

                _addedBarcodePrintTemplates = new List<BarcodePrintTemplateConfiguration>();

                // A missing printer is only reported; setup continues, and Print later tries to
                // select one again.
                _printer = Printer.SelectPrinter(PrintPro_Control);
                if (_printer == null)
                {
                    LoggingNotification.LogErrorAndShowUser("No printer detected.");
                }

                var recent_coversheet_path =
                    PathUtil.Combine(PathUtil.Combine(_appContext.CommonDataFolder, "Pictures"), DEFAULT_COVERSHEET_NAME);
                // Seeds the pictures folder with the shipped default sheet the first time; an
                // existing file there is left as is.
                if (!File.Exists(recent_coversheet_path))
                {
                    File.Copy(ApplicationInstance.ApplicationFolders.DefaultCoversheetPath, recent_coversheet_path);
                }

                // Setting these values raises ValueChanged, but the handlers skip redrawing
                // because the values already match the config.
                LeftMargin_NumericUpDown.Value = Convert.ToDecimal(_appContext.AppConfig.CoversheetBarcodeLeftMarginInches);
                TopMargin_NumericUpDown.Value = Convert.ToDecimal(_appContext.AppConfig.CoversheetBarcodeTopMarginInches);

                FillComboBoxes();
                LoadCoversheetImage();

                // Validate barcode and create preview of coversheet Image with barcode
                AddBarcode();

                return true;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, exception.ToString());
                return false;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Switching AutoResize to CropImage stops the viewer's best-fit sizing from overriding the
        /// manual zoom. Example: from 0.33, zooming in gives about 0.367 and zooming out about
        /// 0.297.
        /// </summary>
        private void Zoom(bool zoom_in)
        {
            try
            {
                Main_ImageXView.AutoResize = AutoResizeType.CropImage;

                if (zoom_in)
                {
                    Main_ImageXView.ZoomFactor = Main_ImageXView.ZoomFactor / ZOOM_FACTOR;
                }
                else
                {
                    Main_ImageXView.ZoomFactor = Main_ImageXView.ZoomFactor * ZOOM_FACTOR;
                }
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, exception.ToString());
            }
        }

        private void ZoomIn_ToolStripButton_Click(object sender, EventArgs e)
        {
            Zoom(true);
        }

        private void ZoomOut_ToolStripButton_Click(object sender, EventArgs e)
        {
            Zoom(false);
        }

        /// <summary>
        /// Only a value that differs from the stored config triggers a redraw, which re-places
        /// every added barcode at the new left margin.
        /// </summary>
        private void LeftMargin_NumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            var left_margin_value = Convert.ToDouble(LeftMargin_NumericUpDown.Value);
            if (left_margin_value != _appContext.AppConfig.CoversheetBarcodeLeftMarginInches)
            {
                _appContext.AppConfig.CoversheetBarcodeLeftMarginInches = left_margin_value;
                RedrawBarcodes();
            }
        }

        /// <summary>
        /// Like the left margin handler, this redraws only on a real change; the first barcode's
        /// row is then recomputed from the new top margin.
        /// </summary>
        private void TopMargin_NumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            var top_margin_value = Convert.ToDouble(TopMargin_NumericUpDown.Value);
            if (top_margin_value != _appContext.AppConfig.CoversheetBarcodeTopMarginInches)
            {
                _appContext.AppConfig.CoversheetBarcodeTopMarginInches = top_margin_value;
                RedrawBarcodes();
            }
        }

        /// <summary>
        /// The viewed image is disposed before the viewer and the imaging control, and the
        /// components container is disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                _logger.LogDebug("Disposing Drarivan Controls and Images");

                CloseViewedImage(Main_ImageXView);

                Main_ImageXView.Dispose();
                PrintPro_Control.Dispose();
                ImagXpress_Control.Dispose();

                // ReSharper disable once PossibleNullReferenceException
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
