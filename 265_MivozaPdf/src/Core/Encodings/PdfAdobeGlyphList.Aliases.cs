// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
using System.Collections.Generic;
namespace Mivoza.Pdf.Core.Encodings
{
    partial class PdfAdobeGlyphList
    {
        internal static Dictionary<string, char> BuildDrive => SortCommand;
    }
}
