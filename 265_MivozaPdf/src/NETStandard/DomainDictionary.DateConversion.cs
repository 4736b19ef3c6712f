// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class DomainDictionary
    {
        internal static global::System.DateTime DisconnectDeployment(string p0) { throw new global::System.NotSupportedException("DomainDictionary.DisconnectDeployment is not available in this build."); }
        internal static dynamic GenerateAction(global::System.DateTime p0) { throw new global::System.NotSupportedException("DomainDictionary.GenerateAction is not available in this build."); }
    }
}
