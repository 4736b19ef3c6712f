/*
 * Result of a queue-selection step, extending FrontendResult with the chosen page, queue and queue
 * type; the queue id and queue type id are nullable, so either can be absent.
 */
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models.Frontends
{
    public class QueueSelectionFrontendResult : FrontendResult
    {
        public Guid? QueueId { get; set; }
        public string PageId { get; set; }
        public string PageName { get; set; }
        public string QueueName { get; set; }
        public Guid? QueueTypeId { get; set; }
        public string QueueTypeName { get; set; }
        public string QueueTypeType { get; set; }
    }
}
