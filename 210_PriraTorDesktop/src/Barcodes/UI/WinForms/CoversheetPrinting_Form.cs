/*
 * Builds a printable coversheet. A blank TIFF template is loaded into the viewer, and barcodes
 * rendered from configured print templates are merged onto it, stacked one below another. The
 * composed sheet is saved after each change and sent to a printer. SetupForm runs first, either
 * through the dialog or directly in quick-print mode: it prepares the barcode engine and controls,
 * selects a printer, copies the template into the pictures folder if missing, and adds the
 * selected barcode. _topPosition is shared layout state: it is reset to 0 when the blank sheet is
 * reloaded and advanced after every merge. Margin changes replay _addedBarcodePrintTemplates onto
 * a fresh sheet, and Reset empties that list.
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
using PriraTor.Configuration.Models;
using PriraTor.Core.Barcodes;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.ImportRendering.Images;
using PriraTor.Core.Images;
using PriraTor.Core.Printing;
using PriraTor.Core.Recognition.Barcode;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Properties;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Images.Drarivan;
using PriraTor.IO;
using PriraTor.Windows.WinForms.Controls;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Windows.Size;
using SizeType = System.Windows.Forms.SizeType;

namespace PriraTor.Desktop.Barcodes.UI.WinForms;

internal class CoversheetPrinting_Form : FenveTia
{
    /// <summary>
    /// Inches kept clear below the lowest barcode, also used as the gap between stacked barcodes;
    /// at 300 dpi this is 180 pixels (0.6 × 300).
    /// </summary>
    private const double MARGIN_BOTTOM_INCHES = 0.6;
    /// <summary>
    /// Zoom step ratio: zooming in divides the current factor by 0.9 and zooming out multiplies by
    /// it, so from 1.0 one step in gives about 1.111 and one step out gives 0.9.
    /// </summary>
    private const double ZOOM_FACTOR = 0.9;
    /// <summary>
    /// Blank template in the pictures folder; SetupForm copies it there from the application's
    /// default path when absent.
    /// </summary>
    private const string DEFAULT_COVERSHEET_NAME = "PriratorCoversheet.tif";
    /// <summary>
    /// Composed sheet written after each successful add or redraw; LoadEmptyCoversheet deletes it.
    /// </summary>
    private const string CURRENT_COVERSHEET_NAME = "recent_coversheet.tif";

    /// <summary>
    /// Created in SetupForm and handed to BarcodeUtil.CreateBarcode for every render.
    /// </summary>
    private BarcodeXpress? _barcodeXpress;
    /// <summary>
    /// Read by ShowCoversheetPrintingFormCommon to choose between showing the dialog and printing
    /// directly.
    /// </summary>
    private bool _quickPrintMode = false;
    /// <summary>
    /// Templates placed on the current sheet, in placement order; RedrawBarcodes replays them and
    /// Reset replaces the list with an empty one.
    /// </summary>
    private List<BarcodePrintTemplateConfiguration> _addedBarcodePrintTemplates = new();
    private string _defaultBarcode = string.Empty;
    /// <summary>
    /// Kept between prints; Print reselects it when null, when a dialog is requested, or when a
    /// printer name is given.
    /// </summary>
    private Printer _printer;
    /// <summary>
    /// Static, so one flag is shared by every instance of this form.
    /// </summary>
    private static bool _isPrinting;
    /// <summary>
    /// Pixel row for the next barcode's top edge; 0 means nothing has been placed since the last
    /// reload, so AttachBarcode derives it from the top margin.
    /// </summary>
    private int _topPosition = 0;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.GroupBox Preview_GroupBox;
    private System.Windows.Forms.Button AddBarcode_Button;
    private System.Windows.Forms.ComboBox Barcodes_ComboBox;
    private System.Windows.Forms.Button Print_Button;
    private System.Windows.Forms.Button Reset_Button;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.Windows.Forms.Button Close_Button;
    private Drarivan.ImagXpressSdk.ImagXpress ImagXpress_Control;
    private Drarivan.ImagXpressSdk.ImageXView Main_ImageXView;
    private Drarivan.PrintProSdk.PrintPro PrintPro_Control;
    private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
    private System.Windows.Forms.FlowLayoutPanel AddBarcode_FlowLayoutPanel;
    private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
    private System.Windows.Forms.ToolStrip toolStrip1;
    private System.Windows.Forms.ToolStripButton ZoomIn_ToolStripButton;
    private System.Windows.Forms.ToolStripButton ZoomOut_ToolStripButton;
    private System.Windows.Forms.Label TopMargin_Label;
    private System.Windows.Forms.NumericUpDown TopMargin_NumericUpDown;
    private System.Windows.Forms.Label LeftMargin_Label;
    private System.Windows.Forms.NumericUpDown LeftMargin_NumericUpDown;

    public CoversheetPrinting_Form(AppContext app_context, ILogger logger) : base(app_context, logger)
    {
        InitializeComponent();
    }

    private void AddBarcode_Button_Click(object sender, EventArgs e)
    {
        AddBarcode();
    }

    /// <summary>
    /// Copies the final spinner values into the configuration before closing.
    /// </summary>
    private void Close_Button_Click(object sender, EventArgs e)
    {
        _appContext.AppConfig.CoversheetBarcodeLeftMarginInches =
            Convert.ToDouble(LeftMargin_NumericUpDown.Value);
        _appContext.AppConfig.CoversheetBarcodeTopMarginInches =
            Convert.ToDouble(TopMargin_NumericUpDown.Value);

        Close();
    }

    /// <summary>
    /// true shows the printer selection dialog; the empty name leaves that choice in place.
    /// </summary>
    private void Print_Button_Click(object sender, EventArgs e)
    {
        Print(true, string.Empty);
    }

    private void Reset_Button_Click(object sender, EventArgs e)
    {
        Reset();
    }

    /// <summary>
    /// Adds the template named by the combo box text beneath any barcodes already placed. Drawing
    /// stays suspended and the wait cursor stays up until the finally block, which also runs on the
    /// early return and after a logged exception. Only a successful attach records the template and
    /// rewrites the saved sheet.
    /// </summary>
    private void AddBarcode()
    {
        try
        {
            Main_ImageXView.SuspendDrawing();
            FormUtil.SetWaitCursor(this);
            _logger.LogInformation("Adding Barcode to Coversheet");

            var barcodePrintTemplate = _appContext.AppConfig.BarcodePrintTemplates[Barcodes_ComboBox.Text];

            // A template without a value is skipped with only a log entry; the user sees nothing.
            if (string.IsNullOrEmpty(barcodePrintTemplate.BarcodeValue))
            {
                _logger.LogInformation("Skipping add barcode, a valid value is required");
                return;
            }

            // Size carries inches here: Width is the left margin and Height the top margin.
            var location = new Size(_appContext.AppConfig.CoversheetBarcodeLeftMarginInches,
                _appContext.AppConfig.CoversheetBarcodeTopMarginInches);
            if (AttachBarcode(barcodePrintTemplate, location, out var error_message))
            {
                _addedBarcodePrintTemplates.Add(barcodePrintTemplate);
                SaveToRecentCoversheetFile();
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser(error_message, "Add Barcode Error");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            Main_ImageXView.ResumeDrawing();
            FormUtil.SetDefaultCursor(this);
        }
    }

    /// <summary>
    /// Reloading the blank sheet zeroes _topPosition, so every recorded template is stacked again
    /// starting from the current top margin.
    /// </summary>
    private void RedrawBarcodes()
    {
        try
        {
            Main_ImageXView.SuspendDrawing();
            FormUtil.SetWaitCursor(this);
            _logger.LogInformation("Redrawing barcodes on the Coversheet");

            LoadEmptyCoversheet();

            var location = new Size(_appContext.AppConfig.CoversheetBarcodeLeftMarginInches,
                _appContext.AppConfig.CoversheetBarcodeTopMarginInches);
            AttachBarcodes(_addedBarcodePrintTemplates, location);

            SaveToRecentCoversheetFile();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        finally
        {
            Main_ImageXView.ResumeDrawing();
            FormUtil.SetDefaultCursor(this);
        }
    }

    /// <summary>
    /// Attaches in list order and stops at the first failure, so later templates stay off the sheet
    /// while the list itself is unchanged.
    /// </summary>
    private void AttachBarcodes(
        IList<BarcodePrintTemplateConfiguration> barcode_print_templates, Size location_offset_in_inches)
    {
        foreach (var barcodePrintTemplate in barcode_print_templates)
        {
            if (!AttachBarcode(barcodePrintTemplate, location_offset_in_inches, out var error_message))
            {
                LoggingNotification.LogWarningAndShowUser(error_message, "Add Barcode Error");
                break;
            }
        }
    }

    /// <summary>
    /// Renders one template, scales it to the sheet's resolution and merges it at the next free
    /// row. Example: a 300 dpi sheet, a 150 dpi barcode of 300×75 pixels, left margin 0.5 and top
    /// 1.0 inches give rect (150, 300, 600, 150). It fits if 450 ≤ sheet height − 180, and
    /// _topPosition then becomes 300 + 150 + 180 = 630. On failure error_message holds the reason
    /// and the sheet is not merged.
    /// </summary>
    private bool AttachBarcode(
        BarcodePrintTemplateConfiguration barcode_print_template,
        Size location_offset_in_inches,
        out string error_message)
    {
        var returnValue = true;
        ImageX barcodeImage = null;
        error_message = string.Empty;

        try
        {
            _logger.LogDebug("Creating barcode image for profile: " + barcode_print_template.Name);
            returnValue = CreateBarcode(barcode_print_template, out var barcodeHdib, out error_message);
            if (returnValue)
            {
                // Wraps the handle produced by CreateBarcode; the finally block disposes this
                // wrapper whether or not the merge happens.
                barcodeImage = ImageX.FromHdib(ImagXpress_Control, barcodeHdib, true);

                var coversheetImageInfo = Main_ImageXView.Image.GetImageInfo(_logger);
                var barcodeImageInfo = barcodeImage.GetImageInfo(_logger);

                // Only the first barcode after a reload takes its row from the top margin; later
                // ones continue from the advanced position.
                if (_topPosition == 0)
                {
                    _topPosition = Convert.ToInt32(location_offset_in_inches.Height * coversheetImageInfo.ResolutionY);
                }

                // Scaling by the dpi ratio keeps the barcode's printed size in inches when the two
                // images have different resolutions.
                var barcodeWidth = Convert.ToInt32(
                    barcodeImage.Width * (coversheetImageInfo.ResolutionX / barcodeImageInfo.ResolutionX));
                var barcodeHeight = Convert.ToInt32(
                    barcodeImage.Height * (coversheetImageInfo.ResolutionY / barcodeImageInfo.ResolutionY));
                var leftPostion = Convert.ToInt32(location_offset_in_inches.Width *
                                                  coversheetImageInfo.ResolutionX);
                var bottomMarginPixels = Convert.ToInt32(MARGIN_BOTTOM_INCHES * coversheetImageInfo.ResolutionY);
                var barcodeRect = new Rectangle(leftPostion, _topPosition, barcodeWidth, barcodeHeight);

                // The barcode must end at least MARGIN_BOTTOM_INCHES above the sheet's bottom
                // edge; otherwise nothing is merged and _topPosition stays put.
                if (barcodeRect.Bottom <= coversheetImageInfo.ImageHeight - bottomMarginPixels)
                {
                    _logger.LogInformation("Attaching barcode image");

                    using (Processor p = new Processor(ImagXpress_Control, Main_ImageXView.Image))
                    {
                        p.SetArea(barcodeRect);

                        // The Normal merge places the barcode over that area of the sheet. The
                        // area must be set before merging so the barcode is fitted into
                        // barcodeRect.
                        p.Merge(ref barcodeImage, MergeSize.InArea, MergeStyle.Normal, false, Color.White, 100, 0);

                        // With the area turned off, the colour reduction below is no longer
                        // limited to barcodeRect.
                        p.EnableArea = false;

                        if (Main_ImageXView.Image.BitsPerPixel > 24)
                        {
                            p.ColorDepth(24, PaletteType.Optimized, DitherType.FloydSteinberg);
                        }
                    }

                    // The same bottom margin serves as the gap, so the next barcode starts that
                    // far below this one.
                    _topPosition = _topPosition + barcodeHeight + bottomMarginPixels;
                }
                else
                {
                    error_message = "Unable to add barcode, not enough space available.";
                    returnValue = false;
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            error_message = ex.Message;
            returnValue = false;
        }
        finally
        {
            barcodeImage?.Dispose();
        }

        return returnValue;
    }

    /// <summary>
    /// Saves the viewed sheet as TIFF, using options chosen for its bit depth, under the
    /// recent-coversheet name in the pictures folder.
    /// </summary>
    private void SaveToRecentCoversheetFile()
    {
        var options = ImageDocumentRenderUtil.FallbackImageSaveOptions(ImageXFormat.Tiff)
            .SelectSaveOptions(new BitDepthForSaving(Main_ImageXView.Image).Query());
        var outputFile = PathUtil.Combine(BarcodeUtil.PicturesPath(_appContext), CURRENT_COVERSHEET_NAME);
        Main_ImageXView.Image.Save(outputFile, options);
    }

    /// <summary>
    /// Builds the encoded text as value plus suffix, optionally followed by a modulo check
    /// character, then has BarcodeUtil render it to a native image handle. barcode_hdib remains
    /// IntPtr.Zero if rendering is never reached.
    /// </summary>
    private bool CreateBarcode(
        BarcodePrintTemplateConfiguration barcode_print_template, out IntPtr barcode_hdib, out string error_message)
    {
        var returnValue = false;
        barcode_hdib = IntPtr.Zero;
        error_message = string.Empty;

        try
        {
            var barcodeValue = barcode_print_template.BarcodeValue + barcode_print_template.BarcodeSuffix;

            // Append Modulo check character
            if (!string.IsNullOrWhiteSpace(barcode_print_template.ModuloValue))
            {
                // A modulo value that does not parse falls back to 11; "abc" yields 11, while "10"
                // yields 10.
                if (!int.TryParse(barcode_print_template.ModuloValue, out var modulo))
                {
                    modulo = 11;
                }

                // The check character is computed over value and suffix together, so the suffix is
                // covered by the checksum.
                barcodeValue += ChecksumUtil.GetChecksum(ChecksumValidationTypes.Modulo, barcodeValue,
                    modulo, barcode_print_template.ModuloWeightingMask);
            }

            var options = BarcodeUtil.CreateOptionsFromBarcode(barcode_print_template, barcodeValue);
            options.IncludeText2D = true; //Always add the text for the 2D barcode.
            returnValue = BarcodeUtil.CreateBarcode(_barcodeXpress, options, out barcode_hdib, out error_message, _logger);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            error_message = ex.Message;
            returnValue = false;
        }

        return returnValue;
    }

    /// <summary>
    /// Loads the template names into the sorted drop-down, then selects the default barcode passed
    /// in by the caller.
    /// </summary>
    private void FillComboBoxes()
    {
        Barcodes_ComboBox.FillComboBox(_appContext.AppConfig.BarcodePrintTemplates.Names, true, false);
        Barcodes_ComboBox.SafeComboBoxTextSelect(_defaultBarcode, -1);
    }

    /// <summary>
    /// The loop body runs once, because _isPrinting is set false at its end, or in the catch if
    /// anything throws. The viewed sheet is converted to a DIB handle and sent as one page.
    /// </summary>
    private void Print(bool show_dialog, string printer_name)
    {
        try
        {
            _isPrinting = true;

            while (_isPrinting)
            {
                Task.Delay(100).Wait();

                // Print on appropriate printer
                _logger.LogInformation("Print: Getting printing parameters");
                // With show_dialog true the user picks a printer every time; otherwise the
                // previous printer is kept once one exists.
                if (_printer == null || show_dialog)
                {
                    _printer = Printer.SelectPrinter(PrintPro_Control, show_dialog);
                }

                // An explicit printer name overrides the selection made just above.
                if (!string.IsNullOrEmpty(printer_name))
                {
                    _printer = Printer.SelectPrinter(PrintPro_Control, printer_name);
                }

                // With no printer selected nothing is sent, and the method returns normally.
                if (_printer != null)
                {
                    _printer.Collate = false; //Turn off collate, we do it when sending multiple copies as it can lock up
                    using (var mypj =
                           new PrintJob(_printer, ApplicationInstance.ApplicationInfo.ApplicationName +
                                                  " Barcode Coversheet"))
                    {
                        _logger.LogInformation("Print: Printing page(s)");
                        PrintUtil.PrintPageDIB(mypj, Main_ImageXView.Image.ToHdib(false), _logger);
                        mypj.Finish();
                    }
                }

                _isPrinting = false;
            }
        }
        catch (Exception ex)
        {
            _isPrinting = false;
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Loads the blank template into the viewer. When the file is missing the user is warned, and
    /// the viewer keeps its current image, which after LoadEmptyCoversheet is none.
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
                    "Coversheet file not found. (Search failed for file at: " +
                    PathUtil.Combine(BarcodeUtil.PicturesPath(_appContext), DEFAULT_COVERSHEET_NAME) + ")",
                    string.Empty);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Prints copies times to the named printer without a dialog; zero or fewer copies print
    /// nothing. If the template increments its suffix, after each copy the suffix is advanced and
    /// the settings are saved. The sheet is then reloaded and the combo box's template added again.
    /// </summary>
    public void QuickPrint(
        BarcodePrintTemplateConfiguration barcode_print_template, int copies, string printer_name)
    {
        try
        {
            // Selecting printer
            _logger.LogInformation("Setting printer to " + printer_name);
            _printer = Printer.SelectPrinter(PrintPro_Control, printer_name);
            _logger.LogInformation("Printer set to " + _printer.Name);

            // Print multiple copies
            _logger.LogInformation($"Quick Print: Printing {copies} copies");
            for (var i = 0; i < copies; i++)
            {
                if (i > 1)
                {
                    Task.Delay(3000).Wait();
                }

                Print(false, printer_name);

                if (barcode_print_template.BarcodeIncrementSuffix)
                {
                    barcode_print_template.BarcodeSuffix =
                        BarcodeUtil.IncrementBarcodeSuffix(barcode_print_template.BarcodeSuffix);
                    SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
                    LoadEmptyCoversheet();
                    AddBarcode();
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Forgets every placed template, reloads the blank sheet and sets a 0.33 zoom; if any step
    /// throws, the viewer is left with no image.
    /// </summary>
    private void Reset()
    {
        try
        {
            _addedBarcodePrintTemplates = new List<BarcodePrintTemplateConfiguration>();
            LoadEmptyCoversheet();
            Main_ImageXView.ZoomFactor = 0.33;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            Main_ImageXView.Image = null;
        }
    }

    /// <summary>
    /// Zeroing _topPosition makes the next barcode start at the top margin. The saved recent sheet
    /// is removed, and File.Delete raises no error when that file is already absent. The old image
    /// is disposed before the blank one loads.
    /// </summary>
    private void LoadEmptyCoversheet()
    {
        _topPosition = 0;
        File.Delete(PathUtil.Combine(BarcodeUtil.PicturesPath(_appContext), CURRENT_COVERSHEET_NAME));
        CloseViewedImage(Main_ImageXView);
        LoadCoversheetImage();
    }

    /// <summary>
    /// Clearing the property after disposing lets later null checks see that no image is shown.
    /// </summary>
    private static void CloseViewedImage(ImageXView? image_control)
    {
        if (image_control?.Image != null)
        {
            image_control.Image.Dispose();
            image_control.Image = null;
        }
    }

    /// <summary>
    /// Dialog entry point: the form is shown modally and the user places and prints barcodes.
    /// </summary>
    public DialogResult ShowCoversheetPrintingForm(IWin32Window owner, string default_barcode)
    {
        _quickPrintMode = false;
        return ShowCoversheetPrintingFormCommon(owner, default_barcode);
    }

    private BarcodePrintTemplateConfiguration _quickBarcodePrintTemplate;
    private int _quickPrintCopies;

    private string _quickPrintPrinterName = string.Empty;

    /// <summary>
    /// Stores the quick-print arguments in fields, because the common path reads them only after
    /// SetupForm has run.
    /// </summary>
    public DialogResult QuickPrintCoversheet(IWin32Window owner, string default_barcode,
        BarcodePrintTemplateConfiguration barcode_print_template, int copies, string printer_name)
    {
        _quickPrintMode = true;
        _quickBarcodePrintTemplate = barcode_print_template;
        _quickPrintCopies = copies;
        _quickPrintPrinterName = printer_name;
        return ShowCoversheetPrintingFormCommon(owner, default_barcode);
    }

    /// <summary>
    /// In dialog mode SetupForm is handed to ShowOIDialog; in quick-print mode it is called
    /// directly and the printing happens without showing the form.
    /// </summary>
    private DialogResult ShowCoversheetPrintingFormCommon(IWin32Window owner, string default_barcode)
    {
        _defaultBarcode = default_barcode;
        Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Coversheet Printing";
        DialogResult result;

        if (!_quickPrintMode)
        {
            //Normal show
            result = ShowOIDialog(owner, SetupForm);
        }
        else
        {
            try
            {
                //Quick Print
                SetupForm();
                QuickPrint(_quickBarcodePrintTemplate, _quickPrintCopies, _quickPrintPrinterName);
                result = DialogResult.OK;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                result = DialogResult.Cancel;
            }
        }

        return result;
    }

    /// <summary>
    /// Order matters: the engine, licensing and printer come before any image work, and the
    /// template file must exist before LoadCoversheetImage reads it. The spinners are then set from
    /// the configuration, so their ValueChanged handlers see equal values and skip a redraw. The
    /// first barcode is added last, onto the loaded sheet.
    /// </summary>
    private bool SetupForm()
    {
        try
        {
            _barcodeXpress = BarcodeXpressFactory.Create(_logger);
            Main_ImageXView.Workspace = ImagXpress_Control;

            ((IImagXpressLicensing)ExternalLicensingProxy.Instance).Unlock(ImagXpress_Control);
            ((IPrintProControl)ExternalLicensingProxy.Instance).Unlock(PrintPro_Control);

            _addedBarcodePrintTemplates =
                new List<BarcodePrintTemplateConfiguration>();

            _printer = Printer.SelectPrinter(PrintPro_Control);

            if (_printer == null)
            {
                // A missing printer is reported, but setup continues so the sheet can still be
                // composed.
                LoggingNotification.LogErrorAndShowUser("No printer detected.", string.Empty);
            }

            //Create a copy of the default coversheet if not exists
            var picturesFolder = PathUtil.Combine(_appContext.CommonDataFolder, "Pictures");
            var defaultCoversheetPath = PathUtil.Combine(picturesFolder, DEFAULT_COVERSHEET_NAME);
            
            if (!File.Exists(defaultCoversheetPath))
            {
                File.Copy(ApplicationInstance.ApplicationFolders.DefaultCoversheetPath, defaultCoversheetPath);
            }

            LeftMargin_NumericUpDown.Value =
                Convert.ToDecimal(_appContext.AppConfig.CoversheetBarcodeLeftMarginInches);
            TopMargin_NumericUpDown.Value =
                Convert.ToDecimal(_appContext.AppConfig.CoversheetBarcodeTopMarginInches);

            FillComboBoxes();

            LoadCoversheetImage();

            AddBarcode();

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
        finally
        {
            // Runs on success and failure alike, so no wait cursor is left behind.
            Cursor.Current = Cursors.Default;
        }
    }

    /// <summary>
    /// The new factor is always relative to the current one, so repeated steps compound.
    /// </summary>
    private void Zoom(bool zoom_in)
    {
        try
        {
            Main_ImageXView.AutoResize = AutoResizeType.BestFitHi;

            if (zoom_in)
            {
                Main_ImageXView.ZoomFactor = Main_ImageXView.ZoomFactor / ZOOM_FACTOR;
            }
            else
            {
                Main_ImageXView.ZoomFactor = Main_ImageXView.ZoomFactor * ZOOM_FACTOR;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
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
    /// Only a real change updates the configuration and rebuilds the sheet; equal values, as when
    /// SetupForm restores them, leave everything untouched.
    /// </summary>
    private void LeftMargin_NumericUpDown_ValueChanged(object sender, EventArgs e)
    {
        var newValue = Convert.ToDouble(LeftMargin_NumericUpDown.Value);
        if (newValue != _appContext.AppConfig.CoversheetBarcodeLeftMarginInches)
        {
            _appContext.AppConfig.CoversheetBarcodeLeftMarginInches = newValue;
            RedrawBarcodes();
        }
    }

    /// <summary>
    /// Same pattern as the left margin: a new top margin moves the first barcode's row, and the
    /// redraw moves every barcode after it.
    /// </summary>
    private void TopMargin_NumericUpDown_ValueChanged(object sender, EventArgs e)
    {
        var newValue = Convert.ToDouble(TopMargin_NumericUpDown.Value);
        if (newValue != _appContext.AppConfig.CoversheetBarcodeTopMarginInches)
        {
            _appContext.AppConfig.CoversheetBarcodeTopMarginInches = newValue;
            RedrawBarcodes();
        }
    }

    /// <summary>
    /// The viewed image is disposed before its viewer and the SDK controls, and only when
    /// components was created.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                _logger.LogDebug("Disposing Drarivan Controls and Images");
                CloseViewedImage(Main_ImageXView);
                Main_ImageXView.Dispose();
                PrintPro_Control.Dispose();
                ImagXpress_Control.Dispose();
                components.Dispose();
            }
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Both margin spinners step by 0.5 inch (the decimal array 5 with scale 1) and show two
    /// decimals; top allows up to 10 and left up to 8. The table stacks the barcode row, the
    /// preview, which takes the remaining height, and the right-to-left button row.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources =
            new System.ComponentModel.ComponentResourceManager(typeof(CoversheetPrinting_Form));
        Print_Button = new System.Windows.Forms.Button();
        Preview_GroupBox = new System.Windows.Forms.GroupBox();
        Main_ImageXView = new Drarivan.ImagXpressSdk.ImageXView(components);
        toolStrip1 = new System.Windows.Forms.ToolStrip();
        ZoomIn_ToolStripButton = new System.Windows.Forms.ToolStripButton();
        ZoomOut_ToolStripButton = new System.Windows.Forms.ToolStripButton();
        AddBarcode_Button = new System.Windows.Forms.Button();
        Barcodes_ComboBox = new System.Windows.Forms.ComboBox();
        Reset_Button = new System.Windows.Forms.Button();
        toolTip1 = new System.Windows.Forms.ToolTip(components);
        Close_Button = new System.Windows.Forms.Button();
        TopMargin_NumericUpDown = new System.Windows.Forms.NumericUpDown();
        LeftMargin_NumericUpDown = new System.Windows.Forms.NumericUpDown();
        ImagXpress_Control = new Drarivan.ImagXpressSdk.ImagXpress(components);
        PrintPro_Control = new Drarivan.PrintProSdk.PrintPro(components);
        Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        AddBarcode_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
        TopMargin_Label = new System.Windows.Forms.Label();
        LeftMargin_Label = new System.Windows.Forms.Label();
        Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
        Preview_GroupBox.SuspendLayout();
        Main_ImageXView.SuspendLayout();
        toolStrip1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)TopMargin_NumericUpDown).BeginInit();
        ((System.ComponentModel.ISupportInitialize)LeftMargin_NumericUpDown).BeginInit();
        Main_TableLayoutPanel.SuspendLayout();
        AddBarcode_FlowLayoutPanel.SuspendLayout();
        Buttons_FlowLayoutPanel.SuspendLayout();
        SuspendLayout();
        // Print_Button
        Print_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
        Print_Button.AutoSize = true;
        Print_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Print_Button.Location = new System.Drawing.Point(254, 2);
        Print_Button.Margin = new System.Windows.Forms.Padding(2);
        Print_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Print_Button.Name = "Print_Button";
        Print_Button.Size = new System.Drawing.Size(95, 30);
        Print_Button.TabIndex = 0;
        Print_Button.Text = "&Print";
        toolTip1.SetToolTip(Print_Button, "Print the Coversheet");
        Print_Button.UseVisualStyleBackColor = true;
        Print_Button.Click += new System.EventHandler(Print_Button_Click);
        // Preview_GroupBox
        Preview_GroupBox.Anchor
            = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                               | AnchorStyles.Left)
                              | AnchorStyles.Right));
        Preview_GroupBox.Controls.Add(Main_ImageXView);
        Preview_GroupBox.Location = new System.Drawing.Point(2, 42);
        Preview_GroupBox.Margin = new System.Windows.Forms.Padding(2);
        Preview_GroupBox.Name = "Preview_GroupBox";
        Preview_GroupBox.Padding = new System.Windows.Forms.Padding(2);
        Preview_GroupBox.Size = new System.Drawing.Size(551, 468);
        Preview_GroupBox.TabIndex = 2;
        Preview_GroupBox.TabStop = false;
        Preview_GroupBox.Text = "Preview";
        // Main_ImageXView
        Main_ImageXView.AutoResize = AutoResizeType.BestFitIconic;
        Main_ImageXView.AutoSize = true;
        Main_ImageXView.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Main_ImageXView.BackColor = System.Drawing.SystemColors.AppWorkspace;
        Main_ImageXView.Controls.Add(toolStrip1);
        Main_ImageXView.Dock = System.Windows.Forms.DockStyle.Fill;
        Main_ImageXView.Location = new System.Drawing.Point(2, 16);
        Main_ImageXView.Name = "Main_ImageXView";
        Main_ImageXView.Size = new System.Drawing.Size(547, 450);
        Main_ImageXView.TabIndex = 2;
        // toolStrip1
        toolStrip1.Dock = System.Windows.Forms.DockStyle.Bottom;
        toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { ZoomIn_ToolStripButton, ZoomOut_ToolStripButton });
        toolStrip1.Location = new System.Drawing.Point(0, 421);
        toolStrip1.Name = "toolStrip1";
        toolStrip1.Size = new System.Drawing.Size(543, 25);
        toolStrip1.TabIndex = 0;
        toolStrip1.Text = "toolStrip1";
        // ZoomIn_ToolStripButton
        ZoomIn_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        ZoomIn_ToolStripButton.Image = Resources.ZoomIn;
        ZoomIn_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
        ZoomIn_ToolStripButton.Name = "ZoomIn_ToolStripButton";
        ZoomIn_ToolStripButton.Size = new System.Drawing.Size(23, 22);
        ZoomIn_ToolStripButton.Text = "Zoom In";
        ZoomIn_ToolStripButton.Click += new System.EventHandler(this.ZoomIn_ToolStripButton_Click);
        // ZoomOut_ToolStripButton
        ZoomOut_ToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        ZoomOut_ToolStripButton.Image = Resources.ZoomOut;
        ZoomOut_ToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
        ZoomOut_ToolStripButton.Name = "ZoomOut_ToolStripButton";
        ZoomOut_ToolStripButton.Size = new System.Drawing.Size(23, 22);
        ZoomOut_ToolStripButton.Text = "Zoom Out";
        ZoomOut_ToolStripButton.Click += new System.EventHandler(this.ZoomOut_ToolStripButton_Click);
        // AddBarcode_Button
        AddBarcode_Button.Anchor = System.Windows.Forms.AnchorStyles.Left;
        AddBarcode_Button.AutoSize = true;
        AddBarcode_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        AddBarcode_Button.Location = new System.Drawing.Point(173, 2);
        AddBarcode_Button.Margin = new System.Windows.Forms.Padding(2);
        AddBarcode_Button.MinimumSize = new System.Drawing.Size(95, 30);
        AddBarcode_Button.Name = "AddBarcode_Button";
        AddBarcode_Button.Size = new System.Drawing.Size(95, 30);
        AddBarcode_Button.TabIndex = 1;
        AddBarcode_Button.Text = "&Add Barcode";
        toolTip1.SetToolTip(AddBarcode_Button, "Add the selected barcode to the coversheet");
        AddBarcode_Button.UseVisualStyleBackColor = true;
        AddBarcode_Button.Click += new System.EventHandler(this.AddBarcode_Button_Click);
        // Barcodes_ComboBox
        Barcodes_ComboBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
        Barcodes_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        Barcodes_ComboBox.FormattingEnabled = true;
        Barcodes_ComboBox.Location = new System.Drawing.Point(2, 5);
        Barcodes_ComboBox.Margin = new System.Windows.Forms.Padding(2);
        Barcodes_ComboBox.Name = "Barcodes_ComboBox";
        Barcodes_ComboBox.Size = new System.Drawing.Size(167, 23);
        Barcodes_ComboBox.Sorted = true;
        Barcodes_ComboBox.TabIndex = 0;
        // Reset_Button
        Reset_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
        Reset_Button.AutoSize = true;
        Reset_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Reset_Button.Location = new System.Drawing.Point(353, 2);
        Reset_Button.Margin = new System.Windows.Forms.Padding(2);
        Reset_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Reset_Button.Name = "Reset_Button";
        Reset_Button.Size = new System.Drawing.Size(95, 30);
        Reset_Button.TabIndex = 1;
        Reset_Button.Text = "&Reset";
        toolTip1.SetToolTip(Reset_Button, "Remove any barcodes added to the Covershet");
        Reset_Button.UseVisualStyleBackColor = true;
        Reset_Button.Click += new System.EventHandler(Reset_Button_Click);
        // Close_Button
        Close_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
        Close_Button.AutoSize = true;
        Close_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Close_Button.Location = new System.Drawing.Point(452, 2);
        Close_Button.Margin = new System.Windows.Forms.Padding(2);
        Close_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Close_Button.Name = "Close_Button";
        Close_Button.Size = new System.Drawing.Size(95, 30);
        Close_Button.TabIndex = 2;
        Close_Button.Text = "&Close";
        toolTip1.SetToolTip(Close_Button, "Print the Coversheet");
        Close_Button.UseVisualStyleBackColor = true;
        Close_Button.Click += new System.EventHandler(Close_Button_Click);
        // TopMargin_NumericUpDown
        TopMargin_NumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.Left;
        TopMargin_NumericUpDown.DecimalPlaces = 2;
        TopMargin_NumericUpDown.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
        TopMargin_NumericUpDown.Location = new System.Drawing.Point(349, 6);
        TopMargin_NumericUpDown.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
        TopMargin_NumericUpDown.Name = "TopMargin_NumericUpDown";
        TopMargin_NumericUpDown.Size = new System.Drawing.Size(50, 21);
        TopMargin_NumericUpDown.TabIndex = 3;
        toolTip1.SetToolTip(TopMargin_NumericUpDown, "from the top of the page in inches");
        TopMargin_NumericUpDown.ValueChanged += new System.EventHandler(this.TopMargin_NumericUpDown_ValueChanged);
        // LeftMargin_NumericUpDown
        LeftMargin_NumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.Left;
        LeftMargin_NumericUpDown.DecimalPlaces = 2;
        LeftMargin_NumericUpDown.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
        LeftMargin_NumericUpDown.Location = new System.Drawing.Point(480, 6);
        LeftMargin_NumericUpDown.Maximum = new decimal(new int[] { 8, 0, 0, 0 });
        LeftMargin_NumericUpDown.Name = "LeftMargin_NumericUpDown";
        LeftMargin_NumericUpDown.Size = new System.Drawing.Size(50, 21);
        LeftMargin_NumericUpDown.TabIndex = 5;
        toolTip1.SetToolTip(LeftMargin_NumericUpDown, "from the left side of the page in inches");
        LeftMargin_NumericUpDown.ValueChanged += new System.EventHandler(this.LeftMargin_NumericUpDown_ValueChanged);
        // Main_TableLayoutPanel
        Main_TableLayoutPanel.ColumnCount = 1;
        Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        Main_TableLayoutPanel.Controls.Add(Preview_GroupBox, 0, 1);
        Main_TableLayoutPanel.Controls.Add(AddBarcode_FlowLayoutPanel, 0, 0);
        Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 2);
        Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
        Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        Main_TableLayoutPanel.RowCount = 3;
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayoutPanel.Size = new System.Drawing.Size(555, 553);
        Main_TableLayoutPanel.TabIndex = 0;
        // AddBarcode_FlowLayoutPanel
        AddBarcode_FlowLayoutPanel.AutoSize = true;
        AddBarcode_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        AddBarcode_FlowLayoutPanel.Controls.Add(Barcodes_ComboBox);
        AddBarcode_FlowLayoutPanel.Controls.Add(AddBarcode_Button);
        AddBarcode_FlowLayoutPanel.Controls.Add(TopMargin_Label);
        AddBarcode_FlowLayoutPanel.Controls.Add(TopMargin_NumericUpDown);
        AddBarcode_FlowLayoutPanel.Controls.Add(LeftMargin_Label);
        AddBarcode_FlowLayoutPanel.Controls.Add(LeftMargin_NumericUpDown);
        AddBarcode_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        AddBarcode_FlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
        AddBarcode_FlowLayoutPanel.Name = "AddBarcode_FlowLayoutPanel";
        AddBarcode_FlowLayoutPanel.Size = new System.Drawing.Size(549, 34);
        AddBarcode_FlowLayoutPanel.TabIndex = 0;
        // TopMargin_Label
        TopMargin_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        TopMargin_Label.AutoSize = true;
        TopMargin_Label.Location = new System.Drawing.Point(273, 9);
        TopMargin_Label.Name = "TopMargin_Label";
        TopMargin_Label.Size = new System.Drawing.Size(70, 15);
        TopMargin_Label.TabIndex = 2;
        TopMargin_Label.Text = "Top Margin";
        TopMargin_Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        // LeftMargin_Label
        LeftMargin_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        LeftMargin_Label.AutoSize = true;
        LeftMargin_Label.Location = new System.Drawing.Point(405, 9);
        LeftMargin_Label.Name = "LeftMargin_Label";
        LeftMargin_Label.Size = new System.Drawing.Size(69, 15);
        LeftMargin_Label.TabIndex = 4;
        LeftMargin_Label.Text = "Left Margin";
        LeftMargin_Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        // Buttons_FlowLayoutPanel
        Buttons_FlowLayoutPanel.AutoSize = true;
        Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Buttons_FlowLayoutPanel.Controls.Add(Close_Button);
        Buttons_FlowLayoutPanel.Controls.Add(Reset_Button);
        Buttons_FlowLayoutPanel.Controls.Add(Print_Button);
        Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
        Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 515);
        Buttons_FlowLayoutPanel.MinimumSize = new System.Drawing.Size(111, 35);
        Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
        Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(549, 35);
        Buttons_FlowLayoutPanel.TabIndex = 1;
        Buttons_FlowLayoutPanel.WrapContents = false;
        // CoversheetPrinting_Form
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        ClientSize = new System.Drawing.Size(555, 553);
        Controls.Add(Main_TableLayoutPanel);
        Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
        Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        Margin = new System.Windows.Forms.Padding(2);
        MinimumSize = new System.Drawing.Size(571, 591);
        Name = "CoversheetPrinting_Form";
        Text = "Coversheet Printing";
        Preview_GroupBox.ResumeLayout(false);
        Preview_GroupBox.PerformLayout();
        Main_ImageXView.ResumeLayout(false);
        Main_ImageXView.PerformLayout();
        toolStrip1.ResumeLayout(false);
        toolStrip1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)TopMargin_NumericUpDown).EndInit();
        ((System.ComponentModel.ISupportInitialize)LeftMargin_NumericUpDown).EndInit();
        Main_TableLayoutPanel.ResumeLayout(false);
        Main_TableLayoutPanel.PerformLayout();
        AddBarcode_FlowLayoutPanel.ResumeLayout(false);
        AddBarcode_FlowLayoutPanel.PerformLayout();
        Buttons_FlowLayoutPanel.ResumeLayout(false);
        Buttons_FlowLayoutPanel.PerformLayout();
        ResumeLayout(false);
    }
}
