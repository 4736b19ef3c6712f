/*
 * Three result choices, first, single or all items, each with a Description label.
 */
using System.ComponentModel;

namespace PriraTor.Connectors.NetDocuments.Common.Search
{
    enum SearchResultTypes
    {
        [Description("First Item")] FirstItem,
        [Description("Single Item")] SingleItem,
        [Description("All Items")] AllItems
    }
}
