// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class XmlFileFactory
    {
        internal XmlFileFactory() { }
        internal XmlFileFactory(global::Mivoza.Pdf.Graphics.PdfGraphicsState p0) { }
        internal global::Mivoza.Pdf.NetStandard.ConfigType Context { get; set; }
        internal void InsertDockingPane(global::Mivoza.Pdf.Graphics.PdfGraphicsState p0) { throw new global::System.NotSupportedException("XmlFileFactory.InsertDockingPane is not available in this build."); }
        internal dynamic BuildEditor { get; set; }
    }
}
