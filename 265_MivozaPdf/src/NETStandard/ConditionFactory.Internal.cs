// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class ConditionFactory
    {
        /// <summary>
        /// Nothing from the three arguments is kept, so OpenStore starts at 0 and DisconnectPciture
        /// at null until a caller sets them.
        /// </summary>
        internal ConditionFactory(global::Mivoza.Pdf.NETStandard.StoreStream p0, global::Mivoza.Pdf.NETStandard.ToolboxProvider p1, global::Mivoza.Pdf.NETStandard.CommandSet p2) { }
        internal int OpenStore { get; set; }
        internal global::Mivoza.Pdf.NetStandard.MenuInvoker DisconnectPciture { get; set; }
        /// <summary>
        /// Throws NotSupportedException for every p0; each method in this part does the same, with
        /// its class and method name in the message, so only the two properties are usable.
        /// </summary>
        internal int DisableComponent(int p0) { throw new global::System.NotSupportedException("ConditionFactory.DisableComponent is not available in this build."); }
        /// <summary>
        /// RemoveActivator returns the MenuItemList that AllocateReference takes, and
        /// AllocateReference returns the WindowSerializer that CopyPlugin takes; each call throws
        /// before returning anything.
        /// </summary>
        internal global::Mivoza.Pdf.NETStandard.MenuItemList RemoveActivator(global::Mivoza.Pdf.NetStandard.Project p0, global::Mivoza.Pdf.NETStandard.ToolboxProvider p1) { throw new global::System.NotSupportedException("ConditionFactory.RemoveActivator is not available in this build."); }
        internal global::Mivoza.Pdf.NETStandard.WindowSerializer AllocateReference(global::Mivoza.Pdf.NETStandard.MenuItemList p0, global::Mivoza.Pdf.NETStandard.ToolboxProvider p1, global::Mivoza.Pdf.NetStandard.MenuInvoker p2) { throw new global::System.NotSupportedException("ConditionFactory.AllocateReference is not available in this build."); }
        /// <summary>
        /// The int[] is not checked before the throw, so a null array also yields
        /// NotSupportedException.
        /// </summary>
        internal global::Mivoza.Pdf.NETStandard.DirectoryToken CopyPlugin(global::Mivoza.Pdf.NETStandard.WindowSerializer p0, int[] p1, global::Mivoza.Pdf.NetStandard.MenuInvoker p2) { throw new global::System.NotSupportedException("ConditionFactory.CopyPlugin is not available in this build."); }
        /// <summary>
        /// FormatTextFile produces an IconSite, and AddToolbar, ConnectTemplate and EditActivator
        /// each take and return an IconSite along with a ConfigLayout; all four throw
        /// NotSupportedException.
        /// </summary>
        internal global::Mivoza.Pdf.NETStandard.IconSite FormatTextFile(global::Mivoza.Pdf.NETStandard.TreeNodeStack p0, global::Mivoza.Pdf.NETStandard.ConfigLayout p1) { throw new global::System.NotSupportedException("ConditionFactory.FormatTextFile is not available in this build."); }
        internal global::Mivoza.Pdf.NETStandard.IconSite AddToolbar(global::Mivoza.Pdf.NETStandard.IconSite p0, global::Mivoza.Pdf.NETStandard.ConfigLayout p1) { throw new global::System.NotSupportedException("ConditionFactory.AddToolbar is not available in this build."); }
        internal global::Mivoza.Pdf.NETStandard.IconSite ConnectTemplate(global::Mivoza.Pdf.NETStandard.IconSite p0, global::Mivoza.Pdf.NETStandard.ConfigLayout p1) { throw new global::System.NotSupportedException("ConditionFactory.ConnectTemplate is not available in this build."); }
        internal global::Mivoza.Pdf.NETStandard.IconSite EditActivator(global::Mivoza.Pdf.NETStandard.IconSite p0, global::Mivoza.Pdf.NETStandard.ConfigLayout p1) { throw new global::System.NotSupportedException("ConditionFactory.EditActivator is not available in this build."); }
    }
}
