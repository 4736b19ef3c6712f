using SdkFilter = PriraTor.Connectors.Shared.SdkCommon.Models.SearchFilter;

namespace PriraTor.Connectors.HPRecordsManager.Library
{
    /// <summary>
    /// The client's searches take the shared SDK's search filters; IRecordsManagerClient names this library's own
    /// SearchFilter (the same condition), so its searches hand each filter on as the SDK's.
    /// </summary>
    public partial class RecordsManagerClient
    {
        private static List<SdkFilter> ToSdkFilters(List<SearchFilter> search_filters) =>
            search_filters?.Select(filter => new SdkFilter
            {
                LogicalOperator = filter.LogicalOperator,
                Field = filter.Field,
                Operator = filter.Operator,
                Value = filter.Value
            }).ToList();

        List<string> IRecordsManagerClient.SearchForObjectValue(string object_type, List<SearchFilter> search_filters, string result_format,
            SearchResultReturnType return_type, int max_results) =>
            SearchForObjectValue(object_type, ToSdkFilters(search_filters), result_format, return_type, max_results);

        bool IRecordsManagerClient.SearchForLocations(List<SearchFilter> search_filters, int max_results, out List<ILocationInfo> search_results, out string error_message) =>
            SearchForLocations(ToSdkFilters(search_filters), max_results, out search_results, out error_message);

        bool IRecordsManagerClient.SearchForRecords(IEnumerable<string> record_type_filters, List<SearchFilter> search_filters, int max_results,
            out List<IRecordInfo> search_results, out string error_message) =>
            SearchForRecords(record_type_filters, ToSdkFilters(search_filters), max_results, out search_results, out error_message);
    }
}
