/*
 * Applies the Aspose PDF licence on the first EnsureLicensed call and keeps it in a static field,
 * so later calls do nothing.
 */
namespace PriraTor.Pdf.Toolkits.Aspose
{
    internal class LicenseUtil
    {
        private static global::Aspose.Pdf.License _asposePdfLicense;

        public static void EnsureLicensed()
        {
            if (_asposePdfLicense == null)
            {
                _asposePdfLicense = new global::Aspose.Pdf.License();
                _asposePdfLicense.SetLicense("Aspose.Total.lic");
            }
        }
    }
}
