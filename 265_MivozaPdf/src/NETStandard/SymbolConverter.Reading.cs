// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class SymbolConverter
    {
        internal SymbolConverter(global::System.IO.Stream p0) { }
        internal int QuoteVector() { throw new global::System.NotSupportedException("SymbolConverter.QuoteVector is not available in this build."); }
        internal int DisconnectDeployment() { throw new global::System.NotSupportedException("SymbolConverter.DisconnectDeployment is not available in this build."); }
    }
}
