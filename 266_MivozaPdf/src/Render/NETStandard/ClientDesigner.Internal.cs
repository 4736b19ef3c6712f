// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class ClientDesigner
    {
        /// <summary>
        /// Auto-properties with no range checks: UnitsPerEm may hold 0 and Ascender or Descender
        /// may hold either sign. Code that divides by UnitsPerEm has to guard against zero itself.
        /// </summary>
        internal global::Mivoza.Pdf.Render.NetStandard.RegistryType childCaption { get; set; }
        internal ushort GlyphCount { get; set; }
        internal global::Mivoza.Pdf.Rendering.Core.BoundingBox FontBBox { get; set; }
        internal ushort UnitsPerEm { get; set; }
        internal short Ascender { get; set; }
        internal short Descender { get; set; }
        internal short CleanRegistry { get; set; }
        internal short currentNode { get; set; }
        internal short MaxAdvanceWidth { get; set; }
        /// <summary>
        /// nextMessage and UnderlineThickness are dynamic, so any arithmetic done on them is
        /// resolved at run time against whatever object was stored.
        /// </summary>
        internal dynamic nextMessage { get; set; }
        internal short UnderlinePosition { get; set; }
        internal dynamic UnderlineThickness { get; set; }
        /// <summary>
        /// AddAssistant and FormatStream always throw NotSupportedException, and FormatStream never
        /// reads its index.
        /// </summary>
        internal void AddAssistant() { throw new global::System.NotSupportedException("ClientDesigner.AddAssistant is not available in this build."); }
        internal dynamic FormatStream(int p0) { throw new global::System.NotSupportedException("ClientDesigner.FormatStream is not available in this build."); }
        /// <summary>
        /// Throws NotSupportedException before reading the stream, so the stream stays at the
        /// position the caller left it.
        /// </summary>
        internal byte[] SplitPath(global::System.IO.Stream p0, int p1) { throw new global::System.NotSupportedException("ClientDesigner.SplitPath is not available in this build."); }
    }
}
