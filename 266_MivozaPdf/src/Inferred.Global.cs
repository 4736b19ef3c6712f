// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
internal partial class DatabaseOptions : global::Mivoza.Pdf.Render.NETStandard.DomainContext
{
        internal static bool ConnectMenu(string p0) { throw new global::System.NotSupportedException("DatabaseOptions.ConnectMenu is not available in this build."); }
        internal static dynamic InsertContext(string p0, dynamic p1) { throw new global::System.NotSupportedException("DatabaseOptions.InsertContext is not available in this build."); }
}

// Path command tests (AGG conventions: stop 0, move_to 1, line_to 2, end_poly 0x0F, close flag 0x40).
internal static partial class DriveResolver
{
    internal static bool CloneDevice(int command) => command == 0;
    internal static bool QuoteOutline(int command) => command == 1;
    internal static bool AttachXmlFile(int command) => command >= 1 && command < 0x0F;
    internal static bool ConnectConfig(int command) => (command & ~0x30) == (0x0F | 0x40);
}

internal static partial class ChangeStub
{
        internal static dynamic Length { get; set; }
}

internal static partial class ItemCommandType
{
        internal static byte EndPath { get; set; }
}

internal static partial class DeploymentStream
{
        internal static dynamic AttachContext(dynamic p0, string p1, string p2, int p3, bool p4, bool p5, bool p6) { throw new global::System.NotSupportedException("DeploymentStream.AttachContext is not available in this build."); }
}

// Path item commands under the names BuilderStream switches on (see GraphicPathItemCommand).
internal static partial class SVGFilter
{
    internal const byte BackupColor = Mivoza.Pdf.Rendering.Core.GraphicPathItemCommand.MoveTo;
    internal const byte RendererCore = Mivoza.Pdf.Rendering.Core.GraphicPathItemCommand.LineTo;
    internal const byte CoreProcessor = Mivoza.Pdf.Rendering.Core.GraphicPathItemCommand.CCurve;
    internal const byte BackupProcessor = Mivoza.Pdf.Rendering.Core.GraphicPathItemCommand.VCurve;
    internal const byte SyncVertexRenderer = Mivoza.Pdf.Rendering.Core.GraphicPathItemCommand.YCurve;
    internal const byte BackupCore = Mivoza.Pdf.Rendering.Core.GraphicPathItemCommand.Close;
}

internal static partial class DialogResolver
{
        internal static int GenerateContext(dynamic p0) { throw new global::System.NotSupportedException("DialogResolver.GenerateContext is not available in this build."); }
        internal static byte BuildDrive(int p0, int p1) { throw new global::System.NotSupportedException("DialogResolver.BuildDrive is not available in this build."); }
        internal static dynamic GenerateAction(dynamic p0, byte p1, int p2) { throw new global::System.NotSupportedException("DialogResolver.GenerateAction is not available in this build."); }
        internal static dynamic ListStore(byte p0, int p1, byte p2, int p3) { throw new global::System.NotSupportedException("DialogResolver.ListStore is not available in this build."); }
        internal static int DisconnectDeployment(dynamic p0, dynamic p1) { throw new global::System.NotSupportedException("DialogResolver.DisconnectDeployment is not available in this build."); }
        internal static int CloneAssistant(int p0, int p1) { throw new global::System.NotSupportedException("DialogResolver.CloneAssistant is not available in this build."); }
        internal static int IncreaseQueue(int p0, int p1) { throw new global::System.NotSupportedException("DialogResolver.IncreaseQueue is not available in this build."); }
        internal static int RemoveFunction(int p0, int p1) { throw new global::System.NotSupportedException("DialogResolver.RemoveFunction is not available in this build."); }
        internal static int ClearQueue(int p0, int p1) { throw new global::System.NotSupportedException("DialogResolver.ClearQueue is not available in this build."); }
        internal static int ConnectGroup(int p0, int p1) { throw new global::System.NotSupportedException("DialogResolver.ConnectGroup is not available in this build."); }
        internal static void QuoteOutline(int p0, int p1, int p2, int p3, int p4, int p5, out int p6, out int p7, out int p8) { p6 = default; p7 = default; p8 = default; throw new global::System.NotSupportedException("DialogResolver.QuoteOutline is not available in this build."); }
        internal static void AttachXmlFile(int p0, int p1, int p2, int p3, int p4, int p5, out int p6, out int p7, out int p8) { p6 = default; p7 = default; p8 = default; throw new global::System.NotSupportedException("DialogResolver.AttachXmlFile is not available in this build."); }
        internal static void CloneDevice(int p0, int p1, int p2, int p3, int p4, int p5, out int p6, out int p7, out int p8) { p6 = default; p7 = default; p8 = default; throw new global::System.NotSupportedException("DialogResolver.CloneDevice is not available in this build."); }
        internal static void IncreaseControl(int p0, int p1, int p2, int p3, int p4, int p5, out int p6, out int p7, out int p8) { p6 = default; p7 = default; p8 = default; throw new global::System.NotSupportedException("DialogResolver.IncreaseControl is not available in this build."); }
}

