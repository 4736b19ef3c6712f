/*
 * Unlocks three imaging SDK controls by setting a solution name, a solution key and an OEM license
 * key on each. ExternalLicensing holds the values. The public ExternalLicensingProxy forwards each
 * Unlock to whatever object RegisterProxy stored, so RegisterProxy must run first.
 */
using Drarivan.ImagXpressSdk;
using Drarivan.PrintProSdk;
using Drarivan.ScanFixXpressSdk;
using PriraTor.Images.Drarivan;

namespace PriraTor.Core.Common
{
    internal class ExternalLicensing : IExternalLicensing, IImagXpressLicensing, IScanFixLicensing, IPrintProControl
    {
        void IImagXpressLicensing.Unlock(ImagXpress imagxpress)
        {
            imagxpress.Licensing.SetSolutionName("FenbeVo");
            imagxpress.Licensing.SetSolutionKey(0, 0, 0, 0);
            imagxpress.Licensing.SetOEMLicenseKey("YOUR_IMAGXPRESS_OEM_LICENSE_KEY");
        }

        void IScanFixLicensing.Unlock(ScanFix scanfix_control)
        {
            scanfix_control.Licensing.SetSolutionName("FenbeVo");
            scanfix_control.Licensing.SetSolutionKey(0, 0, 0, 0);
            scanfix_control.Licensing.SetOEMLicenseKey("YOUR_SCANFIX_OEM_LICENSE_KEY");
        }

        void IPrintProControl.Unlock(PrintPro printpro_control)
        {
            printpro_control.Licensing.SetSolutionName("FenbeVo");
            printpro_control.Licensing.SetSolutionKey(0, 0, 0, 0);
            printpro_control.Licensing.SetOEMLicenseKey("YOUR_PRINTPRO_OEM_LICENSE_KEY");
        }
    }

    public class ExternalLicensingProxy : IExternalLicensing, IImagXpressLicensing, IScanFixLicensing, IPrintProControl
    {
        /// <summary>
        /// Stays null until RegisterProxy is called, and until then every Unlock call on the proxy
        /// throws NullReferenceException.
        /// </summary>
        public static IExternalLicensing Instance { get; private set; }

        internal static void RegisterProxy(IExternalLicensing proxy)
        {
            Instance = proxy;
        }

        /// <summary>
        /// The cast throws InvalidCastException if the registered object does not implement the
        /// matching interface.
        /// </summary>
        public void Unlock(ImagXpress imagxpress)
        {
            ((IImagXpressLicensing)Instance).Unlock(imagxpress);
        }

        public void Unlock(ScanFix scanfix)
        {
            ((IScanFixLicensing)Instance).Unlock(scanfix);
        }

        public void Unlock(PrintPro printpro)
        {
            ((IPrintProControl)Instance).Unlock(printpro);
        }
    }

}
