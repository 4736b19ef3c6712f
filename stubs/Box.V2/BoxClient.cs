// Stand-in for the Box .NET SDK (Box.V2.Core, not served here): the client and the managers' calls 091's Box
// connector makes, sent over HTTP to the Box Content API paths at the config's base address, with the auth
// repository's bearer token. A non-success answer throws BoxAPIException with its status code.
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Box.V2.Auth;
using Box.V2.Config;
using Box.V2.Exceptions;
using Box.V2.Models;
using Box.V2.Models.Request;

namespace Box.V2
{
    public class BoxClient
    {
        public BoxClient(IBoxConfig config, IAuthRepository auth)
        {
            var requests = new BoxRequests(config, auth);
            FilesManager = new BoxFilesManager(requests);
            FoldersManager = new BoxFoldersManager(requests);
            SearchManager = new BoxSearchManager(requests);
            MetadataManager = new BoxMetadataManager(requests);
        }

        public BoxFilesManager FilesManager { get; }
        public BoxFoldersManager FoldersManager { get; }
        public BoxSearchManager SearchManager { get; }
        public BoxMetadataManager MetadataManager { get; }
    }

    internal sealed class BoxRequests
    {
        private static readonly HttpClient HTTP = new();
        private readonly IBoxConfig _config;
        private readonly IAuthRepository _auth;

        public BoxRequests(IBoxConfig config, IAuthRepository auth)
        {
            _config = config;
            _auth = auth;
        }

        /// <summary>
        /// Every non-success status throws at once, with no retry. The Box SDK does otherwise: on a
        /// 401 it refreshes the token through the auth repository and sends the request again, and
        /// it also retries throttled (429) and server-error answers.
        /// </summary>
        public async Task<HttpResponseMessage> SendAsync(HttpMethod method, string path, HttpContent? content = null, bool upload = false)
        {
            var request = new HttpRequestMessage(method, new Uri(upload ? _config.BoxUploadApiUri : _config.BoxApiUri, path)) { Content = content };
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _auth.Session.AccessToken);
            var response = await HTTP.SendAsync(request, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                response.Dispose();
                throw new BoxAPIException($"The API returned an error [{(int)response.StatusCode} | {response.StatusCode}] {body}", response.StatusCode);
            }
            return response;
        }

        public Task<T> GetJsonAsync<T>(HttpMethod method, string path, object? body = null) =>
            GetJsonAsync<T>(method, path, body == null ? null : JsonContent.Create(body, body.GetType()), false);

        public async Task<T> GetJsonAsync<T>(HttpMethod method, string path, HttpContent? content, bool upload)
        {
            using var response = await SendAsync(method, path, content, upload).ConfigureAwait(false);
            return (await response.Content.ReadFromJsonAsync<T>().ConfigureAwait(false))!;
        }

