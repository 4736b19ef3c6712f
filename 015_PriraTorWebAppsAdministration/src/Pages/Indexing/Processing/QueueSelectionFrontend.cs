/*
 * Front-end settings for choosing a queue: required by default, with a selection type, restricted
 * page ids, a default page and an optional group id. QueueTarget and QueueTypeTarget each pair an
 * optional Guid with a lookup string and an id flag.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class QueueSelectionFrontend: FrontEndBase
    {
        public bool Required { get; set; } = true;
        public FrontEndQueueSelectionType SelectionType { get; set; }
        public string[] RestrictedPageIds { get; set; }
        public string DefaultPage { get; set; }
        public bool FriendlyPersonalQueueNames { get; set; }
        public Guid? SpecificGroupId { get; set; }
    }

    public class QueueTarget
    {
        public System.Guid? Id { get; set; }
        public string Lookup { get; set; }
        public bool LookupIsId { get; set; }
    }

    public class QueueTypeTarget
    {
        public System.Guid? Id { get; set; }
        public string Lookup { get; set; }
        public bool LookupIsId { get; set; }
    }
}
