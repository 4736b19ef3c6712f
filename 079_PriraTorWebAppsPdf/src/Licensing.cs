/*
 * Applies one shared license file name to the imaging library and to the PDF library, through two
 * independent methods that each configure one library.
 */
using Aspose.Imaging;
using Aspose.Pdf;

namespace PriraTor.WebApps.Pdf
{
    internal static class Licensing
    {
        private const string AsposeLicenseName = "Aspose.Total.lic";

        public static void SetAsposeImagingLicense()
        {
            var imagingLicense = new Aspose.Imaging.License();
            imagingLicense.SetLicense(AsposeLicenseName);
        }

        public static void SetAsposePdfLicense()
        {
            var aspose = new Aspose.Pdf.License();
            aspose.SetLicense(AsposeLicenseName);
        }
    }
}
