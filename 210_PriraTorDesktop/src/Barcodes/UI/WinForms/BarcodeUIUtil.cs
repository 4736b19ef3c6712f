using Drarivan.PrintProSdk;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Barcodes;
using PriraTor.Core.Common;

namespace PriraTor.Desktop.Barcodes.UI.WinForms;

/// <summary>
/// Prints one copy of a barcode image (the barcode printing form's print loop calls it once per copy).
/// </summary>
internal static class BarcodeUIUtil
{
    /// <summary>
    /// Prints <paramref name="barcode_image"/> as one print job at the offsets and size given (in the printer's
    /// units, pixels once <see cref="BarcodeUtil.ApplyBarcodeAutoSizing"/> has run), each copy a job of its own, so
    /// its page is fed out as the job ends whether or not form feed is set; then, with incrementing on, moves the suffix to its next value, and with a delay waits that many
    /// seconds before the next copy.
    /// </summary>
    public static bool PrintBarcodeImage(Bitmap barcode_image, Printer printer, ref string barcode_suffix, bool increment, bool form_feed, bool delay_printing,
        decimal delay_seconds, int height, int width, int x_offset, int y_offset, ILogger logger)
    {
        var printed = false;
        try
        {
            using (var print_job = new PrintJob(printer, ApplicationInstance.ApplicationInfo.ApplicationName + " Barcode"))
            {
                print_job.PrintBitmap(barcode_image, print_job.LeftMargin + x_offset, print_job.TopMargin + y_offset, width, height, true);
                print_job.Finish();
            }
            printed = true;

            if (increment)
            {
                barcode_suffix = BarcodeUtil.IncrementBarcodeSuffix(barcode_suffix);
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }

        if (delay_printing && delay_seconds > 0)
        {
            Thread.Sleep(TimeSpan.FromSeconds((double)delay_seconds));
        }

        return printed;
    }
}
