// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class ActivatorResolver
    {
        internal ActivatorResolver() { }
        internal dynamic ResolveCommand(global::Mivoza.Pdf.Core.PdfMemoryStream p0, global::Mivoza.Pdf.Core.PdfBlockStream p1) { throw new global::System.NotSupportedException("ActivatorResolver.ResolveCommand is not available in this build."); }
        internal dynamic ResolveCommand(global::Mivoza.Pdf.NETStandard.EditorType p0) { throw new global::System.NotSupportedException("ActivatorResolver.ResolveCommand is not available in this build."); }
        internal void CloneDeployment() { throw new global::System.NotSupportedException("ActivatorResolver.CloneDeployment is not available in this build."); }
        internal sbyte[][] DeployDatabase() { throw new global::System.NotSupportedException("ActivatorResolver.DeployDatabase is not available in this build."); }
        internal int DisconnectOutline() { throw new global::System.NotSupportedException("ActivatorResolver.DisconnectOutline is not available in this build."); }
        internal int DeleteBuilder() { throw new global::System.NotSupportedException("ActivatorResolver.DeleteBuilder is not available in this build."); }
    }
}
