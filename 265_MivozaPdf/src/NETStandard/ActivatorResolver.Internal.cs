// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class ActivatorResolver
    {
        internal ActivatorResolver() { }
        /// <summary>CCITT codec use of this name in the TIFF import (not available in this build).</summary>
        internal ActivatorResolver(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary decodeParams) { }
        internal dynamic ResolveCommand(global::Mivoza.Pdf.Core.PdfMemoryStream p0, global::Mivoza.Pdf.Core.PdfBlockStream p1) { throw new global::System.NotSupportedException("ActivatorResolver.ResolveCommand is not available in this build."); }
        internal dynamic ResolveCommand(global::Mivoza.Pdf.NETStandard.EditorType p0) { throw new global::System.NotSupportedException("ActivatorResolver.ResolveCommand is not available in this build."); }
        internal void CloneDeployment() { throw new global::System.NotSupportedException("ActivatorResolver.CloneDeployment is not available in this build."); }
        internal sbyte[][] DeployDatabase() => bytes;
        internal int DisconnectOutline() => width;
        internal int DeleteBuilder() => height;
    }
}
