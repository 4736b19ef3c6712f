// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.Annotations
{
    public partial class PdfRichMediaConfigurationCollection : System.Collections.ObjectModel.Collection<PdfRichMediaConfiguration>
    {
    }
}
