// Written for the build: the body of the administration bulk processor action (not shipped): the
// processors to act on and the action, as 024's BulkActionProcessorsModel.
using PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Actions;

namespace PriraTor.WebApps.Administration.API.Models.Indexing.Processor;

public class AdminBulkActionProcessorsModel
{
    public List<Guid> ProcessorIds { get; set; } = new();
    public AdminBulkProcessorAction Action { get; set; }
}
