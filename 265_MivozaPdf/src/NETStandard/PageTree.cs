// Missing from the shipped part: written for the build from its callers. QuoteOutline turns the
// bytes of names, numbers and header fields (8-bit text) into strings.
namespace Mivoza.Pdf.NETStandard
{
    internal static class PageTree
    {
        internal static readonly PdfByteText QuoteOutline = new PdfByteText();
    }

    internal sealed class PdfByteText : ActivityEventArgs
    {
        internal string ConnectGroup(byte[] bytes, int start, int count) => System.Text.Encoding.Latin1.GetString(bytes, start, count);
    }
}
