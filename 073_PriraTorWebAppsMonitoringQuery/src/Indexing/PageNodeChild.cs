/*
 * Child entry of type "page" whose Id is always null. Name, Children and Modified are set within
 * the assembly, and CanDelete is always false.
 */
using System;

namespace PriraTor.WebApps.Monitoring.Query.Indexing
{
    internal class PageNodeChild : INodeChild
    {
        public string Type => "page";
        public string Id => null;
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
