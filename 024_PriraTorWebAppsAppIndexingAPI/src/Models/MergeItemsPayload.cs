/*
 * Merge inputs: a nullable target id and the source item ids.
 */
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class MergeItemsPayload
    {
        public Guid? Target { get; set; }
        public Guid[] Sources { get; set; }
    }
}
