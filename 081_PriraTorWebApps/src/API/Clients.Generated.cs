// Missing from the shipped part: the generated admin-API clients (NSwag style) and their plumbing
// (ApiConfiguration, SwaggerResponse, SwaggerException, the JSON inheritance converter). Written for
// the build from the callers in 081, 212 and 250, with only the operations they call; the routes and
// shapes are those of the server controllers (012 account, 024 indexing, 021 forms, 089 pages/users).

#pragma warning disable 108, 114, 472, 612, 1573, 1591, 8073, 3016, 8603, 8618

namespace PriraTor.WebApps.API
{
    using System = global::System;

    /// <summary>
    /// Where the generated clients send their requests, and how they identify themselves: an API key
    /// goes as "Authorization: Key &lt;key&gt;", an impersonated user in the X-NORVETRA-Impersonate header.
    /// </summary>
    public partial class ApiConfiguration
    {
        public ApiConfiguration(string baseUrl)
        {
            BaseUrl = baseUrl;
        }

        public string BaseUrl { get; set; }

        public string Key { get; set; }

        public string Impersonate { get; set; }
    }

    /// <summary>
    /// Shared request plumbing of the generated clients.
    /// </summary>
    public abstract class ApiClientBase
    {
        private readonly ApiConfiguration _configuration;
        private readonly System.Net.Http.HttpClient _httpClient;
        private readonly System.Lazy<Newtonsoft.Json.JsonSerializerSettings> _settings;

        protected ApiClientBase(ApiConfiguration configuration, System.Net.Http.HttpClient httpClient)
        {
            _configuration = configuration;
            _httpClient = httpClient;
            _settings = new System.Lazy<Newtonsoft.Json.JsonSerializerSettings>(CreateSerializerSettings);
        }

        public string BaseUrl => _configuration.BaseUrl;

        protected Newtonsoft.Json.JsonSerializerSettings JsonSerializerSettings => _settings.Value;

        private static Newtonsoft.Json.JsonSerializerSettings CreateSerializerSettings()
        {
            return new Newtonsoft.Json.JsonSerializerSettings();
        }

        protected void PrepareRequest(System.Net.Http.HttpRequestMessage request)
        {
            if (!string.IsNullOrEmpty(_configuration.Key))
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Key", _configuration.Key);
            if (!string.IsNullOrEmpty(_configuration.Impersonate))
                request.Headers.Add("X-NORVETRA-Impersonate", _configuration.Impersonate);
        }

        protected static string ConvertToString(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value == null)
                return "";

            if (value is System.Enum)
            {
                var name = System.Enum.GetName(value.GetType(), value);
                if (name != null)
                {
                    var field = System.Reflection.IntrospectionExtensions.GetTypeInfo(value.GetType()).GetDeclaredField(name);
                    if (field != null)
                    {
                        var attribute = System.Reflection.CustomAttributeExtensions.GetCustomAttribute(field, typeof(System.Runtime.Serialization.EnumMemberAttribute))
                            as System.Runtime.Serialization.EnumMemberAttribute;
                        if (attribute != null)
                            return attribute.Value ?? name;
                    }

                    return name;
                }
            }
            else if (value is System.Guid guid)
            {
                return guid.ToString("D");
            }
            else if (value is bool b)
            {
                return b ? "true" : "false";
            }

            return System.Convert.ToString(value, cultureInfo);
        }

        protected System.Text.StringBuilder CreateUrl(string path)
        {
            var urlBuilder = new System.Text.StringBuilder();
            urlBuilder.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append('/').Append(path);
            return urlBuilder;
        }

