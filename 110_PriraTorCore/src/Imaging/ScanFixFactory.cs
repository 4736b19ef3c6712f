/*
 * Creates a ScanFix instance and passes it to the external licensing proxy's Unlock; any exception
 * is reported to the application's error handler and then rethrown.
 */
using Drarivan.ScanFixXpressSdk;
using PriraTor.Core.Common;

namespace PriraTor.Core.Imaging;

public static class ScanFixFactory
{
    public static ScanFix Create()
    {
        try
        {
            var scan_fix = new ScanFix();
            ((IScanFixLicensing)ExternalLicensingProxy.Instance).Unlock(scan_fix);

            return scan_fix;
        }
        catch (Exception e)
        {
            ApplicationInstance.Errors.ProcessException(e);
            throw;
        }
    }
}
