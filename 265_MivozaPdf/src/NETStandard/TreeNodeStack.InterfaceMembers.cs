// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class TreeNodeStack
    {
        /// <summary>
        /// The body is empty, so none of the arguments is kept. The get-only properties below read
        /// 0 on objects built through this constructor.
        /// </summary>
        internal TreeNodeStack(global::Mivoza.Pdf.NETStandard.AssistantDictionary p0, global::Mivoza.Pdf.NetStandard.MenuInvoker p1, int[] p2, global::Mivoza.Pdf.NETStandard.ToolboxProvider p3) { }
    }
}
namespace Mivoza.Pdf.NETStandard
{
    partial class TreeNodeStack
    {
        /// <summary>
        /// Get-only auto-properties with no initializer; only a constructor of this class can set
        /// them, and the one shown sets none.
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
        /// Every method in this group throws NotSupportedException with a message naming the
        /// method, without reading its arguments. A caller gets the exception instead of a result.
        /// </summary>
        public int CleanBitmap(int @addressPosition) { throw new global::System.NotSupportedException("TreeNodeStack.CleanBitmap is not available in this build."); }
        public int CleanSelection(int @addressPosition) { throw new global::System.NotSupportedException("TreeNodeStack.CleanSelection is not available in this build."); }
        /// <summary>
        /// The two-argument forms behave the same way: neither argument is examined.
        /// </summary>
        public int LoadCondition(int @addressPosition, int @activeWrapper) { throw new global::System.NotSupportedException("TreeNodeStack.LoadCondition is not available in this build."); }
        public int BatchBuildWindow(int @addressPosition, int @activeWrapper) { throw new global::System.NotSupportedException("TreeNodeStack.BatchBuildWindow is not available in this build."); }
        public int DisposePath(int @addressPosition) { throw new global::System.NotSupportedException("TreeNodeStack.DisposePath is not available in this build."); }
        public int CopyIcon(int @addressPosition) { throw new global::System.NotSupportedException("TreeNodeStack.CopyIcon is not available in this build."); }
        public int DisconnectXmlFile(int @addressPosition) { throw new global::System.NotSupportedException("TreeNodeStack.DisconnectXmlFile is not available in this build."); }
        /// <summary>
        /// Returns nothing and throws at once, so the object's state does not change.
        /// </summary>
        public void UnregisterNetwork(int @addressPosition, int @activeWrapper) { throw new global::System.NotSupportedException("TreeNodeStack.UnregisterNetwork is not available in this build."); }
        public void ListGroup() { throw new global::System.NotSupportedException("TreeNodeStack.ListGroup is not available in this build."); }
        /// <summary>
        /// Declared to return a ControlTree, but it always throws, so no ControlTree is ever passed
        /// back.
        /// </summary>
        public global::Mivoza.Pdf.NETStandard.ControlTree ResolveConfig(global::Mivoza.Pdf.NETStandard.ControlTree @addressPosition) { throw new global::System.NotSupportedException("TreeNodeStack.ResolveConfig is not available in this build."); }
        public int GenerateAction(int @addressPosition) { throw new global::System.NotSupportedException("TreeNodeStack.GenerateAction is not available in this build."); }
        public int PrintFile(int @addressPosition) { throw new global::System.NotSupportedException("TreeNodeStack.PrintFile is not available in this build."); }
        public global::Mivoza.Pdf.NETStandard.ControlTree ReplacePane(global::Mivoza.Pdf.NETStandard.ControlTree @addressPosition) { throw new global::System.NotSupportedException("TreeNodeStack.ReplacePane is not available in this build."); }
        /// <summary>
        /// Parameterless overload of ReplacePane. It throws just as the ControlTree overload does,
        /// so the overload a call site picks does not change the outcome.
        /// </summary>
        public int ReplacePane() { throw new global::System.NotSupportedException("TreeNodeStack.ReplacePane is not available in this build."); }
        public int RebuildDevice(int @addressPosition) { throw new global::System.NotSupportedException("TreeNodeStack.RebuildDevice is not available in this build."); }
        /// <summary>
        /// ListDeployment and CheckSymbol share one signature and throw the same exception type;
        /// only the member named in the message differs.
        /// </summary>
        public global::Mivoza.Pdf.NETStandard.ControlInfo ListDeployment(global::Mivoza.Pdf.NETStandard.ControlInfo @addressPosition, int @activeWrapper) { throw new global::System.NotSupportedException("TreeNodeStack.ListDeployment is not available in this build."); }
        public global::Mivoza.Pdf.NETStandard.ControlInfo CheckSymbol(global::Mivoza.Pdf.NETStandard.ControlInfo @addressPosition, int @activeWrapper) { throw new global::System.NotSupportedException("TreeNodeStack.CheckSymbol is not available in this build."); }
    }
}
