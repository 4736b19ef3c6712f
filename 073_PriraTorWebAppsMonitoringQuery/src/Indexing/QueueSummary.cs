/*
 * Queue summary whose values are all assigned within the assembly. Items stays null unless it is
 * set, and CanDelete is always false.
 */
using System;

namespace PriraTor.WebApps.Monitoring.Query.Indexing
{
    internal class QueueSummary : INodeSummary
    {
        public string Id { get; internal set; }
        public string Name { get; internal set; }
        public int? Items { get; internal set; }
        public DateTimeOffset? Modified { get; internal set; }
        public bool CanDelete => false;
        public bool Exists { get; internal set; }
    }
}
