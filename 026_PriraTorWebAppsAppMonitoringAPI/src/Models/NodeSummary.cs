using System;

namespace PriraTor.WebApps.App.Monitoring.API.Models
{
    /// <summary>
    /// Header of the node being viewed (the query layer's INodeSummary as the API returns it).
    /// </summary>
    public class NodeSummary
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int? Items { get; set; }
        public DateTimeOffset? Modified { get; set; }
        public bool Exists { get; set; }
    }
}
