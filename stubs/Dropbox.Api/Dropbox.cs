// Stand-in for the Dropbox .NET SDK (Dropbox.Api, not served here): the client, routes, models and exceptions
// 211's Dropbox connector uses. Calls go over HTTP to the Dropbox API v2 routes (RPC calls: POST with a JSON body
// to the API host; upload/download: POST to the content host with the Dropbox-API-Arg header), with the access
// token as bearer. The connector gives only the token, so the hosts come from DROPBOX_API_BASE_ADDRESS (both hosts
// when DROPBOX_CONTENT_BASE_ADDRESS is not set), else Dropbox's own.
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace Dropbox.Api
{
    using Dropbox.Api.Files;
    using Dropbox.Api.Users;

    public class DropboxException : Exception
    {
        public DropboxException(string message) : base(message) { }
    }

    public class HttpException : DropboxException
    {
        public HttpException(int status_code, string message) : base(message) => StatusCode = status_code;
        public int StatusCode { get; }
    }

    /// <summary>
    /// In the Dropbox SDK, AuthException derives from DropboxException and carries the parsed
    /// error. In this stub it is an HttpException fixed at 401 with the raw response body as its
    /// message, so a catch of HttpException also catches it.
    /// </summary>
    public class AuthException : HttpException
    {
        public AuthException(string message) : base(401, message) { }
    }

    /// <summary>
    /// The SDK's ApiException&lt;TError&gt; is generic, derives from DropboxException and carries
    /// the parsed route error. This one is not generic, is an HttpException fixed at 409, and holds
    /// only the raw body as its message.
    /// </summary>
    public class ApiException : HttpException
    {
        public ApiException(string message) : base(409, message) { }
    }

    public class DropboxClient : IDisposable
    {
        private static readonly HttpClient HTTP = new();

        public DropboxClient(string oauth2AccessToken)
        {
            var api = Environment.GetEnvironmentVariable("DROPBOX_API_BASE_ADDRESS");
            var content = Environment.GetEnvironmentVariable("DROPBOX_CONTENT_BASE_ADDRESS");
            ApiUri = new Uri(WithSlash(string.IsNullOrEmpty(api) ? "https://api.dropboxapi.com/2/" : api));
            ContentUri = new Uri(WithSlash(!string.IsNullOrEmpty(content) ? content : !string.IsNullOrEmpty(api) ? api : "https://content.dropboxapi.com/2/"));
            AccessToken = oauth2AccessToken;
            Files = new FilesUserRoutes(this);
            Users = new UsersUserRoutes(this);
        }

        private static string WithSlash(string value) => value.EndsWith('/') ? value : value + "/";

        internal Uri ApiUri { get; }
        internal Uri ContentUri { get; }
        internal string AccessToken { get; }

        public FilesUserRoutes Files { get; }
        public UsersUserRoutes Users { get; }

        internal static readonly JsonSerializerOptions JSON = new() { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };

        internal async Task<HttpResponseMessage> SendAsync(Uri host, string route, HttpContent? content, string? api_arg = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(host, route)) { Content = content };
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", AccessToken);
            if (api_arg != null)
                request.Headers.Add("Dropbox-API-Arg", api_arg);
            var response = await HTTP.SendAsync(request, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                var status = (int)response.StatusCode;
                response.Dispose();
                throw status switch
                {
                    401 => new AuthException(body),
                    409 => new ApiException(body),
                    _ => new HttpException(status, body),
                };
            }
            return response;
        }

        internal async Task<JsonNode> RpcAsync(string route, object? arg)
        {
            var content = arg == null ? null : new StringContent(JsonSerializer.Serialize(arg, arg.GetType(), JSON), Encoding.UTF8, "application/json");
            using var response = await SendAsync(ApiUri, route, content).ConfigureAwait(false);
            return JsonNode.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false))!;
        }

        /// <summary>
        /// Dispose does nothing in this stub, and every client shares one static HttpClient that is
        /// never disposed. The SDK's client disposes the HttpClient it created itself.
        /// </summary>
        public void Dispose() { }
    }
}

namespace Dropbox.Api.Users
{
    public class Name
    {
        public Name(string display_name) => DisplayName = display_name;
        public string DisplayName { get; }
    }

    public class FullAccount
    {
        internal FullAccount(JsonNode json)
        {
            AccountId = (string?)json["account_id"] ?? string.Empty;
            Email = (string?)json["email"] ?? string.Empty;
            Name = new Name((string?)json["name"]?["display_name"] ?? string.Empty);
        }

