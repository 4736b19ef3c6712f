/*
 * Indexing child entry shaped like the queue entry. Type, Id, Name, Children and Modified are set
 * within the assembly, and CanDelete is always false.
 */
using System;

namespace PriraTor.WebApps.Monitoring.Query.Indexing
{
    internal class TypeNodeChild : INodeChild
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
