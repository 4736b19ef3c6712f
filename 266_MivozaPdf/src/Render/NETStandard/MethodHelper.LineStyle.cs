// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class MethodHelper
    {
        internal global::Mivoza.Pdf.Graphics.PdfLineJoin CloneDeployment { get; set; }
        internal global::Mivoza.Pdf.Graphics.PdfLineCap CheckNetwork { get; set; }
        internal float AddSymbol { get; set; }
        internal float BuildView { get; set; }
    }
}
