// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class ActionScope
    {
        internal dynamic OpenRegistry { get; set; }
        internal int TestContext { get; set; }
        internal double ChangeBookmark { get; set; }
        internal double ReduceEmulator { get; set; }
        internal double ConnectConfig { get; set; }
        internal double DisconnectAction { get; set; }
        internal double InsertDevice { get; set; }
        internal double SearchControl { get; set; }
        internal bool IncreaseConnection { get; set; }
        internal ushort[] FormatDrive { get; set; }
        internal global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute SearchFile { get; set; }
        internal int[] AddSymbol { get; set; }
        internal int[] ClearMenu { get; set; }
        internal global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute SortControl { get; set; }
        internal dynamic OpenDirectory { get; set; }
        internal int[] CheckNetwork { get; set; }
    }
}
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class ActionScope
    {
        internal int UnregisterOutline(int p0) { throw new global::System.NotSupportedException("ActionScope.UnregisterOutline is not available in this build."); }
        internal void ViewBookmark(int p0, double[] p1) { throw new global::System.NotSupportedException("ActionScope.ViewBookmark is not available in this build."); }
        internal void CloneDeployment(int p0, double[] p1) { throw new global::System.NotSupportedException("ActionScope.CloneDeployment is not available in this build."); }
    }
}