        public string AccountId { get; }
        public string Email { get; }
        public Name Name { get; }
    }

    public class UsersUserRoutes
    {
        private readonly DropboxClient _client;
        internal UsersUserRoutes(DropboxClient client) => _client = client;

        public async Task<FullAccount> GetCurrentAccountAsync() => new(await _client.RpcAsync("users/get_current_account", null).ConfigureAwait(false));
    }
}

namespace Dropbox.Api.Files
{
    /// <summary>A file or folder's metadata, told apart by the JSON ".tag".</summary>
    public abstract class Metadata
    {
        public string Name { get; protected set; } = string.Empty;
        public string PathLower { get; protected set; } = string.Empty;
        public string PathDisplay { get; protected set; } = string.Empty;
        public string Id { get; protected set; } = string.Empty;
        public bool IsFile => this is FileMetadata;
        public bool IsFolder => this is FolderMetadata;
        public FileMetadata AsFile => (FileMetadata)this;
        public FolderMetadata AsFolder => (FolderMetadata)this;

        internal static Metadata From(JsonNode json) => (string?)json[".tag"] switch
        {
            "folder" => new FolderMetadata(json),
            "deleted" => new DeletedMetadata(json),
            _ => new FileMetadata(json),
        };

        protected void Read(JsonNode json)
        {
            Name = (string?)json["name"] ?? string.Empty;
            PathLower = (string?)json["path_lower"] ?? string.Empty;
            PathDisplay = (string?)json["path_display"] ?? string.Empty;
            Id = (string?)json["id"] ?? string.Empty;
        }
    }

    public class FileMetadata : Metadata
    {
        internal FileMetadata(JsonNode json)
        {
            Read(json);
            Size = (ulong?)json["size"] ?? 0;
            ServerModified = DateTime.TryParse((string?)json["server_modified"], null, System.Globalization.DateTimeStyles.AdjustToUniversal, out var at) ? at : default;
            Rev = (string?)json["rev"] ?? string.Empty;
        }

        public ulong Size { get; }
        public DateTime ServerModified { get; }
        public string Rev { get; }
    }

    public class FolderMetadata : Metadata
    {
        internal FolderMetadata(JsonNode json) => Read(json);
    }

    public class DeletedMetadata : Metadata
    {
        internal DeletedMetadata(JsonNode json) => Read(json);
    }

    /// <summary>
    /// Only add and overwrite exist in this stub. The SDK also has WriteMode.Update, which writes
    /// only over a given revision.
    /// </summary>
    public class WriteMode
    {
        private WriteMode(string tag) => Tag = tag;
        internal string Tag { get; }

        public sealed class Add { public static readonly WriteMode Instance = new("add"); }
        public sealed class Overwrite { public static readonly WriteMode Instance = new("overwrite"); }
    }

    public class SearchArg
    {
        public SearchArg(string path, string query)
        {
            Path = path;
            Query = query;
        }

        [JsonPropertyName("path")] public string Path { get; }
        [JsonPropertyName("query")] public string Query { get; }
    }

    public class SearchMatch
    {
        internal SearchMatch(Metadata metadata) => Metadata = metadata;
        public Metadata Metadata { get; }
    }

    public class SearchResult
    {
        internal SearchResult(IList<SearchMatch> matches) => Matches = matches;
        public IList<SearchMatch> Matches { get; }
    }

    public class ListFolderResult
    {
        internal ListFolderResult(IList<Metadata> entries) => Entries = entries;
        public IList<Metadata> Entries { get; }
    }

    public class CreateFolderArg
    {
        public CreateFolderArg(string path, bool autorename = false)
        {
            Path = path;
            Autorename = autorename;
        }

        [JsonPropertyName("path")] public string Path { get; }
        [JsonPropertyName("autorename")] public bool Autorename { get; }
    }

    public class CreateFolderResult
    {
        internal CreateFolderResult(FolderMetadata metadata) => Metadata = metadata;
        public FolderMetadata Metadata { get; }
    }

    public class DeleteArg
    {
        public DeleteArg(string path) => Path = path;
        [JsonPropertyName("path")] public string Path { get; }
    }

    public class DeleteResult
    {
        internal DeleteResult(Metadata metadata) => Metadata = metadata;
        public Metadata Metadata { get; }
    }

    public class RelocationResult
    {
        internal RelocationResult(Metadata metadata) => Metadata = metadata;
        public Metadata Metadata { get; }
    }

    public class DownloadArg
    {
        public DownloadArg(string path) => Path = path;
        [JsonPropertyName("path")] public string Path { get; }
    }

