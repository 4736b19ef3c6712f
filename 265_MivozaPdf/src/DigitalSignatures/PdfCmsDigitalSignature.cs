// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.DigitalSignatures
{
    public partial class PdfCmsDigitalSignature : global::Mivoza.Pdf.DigitalSignatures.PdfBaseDigitalSignature
    {
    }
}
