/*
 * Applies the Aspose licence from a single licence file name to the imaging library and to the PDF
 * library. These calls are made from the static constructors of ImageUtil and PdfUtil.
 */
using Aspose.Imaging;

namespace PriraTor.Pdf
{
    internal static class Licensing
    {
        private const string ASPOSE_LICENSE_NAME = "Aspose.Total.lic";

        public static void SetAsposeImagingLicense()
        {
            License l = new License();

            l.SetLicense(ASPOSE_LICENSE_NAME);
        }

        public static void SetAsposePdfLicense()
        {
            Aspose.Pdf.License l = new Aspose.Pdf.License();

            l.SetLicense(ASPOSE_LICENSE_NAME);
        }
    }
}
