// Missing from the shipped part: written for the build from its callers. A JBIG2 decoding context
// (AspectInvoker): the embedded-stream segments handed in, the context holding the JBIG2Globals
// segments, and the page bitmap once decoded (see ContextAttribute and BuilderTree).
namespace Mivoza.Pdf.NETStandard
{
    public class PcitureEditor
    {
        internal System.IO.MemoryStream Segments { get; } = new System.IO.MemoryStream();

        internal PcitureEditor Globals { get; set; }

        internal ActivatorToken Page { get; set; }
    }
}
