// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class ReferenceEventArgs
    {
        internal int queryCollection { get; set; }
        internal int previousLog { get; set; }
        internal int outputCache { get; set; }
        internal int handlerLength { get; set; }
        internal int nextColor { get; set; }
        internal dynamic sessionLength { get; set; }
    }
}
