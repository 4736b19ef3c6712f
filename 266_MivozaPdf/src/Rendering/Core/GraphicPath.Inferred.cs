// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Rendering.Core
{
    partial class GraphicPath
    {
        internal void InsertDevice(global::Mivoza.Pdf.Graphics.PdfMatrix p0) { throw new global::System.NotSupportedException("GraphicPath.InsertDevice is not available in this build."); }
        internal void QuoteOutline(double p0, dynamic p1) { throw new global::System.NotSupportedException("GraphicPath.QuoteOutline is not available in this build."); }
        internal void AttachContext(dynamic p0, dynamic p1) { throw new global::System.NotSupportedException("GraphicPath.AttachContext is not available in this build."); }
        internal void ChangeBookmark(dynamic p0, dynamic p1) { throw new global::System.NotSupportedException("GraphicPath.ChangeBookmark is not available in this build."); }
        internal void ConnectConfig(dynamic p0, dynamic p1, double p2, dynamic p3, dynamic p4, dynamic p5) { throw new global::System.NotSupportedException("GraphicPath.ConnectConfig is not available in this build."); }
        internal void OrderDockingPane(global::Mivoza.Pdf.Graphics.PdfMatrix p0) { throw new global::System.NotSupportedException("GraphicPath.OrderDockingPane is not available in this build."); }
        internal void DisposeAddin(double p0, dynamic p1) { throw new global::System.NotSupportedException("GraphicPath.DisposeAddin is not available in this build."); }
        internal void CleanDrive(dynamic p0, dynamic p1) { throw new global::System.NotSupportedException("GraphicPath.CleanDrive is not available in this build."); }
        internal void ConnectProcess(dynamic p0, dynamic p1) { throw new global::System.NotSupportedException("GraphicPath.ConnectProcess is not available in this build."); }
        internal void ShowAddin(dynamic p0, dynamic p1, double p2, dynamic p3, dynamic p4, dynamic p5) { throw new global::System.NotSupportedException("GraphicPath.ShowAddin is not available in this build."); }
        internal void IncreaseControl() { throw new global::System.NotSupportedException("GraphicPath.IncreaseControl is not available in this build."); }
        internal void NavigateWindow() { throw new global::System.NotSupportedException("GraphicPath.NavigateWindow is not available in this build."); }
        internal void SortAspect(dynamic p0, dynamic p1) { throw new global::System.NotSupportedException("GraphicPath.SortAspect is not available in this build."); }
        internal void DisableEmulator(double p0, double p1) { throw new global::System.NotSupportedException("GraphicPath.DisableEmulator is not available in this build."); }
        internal void CloneAssistant(ref double p0, ref double p1, ref double p2, ref double p3) { throw new global::System.NotSupportedException("GraphicPath.CloneAssistant is not available in this build."); }
        internal void TestContext(double p0, double p1) { throw new global::System.NotSupportedException("GraphicPath.TestContext is not available in this build."); }
        internal void DisconnectAction(double p0, double p1, double p2, double p3) { throw new global::System.NotSupportedException("GraphicPath.DisconnectAction is not available in this build."); }
        internal void ReduceEmulator(double p0, double p1, double p2, double p3, double p4, double p5) { throw new global::System.NotSupportedException("GraphicPath.ReduceEmulator is not available in this build."); }
        internal void ConnectGroup() { throw new global::System.NotSupportedException("GraphicPath.ConnectGroup is not available in this build."); }
        internal void DeployDatabase(ref double minX, ref double minY, ref double maxX, ref double maxY) => GetBounds(ref minX, ref minY, ref maxX, ref maxY);
        internal void EndUpdate() { throw new global::System.NotSupportedException("GraphicPath.EndUpdate is not available in this build."); }
        internal void AddItem(global::Mivoza.Pdf.Rendering.Core.GraphicPathItem item) => AppendItem(item);
        internal void OpenMemory(global::Mivoza.Pdf.Rendering.Core.GraphicPathItem item) => AppendItem(item);
        internal void ConnectDatabase(double p0, double p1) { throw new global::System.NotSupportedException("GraphicPath.ConnectDatabase is not available in this build."); }
        internal void DisconnectDomain(global::Mivoza.Pdf.Rendering.Core.GraphicPath p0) { throw new global::System.NotSupportedException("GraphicPath.DisconnectDomain is not available in this build."); }
        internal void RemovePlugin() { throw new global::System.NotSupportedException("GraphicPath.RemovePlugin is not available in this build."); }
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
