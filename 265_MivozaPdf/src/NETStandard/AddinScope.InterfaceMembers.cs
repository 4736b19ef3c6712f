// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class AddinScope
    {
        /// <summary>
        /// Both arguments are ignored and nothing is stored.
        /// </summary>
        internal AddinScope(global::Mivoza.Pdf.NETStandard.IconSite p0, global::Mivoza.Pdf.NETStandard.ConfigLayout p1) { }
    }
}
namespace Mivoza.Pdf.NETStandard
{
    partial class AddinScope
    {
        /// <summary>
        /// These twelve get-only properties have no initializer and this constructor assigns none
        /// of them, so an instance built by it reads 0 for each.
        /// </summary>
        public int ToggleCommand { get; }
        public int EditToolbox { get; }
        public int SearchTextFile { get; }
        public int ChangeStub { get; }
        public int FreeDialog { get; }
        public int DeployResource { get; }
        public int AttachSymbol { get; }
        public int BatchBuildClient { get; }
        public int RebuildFile { get; }
        public int CopyDockingPane { get; }
        public int BuildBitmap { get; }
        public int UpdateSolution { get; }
        /// <summary>
        /// The explicit IconSite members forward to the internal virtual methods of the same names
        /// in the other part of the class, so a call through the interface runs the override of a
        /// derived class.
        /// </summary>
        int global::Mivoza.Pdf.NETStandard.IconSite.CleanBitmap(int @addressPosition) => CleanBitmap(@addressPosition);
        int global::Mivoza.Pdf.NETStandard.IconSite.CleanSelection(int @addressPosition) => CleanSelection(@addressPosition);
        int global::Mivoza.Pdf.NETStandard.IconSite.LoadCondition(int @addressPosition, int @activeWrapper) => LoadCondition(@addressPosition, @activeWrapper);
        int global::Mivoza.Pdf.NETStandard.IconSite.BatchBuildWindow(int @addressPosition, int @activeWrapper) => BatchBuildWindow(@addressPosition, @activeWrapper);
        int global::Mivoza.Pdf.NETStandard.IconSite.DisposePath(int @addressPosition) => DisposePath(@addressPosition);
        int global::Mivoza.Pdf.NETStandard.IconSite.CopyIcon(int @addressPosition) => CopyIcon(@addressPosition);
        int global::Mivoza.Pdf.NETStandard.IconSite.DisconnectXmlFile(int @addressPosition) => DisconnectXmlFile(@addressPosition);
        /// <summary>
        /// UnregisterNetwork and ListGroup throw NotSupportedException on every call.
        /// </summary>
        public void UnregisterNetwork(int @addressPosition, int @activeWrapper) { throw new global::System.NotSupportedException("AddinScope.UnregisterNetwork is not available in this build."); }
        public void ListGroup() { throw new global::System.NotSupportedException("AddinScope.ListGroup is not available in this build."); }
        /// <summary>
        /// ResolveConfig and the ReplacePane overload that takes a ControlTree both throw
        /// NotSupportedException.
        /// </summary>
        public global::Mivoza.Pdf.NETStandard.ControlTree ResolveConfig(global::Mivoza.Pdf.NETStandard.ControlTree @addressPosition) { throw new global::System.NotSupportedException("AddinScope.ResolveConfig is not available in this build."); }
        int global::Mivoza.Pdf.NETStandard.IconSite.GenerateAction(int @addressPosition) => GenerateAction(@addressPosition);
        int global::Mivoza.Pdf.NETStandard.IconSite.PrintFile(int @addressPosition) => PrintFile(@addressPosition);
        public global::Mivoza.Pdf.NETStandard.ControlTree ReplacePane(global::Mivoza.Pdf.NETStandard.ControlTree @addressPosition) { throw new global::System.NotSupportedException("AddinScope.ReplacePane is not available in this build."); }
        /// <summary>
        /// This ReplacePane overload, with no parameters, also throws on every call.
        /// </summary>
        public int ReplacePane() { throw new global::System.NotSupportedException("AddinScope.ReplacePane is not available in this build."); }
        int global::Mivoza.Pdf.NETStandard.IconSite.RebuildDevice(int @addressPosition) => RebuildDevice(@addressPosition);
        /// <summary>
        /// ListDeployment and CheckSymbol pass both the ControlInfo and the int through unchanged
        /// and return what the virtual method returns.
        /// </summary>
        global::Mivoza.Pdf.NETStandard.ControlInfo global::Mivoza.Pdf.NETStandard.IconSite.ListDeployment(global::Mivoza.Pdf.NETStandard.ControlInfo @addressPosition, int @activeWrapper) => ListDeployment(@addressPosition, @activeWrapper);
        global::Mivoza.Pdf.NETStandard.ControlInfo global::Mivoza.Pdf.NETStandard.IconSite.CheckSymbol(global::Mivoza.Pdf.NETStandard.ControlInfo @addressPosition, int @activeWrapper) => CheckSymbol(@addressPosition, @activeWrapper);
    }
}
