using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Search
{
    /// <summary>
    /// A node a web-app connector's search returns (the Financial Edge NXT connector, 249, builds them); Properties
    /// starts empty.
    /// </summary>
    public class SearchNode : ISearchNode
    {
        public string Id { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public bool IsContainer { get; set; }
        public bool HasChildren { get; set; }
        public string ParentId { get; set; } = string.Empty;
        public string ParentName { get; set; } = string.Empty;
        public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
    }
}
