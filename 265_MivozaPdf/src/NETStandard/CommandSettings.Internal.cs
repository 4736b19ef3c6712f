// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class CommandSettings
    {
        /// <summary>
        /// The three arguments are accepted but not stored, so a new instance starts with
        /// UnregisterXmlFile at 0 and ResolveCommand at null until a caller sets them.
        /// </summary>
        internal CommandSettings(global::Mivoza.Pdf.NetStandard.Directory p0, global::Mivoza.Pdf.NetStandard.BookmarkType p1, global::Mivoza.Pdf.NETStandard.ReferenceToken p2) { }
        internal int UnregisterXmlFile { get; set; }
        internal global::Mivoza.Pdf.NETStandard.PartitionSerializer ResolveCommand { get; set; }
        /// <summary>
        /// Throws NotSupportedException for every input, including 0; no method below returns a
        /// value either, so callers must avoid them or catch the exception.
        /// </summary>
        internal int SearchOptions(int p0) { throw new global::System.NotSupportedException("CommandSettings.SearchOptions is not available in this build."); }
        /// <summary>
        /// The result is typed dynamic, so any member use on it would bind only at run time;
        /// because of the throw, no result ever reaches a caller.
        /// </summary>
        internal dynamic RegisterView(global::Mivoza.Pdf.NETStandard.PartitionContext p0, global::Mivoza.Pdf.NetStandard.BookmarkType p1) { throw new global::System.NotSupportedException("CommandSettings.RegisterView is not available in this build."); }
        /// <summary>
        /// p0 is dynamic, so any argument type compiles here; the body throws before the argument
        /// is looked at.
        /// </summary>
        internal global::Mivoza.Pdf.NETStandard.Dialog OpenReference(dynamic p0, global::Mivoza.Pdf.NetStandard.BookmarkType p1, global::Mivoza.Pdf.NETStandard.PartitionSerializer p2) { throw new global::System.NotSupportedException("CommandSettings.OpenReference is not available in this build."); }
        /// <summary>
        /// No argument is checked before the throw, so a null array still produces
        /// NotSupportedException, not ArgumentNullException.
        /// </summary>
        internal global::Mivoza.Pdf.NETStandard.AssemblyDesigner IncreaseForm(global::Mivoza.Pdf.NETStandard.Dialog p0, int[] p1, global::Mivoza.Pdf.NETStandard.PartitionSerializer p2) { throw new global::System.NotSupportedException("CommandSettings.IncreaseForm is not available in this build."); }
        /// <summary>
        /// GenerateToolbox and the three methods after it all return FunctionSettings and take a
        /// ComponentFactory; each throws NotSupportedException with its own name in the message.
        /// </summary>
        internal global::Mivoza.Pdf.NetStandard.FunctionSettings GenerateToolbox(global::Mivoza.Pdf.NETStandard.ResourceResolver p0, global::Mivoza.Pdf.NetStandard.ComponentFactory p1) { throw new global::System.NotSupportedException("CommandSettings.GenerateToolbox is not available in this build."); }
        internal global::Mivoza.Pdf.NetStandard.FunctionSettings AllocateServer(global::Mivoza.Pdf.NetStandard.FunctionSettings p0, global::Mivoza.Pdf.NetStandard.ComponentFactory p1) { throw new global::System.NotSupportedException("CommandSettings.AllocateServer is not available in this build."); }
        internal global::Mivoza.Pdf.NetStandard.FunctionSettings PrintTextFile(global::Mivoza.Pdf.NetStandard.FunctionSettings p0, global::Mivoza.Pdf.NetStandard.ComponentFactory p1) { throw new global::System.NotSupportedException("CommandSettings.PrintTextFile is not available in this build."); }
        internal global::Mivoza.Pdf.NetStandard.FunctionSettings CloseAssistant(global::Mivoza.Pdf.NetStandard.FunctionSettings p0, global::Mivoza.Pdf.NetStandard.ComponentFactory p1) { throw new global::System.NotSupportedException("CommandSettings.CloseAssistant is not available in this build."); }
    }
}
