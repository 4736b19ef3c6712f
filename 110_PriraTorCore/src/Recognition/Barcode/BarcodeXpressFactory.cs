/*
 * Creates a BarcodeXpress instance and applies its licensing calls before returning it.
 */
using Drarivan.BarcodeXpressSdk;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Recognition.Barcode;

public class BarcodeXpressFactory
{
    public static BarcodeXpress Create(ILogger logger)
    {
        logger.LogDebug($"Initialising BarcodeXpress");

        var barcode_xpress = new BarcodeXpress();

        UnlockControl(barcode_xpress);

        return barcode_xpress;
    }

    /// <summary>
    /// Runs inside Create, so callers never receive an instance that skipped these calls.
    /// </summary>
    private static void UnlockControl(BarcodeXpress barcode_xpress)
    {
        barcode_xpress.Licensing.SetSolutionName("YOUR_SOLUTION_NAME");

        barcode_xpress.Licensing.SetSolutionKey(0L, 0L, 0L, 0L);

        barcode_xpress.Licensing.SetOEMLicenseKey(
            "YOUR_OEM_LICENSE_KEY");
    }
}
