/*
 * Init-only document metadata; every property is required, so each must be set when the object is
 * created.
 */
namespace PriraTor.Pdf.Toolkits.Mivoza;

public sealed class DocumentInformation
{
    public required string Title { get; init; }
    public required string Author { get; init; }
    public required string Subject { get; init; }
    public required IReadOnlyList<string> Keywords { get; init; }
    public required string Producer { get; init; }
}
