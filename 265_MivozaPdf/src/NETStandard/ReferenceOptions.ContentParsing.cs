// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class ReferenceOptions
    {
        /// <summary>
        /// These are declared dynamic, so member access and conversions on them are bound at run
        /// time. A wrong type shows up as a runtime binder exception, not a build error.
        /// </summary>
        internal dynamic operatorEndIndex { get; set; }
        internal dynamic operatorStartIndex { get; set; }
        internal dynamic graphicsState { get; set; }
        /// <summary>
        /// This is separate from the typed Context property below; the two differ only in case and
        /// do not share storage.
        /// </summary>
        internal object context { get; set; }
        internal dynamic pathToken { get; set; }
        /// <summary>
        /// Always throws NotSupportedException, as ParseContent below does.
        /// </summary>
        internal void AttachReference(global::Mivoza.Pdf.Content.PdfTextFragment p0, global::Mivoza.Pdf.Graphics.PdfGraphicsState p1, global::Mivoza.Pdf.Graphics.PdfFontMetrics p2, object p3) { throw new global::System.NotSupportedException("ReferenceOptions.AttachReference is not available in this build."); }
        internal global::Mivoza.Pdf.NetStandard.ResourceProvider Context { get; set; }
        internal void ParseContent(global::Mivoza.Pdf.Core.PdfStream p0, bool p1, bool p2) { throw new global::System.NotSupportedException("ReferenceOptions.ParseContent is not available in this build."); }
    }
}
