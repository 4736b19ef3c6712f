// Stand-in for the records system's .NET SDK (TRIM.SDK), which is not served: only the members the TRIM .NET connector (209)
// calls. A Database talks plain JSON over HTTP to the workgroup server named by WorkgroupServerURL (stubs/TrimWorkgroupService
// serves it on 127.0.0.1): Connect signs in to the database Id with the credentials set, and every object read, saved, deleted
// or searched, and every electronic document, goes to that database's store on the server.
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace TRIM.SDK
{
    /// <summary>An error the SDK throws (a failed sign-in, an object that does not exist).</summary>
    public class TrimException : Exception
    {
        public TrimException(string message) : base(message)
        {
        }
    }

    public static class TrimApplicationBase
    {
        public static bool HasBeenInitialized { get; private set; }

        public static void Initialize() => HasBeenInitialized = true;
    }

    public static class TrimApplication
    {
        public static bool HasUserInterface { get; set; }

        /// <summary>The ids of the databases the workgroup server at host:port serves.</summary>
        public static StringArray GetDatabaseIds(string host, int port)
        {
            using var http = new HttpClient { BaseAddress = new Uri($"http://{host}:{port}/") };
            return new StringArray(http.GetFromJsonAsync<List<string>>("databases").GetAwaiter().GetResult() ?? []);
        }
    }

    public class StringArray : List<string>
    {
        public StringArray()
        {
        }

        public StringArray(IEnumerable<string> items) : base(items)
        {
        }
    }

    public class Database : IDisposable
    {
        private HttpClient _http;
        private string _userName;
        private string _password;
        private string _token;

        public Database()
        {
        }

        public string Id { get; set; }
        public string WorkgroupServerURL { get; set; }
        public ClientAuthenticationMechanism AuthenticationMethod { get; set; }
        public bool AutoConnect { get; set; }
        public string TrustedUser { get; set; }
        public string Name { get; private set; }
        public bool IsConnected => _token != null;
        public string ErrorMessage { get; private set; } = string.Empty;

        /// <summary>The signed-in user's location.</summary>
        public Location CurrentUser { get; private set; }

        public void SetAuthenticationCredentials(string user_name, string password)
        {
            _userName = user_name;
            _password = password;
        }

        /// <summary>A database for the same server and credentials that acts as another user.</summary>
        public Database SpawnImpersonatedDatabase(string login_name) => new()
        {
            Id = Id, WorkgroupServerURL = WorkgroupServerURL, AuthenticationMethod = AuthenticationMethod, AutoConnect = AutoConnect,
            TrustedUser = login_name, _userName = _userName, _password = _password
        };

        public void Connect()
        {
            Disconnect();
            _http = new HttpClient { BaseAddress = ServerAddress(WorkgroupServerURL) };
            var user = _userName ?? (AuthenticationMethod == ClientAuthenticationMechanism.Integrated ? Environment.UserName : null);
            HttpResponseMessage response;
            try
            {
                response = _http.PostAsJsonAsync($"databases/{Uri.EscapeDataString(Id ?? string.Empty)}/connect",
                    new { user, password = _password, trustedUser = TrustedUser }).GetAwaiter().GetResult();
            }
            catch (HttpRequestException ex)
            {
                ErrorMessage = $"Unable to connect to the workgroup server {WorkgroupServerURL}: {ex.Message}";
                throw new TrimException(ErrorMessage);
            }
            var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            if (!response.IsSuccessStatusCode)
            {
                ErrorMessage = body;
                throw new TrimException(body);
            }
            var session = JsonDocument.Parse(body).RootElement;
            _token = session.GetProperty("token").GetString();
            Name = session.GetProperty("name").GetString();
            _http.DefaultRequestHeaders.Add("X-Trim-Session", _token);
            CurrentUser = Search<Location>(BaseObjectTypes.Location, null).FirstOrDefault(location =>
                string.Equals(location.LogsInAs, session.GetProperty("user").GetString(), StringComparison.OrdinalIgnoreCase));
        }

        public void Disconnect()
        {
            _token = null;
            _http?.Dispose();
            _http = null;
        }

        public void Dispose() => Disconnect();

        private static Uri ServerAddress(string url)
        {
            // The workgroup server URL's own form: [scheme://]host[:port]; the stand-in server speaks HTTP whatever the scheme.
            var scheme_end = (url ?? string.Empty).IndexOf("://", StringComparison.Ordinal);
            var host_port = scheme_end < 0 ? url ?? string.Empty : url[(scheme_end + 3)..];
            return new Uri($"http://{host_port.TrimEnd('/')}/");
        }

        private string Path(BaseObjectTypes type) => $"databases/{Uri.EscapeDataString(Id)}/objects/{type}";

        private HttpClient Http => _http ?? throw new TrimException("The database is not connected");

        internal List<StoredObject> Load(BaseObjectTypes type) =>
            Http.GetFromJsonAsync<List<StoredObject>>(Path(type)).GetAwaiter().GetResult() ?? [];

        internal IEnumerable<T> Search<T>(BaseObjectTypes type, Func<StoredObject, bool> predicate) where T : TrimMainObject =>
            Load(type).Where(stored => predicate == null || predicate(stored)).Select(stored => (T)TrimMainObject.Create(this, type, stored));

        internal StoredObject Find(BaseObjectTypes type, long uri) => Load(type).FirstOrDefault(stored => stored.Uri == uri);

        internal long Save(BaseObjectTypes type, StoredObject stored)
        {
            var response = Http.PostAsJsonAsync(Path(type), stored).GetAwaiter().GetResult();
            var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            if (!response.IsSuccessStatusCode)
            {
                throw new TrimException(body);
            }
            return long.Parse(body);
        }

        internal void Delete(BaseObjectTypes type, long uri) =>
            Http.DeleteAsync($"{Path(type)}/{uri}").GetAwaiter().GetResult().EnsureSuccessStatusCode();

        internal void PutDocument(long uri, string file_name, byte[] content)
        {
            var response = Http.PutAsync($"databases/{Uri.EscapeDataString(Id)}/documents/{uri}?name={Uri.EscapeDataString(file_name)}",
                new ByteArrayContent(content)).GetAwaiter().GetResult();
            if (!response.IsSuccessStatusCode)
            {
                throw new TrimException(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            }
        }

        internal byte[] GetDocument(long uri)
        {
            var response = Http.GetAsync($"databases/{Uri.EscapeDataString(Id)}/documents/{uri}").GetAwaiter().GetResult();
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }
            response.EnsureSuccessStatusCode();
            return response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
        }
    }

    /// <summary>An object as the workgroup server stores it: its uri and its property values.</summary>
    public sealed class StoredObject
    {
        public long Uri { get; set; }
        public Dictionary<string, string> Values { get; set; } = new(StringComparer.OrdinalIgnoreCase);
    }
}
