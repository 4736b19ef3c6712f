/*
 * A page reference naming a file path and page number, plus optional annotation bytes that can be
 * replaced later.
 */
namespace PriraTor.Desktop.UI.Wpf.Controls;

using PriraTor.Documents.Abstractions;

class ImageViewPage : IFilePageReference
{
    public required string Path { get; init; }
    public int PageNumber { get; init; }

    public byte[]? AnnotationData { get; set; }
}
