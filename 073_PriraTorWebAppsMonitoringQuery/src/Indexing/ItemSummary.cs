/*
 * Indexing summary whose values are assigned within the assembly. Items has no setter, so it
 * always stays null.
 */
using System;

namespace PriraTor.WebApps.Monitoring.Query.Indexing
{
    internal class ItemSummary : INodeSummary
    {
        public string Id { get; internal set; }
        public string Name { get; internal set; }

        public int? Items { get; }
        public DateTimeOffset? Modified
        {
            get;
            internal set;
        }
        public bool Exists { get; internal set; }
    }
}
