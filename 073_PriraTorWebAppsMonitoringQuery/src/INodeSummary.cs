/*
 * Summarises a single node: its id, name, item count, latest modification time, and whether it
 * exists.
 */
using System;

namespace PriraTor.WebApps.Monitoring.Query
{
    public interface INodeSummary
    {
        string Id { get; }
        string Name { get; }
        int? Items { get; }
        DateTimeOffset? Modified { get; }
        bool Exists { get; }
    }
}
