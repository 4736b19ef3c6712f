// Missing from the shipped part: written for the build from its callers. The PDF specification
// version a document is written as; the VnRm names and the Versionnm names are the same values.
namespace Mivoza.Pdf
{
    public enum PdfVersion
    {
        Unknown = 0,
        V1R0 = 10,
        Version10 = V1R0,
        V1R1 = 11,
        Version11 = V1R1,
        V1R2 = 12,
        Version12 = V1R2,
        V1R3 = 13,
        Version13 = V1R3,
        V1R4 = 14,
        Version14 = V1R4,
        V1R5 = 15,
        Version15 = V1R5,
        V1R6 = 16,
        Version16 = V1R6,
        V1R7 = 17,
        Version17 = V1R7,
        V2R0 = 20,
        Version20 = V2R0,
        /// <summary>PDF 1.3 as required by PDF/X.</summary>
        V1R3PdfX = 113,
        LatestPdfVersion = V2R0,
    }
}
