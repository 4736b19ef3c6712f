/*
 * Shared base for the API clients: it sets up JSON converters, sends every request through an
 * authentication handler, builds multipart upload bodies that pair a JSON profile with a file
 * stream for PUT and POST, and turns offset-based list endpoints into a lazily fetched collection.
 * Paged reads go through GetPaginatedRecords, whose iterator issues one GET per page after
 * rewriting the limit, total and offset entries of the caller's query dictionary.
 */
using System.Runtime.CompilerServices;
using PriraTor.iManageWork.RestApi.Authentication;
using Microsoft.Extensions.Logging;

namespace PriraTor.iManageWork.RestApi;

public abstract class BaseRestClient : JsonHttpClient
{
    /// <summary>
    /// Every request passes through an AuthenticationMessageHandler built from the given handler.
    /// max_results sets the default page size when a paged call supplies no positive limit.
    /// </summary>
    public BaseRestClient(
        Uri base_url,
        ILogger logger,
        IAuthenticationHandler authentication_handler,
        int max_results,
        bool ignore_ssl_certificate_errors = false
    )
        : base(
            base_url,
            logger,
            new MessageHandlers.AuthenticationMessageHandler(authentication_handler),
            ignore_ssl_certificate_errors
        )
    {
        SerialiserSettings.Converters.Add(new ShortcutConverter());
        // Ahead of the string enum converter: the enums that hold other names for a member.
        SerialiserSettings.Converters.Insert(0, new AliasedEnumConverter());
        this.MaxResults = max_results;
    }

    protected Models.User? _currentUser;

    public int MaxResults { get; }

    /// <summary>
    /// Builds a two-part form body. Part "profile" holds the request serialised with the client's
    /// converter settings. Part "file" streams the file under its bare file name, typed by its MIME
    /// type or application/octet-stream when that is null.
    /// </summary>
    internal MultipartFormDataContent PrepareUpload(Models.UploadDocument request, RestFile file)
    {
        // Create the request body
        var profile_content = new StringContent(
            Newtonsoft.Json.JsonConvert.SerializeObject(request, SerialiserSettings),
            System.Text.Encoding.UTF8,
            "application/json"
        );

        var stream_content = new StreamContent(file.Stream);
        stream_content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(
            file.MimeType ?? "application/octet-stream"
        );

        var content = new MultipartFormDataContent
        {
            { profile_content, "profile" },
            { stream_content, "file", Path.GetFileName(file.Path) },
        };

        // Remove the quotes around the boundary parameter
        var boundary = content.Headers.ContentType!.Parameters.First(i => i.Name == "boundary")!;
        // The Content-Type header then carries the boundary without quotes; the parts themselves
        // are unchanged.
        boundary.Value = boundary.Value.Replace("\"", "");

        return content;
    }

    protected Task<TResponse?> PutAsync<TResponse>(
        string path,
        Models.UploadDocument request,
        RestFile file,
        CancellationToken cancellation_token = default
    )
    {
        var content = PrepareUpload(request, file);
        return PutAsync<TResponse>(path, content, cancellation_token);
    }

    protected Task<TResponse?> PostAsync<TResponse>(
        string path,
        Models.UploadDocument request,
        RestFile file,
        CancellationToken cancellation_token = default
    )
    {
        var content = PrepareUpload(request, file);
        return PostAsync<TResponse>(path, content, cancellation_token);
    }

    /// <summary>
    /// Nothing is sent here: pages are only requested as the returned collection enumerates the
    /// iterator below.
    /// </summary>
    protected IApiCollection<TRecord> GetPaginatedRecords<TRecord>(
        string path,
        Dictionary<string, string> query_params,
        QueryParams.PaginationOptions pagination_options,
        CancellationToken cancellation_token
    ) => new ApiCollection<TRecord>(
        GetPaginatedRecordsAsyncEnumberable<TRecord>(
            path,
            query_params,
            pagination_options,
            cancellation_token
        )
    );

    private async IAsyncEnumerable<CollectionResponse<TRecord>> GetPaginatedRecordsAsyncEnumberable<
        TRecord
    >(
        string path,
        Dictionary<string, string> query_params,
        QueryParams.PaginationOptions pagination_options,
        [EnumeratorCancellation] CancellationToken cancellation_token
    )
    {
        // A positive Limit from the options wins, and a null Limit counts as not positive.
        // Otherwise a positive MaxResults is used, and if neither is positive no limit entry is
        // set.
        if (pagination_options.Limit > 0)
        {
            query_params["limit"] = pagination_options
                .Limit.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        else if (MaxResults > 0)
        {
            query_params["limit"] = MaxResults.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        if (pagination_options.IncludeTotal != null)
        {
            query_params["total"] = pagination_options.IncludeTotal.Value ? "true" : "false";
        }

        // current_count starts at the offset, so it is an absolute position compared directly with
        // the server's total. Example: offset 0, total 120, pages of 50, 50 and 20 give counts 50,
        // 100 and 120, so the loop stops after the third page.
        var offset = pagination_options.Offset ?? 0;
        var current_count = offset;

        while (true)
        {
            // The same dictionary is rewritten on each pass, so the caller's query_params is left
            // holding the last offset.
            query_params["offset"] = offset.ToString(System.Globalization.CultureInfo.InvariantCulture);
            var path_with_query = BuildUrlPath(path, query_params);

            CollectionResponse<TRecord>? response;

            // Clear previous iteration so that we don't hang onto old references
            // after it has been processed by the caller
            response = null;
            response = (
                await GetAsync<CollectionResponse<TRecord>>(
                        path_with_query,
                        cancellation_token
                    )
                    .ConfigureAwait(false)
            )!;

            // Each page is handed to the caller before the stop checks, so an empty final page is
            // still yielded.
            yield return response;

            var total_count = response.TotalCount ?? 0;
            current_count += (response.Items?.Count ?? 0);

            if (response.Items == null || response.Items.Count == 0)
            {
                Logger.LogDebug("Response has no items, exiting pagination");
                break;
            }
            // A missing or zero total_count ends paging after the first page that has items,
            // whatever its size.
            if (total_count == 0)
            {
                Logger.LogDebug(
                    "Response has no total count, exiting pagination",
                    current_count,
                    total_count
                );
                break;
            }
            if (current_count < total_count)
            {
                Logger.LogDebug(
                    "Fetched {Current} of {Total} records",
                    current_count,
                    total_count
                );

                // The next offset comes from the items actually received, not the requested limit.
                offset = current_count;
                continue;
            }

            Logger.LogDebug(
                "Fetched all {Current} of {Total} records, existing pagination",
                current_count,
                total_count
            );

            break;
        }
    }

    /// <summary>
    /// Drops null or empty values unless include_empty_values is set, sorts the rest by key and
    /// escapes only the values. For example, limit "50", offset "0" and q "" give
    /// path?limit=50&amp;offset=0.
    /// </summary>
    protected static string BuildUrlPath(
        string path,
        Dictionary<string, string> query_params,
        bool include_empty_values = default
    )
    {
        // Filter out empty query parameters
        var filtered_params = query_params.Where(kvp =>
            include_empty_values || !string.IsNullOrEmpty(kvp.Value)
        );

        if (filtered_params.Any())
        {
            var query_string = filtered_params
                .OrderBy(kvp => kvp.Key)
                .Select(kvp => $"{kvp.Key}={Uri.EscapeDataString(kvp.Value)}");

            path = $"{path}?{string.Join("&", query_string)}";
        }

        return path;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
    }
}
