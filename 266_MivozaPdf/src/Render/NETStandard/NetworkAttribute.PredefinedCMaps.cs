// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class NetworkAttribute
    {
        /// <summary>
        /// Each static member here takes no arguments, is typed to return a NetworkAttribute and
        /// always throws NotSupportedException naming itself. None of them produces an instance,
        /// and nothing is cached between calls.
        /// </summary>
        internal static global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute OpenRegistry() { throw new global::System.NotSupportedException("NetworkAttribute.OpenRegistry is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute IncreaseConnection() { throw new global::System.NotSupportedException("NetworkAttribute.IncreaseConnection is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute OpenDirectory() { throw new global::System.NotSupportedException("NetworkAttribute.OpenDirectory is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute SearchFile() { throw new global::System.NotSupportedException("NetworkAttribute.SearchFile is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute UncheckStore() { throw new global::System.NotSupportedException("NetworkAttribute.UncheckStore is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute SortControl() { throw new global::System.NotSupportedException("NetworkAttribute.SortControl is not available in this build."); }
        /// <summary>
        /// Being static, these members touch no instance of the class. Calling one again throws
        /// again, with the same message.
        /// </summary>
        internal static global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute FormatDrive() { throw new global::System.NotSupportedException("NetworkAttribute.FormatDrive is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute BuildView() { throw new global::System.NotSupportedException("NetworkAttribute.BuildView is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute AddSymbol() { throw new global::System.NotSupportedException("NetworkAttribute.AddSymbol is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute ClearMenu() { throw new global::System.NotSupportedException("NetworkAttribute.ClearMenu is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute InsertMemory() { throw new global::System.NotSupportedException("NetworkAttribute.InsertMemory is not available in this build."); }
        /// <summary>
        /// The member name in each exception message is what identifies which of these same-shaped
        /// factories was called, since none takes parameters to tell them apart.
        /// </summary>
        internal static global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute CheckNetwork() { throw new global::System.NotSupportedException("NetworkAttribute.CheckNetwork is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute CloneDeployment() { throw new global::System.NotSupportedException("NetworkAttribute.CloneDeployment is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute ViewBookmark() { throw new global::System.NotSupportedException("NetworkAttribute.ViewBookmark is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute DeployMenu() { throw new global::System.NotSupportedException("NetworkAttribute.DeployMenu is not available in this build."); }
        /// <summary>
        /// A caller has to catch NotSupportedException, or a base type, if a call here is not to
        /// end the surrounding operation.
        /// </summary>
        internal static global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute PublishView() { throw new global::System.NotSupportedException("NetworkAttribute.PublishView is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute UnregisterXmlFile() { throw new global::System.NotSupportedException("NetworkAttribute.UnregisterXmlFile is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute DisposeIcon() { throw new global::System.NotSupportedException("NetworkAttribute.DisposeIcon is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute FreeFunction() { throw new global::System.NotSupportedException("NetworkAttribute.FreeFunction is not available in this build."); }
        /// <summary>
        /// Unlike the static members, these are instance auto-properties: each stores what is
        /// assigned and returns it unchanged, and DisconnectDeployment is null until set.
        /// </summary>
        internal string DisconnectDeployment { get; set; }
        /// <summary>
        /// False until assigned.
        /// </summary>
        internal bool IncreaseQueue { get; set; }
        /// <summary>
        /// RemoveFunction, ClearQueue and ConnectGroup are dynamic: they are null until set, and
        /// any member use on their values is bound at run time.
        /// </summary>
        internal dynamic RemoveFunction { get; set; }
        internal dynamic ClearQueue { get; set; }
        internal dynamic ConnectGroup { get; set; }
    }
}
