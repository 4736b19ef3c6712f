namespace PriraTor.Connectors.Shared.SdkCommon.Models
{
    /// <summary>
    /// The search filter under the shared SDK's name, which the client's searches are written against: the library's
    /// own filter.
    /// </summary>
    public class SearchFilter : PriraTor.Connectors.HPRecordsManager.Library.SearchFilter
    {
    }

    /// <summary>
    /// The logical operators under the shared SDK's name: the library's own, which its title filters hold.
    /// </summary>
    public static class LogicalOperators
    {
        public const PriraTor.Connectors.HPRecordsManager.Library.LogicalOperators And = PriraTor.Connectors.HPRecordsManager.Library.LogicalOperators.And;
        public const PriraTor.Connectors.HPRecordsManager.Library.LogicalOperators Or = PriraTor.Connectors.HPRecordsManager.Library.LogicalOperators.Or;
    }
}
