using HP.HPTRIM.ServiceModel;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Library
{
    /// <summary>
    /// A record found in a container (or a saved search), as the browse lists it.
    /// </summary>
    internal sealed class Container : Record
    {
    }

    /// <summary>
    /// Records asked for by their unique ids, with the fields (properties) to return.
    /// </summary>
    internal sealed class RecordsQuery
    {
        public List<RecordUri> Uris { get; set; } = [];
        public List<string> Fields { get; } = [];
    }

    internal readonly record struct RecordUri(long Value);

    /// <summary>
    /// A record whose document is asked for.
    /// </summary>
    internal sealed class RecordFileQuery
    {
        public long Uri { get; set; }
    }

    /// <summary>
    /// Where downloaded content goes.
    /// </summary>
    internal static class PipeTo
    {
        public static Stream Stream(Stream stream) => stream;
    }

    /// <summary>
    /// The calls of the service connector's browse, download and location search, handed on to the client's requests.
    /// </summary>
    internal static class ServiceCallForms
    {
        private static readonly PropertyIds[] BROWSE_PROPERTIES = [PropertyIds.RecordNumber, PropertyIds.Title, PropertyIds.IsContainer];

        public static Task<RecordsResponse> GetRecordsAsync(this TrimClient client, RecordsQuery query, CancellationToken cancellation_token = default)
        {
            var uris = string.Join(",", query.Uris.Select(uri => uri.Value));
            return client.SearchRecordsAsync("uri:" + uris, null, query.Fields.Count == 0 ? null : "Detailed", null, cancellation_token: cancellation_token);
        }

        public static Task GetRecordFileAsync(this TrimClient client, RecordFileQuery query, Stream stream, CancellationToken cancellation_token = default)
            => client.DownloadRecordAsync(query.Uri.ToString(), stream, cancellation_token);

        /// <summary>
        /// The records in a container, by the container's record number (or a saved search's uri, a negative number).
        /// </summary>
        public static async Task<List<Container>> GetContainerContentsListBasicSearchAsync(this TrimClient client, string container, CancellationToken cancellation_token = default)
        {
            var query = long.TryParse(container, out var saved_search) && saved_search < 0
                ? "savedSearch:" + container
                : new TextQueryBuilder().AndPropertyEqualTo("container", container).Build();
            var response = await client.SearchRecordsAsync(query, BROWSE_PROPERTIES, cancellation_token: cancellation_token).ConfigureAwait(false);
            return response.Results.Select(ToContainer).ToList();
        }

        public static async Task<List<Container>> GetContainerContentsListBasicSearchAsync(this TrimClient client, long container_uri, CancellationToken cancellation_token = default)
        {
            var query = new TextQueryBuilder().AndPropertyEqualTo("containerUri", container_uri.ToString()).Build();
            var response = await client.SearchRecordsAsync(query, BROWSE_PROPERTIES, cancellation_token: cancellation_token).ConfigureAwait(false);
            return response.Results.Select(ToContainer).ToList();
        }

        public static async Task<Record> GetRecordInfoAsync(this TrimClient client, string record_number, CancellationToken cancellation_token = default)
        {
            var response = await client.GetRecordByNumberAsync(record_number, new GetRecordOptions { Properties = BROWSE_PROPERTIES }, cancellation_token).ConfigureAwait(false);
            return response.Results.First();
        }

        private static Container ToContainer(Record record) => new()
        {
            Uri = record.Uri, Number = record.Number, Title = record.Title, IsContainer = record.IsContainer,
        };
    }
}

namespace PriraTor.Connectors.QuabeVex.ContentManager.Service.Actions
{
    using PriraTor.Connectors.QuabeVex.ContentManager.Library;

    /// <summary>
    /// The location search's call (its file imports the model's namespace, not the library's).
    /// </summary>
    internal static class LocationSearchCallForms
    {
        public static async Task<LocationsResponse> GetLocationsAsync(this TrimClient client, LocationsRequest request, CancellationToken cancellation_token = default)
            => await client.SearchLocationsAsync(string.IsNullOrEmpty(request.Where) ? "all" : request.Where,
                request.Columns.Select(column => Enum.TryParse<PropertyIds>(column, out var id) ? id : (PropertyIds?)null).Where(id => id.HasValue).Select(id => id!.Value).ToList(),
                cancellation_token: cancellation_token).ConfigureAwait(false);

    }
}
