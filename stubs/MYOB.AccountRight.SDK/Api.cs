// Stand-in for the MYOB AccountRight API .NET SDK (not served here). Only the members that the MYOB AccountRight
// connector (115) calls. Every service does real HTTP calls, as JSON, to the configured API base address:
// GET {base}/ lists the company files; GET/POST {company file Uri}/{route}[/{uid}][?query] reads, pages and inserts
// entities, with the company file credentials in x-myobapi-cftoken (base64 "user:password"), the developer key in
// x-myobapi-key and an OAuth bearer token where an IOAuthKeyService is given. A failed call throws
// ApiCommunicationException with the status code and the {"Errors":[...]} the API answered.
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MYOB.AccountRight.SDK
{
    /// <summary>Where the API is and who calls it.</summary>
    public class ApiConfiguration
    {
        public ApiConfiguration(string apiBaseUrl)
        {
            ApiBaseUrl = apiBaseUrl;
        }

        public ApiConfiguration(string clientId, string clientSecret, string redirectUrl, string apiBaseUrl = "https://api.myob.com/accountright", bool validateSsl = true)
            : this(apiBaseUrl)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
            RedirectUrl = redirectUrl;
            ValidateSsl = validateSsl;
        }

        public string ApiBaseUrl { get; }
        public string ClientId { get; }
        public string ClientSecret { get; }
        public string RedirectUrl { get; }
        public bool ValidateSsl { get; } = true;
    }

    public interface ICompanyFileCredentials
    {
        string Username { get; }
        string Password { get; }
    }

    public class CompanyFileCredentials : ICompanyFileCredentials
    {
        public CompanyFileCredentials(string username, string password)
        {
            Username = username;
            Password = password;
        }

        public string Username { get; }
        public string Password { get; }
    }

    public class OAuthTokens
    {
        [JsonPropertyName("access_token")] public string AccessToken { get; set; }
        [JsonPropertyName("token_type")] public string TokenType { get; set; }
        [JsonPropertyName("refresh_token")] public string RefreshToken { get; set; }
        [JsonPropertyName("expires_in")] public int ExpiresIn { get; set; }
        [JsonPropertyName("scope")] public string Scope { get; set; }
        public DateTime ReceivedTime { get; set; }
    }

    public interface IOAuthKeyService
    {
        OAuthTokens OAuthResponse { get; set; }
    }

    /// <summary>One error of an API answer.</summary>
    public class Error
    {
        public string Name { get; set; }
        public string Message { get; set; }
        public string AdditionalDetails { get; set; }
        public int ErrorCode { get; set; }
        public string Severity { get; set; }
    }

    public class ApiCommunicationException : Exception
    {
        public ApiCommunicationException(string message, HttpStatusCode status_code, IList<Error> errors, string error_information, Uri request_uri)
            : base(message)
        {
            StatusCode = status_code;
            Errors = errors;
            ErrorInformation = error_information;
            URI = request_uri;
        }

        public HttpStatusCode StatusCode { get; }
        public IList<Error> Errors { get; }
        public string ErrorInformation { get; }
        public Uri URI { get; }
    }

    /// <summary>The HTTP side shared by every service.</summary>
    internal static class ApiRequest
    {
        private static readonly HttpClient Client = new();

        internal static readonly JsonSerializerOptions Json = new()
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            PropertyNameCaseInsensitive = true,
            Converters = { new JsonStringEnumConverter() },
        };

        public static T Get<T>(ApiConfiguration configuration, IOAuthKeyService keys, Uri uri, ICompanyFileCredentials credentials, string eTag = null)
        {
            using var request = Create(HttpMethod.Get, configuration, keys, uri, credentials);
            if (!string.IsNullOrEmpty(eTag))
            {
                request.Headers.TryAddWithoutValidation("If-None-Match", eTag);
            }
            using var response = Send(request);
            return JsonSerializer.Deserialize<T>(response.Content.ReadAsStringAsync().GetAwaiter().GetResult(), Json);
        }

        public static string Post<T>(ApiConfiguration configuration, IOAuthKeyService keys, Uri uri, T entity, ICompanyFileCredentials credentials)
        {
            using var request = Create(HttpMethod.Post, configuration, keys, uri, credentials);
            request.Content = new StringContent(JsonSerializer.Serialize(entity, entity.GetType(), Json), Encoding.UTF8, "application/json");
            using var response = Send(request);
            return response.Headers.Location?.ToString();
        }

        private static HttpRequestMessage Create(HttpMethod method, ApiConfiguration configuration, IOAuthKeyService keys, Uri uri, ICompanyFileCredentials credentials)
        {
            var request = new HttpRequestMessage(method, uri);
            request.Headers.TryAddWithoutValidation("x-myobapi-version", "v2");
            if (!string.IsNullOrEmpty(configuration.ClientId))
            {
                request.Headers.TryAddWithoutValidation("x-myobapi-key", configuration.ClientId);
            }
            if (keys != null)
            {
                var tokens = keys.OAuthResponse;
                request.Headers.Authorization = new AuthenticationHeaderValue(tokens.TokenType ?? "Bearer", tokens.AccessToken);
            }
            if (credentials != null)
            {
                var token = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{credentials.Username}:{credentials.Password}"));
                request.Headers.TryAddWithoutValidation("x-myobapi-cftoken", token);
            }
            return request;
        }

        private static HttpResponseMessage Send(HttpRequestMessage request)
        {
            var response = Client.Send(request);
            if (response.IsSuccessStatusCode)
            {
                return response;
            }

            var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            IList<Error> errors = new List<Error>();
            try
            {
                errors = JsonSerializer.Deserialize<ErrorBody>(body, Json)?.Errors ?? errors;
            }
            catch (JsonException)
            {
            }
            var status = response.StatusCode;
            var information = $"{(int)status} {response.ReasonPhrase}";
            response.Dispose();
            throw new ApiCommunicationException($"Encountered a communication error ({(int)status}) with the service", status, errors, information, request.RequestUri);
        }

        private sealed class ErrorBody
        {
            public List<Error> Errors { get; set; }
        }
    }
}

