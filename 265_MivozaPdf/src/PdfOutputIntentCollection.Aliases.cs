// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf
{
    partial class PdfOutputIntentCollection
    {
        /// <summary>The /OutputIntents array that the catalog holds.</summary>
        internal global::Mivoza.Pdf.Core.Cos.PdfCosObject SortCommand => _outputIntentsArray;
    }
}
