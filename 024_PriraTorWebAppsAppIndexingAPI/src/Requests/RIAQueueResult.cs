/*
 * Holds a queue's id, type and name for a result.
 */
namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class RIAQueueResult
    {
        public string Id { get; set; }

        public string Type { get; set; }

        public string Name { get; set; }
    }
}