internal static partial class TemplateAttribute
{
        internal static string[] CloneAssistant(string p0) { throw new global::System.NotSupportedException("TemplateAttribute.CloneAssistant is not available in this build."); }
        internal static global::System.Array filterSet { get; set; }
        internal static dynamic line { get; set; }
}

internal static partial class ConnectionEventArgs
{
        internal static void ExtractProcess(global::Mivoza.Pdf.Graphics.PdfMatrix p0, double[] p1) { throw new global::System.NotSupportedException("ConnectionEventArgs.ExtractProcess is not available in this build."); }
        internal static global::Mivoza.Pdf.Graphics.PdfMatrix BatchBuildIcon(global::Mivoza.Pdf.Core.Cos.PdfCosArray p0) { throw new global::System.NotSupportedException("ConnectionEventArgs.BatchBuildIcon is not available in this build."); }
}

internal static partial class BitmapLayout
{
        internal static double[] BuildDrive(global::Mivoza.Pdf.Core.Cos.PdfCosArray p0) { throw new global::System.NotSupportedException("BitmapLayout.BuildDrive is not available in this build."); }
}

internal static partial class PdfAnnotationRenderer
{
        internal static void CalculateBoundBox(global::Mivoza.Pdf.Graphics.PdfMatrix p0, double[] p1) { throw new global::System.NotSupportedException("PdfAnnotationRenderer.CalculateBoundBox is not available in this build."); }
        internal static global::Mivoza.Pdf.Graphics.PdfMatrix CreateMatrix(global::Mivoza.Pdf.Core.Cos.PdfCosArray p0) { throw new global::System.NotSupportedException("PdfAnnotationRenderer.CreateMatrix is not available in this build."); }
}

internal static partial class AssistantSite
{
        internal static bool ExtractProcess(int p0) { throw new global::System.NotSupportedException("AssistantSite.ExtractProcess is not available in this build."); }
}

internal static partial class AssistantToken
{
        internal static double[] SortCommand(global::Mivoza.Pdf.Core.Cos.PdfCosArray p0) { throw new global::System.NotSupportedException("AssistantToken.SortCommand is not available in this build."); }
}

internal static partial class CosArrayHelper
{
        internal static double[] ToDoubleArray(global::Mivoza.Pdf.Core.Cos.PdfCosArray p0) { throw new global::System.NotSupportedException("CosArrayHelper.ToDoubleArray is not available in this build."); }
}

internal static partial class PsCommands
{
        internal static byte ClosePath { get; set; }
}

internal static partial class FontRendererType
{
        internal static dynamic Type3 { get; set; }
}

internal static partial class DetachGroup
{
        internal static int TestContext { get; set; }
        internal static bool IncreaseConnection { get; set; }
}

internal partial class StreamAttribute
{
    internal static StreamAttribute AttachXmlFile { get; } = new StreamAttribute();
}

internal static partial class StoreList
{
        internal static double[] GenerateContext(global::Mivoza.Pdf.Rendering.Core.GraphicPathItem p0, global::Mivoza.Pdf.Graphics.PdfMatrix p1, double p2, double p3, bool p4, bool p5) { throw new global::System.NotSupportedException("StoreList.GenerateContext is not available in this build."); }
}

internal static partial class MatrixUtils
{
        internal static double ScaleFactor(global::Mivoza.Pdf.Graphics.PdfMatrix p0) { throw new global::System.NotSupportedException("MatrixUtils.ScaleFactor is not available in this build."); }
}

internal static partial class ColorUtils
{
        internal static byte RgbToGray(byte[] p0, int p1) { throw new global::System.NotSupportedException("ColorUtils.RgbToGray is not available in this build."); }
        internal static void ConvertColor(global::Mivoza.Pdf.Graphics.PdfColorSpace p0, double[] p1, int p2, global::Mivoza.Pdf.Graphics.PdfGrayColorSpace p3, double[] p4, int p5) { throw new global::System.NotSupportedException("ColorUtils.ConvertColor is not available in this build."); }
}

internal static partial class ScanlineFiller
{
        internal static void Fill(global::Mivoza.Pdf.Render.NetStandard.PdfRenderer p0, global::Mivoza.Pdf.Graphics.PdfFillMode p1, global::Mivoza.Pdf.Rendering.Core.BoundingBox p2, global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p3, dynamic p4, bool p5) { throw new global::System.NotSupportedException("ScanlineFiller.Fill is not available in this build."); }
}

internal static partial class TiffIFD
{
        internal static dynamic StripByteCounts { get; set; }
}

internal static partial class TiffType
{
        internal static dynamic Long { get; set; }
}

internal static partial class Compositor
{
        internal static void ApplyMask(global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p0, global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p1, global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p2) { throw new global::System.NotSupportedException("Compositor.ApplyMask is not available in this build."); }
        internal static void Composite(global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p0, global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p1, int p2, byte[] p3) { throw new global::System.NotSupportedException("Compositor.Composite is not available in this build."); }
        internal static void DrawTile(global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p0, global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p1, int p2, global::Mivoza.Pdf.Rendering.Core.BoundingBox p3, byte[] p4) { throw new global::System.NotSupportedException("Compositor.DrawTile is not available in this build."); }
        internal static void Blend(global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p0, global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p1, int p2, byte[] p3, global::Mivoza.Pdf.Graphics.PdfBlendMode p4) { throw new global::System.NotSupportedException("Compositor.Blend is not available in this build."); }
        internal static void DrawGlyph(global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p0, global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p1, int p2, int p3, byte[] p4) { throw new global::System.NotSupportedException("Compositor.DrawGlyph is not available in this build."); }
}

