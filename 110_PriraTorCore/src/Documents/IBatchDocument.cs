/*
 * Read-only view of one batch document: output type, page count and page list, first barcode
 * summary, and whether a working render exists; OutputPages is a separate method returning an
 * IEnumerable of pages.
 */
using System.Collections.Generic;
using PriraTor.Documents;

namespace PriraTor.Core.Documents;

public interface IBatchDocument
{
    OutputDocumentTypes OutputDocumentType { get; }
    int PageCount { get; }
    DocumentBarcodeSummary Barcode1Summary { get; }
    IReadOnlyList<DocumentPage> Pages { get; }
    IEnumerable<DocumentPage> OutputPages();
    bool HasWorkingRender { get; }
}
