// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Content
{
    partial class PdfVisualImage
    {
        /// <summary>
        /// Each method here throws NotSupportedException at once with its own message and never
        /// reads its int parameters, so any call path that reaches one ends in that exception.
        /// </summary>
        internal void ConnectProcess() { throw new global::System.NotSupportedException("PdfVisualImage.ConnectProcess is not available in this build."); }
        internal void OrderTemplate(int p0, int p1, int p2, int p3) { throw new global::System.NotSupportedException("PdfVisualImage.OrderTemplate is not available in this build."); }
        internal void ShowAddin(int p0, int p1, int p2) { throw new global::System.NotSupportedException("PdfVisualImage.ShowAddin is not available in this build."); }
        internal void ChangeBookmark() { throw new global::System.NotSupportedException("PdfVisualImage.ChangeBookmark is not available in this build."); }
        internal void ReduceEmulator(int p0, int p1, int p2, int p3) { throw new global::System.NotSupportedException("PdfVisualImage.ReduceEmulator is not available in this build."); }
        internal void ConnectConfig(int p0, int p1, int p2) { throw new global::System.NotSupportedException("PdfVisualImage.ConnectConfig is not available in this build."); }
        /// <summary>
        /// A plain read-write auto-property holding a PdfCosStream; none of the methods beside it
        /// read or write it.
        /// </summary>
        internal global::Mivoza.Pdf.Core.Cos.PdfCosStream DisableEmulator { get; set; }
    }
}