namespace MYOB.AccountRight.SDK.Contracts
{
    /// <summary>A company file the API serves; its Uri is the root of the file's entities.</summary>
    public class CompanyFile
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string LibraryPath { get; set; }
        public string ProductVersion { get; set; }
        public Uri Uri { get; set; }
    }

    public class VersionInfo
    {
        public string Version { get; set; }
    }

    /// <summary>One page of a list.</summary>
    public class PagedCollection<T>
    {
        public T[] Items { get; set; } = Array.Empty<T>();
        public Uri NextPageLink { get; set; }
        public long? Count { get; set; }
    }
}

namespace MYOB.AccountRight.SDK.Services
{
    using MYOB.AccountRight.SDK.Contracts;
    using MYOB.AccountRight.SDK.Contracts.Version2;

    public abstract class ServiceBase
    {
        /// <summary>
        /// The webRequestFactory argument is accepted but never stored or used in this stub, and
        /// every call goes through the one shared HttpClient. In the SDK, the service builds its
        /// web requests through the factory it is given.
        /// </summary>
        protected ServiceBase(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
        {
            Configuration = configuration;
            KeyService = keyService;
        }

        protected ApiConfiguration Configuration { get; }
        protected IOAuthKeyService KeyService { get; }
    }

    /// <summary>GET {base}/: the company files.</summary>
    public class CompanyFileService : ServiceBase
    {
        public CompanyFileService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService oAuthKeyService = null)
            : base(configuration, webRequestFactory, oAuthKeyService)
        {
        }

        public CompanyFile[] GetRange() =>
            ApiRequest.Get<CompanyFile[]>(Configuration, KeyService, new Uri(Configuration.ApiBaseUrl.TrimEnd('/') + "/"), null);
    }

    /// <summary>GET {base}/Info: the API version.</summary>
    public class VersionInfoService : ServiceBase
    {
        public VersionInfoService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService oAuthKeyService = null)
            : base(configuration, webRequestFactory, oAuthKeyService)
        {
        }

        public VersionInfo Get() =>
            ApiRequest.Get<VersionInfo>(Configuration, KeyService, new Uri(Configuration.ApiBaseUrl.TrimEnd('/') + "/Info"), null);
    }

    /// <summary>An entity route under a company file.</summary>
    public abstract class CompanyFileService<T> : ServiceBase where T : class
    {
        protected CompanyFileService(ApiConfiguration configuration, object webRequestFactory, IOAuthKeyService keyService)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public abstract string Route { get; }

        protected Uri BuildUri(CompanyFile cf, string tail = null, string query = null)
        {
            var uri = cf.Uri.ToString().TrimEnd('/') + "/" + Route + (tail == null ? "" : "/" + tail);
            return new Uri(string.IsNullOrEmpty(query) ? uri : uri + "?" + query.TrimStart('?'));
        }
    }

    public abstract class ReadableService<T> : CompanyFileService<T> where T : class
    {
        protected ReadableService(ApiConfiguration configuration, object webRequestFactory, IOAuthKeyService keyService)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public virtual T Get(CompanyFile cf, Guid uid, ICompanyFileCredentials credentials, string eTag = null) =>
            ApiRequest.Get<T>(Configuration, KeyService, BuildUri(cf, uid.ToString()), credentials, eTag);
    }

    public abstract class ReadableRangeService<T> : ReadableService<T> where T : class
    {
        protected ReadableRangeService(ApiConfiguration configuration, object webRequestFactory, IOAuthKeyService keyService)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public virtual PagedCollection<T> GetRange(CompanyFile cf, string queryString, ICompanyFileCredentials credentials, string eTag = null) =>
            ApiRequest.Get<PagedCollection<T>>(Configuration, KeyService, BuildUri(cf, null, queryString), credentials, eTag);
    }

    public abstract class MutableService<T> : ReadableRangeService<T> where T : BaseEntity
    {
        protected MutableService(ApiConfiguration configuration, object webRequestFactory, IOAuthKeyService keyService)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        /// <summary>POSTs the entity; returns the location of the new entity.</summary>
        public virtual string Insert(CompanyFile cf, T entity, ICompanyFileCredentials credentials) =>
            ApiRequest.Post(Configuration, KeyService, BuildUri(cf), entity, credentials);
    }

    /// <summary>GET {cf}/CurrentUser.</summary>
    public class CurrentUserService : CompanyFileService<CurrentUser>
    {
        public CurrentUserService(ApiConfiguration configuration, object webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService)
        {
        }

        public override string Route => "CurrentUser";

        public CurrentUser Get(CompanyFile cf, ICompanyFileCredentials credentials) =>
            ApiRequest.Get<CurrentUser>(Configuration, KeyService, BuildUri(cf), credentials);
    }
}

