/*
 * Pairs a zero-based PageIndex with its document page; PageNumber adds one, so index 0 is page 1.
 */
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;

namespace PriraTor.Core.Imaging.Annotations;

public class RedactionSourcePage
{
    public required int PageIndex { get; init; }
    public int PageNumber => PageIndex + 1;
    public required IDocumentPage DocumentPage { get; init; }
    public IFilePageReference PageReference => DocumentPage.PageReference;
}
