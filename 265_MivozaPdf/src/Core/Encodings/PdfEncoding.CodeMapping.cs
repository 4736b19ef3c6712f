// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Core.Encodings
{
    partial class PdfEncoding
    {
        internal char[] RemoveFunction(int code) => GetChars(code);
        internal string DisconnectAction { get; set; }
        /// <summary>Maps a character code to its text (the Differences / ToUnicode entries).</summary>
        internal void AttachXmlFile(int code, string text) => AddMapping(code, text);
    }
}
namespace Mivoza.Pdf.Core.Encodings
{
    partial class PdfEncoding
    {
        internal byte[] ClearQueue(string p0) { throw new global::System.NotSupportedException("PdfEncoding.ClearQueue is not available in this build."); }
    }
}
