// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Rendering.Core
{
    partial class GraphicPath
    {
        internal void InsertDevice(global::Mivoza.Pdf.Graphics.PdfMatrix p0) { throw new global::System.NotSupportedException("GraphicPath.InsertDevice is not available in this build."); }
        /// <summary>Sets the current point (the side bearing of a charstring glyph) without drawing.</summary>
        internal void QuoteOutline(double p0, double p1) { currentX = p0; currentY = p1; }
        /// <summary>Charstring rmoveto.</summary>
        internal void AttachContext(double p0, double p1) => RelativeMoveTo(p0, p1);
        /// <summary>Charstring rlineto.</summary>
        internal void ChangeBookmark(double p0, double p1) => RelativeLineTo(p0, p1);
        /// <summary>Charstring rrcurveto.</summary>
        internal void ConnectConfig(double p0, double p1, double p2, double p3, double p4, double p5) => RelativeCurveTo(p0, p1, p2, p3, p4, p5);
        /// <summary>Applies the linear part of the matrix (scale, rotation, skew) to every point; the translation is left to ConnectDatabase.</summary>
        internal void OrderDockingPane(global::Mivoza.Pdf.Graphics.PdfMatrix p0)
        {
            global::Mivoza.Pdf.Graphics.PdfMatrix linear = new global::Mivoza.Pdf.Graphics.PdfMatrix(p0.M11, p0.M12, p0.M21, p0.M22, 0, 0);
            Transform(linear);
        }
        /// <summary>Sets the current point (the side bearing of a charstring glyph) without drawing.</summary>
        internal void DisposeAddin(double p0, double p1) => QuoteOutline(p0, p1);
        /// <summary>Charstring rmoveto.</summary>
        internal void CleanDrive(double p0, double p1) => RelativeMoveTo(p0, p1);
        /// <summary>Charstring rlineto.</summary>
        internal void ConnectProcess(double p0, double p1) => RelativeLineTo(p0, p1);
        /// <summary>Charstring rrcurveto.</summary>
        internal void ShowAddin(double p0, double p1, double p2, double p3, double p4, double p5) => RelativeCurveTo(p0, p1, p2, p3, p4, p5);
        /// <summary>Charstring closepath.</summary>
        internal void IncreaseControl() => ClosePath();
        /// <summary>Closes the current subpath (charstring closepath / endchar, and a glyph or clip path before it is used).</summary>
        internal void NavigateWindow() => ClosePath();
        /// <summary>Offsets the next relative move (the accent of a seac glyph).</summary>
        internal void SortAspect(double p0, double p1) => SetOffset(p0, p1);
        /// <summary>Offsets the next relative move (the accent of a seac glyph).</summary>
        internal void DisableEmulator(double p0, double p1) => SetOffset(p0, p1);
        internal void CloneAssistant(ref double p0, ref double p1, ref double p2, ref double p3) { throw new global::System.NotSupportedException("GraphicPath.CloneAssistant is not available in this build."); }
        internal void TestContext(double p0, double p1) { throw new global::System.NotSupportedException("GraphicPath.TestContext is not available in this build."); }
        internal void DisconnectAction(double p0, double p1, double p2, double p3) { throw new global::System.NotSupportedException("GraphicPath.DisconnectAction is not available in this build."); }
        internal void ReduceEmulator(double p0, double p1, double p2, double p3, double p4, double p5) { throw new global::System.NotSupportedException("GraphicPath.ReduceEmulator is not available in this build."); }
        internal void ConnectGroup() { throw new global::System.NotSupportedException("GraphicPath.ConnectGroup is not available in this build."); }
        internal void DeployDatabase(ref double minX, ref double minY, ref double maxX, ref double maxY) => GetBounds(ref minX, ref minY, ref maxX, ref maxY);
        internal void EndUpdate() { throw new global::System.NotSupportedException("GraphicPath.EndUpdate is not available in this build."); }
        internal void AddItem(global::Mivoza.Pdf.Rendering.Core.GraphicPathItem item) => AppendItem(item);
        internal void OpenMemory(global::Mivoza.Pdf.Rendering.Core.GraphicPathItem item) => AppendItem(item);
        /// <summary>Moves every point by (p0, p1).</summary>
        internal void ConnectDatabase(double p0, double p1)
        {
            Transform(new global::Mivoza.Pdf.Graphics.PdfMatrix(1, 0, 0, 1, p0, p1));
        }
        /// <summary>Appends the other path's items (shared, not copied).</summary>
        internal void DisconnectDomain(global::Mivoza.Pdf.Rendering.Core.GraphicPath p0) => Append(p0);
        /// <summary>Drops the placeholder MoveTo(0,0) that a new path starts with, once items follow it.</summary>
        internal void RemovePlugin() => RemoveFirst();
        internal void ResolveOptions(dynamic p0, dynamic p1) { throw new global::System.NotSupportedException("GraphicPath.ResolveOptions is not available in this build."); }
        internal void SortDrive(double p0, double p1, double p2, double p3) { throw new global::System.NotSupportedException("GraphicPath.SortDrive is not available in this build."); }
        internal void OrderTemplate(double p0, double p1, double p2, double p3, double p4, double p5) { throw new global::System.NotSupportedException("GraphicPath.OrderTemplate is not available in this build."); }
        internal void OnMatrixChanged(global::Mivoza.Pdf.Graphics.PdfMatrix p0) { throw new global::System.NotSupportedException("GraphicPath.OnMatrixChanged is not available in this build."); }
        internal void Translate(double p0, double p1) { throw new global::System.NotSupportedException("GraphicPath.Translate is not available in this build."); }
        internal void AddPath(global::Mivoza.Pdf.Rendering.Core.GraphicPath p0) { throw new global::System.NotSupportedException("GraphicPath.AddPath is not available in this build."); }
        internal void Complete() { throw new global::System.NotSupportedException("GraphicPath.Complete is not available in this build."); }
        internal GraphicPathItem SortGroup => End;
        internal dynamic DisconnectDeployment { get; set; }
        internal void ClearQueue(global::Mivoza.Pdf.Rendering.Core.GraphicPathItem p0) { throw new global::System.NotSupportedException("GraphicPath.ClearQueue is not available in this build."); }
    }
}
