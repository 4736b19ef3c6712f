using LibraryLogicalOperators = PriraTor.Connectors.HPRecordsManager.Library.LogicalOperators;

namespace PriraTor.Connectors.Shared.SdkCommon.Models
{
    /// <summary>
    /// The shared SDK's name for a search condition, which the client's searches take: the same condition as the
    /// client library's own SearchFilter.
    /// </summary>
    public class SearchFilter : PriraTor.Connectors.HPRecordsManager.Library.SearchFilter
    {
    }

    /// <summary>The shared SDK's names for how a condition joins the ones before it: the client library's LogicalOperators.</summary>
    public static class LogicalOperators
    {
        public const LibraryLogicalOperators And = LibraryLogicalOperators.And;
        public const LibraryLogicalOperators Or = LibraryLogicalOperators.Or;
    }
}
