/*
 * Immutable bookmark record pairing a required title with a page number.
 */
namespace PriraTor.Pdf
{
    public sealed record PdfBookmark
    {
        public required string Title { get; init; }
        public int PageNumber { get; init; }
    }
}