        public static string Query(params (string Name, string? Value)[] parameters) =>
            string.Join("&", parameters.Where(p => !string.IsNullOrEmpty(p.Value)).Select(p => p.Name + "=" + Uri.EscapeDataString(p.Value!)));
    }

    public class BoxFilesManager
    {
        private readonly BoxRequests _requests;
        internal BoxFilesManager(BoxRequests requests) => _requests = requests;

        public Task<BoxFile> GetInformationAsync(string id) => _requests.GetJsonAsync<BoxFile>(HttpMethod.Get, $"files/{Uri.EscapeDataString(id)}");

        /// <summary>
        /// The stream is sent from wherever its position already is. The SDK's UploadAsync does
        /// otherwise: by default it rewinds the stream to position zero first.
        /// </summary>
        public async Task<BoxFile> UploadAsync(BoxFileRequest file_request, Stream stream)
        {
            using var content = new MultipartFormDataContent();
            content.Add(new StringContent(JsonSerializer.Serialize(file_request)), "attributes");
            content.Add(new StreamContent(stream), "file", file_request.Name ?? "file");
            var files = await _requests.GetJsonAsync<BoxCollection<BoxFile>>(HttpMethod.Post, "files/content", content, true).ConfigureAwait(false);
            return files.Entries.First();
        }

        public async Task<Stream> DownloadAsync(string id)
        {
            var response = await _requests.SendAsync(HttpMethod.Get, $"files/{Uri.EscapeDataString(id)}/content").ConfigureAwait(false);
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public async Task<bool> DeleteAsync(string id)
        {
            using var response = await _requests.SendAsync(HttpMethod.Delete, $"files/{Uri.EscapeDataString(id)}").ConfigureAwait(false);
            return true;
        }

        public Task<BoxFile> UpdateInformationAsync(BoxFileRequest file_request) =>
            _requests.GetJsonAsync<BoxFile>(HttpMethod.Put, $"files/{Uri.EscapeDataString(file_request.Id!)}", file_request);
    }

    public class BoxFoldersManager
    {
        private readonly BoxRequests _requests;
        internal BoxFoldersManager(BoxRequests requests) => _requests = requests;

        public Task<BoxFolder> GetInformationAsync(string id) => _requests.GetJsonAsync<BoxFolder>(HttpMethod.Get, $"folders/{Uri.EscapeDataString(id)}");

        /// <summary>With auto-pagination every page from the offset on is fetched; else only one.</summary>
        public async Task<BoxCollection<BoxItem>> GetFolderItemsAsync(string id, int limit, int offset = 0, IEnumerable<string>? fields = null, bool autoPaginate = false)
        {
            var all = new BoxCollection<BoxItem>();
            while (true)
            {
                var query = BoxRequests.Query(("limit", limit.ToString()), ("offset", offset.ToString()), ("fields", fields == null ? null : string.Join(",", fields)));
                var page = await _requests.GetJsonAsync<BoxCollection<BoxItem>>(HttpMethod.Get, $"folders/{Uri.EscapeDataString(id)}/items?{query}").ConfigureAwait(false);
                all.TotalCount = page.TotalCount;
                foreach (var entry in page.Entries)
                    all.Entries.Add(entry);
                offset += page.Entries.Count;
                if (!autoPaginate || page.Entries.Count == 0 || offset >= page.TotalCount)
                    return all;
            }
        }

        public Task<BoxFolder> CreateAsync(BoxFolderRequest folder_request) => _requests.GetJsonAsync<BoxFolder>(HttpMethod.Post, "folders", folder_request);

        public async Task<bool> DeleteAsync(string id, bool recursive = false)
        {
            using var response = await _requests.SendAsync(HttpMethod.Delete, $"folders/{Uri.EscapeDataString(id)}?recursive={(recursive ? "true" : "false")}").ConfigureAwait(false);
            return true;
        }

        public Task<BoxFolder> UpdateInformationAsync(BoxFolderRequest folder_request) =>
            _requests.GetJsonAsync<BoxFolder>(HttpMethod.Put, $"folders/{Uri.EscapeDataString(folder_request.Id!)}", folder_request);
    }

    public class BoxSearchManager
    {
        private readonly BoxRequests _requests;
        internal BoxSearchManager(BoxRequests requests) => _requests = requests;

        public Task<BoxCollection<BoxItem>> QueryAsync(string query, IEnumerable<string>? ancestorFolderIds = null, string? type = null, IEnumerable<string>? fields = null, int limit = 30, int offset = 0) =>
            _requests.GetJsonAsync<BoxCollection<BoxItem>>(HttpMethod.Get, "search?" + BoxRequests.Query(("query", query),
                ("ancestor_folder_ids", ancestorFolderIds == null ? null : string.Join(",", ancestorFolderIds)), ("type", type),
                ("fields", fields == null ? null : string.Join(",", fields)), ("limit", limit.ToString()), ("offset", offset.ToString())));
    }

    public class BoxMetadataManager
    {
        private readonly BoxRequests _requests;
        internal BoxMetadataManager(BoxRequests requests) => _requests = requests;

        public Task<BoxEnterpriseMetadataTemplateCollection<BoxMetadataTemplate>> GetEnterpriseMetadataAsync(string enterpriseId = "enterprise") =>
            _requests.GetJsonAsync<BoxEnterpriseMetadataTemplateCollection<BoxMetadataTemplate>>(HttpMethod.Get, $"metadata_templates/{Uri.EscapeDataString(enterpriseId)}");

        public Task<BoxMetadataTemplate> GetMetadataTemplate(string scope, string template) =>
            _requests.GetJsonAsync<BoxMetadataTemplate>(HttpMethod.Get, $"metadata_templates/{Uri.EscapeDataString(scope)}/{Uri.EscapeDataString(template)}/schema");

        public Task<Dictionary<string, object>> CreateFileMetadataAsync(string fileId, Dictionary<string, object> metadata, string scope, string template) =>
            _requests.GetJsonAsync<Dictionary<string, object>>(HttpMethod.Post, $"files/{Uri.EscapeDataString(fileId)}/metadata/{Uri.EscapeDataString(scope)}/{Uri.EscapeDataString(template)}", metadata);
    }
}
