/*
 * Search criteria: a page identifier and an optional queue id.
 */
using System;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public class SearchModel
    {
        public string PageId { get; set; }
        public Guid? QueueId { get; set; }
    }
}