internal static partial class ShadingRenderer
{
        internal static void Render(global::Mivoza.Pdf.Rendering.Core.GraphicShading p0, global::Mivoza.Pdf.Graphics.PdfMatrix p1, global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p2, global::Mivoza.Pdf.Rendering.Core.BoundingBox p3) { throw new global::System.NotSupportedException("ShadingRenderer.Render is not available in this build."); }
}

internal static partial class ImageRenderer
{
        internal static void Render(global::Mivoza.Pdf.Rendering.Core.GraphicImage p0, global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p1, global::Mivoza.Pdf.Rendering.Core.BoundingBox p2, global::Mivoza.Pdf.Graphics.PdfMatrix p3, dynamic p4, int p5, int p6) { throw new global::System.NotSupportedException("ImageRenderer.Render is not available in this build."); }
}

internal static partial class DiskToken
{
        internal static dynamic CleanDrive(dynamic p0, string p1, string p2, int p3, bool p4, bool p5, bool p6) { throw new global::System.NotSupportedException("DiskToken.CleanDrive is not available in this build."); }
}

internal static partial class PathBoundCalc
{
        internal static double[] ComputePathBounds(global::Mivoza.Pdf.Rendering.Core.GraphicPathItem p0, global::Mivoza.Pdf.Graphics.PdfMatrix p1, double p2, double p3, bool p4, bool p5) { throw new global::System.NotSupportedException("PathBoundCalc.ComputePathBounds is not available in this build."); }
}

internal static partial class AddinDesigner
{
        internal static string[] DeployDatabase(string p0) { throw new global::System.NotSupportedException("AddinDesigner.DeployDatabase is not available in this build."); }
        internal static dynamic activeSyncObject { get; set; }
        internal static dynamic handlerLength { get; set; }
}

internal static partial class OutlineEventArgs
{
        internal static void ExtractProcess(global::Mivoza.Pdf.Rendering.Core.GraphicShading p0, dynamic p1, global::Mivoza.Pdf.Graphics.PdfMatrix p2, int p3) { throw new global::System.NotSupportedException("OutlineEventArgs.ExtractProcess is not available in this build."); }
        internal static void DeleteBuilder(global::Mivoza.Pdf.Rendering.Core.GraphicShading p0, dynamic p1, global::Mivoza.Pdf.Graphics.PdfMatrix p2, int p3) { throw new global::System.NotSupportedException("OutlineEventArgs.DeleteBuilder is not available in this build."); }
        internal static void DisconnectOutline(global::Mivoza.Pdf.Rendering.Core.GraphicShading p0, dynamic p1, global::Mivoza.Pdf.Graphics.PdfMatrix p2, int p3) { throw new global::System.NotSupportedException("OutlineEventArgs.DisconnectOutline is not available in this build."); }
        internal static void SortGroup(global::Mivoza.Pdf.Rendering.Core.GraphicShading p0, dynamic p1, global::Mivoza.Pdf.Graphics.PdfMatrix p2, int p3) { throw new global::System.NotSupportedException("OutlineEventArgs.SortGroup is not available in this build."); }
        internal static void DeployDatabase(global::Mivoza.Pdf.Rendering.Core.GraphicShading p0, dynamic p1, global::Mivoza.Pdf.Graphics.PdfMatrix p2, int p3) { throw new global::System.NotSupportedException("OutlineEventArgs.DeployDatabase is not available in this build."); }
}

// The native-library binder DialogAttribute uses for memset: the only function it binds is
// provided managed.
internal static partial class GroupSerializer
{
    internal static global::System.IntPtr SortCommand<T>(string libraryName) => global::System.IntPtr.Zero;
    internal static TDelegate BatchBuildIcon<TDelegate>(global::System.IntPtr library, string name) where TDelegate : global::System.Delegate
    {
        if (name == "memset")
        {
            global::System.Func<global::System.IntPtr, int, int, global::System.IntPtr> f = (dest, value, count) =>
            {
                unsafe { byte* p = (byte*)dest; for (int i = 0; i < count; i++) p[i] = (byte)value; }
                return dest;
            };
            return (TDelegate)global::System.Delegate.CreateDelegate(typeof(TDelegate), f.Target, f.Method);
        }
        throw new global::System.NotSupportedException("Native function " + name + " is not available.");
    }
}

internal static partial class PcitureHelper
{
        internal static dynamic addressPosition { get; set; }
        internal static dynamic activeWrapper { get; set; }
        internal static dynamic activeSyncObject { get; set; }
        internal static dynamic previousValues { get; set; }
        internal static global::System.Array handlerLength { get; set; }
        internal static dynamic outputCache { get; set; }
}

