using System.Collections.Generic;
using System.Linq;
using Interop.TRIMSDK;
using SdkModels = PriraTor.Connectors.Shared.SdkCommon.Models;

namespace PriraTor.Connectors.HPRecordsManager.Library
{
    public partial class RecordsManagerClient
    {
        // The interface takes the library's search filters; the searches are written against the shared SDK's name
        // for them, so these hand the one on as the other.
        List<string> IRecordsManagerClient.SearchForObjectValue(string object_type, List<SearchFilter> search_filters, string result_format, SearchResultReturnType return_type, int max_results)
            => SearchForObjectValue(object_type, ToSdkFilters(search_filters), result_format, return_type, max_results);

        bool IRecordsManagerClient.SearchForLocations(List<SearchFilter> search_filters, int max_results, out List<ILocationInfo> search_results, out string error_message)
            => SearchForLocations(ToSdkFilters(search_filters), max_results, out search_results, out error_message);

        bool IRecordsManagerClient.SearchForRecords(IEnumerable<string> record_type_filters, List<SearchFilter> search_filters, int max_results, out List<IRecordInfo> search_results, out string error_message)
            => SearchForRecords(record_type_filters, ToSdkFilters(search_filters), max_results, out search_results, out error_message);

        private static List<SdkModels.SearchFilter> ToSdkFilters(List<SearchFilter> search_filters)
            => search_filters?.Select(f => new SdkModels.SearchFilter { LogicalOperator = f.LogicalOperator, Field = f.Field, Operator = f.Operator, Value = f.Value }).ToList();

        // A {token} of a search's result format is the found record's or location's property of that name.
        private string GetObjectValueForToken(string token, Record record) => GetRecordPropertyValue(record, token);

        private string GetLocationValueForToken(string token, Location location) => GetLocationPropertyValue(location, token);
    }
}
