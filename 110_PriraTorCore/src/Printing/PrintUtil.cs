/*
 * Prints document pages through the PrintPro and ImagXpress SDKs. Each page is loaded from an
 * image file, optionally has its annotations burned in, is cropped and turned upright, and is then
 * handed to a print job as a DIB. Both SDK instances are created and unlocked once in the
 * constructor, shared by every print call, and released together in Dispose. Every entry point
 * selects a printer, opens one print job, calls NewPage between pages and calls Finish after the
 * last page. PrintPages works from caller-supplied annotation and zoom settings and shows a setup
 * dialog. The two PrintDocument overloads print plain full pages, report progress, honour
 * cancellation and return a success flag.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Drarivan.PrintProSdk;
using Drarivan.BarcodeXpressSdk;
using Drarivan.ImagXpressSdk;

using Microsoft.Extensions.Logging;


using PriraTor.Core.Abstractions.Progress;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Images;
using PriraTor.Core.Images;

using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Common;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements.Drarivan;

namespace PriraTor.Core.Printing;
/// <summary>
/// Owns the PrintPro and ImagXpress instances for its whole lifetime; every print method in the
/// class reuses them until Dispose releases them.
/// </summary>
public class PrintUtil : IDisposable
{
    private readonly ILogger _logger;
    /// <summary>
    /// Assigned only in InitialiseAndUnlockControls, which the constructor always calls, so both
    /// fields are set before any other member runs.
    /// </summary>
    private PrintPro _printPro;
    private ImagXpress _imagXpress;

    // Dispose properties
    private bool _isDisposed;

    // Constructor
    public PrintUtil(ILogger logger)
    {
        // The logger is assigned first because InitialiseAndUnlockControls logs through it.
        _logger = logger;
        InitialiseAndUnlockControls();
    }

    // Main control initialisation and unlocking
    [MemberNotNull(nameof(_printPro))]
    [MemberNotNull(nameof(_imagXpress))]
    private void InitialiseAndUnlockControls()
    {
        _logger.LogInformation("Initialising PrintPro");
        _printPro = new PrintPro();

        _logger.LogInformation("Unlocking PrintPro");

        // PrintPro is unlocked through the shared licensing proxy before it is used, and the
        // ImagXpress factory receives the same proxy instance.
        ExternalLicensingProxy.Instance.Unlock(_printPro);
        _imagXpress = new ImagXpressFactory(ExternalLicensingProxy.Instance).Create();
    }

    // Printer operations
    private Printer GetPrinterByName(string printer_name)
    {
        Printer printer = null;
        // A null or empty name selects the default printer, and any other name is looked up. If
        // either lookup returns null, an exception carrying the requested name is thrown.
        if (!string.IsNullOrEmpty(printer_name))
        {
            _logger.LogInformation("Getting printer by name: " + printer_name);
            printer = Printer.SelectPrinter(_printPro, printer_name);
        }
        else
        {
            _logger.LogInformation("Getting default printer");
            printer = Printer.SelectPrinter(_printPro);
        }

        if (printer is null)
        {
            throw new Exception("Printer not found: " + printer_name);
        }

        return printer;
    }

    private PrintJob CreatePrintJob(Printer printer, bool use_hardware_margins, string document_name)
    {
        _logger.LogInformation("Creating print job with found printer");
        // Every caller in this class passes true for use_hardware_margins.
        return new PrintJob(_printPro, printer, use_hardware_margins, document_name);
    }

    // Printing Operations

    // Main method to print pages
    public void PrintPages(IEnumerable<PrintSourcePage> pages, string printer_name, AnnotationsToPrint printing_annotations, PrintingZoomTypes printing_zoom, System.Drawing.Rectangle crop_rectangle)
    {
        // Any exception, including a printer that cannot be found, is logged here and not
        // rethrown.
        try
        {
            using var printer = GetPrinterByName(printer_name);
            _logger.LogInformation("Showing printer setup dialog");
            // Only PrintPages shows the setup dialog, and it does so before the job is created;
            // the PrintDocument overloads print without it.
            printer.SetupDialog();

            using var printJob = CreatePrintJob(printer, true, "Document");

            var first_page = true;

            foreach (var page in pages)
            {
                // NewPage runs before every page except the first, so N pages get N-1 page breaks.
                if (!first_page)
                    printJob.NewPage();

                PrintPage(printJob, page, printing_annotations, printing_zoom, crop_rectangle);

                first_page = false;
            }

            _logger.LogInformation("Ending print document");
            printJob.Finish();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    private ImageX LoadImageFromFile(string file_path, int page_number)
    {
        _logger.LogInformation($"Loading page {file_path} from file {page_number}");
        // page_number is passed through unchanged; the file-based PrintDocument supplies numbers
        // that start at 1.
        return ImageX.FromFile(_imagXpress, file_path, page_number);
    }

    private void CropImage(ImageX image, System.Drawing.Rectangle crop_rectangle)
    {
        using var processor = new Processor(_imagXpress, image);
        new CropImageX(processor, crop_rectangle).Execute();
    }

    private void RotateImage(ImageX image, int rotation_angle)
    {
        // A zero angle returns before any Processor is created.
        if (rotation_angle == 0)
            return;

        using var processor = new Processor(_imagXpress, image);
        processor.Rotate(rotation_angle);
    }

    private bool PrintPage(PrintJob print_job, PrintSourcePage source_page, AnnotationsToPrint printing_annotations, PrintingZoomTypes printing_zoom, System.Drawing.Rectangle crop_rectangle)
    {
        // The image is disposed when PrintPage ends; the DIB made from it is freed separately by
        // PrintPageDIB.
        using var image = LoadImageFromFile(source_page.Path, source_page.PageNumber);

        _logger.LogInformation("Burning annotations onto print image");
        // With None, annotation loading is skipped entirely, so AnnotationData is never read and
        // may be null.
        if(printing_annotations is not AnnotationsToPrint.None)
        {
            var brand_annotations_options = new BrandAnnotationsOptions
            {
                AllowColour = true,
                CaptureRedactedText = false,
                ForceOpaqueBackground = false,
                ShowAllLayers = false
            };

            // All turns on every layer, and Displayed keeps ShowAllLayers false as initialised.
            // Any other value keeps the defaults set above.
            switch (printing_annotations)
            {
                case AnnotationsToPrint.All:
                    brand_annotations_options.ShowAllLayers = true;
                    break;
                case AnnotationsToPrint.Displayed:
                    brand_annotations_options.ShowAllLayers = false;
                    break;
            }

            using var notateWorkspace = new NotateWorkspace(_imagXpress);

            notateWorkspace.BrandAnnotationsFromByteArray(image, source_page.AnnotationData, brand_annotations_options, null, _logger);
        }

        // Cropping happens only for AsZoomed. For FullPage, crop_rectangle is ignored, which is
        // why the PrintDocument overloads pass Rectangle.Empty.
        if (printing_zoom is PrintingZoomTypes.AsZoomed)
        {
            CropImage(image, crop_rectangle);
        }

        // The size is read after cropping, so the orientation test uses the cropped dimensions.
        var image_size = image.GetImageInfo(_logger);
        // Example: a 3300 by 2550 image is wider than it is tall, so it is rotated 90 degrees.
        // Square or taller images are printed as they are.
        if (image_size.ImageWidth > image_size.ImageHeight)
        {
            RotateImage(image, 90);
        }

        // Print the image from HDIB
        return PrintPageDIB(print_job, image.ToHdib(false), _logger);
    }

    // Helper function to print a DIB (Device Independent Bitmap)
    public static bool PrintPageDIB(PrintJob print_job, IntPtr page_dib, ILogger logger)
    {
        var printed_okay = false;

        try
        {
            // Example: with PrintWidth 8000, PrintHeight 11000 and left, top and bottom margins of
            // 250, the image is placed at (250, 250) with a size of 7750 by 10500.
            var img_position = new PointF(print_job.LeftMargin, print_job.TopMargin);
            var img_size = new SizeF(print_job.PrintWidth, print_job.PrintHeight);

            img_size.Width -= print_job.LeftMargin;
            img_size.Height -= print_job.TopMargin;
            img_size.Height -= print_job.BottomMargin;

            logger.LogDebug($"Printing DIB: {page_dib}");
            print_job.PrintDib(
                page_dib,
                PointF.Empty,
                SizeF.Empty,
                img_position,
                img_size,
                true);

            printed_okay = true;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }
        finally
        {
            // The DIB is released whether PrintDib succeeded or threw, so this method takes
            // ownership of the handle it is given.
            if (page_dib != nint.Zero)
            {
                ImageX.DisposeHdib(page_dib);
                page_dib = nint.Zero;
            }
        }

        // Returns false only when an exception was caught and logged above; no exception leaves
        // this method.
        return printed_okay;
    }

    internal bool PrintDocument(IReadOnlyList<PrintSourcePage> pages, string printer_name, string print_job_name, IItemProgressFactory item_progress_factory)
    {
        // The progress item starts with a maximum of 1, which is replaced by the real page count
        // once the printer and job exist.
        using var progress_manager = item_progress_factory.CreateItemProgress("Printing Document", "Print document started...", 1, 0);

        try
        {
            using var printer = GetPrinterByName(printer_name);

            using var printJob = CreatePrintJob(printer, true, print_job_name);

            _logger.LogInformation("Getting source file page count");
            progress_manager.StatusMax = pages.Count;

            // current_index is a zero-based position in pages, while current_page_num is the
            // one-based number shown to the user; both advance together.
            var current_index = 0;
            var current_page_num = 1;

            while (current_index < pages.Count)
            {
                // Cancellation is checked before each page, so a page already printing finishes.
                // Returning here skips Finish, but the job and printer are still disposed by their
                // using declarations.
                if (progress_manager.UserCancelled)
                {
                    progress_manager.Complete("Print document cancelled");
                    return false;
                }

                progress_manager.StatusMessage = $"Printing page {current_page_num} of {pages.Count}";

                if (current_index > 0)
                    printJob.NewPage();

                // A false result from PrintPage becomes an exception, so the catch below reports
                // the document as failed.
                if (!PrintPage(printJob, pages[current_index], AnnotationsToPrint.None, PrintingZoomTypes.FullPage, Rectangle.Empty))
                    throw new Exception("Failed to print page " + pages[current_index].PageNumber + " of " + pages[current_index].Path);

                // Example: with 3 pages, the second pass shows "Printing page 2 of 3" and then
                // sets StatusValue to 2.
                progress_manager.StatusValue = current_page_num;

                current_index++;
                current_page_num++;
            }

            _logger.LogInformation("Ending print document");
            printJob.Finish();

            progress_manager.Complete("Print document completed");
            return true;
        }
        catch (Exception ex)
        {
            // Any failure, including a missing printer, completes the progress item as failed and
            // returns false.
            progress_manager.Complete("Print document failed");
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    internal bool PrintDocument(string source_file_path, string printer_name, string print_job_name, IProgressItems progress_manager)
    {
        using var progress_item = progress_manager.CreateItem("Printing Document", "Print document started...", 1, 0);

        try
        {
            using var printer = GetPrinterByName(printer_name);

            using var printJob = CreatePrintJob(printer, true, print_job_name);

            _logger.LogInformation("Getting source file page count");

            // Pages are counted from the file itself rather than from a supplied list.
            var fromFile = ImageX.NumPages(_imagXpress, source_file_path);
            progress_item.StatusMax = fromFile;

            // Page numbers run from 1 to the count, which matches what LoadImageFromFile passes to
            // ImageX.FromFile.
            for (int i = 1; i <= fromFile; i++)
            {
                if (progress_item.UserCancelled)
                {
                    progress_item.Complete("Print document cancelled");
                    return false;
                }

                progress_item.StatusMessage = $"Printing page {i} of {fromFile}";

                if (i > 1)
                    printJob.NewPage();
                
                // AnnotationData is left unset, which is allowed because annotations are not
                // printed here.
                var print_source_page = new PrintSourcePage
                {
                    Path = source_file_path,
                    PageNumber = i
                };
                if (!PrintPage(printJob, print_source_page, AnnotationsToPrint.None, PrintingZoomTypes.FullPage, Rectangle.Empty))
                    throw new Exception("Failed to print page " + i + " of " + source_file_path);

                progress_item.StatusValue = i;
            }

            _logger.LogInformation("Ending print document");
            printJob.Finish();

            progress_item.Complete("Print document completed");
            return true;
        }
        catch (Exception ex)
        {
            progress_item.Complete("Print document failed");
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Disposes any managed objects declared in this class.
    /// </summary>
    public void Dispose()
    {
        // Repeat calls return early, so each SDK instance is disposed only once.
        if (_isDisposed)
            return;

        _printPro.Dispose();
        _imagXpress.Dispose();

        _isDisposed = true;
    }
}
