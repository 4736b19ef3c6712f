// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.DigitalSignatures.Asn1
{
    public class Asn1EncodedData
    {
    }
}
