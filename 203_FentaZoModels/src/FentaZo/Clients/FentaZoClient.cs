using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using FentaZo.Models;

namespace FentaZo.Clients;

/// <summary>
/// The FentaZo API calls the email extractor makes (written for the build from its callers): a response with its
/// answers, and a response's files, a page at a time (pages count from 0).
/// </summary>
public class FentaZoClient : HttpClientBase
{
    public FentaZoClient(ILogger logger, Uri base_address, string api_key)
        : base(logger, base_address, api_key)
    {
    }

    public Task<ResponseDetailModel> ResponsesGET2Async(long response_id, CancellationToken cancellation_token = default) =>
        GetJsonAsync<ResponseDetailModel>($"responses/{response_id}", cancellation_token);

    public Task<FileModelPaginatedResult> FilesAsync(long response_id, int? page_size, int? page, CancellationToken cancellation_token = default)
    {
        var query = new List<string>();
        if (page_size.HasValue) query.Add($"pageSize={page_size.Value}");
        if (page.HasValue) query.Add($"page={page.Value}");
        return GetJsonAsync<FileModelPaginatedResult>($"responses/{response_id}/files" + (query.Count > 0 ? "?" + string.Join("&", query) : ""), cancellation_token);
    }

    private async Task<T> GetJsonAsync<T>(string path, CancellationToken cancellation_token)
    {
        using var stream = await GetStreamAsync(path, cancellation_token).ConfigureAwait(false);
        using var reader = new StreamReader(stream);
        return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync(cancellation_token).ConfigureAwait(false));
    }
}
