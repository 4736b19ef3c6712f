// Written for the build: the API form of 015's QueueLookup (queue, queue type and page a stage or
// classification sends items to), which the indexing stages, processors and the classification page
// hold and the profiles map both ways; not shipped. Members mirror QueueLookup, QueueTarget and
// QueueTypeTarget, as PageTargetModel mirrors PageTarget.
using PriraTor.WebApps.Administration.API.Models.Pages;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing
{
    public class QueueLookupModel
    {
        public QueueTargetModel? Queue { get; set; }
        public QueueTypeTargetModel? QueueType { get; set; }
        public PageTargetModel? Page { get; set; }
        // The action templates' (GetActionTemplatesRequestHandler) choice between the queue
        // targets above and a queue named by QueueByName.
        public bool AdvancedMode { get; set; }
        public string? QueueByName { get; set; }
    }

    public class QueueTargetModel
    {
        public System.Guid? Id { get; set; }
        public string? Lookup { get; set; }
        public bool LookupIsId { get; set; }
    }

    public class QueueTypeTargetModel
    {
        public System.Guid? Id { get; set; }
        public string? Lookup { get; set; }
        public bool LookupIsId { get; set; }
    }
}
