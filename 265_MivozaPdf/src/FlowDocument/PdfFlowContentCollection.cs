// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.FlowDocument
{
    public partial class PdfFlowContentCollection : System.Collections.ObjectModel.Collection<PdfFlowContent>
    {
    }
}
