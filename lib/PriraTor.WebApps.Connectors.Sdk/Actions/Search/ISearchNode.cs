using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Search
{
    /// <summary>
    /// Mirrors IBrowseNode without CanSelect, so search results carry no selectability flag.
    /// </summary>
    public interface ISearchNode
    {
        /// <remarks>
        /// must be unique
        /// </remarks>
        string Id { get; set; }
        /// <remarks>
        /// must be unique
        /// </remarks>
        string Name { get; set; }
        bool IsContainer { get; set; }
        bool HasChildren { get; set; }

        string ParentId { get; set; }
        string ParentName { get; set; }

        Dictionary<string, string> Properties { get; set; }
    }
}