    public interface IDownloadResponse<out T> : IDisposable
    {
        T Response { get; }
        Task<Stream> GetContentAsStreamAsync();
        Task<byte[]> GetContentAsByteArrayAsync();
    }

    internal sealed class DownloadResponse : IDownloadResponse<FileMetadata>
    {
        private readonly HttpResponseMessage _response;

        public DownloadResponse(HttpResponseMessage response)
        {
            _response = response;
            var result = response.Headers.TryGetValues("Dropbox-API-Result", out var values) ? values.First() : "{}";
            Response = new FileMetadata(JsonNode.Parse(result)!);
        }

        public FileMetadata Response { get; }
        public Task<Stream> GetContentAsStreamAsync() => _response.Content.ReadAsStreamAsync();
        public Task<byte[]> GetContentAsByteArrayAsync() => _response.Content.ReadAsByteArrayAsync();
        public void Dispose() => _response.Dispose();
    }

    public class FilesUserRoutes
    {
        private readonly DropboxClient _client;
        internal FilesUserRoutes(DropboxClient client) => _client = client;

        public async Task<Metadata> GetMetadataAsync(string path) =>
            Metadata.From(await _client.RpcAsync("files/get_metadata", new DeleteArg(path)).ConfigureAwait(false));

        public async Task<SearchResult> SearchAsync(SearchArg search_arg)
        {
            var json = await _client.RpcAsync("files/search", search_arg).ConfigureAwait(false);
            return new SearchResult(json["matches"]!.AsArray().Select(match => new SearchMatch(Metadata.From(match!["metadata"]!))).ToList());
        }

        /// <summary>Lists the folder, following the cursor until the listing has no more entries.</summary>
        public async Task<ListFolderResult> ListFolderAsync(string path)
        {
            var entries = new List<Metadata>();
            var json = await _client.RpcAsync("files/list_folder", new DeleteArg(path)).ConfigureAwait(false);
            while (true)
            {
                entries.AddRange(json["entries"]!.AsArray().Select(entry => Metadata.From(entry!)));
                if ((bool?)json["has_more"] != true)
                    return new ListFolderResult(entries);
                json = await _client.RpcAsync("files/list_folder/continue", new Dictionary<string, string> { ["cursor"] = (string)json["cursor"]! }).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// property_groups is ignored in this stub and never reaches the Dropbox-API-Arg header,
        /// whereas the SDK sends the given property groups with the upload.
        /// </summary>
        public async Task<FileMetadata> UploadAsync(string path, WriteMode? mode, bool autorename, DateTime? client_modified, bool mute, object? property_groups, Stream body)
        {
            var arg = new JsonObject { ["path"] = path, ["mode"] = (mode ?? WriteMode.Add.Instance).Tag, ["autorename"] = autorename, ["mute"] = mute };
            if (client_modified != null)
                arg["client_modified"] = client_modified.Value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");
            var content = new StreamContent(body);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            using var response = await _client.SendAsync(_client.ContentUri, "files/upload", content, arg.ToJsonString()).ConfigureAwait(false);
            return new FileMetadata(JsonNode.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false))!);
        }

        public async Task<IDownloadResponse<FileMetadata>> DownloadAsync(DownloadArg download_arg) =>
            new DownloadResponse(await _client.SendAsync(_client.ContentUri, "files/download", null, JsonSerializer.Serialize(download_arg, DropboxClient.JSON)).ConfigureAwait(false));

        public async Task<CreateFolderResult> CreateFolderV2Async(CreateFolderArg create_folder_arg) =>
            new((FolderMetadata)Metadata.From((await _client.RpcAsync("files/create_folder_v2", create_folder_arg).ConfigureAwait(false))["metadata"]!.AsObject().Also("folder")));

        public async Task<DeleteResult> DeleteV2Async(DeleteArg delete_arg) =>
            new(Metadata.From((await _client.RpcAsync("files/delete_v2", delete_arg).ConfigureAwait(false))["metadata"]!));

        public async Task<RelocationResult> MoveV2Async(string from_path, string to_path) =>
            new(Metadata.From((await _client.RpcAsync("files/move_v2", new JsonObject { ["from_path"] = from_path, ["to_path"] = to_path }).ConfigureAwait(false))["metadata"]!));
    }

    internal static class JsonExtensions
    {
        /// <summary>create_folder_v2 answers the folder's metadata without a ".tag"; it is a folder.</summary>
        public static JsonObject Also(this JsonObject json, string tag)
        {
            json[".tag"] ??= tag;
            return json;
        }
    }
}
