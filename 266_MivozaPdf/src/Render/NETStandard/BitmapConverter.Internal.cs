// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class BitmapConverter
    {
        /// <summary>
        /// The constructor ignores its DeviceStack argument and assigns nothing, so rootLine starts
        /// as null.
        /// </summary>
        internal BitmapConverter(global::Mivoza.Pdf.Render.NETStandard.DeviceStack p0) { }
        /// <summary>
        /// ResolveOptions, SortContext, ConnectPackage and SortAspect throw NotSupportedException
        /// before touching any argument, so a call changes no state.
        /// </summary>
        internal void ResolveOptions(int p0, int p1, int p2, int p3) { throw new global::System.NotSupportedException("BitmapConverter.ResolveOptions is not available in this build."); }
        internal void SortContext(global::Mivoza.Pdf.Render.NETStandard.DeviceHelper p0, global::Mivoza.Pdf.Rendering.Core.StrokeContext p1, global::Mivoza.Pdf.Graphics.PdfMatrix p2, dynamic p3, bool p4, bool p5) { throw new global::System.NotSupportedException("BitmapConverter.SortContext is not available in this build."); }
        internal void ConnectPackage(global::Mivoza.Pdf.Render.NETStandard.DeviceHelper p0, int p1) { throw new global::System.NotSupportedException("BitmapConverter.ConnectPackage is not available in this build."); }
        internal void SortAspect(global::Mivoza.Pdf.Graphics.PdfFillMode p0) { throw new global::System.NotSupportedException("BitmapConverter.SortAspect is not available in this build."); }
        /// <summary>
        /// Typed dynamic, so member access on the stored value is bound at run time. A misspelled
        /// member fails only then, with a RuntimeBinderException.
        /// </summary>
        internal dynamic rootLine { get; set; }
    }
}
