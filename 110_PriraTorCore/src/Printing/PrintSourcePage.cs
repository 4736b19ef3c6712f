/*
 * Describes one page to print: the file it comes from, its page number in that file, and the
 * annotation bytes to burn onto it.
 */
namespace PriraTor.Core.Printing;

public class PrintSourcePage
{
    public required string Path { get; init; }
    public required int PageNumber { get; init; }
    public byte[] AnnotationData { get; init; } // Nullable byte array to represent annotation data
}
