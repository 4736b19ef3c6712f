// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.NetStandard
{
    internal partial class NodeSerializer
    {
        // The dictionary reader and the input stream under the names that the content parsers use.
        internal Mivoza.Pdf.Core.Cos.PdfCosDictionary DeployDatabase(byte[] buffer, long objectNumber, int generation) => ParseDictionary(buffer, objectNumber, generation) ?? new Mivoza.Pdf.Core.Cos.PdfCosDictionary();
        internal Mivoza.Pdf.Core.PdfStream ExtractProcess => Stream;
    }
}
