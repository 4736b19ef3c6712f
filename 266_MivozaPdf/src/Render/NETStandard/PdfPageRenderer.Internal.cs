// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class PdfPageRenderer
    {
        /// <summary>
        /// StartingContent through EndingContent are fourteen properties typed dynamic. Any value
        /// can be assigned to them, and any member access or call on them is bound at run time. A
        /// misspelt member or a wrong argument count shows up as a RuntimeBinderException, not as a
        /// build error. Each one is null until it is set.
        /// </summary>
        internal dynamic StartingContent { get; set; }
        internal dynamic CurrentPath { get; set; }
        internal dynamic InitializedStroke { get; set; }
        internal dynamic BorderChanged { get; set; }
        internal dynamic EndingStroke { get; set; }
        internal dynamic InitializedFill { get; set; }
        internal dynamic Clipped { get; set; }
        internal dynamic RemovedClip { get; set; }
        internal dynamic AppliedClip { get; set; }
        internal dynamic ClippedChars { get; set; }
        internal dynamic BeforeImage { get; set; }
        internal dynamic InitializedShading { get; set; }
        internal dynamic BeginType3Text { get; set; }
        internal dynamic EndingContent { get; set; }
        /// <summary>
        /// ParseContent throws NotSupportedException on every call, whatever stream and flags it
        /// gets, so no content is ever parsed through it.
        /// </summary>
        internal void ParseContent(global::Mivoza.Pdf.Core.PdfStream p0, bool p1, bool p2) { throw new global::System.NotSupportedException("PdfPageRenderer.ParseContent is not available in this build."); }
    }
}
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class PdfPageRenderer
    {
        /// <summary>
        /// Context is a plain auto-property with no check. It holds whatever container is assigned
        /// and is null by default.
        /// </summary>
        internal global::Mivoza.Pdf.PdfContentStreamContainer Context { get; set; }
    }
}
