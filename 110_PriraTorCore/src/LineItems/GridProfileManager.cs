/*
 * Groups one grid profile's input and output document sets, received already built from the
 * constructor, into a single manager exposed through IGridProfileManager.
 */
using PriraTor.Core.LineItems.Remoting.Caching;
using PriraTor.Core.LineItems.Remoting;

namespace PriraTor.Core.LineItems;

public class GridProfileManager : IGridProfileManager
{
    public GridProfileManager(IGridInputDocuments input_documents, IGridOutputDocuments output_documents)
    {
        InputDocuments = input_documents;
        OutputDocuments = output_documents;
    }

    public IGridInputDocuments InputDocuments { get; }

    public IGridOutputDocuments OutputDocuments { get; }
}