        protected static void AppendQuery(System.Text.StringBuilder urlBuilder, string name, object value)
        {
            if (value == null)
                return;
            urlBuilder.Append(urlBuilder.ToString().Contains('?') ? '&' : '?');
            urlBuilder.Append(System.Uri.EscapeDataString(name)).Append('=')
                .Append(System.Uri.EscapeDataString(ConvertToString(value, System.Globalization.CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Sends the request and reads a 200 answer as <typeparamref name="T"/>; any other status
        /// throws a <see cref="SwaggerException"/> carrying the status, body and headers.
        /// </summary>
        protected async System.Threading.Tasks.Task<SwaggerResponse<T>> SendAsync<T>(System.Net.Http.HttpMethod method, string url, object body, System.Threading.CancellationToken cancellationToken)
        {
            using (var request = new System.Net.Http.HttpRequestMessage(method, new System.Uri(url, System.UriKind.RelativeOrAbsolute)))
            {
                if (body != null)
                {
                    var json = Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    request.Content = new System.Net.Http.StringContent(json);
                    request.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                }
                request.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                PrepareRequest(request);

                using (var response = await _httpClient.SendAsync(request, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false))
                {
                    var headers = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>>();
                    foreach (var item in response.Headers)
                        headers[item.Key] = item.Value;
                    if (response.Content != null && response.Content.Headers != null)
                    {
                        foreach (var item in response.Content.Headers)
                            headers[item.Key] = item.Value;
                    }

                    var status = (int)response.StatusCode;
                    var responseText = response.Content == null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (status == 200)
                    {
                        try
                        {
                            var result = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(responseText, JsonSerializerSettings);
                            return new SwaggerResponse<T>(status, headers, result);
                        }
                        catch (Newtonsoft.Json.JsonException exception)
                        {
                            var message = "Could not deserialize the response body string as " + typeof(T).FullName + ".";
                            throw new SwaggerException(message, status, responseText, headers, exception);
                        }
                    }

                    throw new SwaggerException("The HTTP status code of the response was not expected (" + status + ").", status, responseText, headers, null);
                }
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class AccountClient : ApiClientBase
    {
        public AccountClient(ApiConfiguration configuration, System.Net.Http.HttpClient httpClient) : base(configuration, httpClient)
        {
        }

        /// <returns>Gets the current user object</returns>
        public System.Threading.Tasks.Task<SwaggerResponse<UserModel>> CurrentAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            return SendAsync<UserModel>(System.Net.Http.HttpMethod.Get, CreateUrl("api/account").ToString(), null, cancellationToken);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class PageClient : ApiClientBase
    {
        public PageClient(ApiConfiguration configuration, System.Net.Http.HttpClient httpClient) : base(configuration, httpClient)
        {
        }

        /// <returns>Successful listing</returns>
        public System.Threading.Tasks.Task<SwaggerResponse<System.Collections.ObjectModel.ObservableCollection<PageSummary>>> GetPagesAsync(System.Threading.CancellationToken cancellationToken = default)
        {
            return SendAsync<System.Collections.ObjectModel.ObservableCollection<PageSummary>>(System.Net.Http.HttpMethod.Get, CreateUrl("api/pages").ToString(), null, cancellationToken);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class UsersClient : ApiClientBase
    {
        public UsersClient(ApiConfiguration configuration, System.Net.Http.HttpClient httpClient) : base(configuration, httpClient)
        {
        }

        /// <returns>Search executed, and results found</returns>
        public System.Threading.Tasks.Task<SwaggerResponse<UserSearchResponseModel>> SearchUsersAsync(UserSearchRequestModel request, System.Threading.CancellationToken cancellationToken = default)
        {
            return SendAsync<UserSearchResponseModel>(System.Net.Http.HttpMethod.Post, CreateUrl("api/users/search").ToString(), request, cancellationToken);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class IndexingClient : ApiClientBase
    {
        public IndexingClient(ApiConfiguration configuration, System.Net.Http.HttpClient httpClient) : base(configuration, httpClient)
        {
        }

        /// <returns>Successfully queried pages available to user</returns>
        public System.Threading.Tasks.Task<SwaggerResponse<System.Collections.ObjectModel.ObservableCollection<IndexingPageModel>>> GetPagesAsync(string pageId = null, System.Threading.CancellationToken cancellationToken = default)
        {
            var urlBuilder = CreateUrl("api/indexing/pages");
            AppendQuery(urlBuilder, "pageId", pageId);
            return SendAsync<System.Collections.ObjectModel.ObservableCollection<IndexingPageModel>>(System.Net.Http.HttpMethod.Get, urlBuilder.ToString(), null, cancellationToken);
        }

        /// <param name="pageId">The ID of a configured indexing page</param>
        /// <returns>Successfully queried page configuration</returns>
        public System.Threading.Tasks.Task<SwaggerResponse<IndexingPageConfiguration>> GetPageConfigurationAsync(string pageId, System.Threading.CancellationToken cancellationToken = default)
        {
            if (pageId == null)
                throw new System.ArgumentNullException("pageId");

            var urlBuilder = CreateUrl("api/indexing/page/" + System.Uri.EscapeDataString(ConvertToString(pageId, System.Globalization.CultureInfo.InvariantCulture)));
            return SendAsync<IndexingPageConfiguration>(System.Net.Http.HttpMethod.Get, urlBuilder.ToString(), null, cancellationToken);
        }

        /// <returns>Successfully queried queues available</returns>
        public System.Threading.Tasks.Task<SwaggerResponse<GetQueuesResponse2>> GetQueuesAsync(System.Guid? typeId = null, string pageId = null, System.Collections.Generic.IEnumerable<QueueStatus> status = null, string sort = null, string name = null, System.Threading.CancellationToken cancellationToken = default)
        {
            var urlBuilder = CreateUrl("api/indexing/queues");
            AppendQuery(urlBuilder, "TypeId", typeId);
            AppendQuery(urlBuilder, "PageId", pageId);
            if (status != null)
            {
                foreach (var item in status)
                    AppendQuery(urlBuilder, "Status", item);
            }
            AppendQuery(urlBuilder, "Sort", sort);
            AppendQuery(urlBuilder, "Name", name);
            return SendAsync<GetQueuesResponse2>(System.Net.Http.HttpMethod.Get, urlBuilder.ToString(), null, cancellationToken);
        }

        /// <returns>Successfully created a queue with provided name and type</returns>
        public System.Threading.Tasks.Task<SwaggerResponse<IndexingQueueModel>> CreateQueueAsync(CreateQueueRequestModel payload, System.Threading.CancellationToken cancellationToken = default)
        {
            return SendAsync<IndexingQueueModel>(System.Net.Http.HttpMethod.Post, CreateUrl("api/indexing/queues").ToString(), payload, cancellationToken);
        }

        /// <returns>Successfully queried queue types available</returns>
        public System.Threading.Tasks.Task<SwaggerResponse<System.Collections.ObjectModel.ObservableCollection<QueueTypeModel2>>> GetQueueTypesAsync(string pageId = null, string type = null, System.Threading.CancellationToken cancellationToken = default)
        {
            var urlBuilder = CreateUrl("api/indexing/queueTypes");
            AppendQuery(urlBuilder, "pageId", pageId);
            AppendQuery(urlBuilder, "type", type);
            return SendAsync<System.Collections.ObjectModel.ObservableCollection<QueueTypeModel2>>(System.Net.Http.HttpMethod.Get, urlBuilder.ToString(), null, cancellationToken);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class FormsManagementClient : ApiClientBase
    {
        public FormsManagementClient(ApiConfiguration configuration, System.Net.Http.HttpClient httpClient) : base(configuration, httpClient)
        {
        }

        /// <returns>Successfully listed campaigns</returns>
        public System.Threading.Tasks.Task<SwaggerResponse<GetCampaignsSummaryResponse>> GetCampaignsAsync(string pageId, string name = null, System.Threading.CancellationToken cancellationToken = default)
        {
            if (pageId == null)
                throw new System.ArgumentNullException("pageId");

            var urlBuilder = CreateUrl("api/page/forms/" + System.Uri.EscapeDataString(pageId) + "/management/campaigns");
            AppendQuery(urlBuilder, "name", name);
            return SendAsync<GetCampaignsSummaryResponse>(System.Net.Http.HttpMethod.Get, urlBuilder.ToString(), null, cancellationToken);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class FormsClient : ApiClientBase
    {
        public FormsClient(ApiConfiguration configuration, System.Net.Http.HttpClient httpClient) : base(configuration, httpClient)
        {
        }

        /// <returns>List of links for a form</returns>
        public System.Threading.Tasks.Task<SwaggerResponse<System.Collections.ObjectModel.ObservableCollection<Link>>> GetLinksAsync(string pageId, System.Threading.CancellationToken cancellationToken = default)
        {
            if (pageId == null)
                throw new System.ArgumentNullException("pageId");

            var urlBuilder = CreateUrl("api/page/forms/" + System.Uri.EscapeDataString(pageId) + "/links");
            return SendAsync<System.Collections.ObjectModel.ObservableCollection<Link>>(System.Net.Http.HttpMethod.Get, urlBuilder.ToString(), null, cancellationToken);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class FormDispatcherClient : ApiClientBase
    {
        public FormDispatcherClient(ApiConfiguration configuration, System.Net.Http.HttpClient httpClient) : base(configuration, httpClient)
        {
        }

        /// <returns>Created, and dispatched saved forms to addresses</returns>
        public System.Threading.Tasks.Task<SwaggerResponse<DispatchFormResponse>> DispatchAsync(string formId, DispatchRequestPayload payload, System.Threading.CancellationToken cancellationToken = default)
        {
            if (formId == null)
                throw new System.ArgumentNullException("formId");

            var urlBuilder = CreateUrl("api/page/form/" + System.Uri.EscapeDataString(formId) + "/dispatch");
            return SendAsync<DispatchFormResponse>(System.Net.Http.HttpMethod.Post, urlBuilder.ToString(), payload, cancellationToken);
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class SwaggerResponse
    {
        public int StatusCode { get; private set; }

        public System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> Headers { get; private set; }

        public SwaggerResponse(int statusCode, System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> headers)
        {
            StatusCode = statusCode;
            Headers = headers;
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class SwaggerResponse<TResult> : SwaggerResponse
    {
        public TResult Result { get; private set; }

        public SwaggerResponse(int statusCode, System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> headers, TResult result)
            : base(statusCode, headers)
        {
            Result = result;
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.0.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public partial class SwaggerException : System.Exception
    {
        public int StatusCode { get; private set; }

        public string Response { get; private set; }

        public System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> Headers { get; private set; }

        public SwaggerException(string message, int statusCode, string response, System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> headers, System.Exception innerException)
            : base(message + "\n\nStatus: " + statusCode + "\nResponse: \n" + ((response == null) ? "(null)" : response.Substring(0, response.Length >= 512 ? 512 : response.Length)), innerException)
        {
            StatusCode = statusCode;
            Response = response;
            Headers = headers;
        }

        public override string ToString()
        {
            return string.Format("HTTP Response: \n\n{0}\n\n{1}", Response, base.ToString());
        }
    }

    /// <summary>
    /// Names the subclass that a discriminator value stands for, on the base class that
    /// <see cref="JsonInheritanceConverter"/> reads.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Interface, AllowMultiple = true)]
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.0.0 (Newtonsoft.Json v13.0.0.0)")]
    internal class JsonInheritanceAttribute : System.Attribute
    {
        public JsonInheritanceAttribute(string key, System.Type type)
        {
            Key = key;
            Type = type;
        }

        public string Key { get; }

        public System.Type Type { get; }
    }

    /// <summary>
    /// Writes an object with its discriminator property beside its own properties, and reads one
    /// back as the subclass that the discriminator names (by the base's JsonInheritance list; an
    /// unknown value is read as the declared type, or fails when that type is abstract).
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.0.0 (Newtonsoft.Json v13.0.0.0)")]
    public class JsonInheritanceConverter : Newtonsoft.Json.JsonConverter
    {
        internal static readonly string DefaultDiscriminatorName = "discriminator";

        private readonly string _discriminatorName;

        [System.ThreadStatic]
        private static bool _isReading;

        [System.ThreadStatic]
        private static bool _isWriting;

        public JsonInheritanceConverter()
        {
            _discriminatorName = DefaultDiscriminatorName;
        }

        public JsonInheritanceConverter(string discriminatorName)
        {
            _discriminatorName = discriminatorName;
        }

        public string DiscriminatorName => _discriminatorName;

        public override bool CanWrite
        {
            get
            {
                if (_isWriting)
                {
                    _isWriting = false;
                    return false;
                }
                return true;
            }
        }

        public override bool CanRead
        {
            get
            {
                if (_isReading)
                {
                    _isReading = false;
                    return false;
                }
                return true;
            }
        }

        public override bool CanConvert(System.Type objectType) => true;

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
        {
            Newtonsoft.Json.Linq.JObject jObject;
            try
            {
                _isWriting = true;
                jObject = Newtonsoft.Json.Linq.JObject.FromObject(value, serializer);
            }
            finally
            {
                _isWriting = false;
            }

            jObject.AddFirst(new Newtonsoft.Json.Linq.JProperty(_discriminatorName, GetSubtypeDiscriminator(value.GetType())));
            writer.WriteToken(jObject.CreateReader());
        }

        public override object ReadJson(Newtonsoft.Json.JsonReader reader, System.Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                return null;

            var jObject = serializer.Deserialize<Newtonsoft.Json.Linq.JObject>(reader);
            if (jObject == null)
                return null;

            var discriminator = (string)jObject.GetValue(_discriminatorName);
            var subtype = GetObjectSubtype(objectType, discriminator);

            var discriminatorProperty = System.Reflection.IntrospectionExtensions.GetTypeInfo(subtype).GetProperty(_discriminatorName);
            if (discriminatorProperty == null || !discriminatorProperty.CanWrite)
                jObject.Remove(_discriminatorName);

            try
            {
                _isReading = true;
                return serializer.Deserialize(jObject.CreateReader(), subtype);
            }
            finally
            {
                _isReading = false;
            }
        }

        private static System.Type GetObjectSubtype(System.Type objectType, string discriminator)
        {
            for (var type = objectType; type != null; type = System.Reflection.IntrospectionExtensions.GetTypeInfo(type).BaseType)
            {
                foreach (var attribute in System.Reflection.CustomAttributeExtensions.GetCustomAttributes<JsonInheritanceAttribute>(System.Reflection.IntrospectionExtensions.GetTypeInfo(type), false))
                {
                    if (attribute.Key == discriminator)
                        return attribute.Type;
                }
            }

            return objectType;
        }

        private static string GetSubtypeDiscriminator(System.Type objectType)
        {
            for (var type = objectType; type != null; type = System.Reflection.IntrospectionExtensions.GetTypeInfo(type).BaseType)
            {
                foreach (var attribute in System.Reflection.CustomAttributeExtensions.GetCustomAttributes<JsonInheritanceAttribute>(System.Reflection.IntrospectionExtensions.GetTypeInfo(type), false))
                {
                    if (attribute.Type == objectType)
                        return attribute.Key;
                }
            }

            return objectType.Name;
        }
    }
}

namespace PriraTor.WebApps.Core.Platform.OpenApi.Annotations
{
    // Named by a using line of the generated IndexingPage; the generator's annotations it held are
    // not used by the client.
}
