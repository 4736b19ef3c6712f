// Interface the code implements and calls; written from its implementors (GridProfileManager.cs).
using PriraTor.Core.LineItems.Remoting;
using PriraTor.Core.LineItems.Remoting.Caching;

namespace PriraTor.Core.LineItems;

public interface IGridProfileManager
{
    IGridInputDocuments InputDocuments { get; }
    IGridOutputDocuments OutputDocuments { get; }
}
