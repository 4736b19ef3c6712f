// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class PdfRendererEvents
    {
        /// <summary>
        /// The constructor ignores its matrix and sets nothing. Every handler property therefore
        /// starts null, and Bounds starts at its default.
        /// </summary>
        internal PdfRendererEvents(global::Mivoza.Pdf.Graphics.PdfMatrix p0) { }
        /// <summary>
        /// Each On… property is dynamic. Invoking one while it is still null fails at run time, so
        /// it has to be assigned before it is fired.
        /// </summary>
        internal dynamic OnStartingContent { get; set; }
        internal dynamic OnCurrentPath { get; set; }
        internal dynamic OnInitializedStroke { get; set; }
        internal dynamic OnBorderChanged { get; set; }
        internal dynamic OnEndingStroke { get; set; }
        internal dynamic OnInitializedFill { get; set; }
        internal dynamic OnClipped { get; set; }
        internal dynamic OnRemovedClip { get; set; }
        internal dynamic OnAppliedClip { get; set; }
        internal dynamic OnClippedChars { get; set; }
        internal dynamic OnBeforeImage { get; set; }
        internal dynamic OnInitializedShading { get; set; }
        internal dynamic OnBeginType3Text { get; set; }
        internal dynamic OnEndingContent { get; set; }
        /// <summary>
        /// Bounds is a plain auto-property and is not computed from the handlers.
        /// </summary>
        internal global::Mivoza.Pdf.Rendering.Core.BoundingBox Bounds { get; set; }
    }
}
