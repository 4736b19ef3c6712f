// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class DiskConverter
    {
        internal global::Mivoza.Pdf.Rendering.Core.Fonts.GlyphDefinition ListStore(int p0) { throw new global::System.NotSupportedException("DiskConverter.ListStore is not available in this build."); }
    }
}
