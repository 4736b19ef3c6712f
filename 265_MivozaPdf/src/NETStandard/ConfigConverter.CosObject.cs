// Missing from the shipped part: written for the build from its callers.
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    /// <summary>Keeps the OpenType font behind a font dictionary (an in-memory entry, never written).</summary>
    partial class ConfigConverter : global::Mivoza.Pdf.Core.Cos.PdfCosObject
    {
        internal ConfigConverter(global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfFont font) { EnableResource = font; }
        internal object EnableResource { get; set; }
        internal override void Write(global::Mivoza.Pdf.Core.Cos.PdfWriteContext saveContext, long objectNumber) { }
    }
}
