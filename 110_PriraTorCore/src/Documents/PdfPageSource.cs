/*
 * Immutable page reference with a rotation; every member must be set at construction.
 */
using PriraTor.Documents.Abstractions;

namespace PriraTor.Core.Documents;

public sealed class PdfPageSource : IFilePageReference
{
    public required string Path { get; init; }
    public required int PageNumber { get; init; }
    public required int TransformRotation { get; init; }

    /// <summary>
    /// Takes path and page number from any IFilePageReference and always sets rotation to 0.
    /// </summary>
    public static PdfPageSource FromFilePageReference(IFilePageReference page_reference) => new()
    {
        Path = page_reference.Path,
        PageNumber = page_reference.PageNumber,
        TransformRotation = 0,
    };
}
