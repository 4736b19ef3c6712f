// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class MenuProvider
    {
        internal MenuProvider(global::System.IO.Stream p0) { }
        internal bool GenerateToolbox(bool p0, int p1) { throw new global::System.NotSupportedException("MenuProvider.GenerateToolbox is not available in this build."); }
        internal void PrintTextFile(global::Mivoza.Pdf.Core.PdfStream p0, bool p1) { throw new global::System.NotSupportedException("MenuProvider.PrintTextFile is not available in this build."); }
    }
}
