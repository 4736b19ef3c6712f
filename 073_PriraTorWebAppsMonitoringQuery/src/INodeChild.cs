/*
 * Describes one entry listed under a node: its kind, id, display name, child count when known, and
 * last modification time.
 */
using System;

namespace PriraTor.WebApps.Monitoring.Query
{
    public interface INodeChild
    {
        string Type { get; }
        string Id { get; }
        string Name { get; }
        int? Children { get; }

        DateTimeOffset? Modified { get; }
    }
}
