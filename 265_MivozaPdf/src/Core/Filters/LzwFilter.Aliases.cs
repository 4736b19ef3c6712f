// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// The TIFF importers (EditorResolver, ToolbarFactory) call the decoder under these names: a reset
// with new parameters (Init), decoding a whole strip (Decode) and clearing the end-of-data mark
// between chunks (Reset).
#pragma warning disable
namespace Mivoza.Pdf.Core.Filters
{
    partial class LzwFilter
    {
        internal void RemoveFunction(object p0, bool p1) => Init(p0 as global::Mivoza.Pdf.Core.Cos.PdfCosDictionary, p1);
        internal global::Mivoza.Pdf.Core.PdfBlockStream ConnectGroup(global::System.IO.MemoryStream p0) => Decode(p0);
        internal void ClearQueue() => Reset();
        internal void DisconnectDomain(object p0, bool p1) => Init(p0 as global::Mivoza.Pdf.Core.Cos.PdfCosDictionary, p1);
        internal global::Mivoza.Pdf.Core.PdfBlockStream RemovePlugin(global::System.IO.MemoryStream p0) => Decode(p0);
        internal void OpenMemory() => Reset();
    }
}
