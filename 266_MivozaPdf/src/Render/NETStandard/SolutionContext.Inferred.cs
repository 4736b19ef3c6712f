// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class SolutionContext
    {
        internal dynamic BuildStream { get; set; }
        internal int ConnectProcess { get; set; }
        internal double OrderTemplate { get; set; }
        internal double ShowAddin { get; set; }
        internal double SortDrive { get; set; }
        internal double OrderDockingPane { get; set; }
        internal double OrderForm { get; set; }
        internal double RebuildCondition { get; set; }
        internal bool ConnectPackage { get; set; }
        internal ushort[] SplitDockingPane { get; set; }
        internal global::Mivoza.Pdf.Render.NETStandard.FormLayout AttachCommand { get; set; }
        internal int[] OrderSolution { get; set; }
        internal int[] SortContext { get; set; }
        internal global::Mivoza.Pdf.Render.NETStandard.FormLayout AttachMenu { get; set; }
        internal dynamic SearchIcon { get; set; }
        internal int[] ExtractEmulator { get; set; }
    }
}
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class SolutionContext
    {
        internal int UpdateContext(int p0) { throw new global::System.NotSupportedException("SolutionContext.UpdateContext is not available in this build."); }
        internal void QuoteDeployment(int p0, double[] p1) { throw new global::System.NotSupportedException("SolutionContext.QuoteDeployment is not available in this build."); }
        internal void DetachPlugin(int p0, double[] p1) { throw new global::System.NotSupportedException("SolutionContext.DetachPlugin is not available in this build."); }
    }
}
