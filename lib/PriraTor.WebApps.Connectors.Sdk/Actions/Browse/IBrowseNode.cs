using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Browse
{
    public interface IBrowseNode
    {
        /// <remarks>
        /// must be unique
        /// </remarks>
        string Id { get; set; }
        /// <remarks>
        /// must be unique
        /// </remarks>
        string Name { get; set; }
        /// <summary>
        /// CanSelect and IsContainer are independent flags, so a container may or may not be
        /// selectable.
        /// </summary>
        bool CanSelect { get; set; }
        bool IsContainer { get; set; }
        bool HasChildren { get; set; }

        string ParentId { get; set; }
        string ParentName { get; set; }

        Dictionary<string, string> Properties { get; set; }
    }
}
