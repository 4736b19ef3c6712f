// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class QueueScope
    {
        /// <summary>
        /// The constructor takes a DeploymentProvider but keeps nothing from it.
        /// </summary>
        internal QueueScope(global::Mivoza.Pdf.Render.NetStandard.DeploymentProvider p0) { }
        /// <summary>
        /// AttachContext, InsertMemory, OpenDirectory and QuoteOutline all throw
        /// NotSupportedException on every call. Because AttachContext's four parameters are
        /// dynamic, their types are checked only when a call is bound at run time.
        /// </summary>
        internal void AttachContext(dynamic p0, dynamic p1, dynamic p2, dynamic p3) { throw new global::System.NotSupportedException("QueueScope.AttachContext is not available in this build."); }
        internal void InsertMemory(global::Mivoza.Pdf.Render.NetStandard.BuilderStream p0, global::Mivoza.Pdf.Rendering.Core.StrokeContext p1, global::Mivoza.Pdf.Graphics.PdfMatrix p2, double p3, bool p4, bool p5) { throw new global::System.NotSupportedException("QueueScope.InsertMemory is not available in this build."); }
        internal void OpenDirectory(global::Mivoza.Pdf.Render.NetStandard.BuilderStream p0, int p1) { throw new global::System.NotSupportedException("QueueScope.OpenDirectory is not available in this build."); }
        internal void QuoteOutline(global::Mivoza.Pdf.Graphics.PdfFillMode p0) { throw new global::System.NotSupportedException("QueueScope.QuoteOutline is not available in this build."); }
        /// <summary>
        /// previousLock is a dynamic auto-property that starts null and is not read by any other
        /// member here.
        /// </summary>
        internal dynamic previousLock { get; set; }
    }
}
