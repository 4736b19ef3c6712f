// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// The CCITTFaxDecode filter with its decode parameters (K, Columns, Rows, BlackIs1,
// EncodedByteAlign) used on Group 3 TIFF strips: EditXmlFile decodes one strip into the output,
// DetachPlugin readies it for the next (it keeps no state between strips).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class ActionType
    {
        private readonly global::Mivoza.Pdf.Core.Cos.PdfCosDictionary parameters;

        internal ActionType(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0)
        {
            parameters = p0;
        }

        internal void EditXmlFile(dynamic p0, global::Mivoza.Pdf.Core.PdfBlockStream p1)
        {
            var decoded = global::Mivoza.Pdf.Core.Filters.CcittEncoder.Decode((global::System.IO.Stream)p0, parameters, 0);
            decoded.WriteTo(p1);
        }

        internal void DetachPlugin() { }
    }
}
