// Written for the build: the queue type row that GetQueueTypesRequestHandler maps 015's IQueueType
// (shared or personal) into and AdministrationAppsIndexingController returns; not shipped.
using System;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing;

public class QueueTypeModel
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public bool Default { get; set; }

    /// <summary>"shared" or "personal".</summary>
    public string Type { get; set; }
}
