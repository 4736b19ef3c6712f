/*
 * Indexing child entry whose Type, Id, Name, Children and Modified are all set within the
 * assembly, unlike the page entry's fixed type. CanDelete is always false.
 */
using System;

namespace PriraTor.WebApps.Monitoring.Query.Indexing
{
    internal class QueueNodeChild : INodeChild
    {
        public string Type { get; internal set; }
        public string Id { get; internal set; }
        public string Name { get; internal set; }
        public int? Children 
        {
            get;
            internal set;
        }
        public DateTimeOffset? Modified
        {
            get;
            internal set;
        }

        public bool CanDelete => false;
    }
}
