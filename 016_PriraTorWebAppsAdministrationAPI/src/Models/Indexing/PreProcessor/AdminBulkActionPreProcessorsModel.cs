// Written for the build: the body of the administration bulk pre-processor action (not shipped): the
// pre-processors to act on and the action, as 024's BulkActionPreProcessorsModel.
using PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Actions;

namespace PriraTor.WebApps.Administration.API.Models.Indexing.PreProcessor;

public class AdminBulkActionPreProcessorsModel
{
    public List<Guid> ProcessorIds { get; set; } = new();
    public AdminBulkPreProcessorAction Action { get; set; }
}
