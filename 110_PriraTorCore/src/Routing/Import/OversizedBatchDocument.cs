/*
 * Describes a batch document of the Large output type with no rendered content: it reports one
 * page but exposes an empty page list, no barcode summary and no working render.
 */
using PriraTor.Core.Documents;
using PriraTor.Documents;

namespace PriraTor.Core.Routing.Import;

internal class OversizedBatchDocument : IBatchDocument
{
    public OutputDocumentTypes OutputDocumentType => OutputDocumentTypes.Large;
    public int PageCount => 1;

    public DocumentBarcodeSummary Barcode1Summary => null!;

    public IReadOnlyList<DocumentPage> Pages => Array.Empty<DocumentPage>();

    public IEnumerable<DocumentPage> OutputPages()
    {
        throw new NotImplementedException();
    }

    public bool HasWorkingRender => false;
}
