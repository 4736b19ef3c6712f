/*
 * An immutable page address with value equality on both path and page.
 */
namespace DocumentSplitter.Models
{
    public record PdfPageReference(string FilePath, int PageNumber);
}
