/*
 * Holds one settable maximum result count for searches.
 */
using PriraTor.Connectors.Sdk.Service.Actions.Search;

namespace PriraTor.Connectors.iManageWork.Service.Actions;

internal class SearchSettings
{
    public int MaxResults { get; set; }
}
