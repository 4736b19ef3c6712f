// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class PathEventArgs
    {
        internal PathEventArgs(global::Mivoza.Pdf.Render.NETStandard.PluginDictionary p0) { }
        internal global::Mivoza.Pdf.Rendering.Core.Fonts.GlyphDefinition ExtractProcess(int p0) { throw new global::System.NotSupportedException("PathEventArgs.ExtractProcess is not available in this build."); }
    }
}
