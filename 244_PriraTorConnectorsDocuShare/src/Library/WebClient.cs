/*
 * Wraps the DocuShare HTTP/XML interface under the server's /dscgi/ds.py path. Public methods
 * cover login, search, schema lookup, property reads, collection creation, upload, download and
 * page amendment; they send XML-serialized POST or GET requests and turn the results or exceptions
 * into ClientResult values. Every request goes through the two HttpRequest overloads, which attach
 * the stored session cookie and capture any new Set-Cookie from the reply. Connect must therefore
 * run first, to set the base URL, the connection parameters and the token. Replies are read as
 * WebDAV-style multistatus documents, whose per-item property blocks are mapped to model types or
 * to DSItemInfo. Private helpers throw, and most public methods catch and report the exception
 * message.
 */
using PriraTor.Connectors.DocuShare.Library.Exceptions;
using PriraTor.Connectors.DocuShare.Library.Infrastructure;
using PriraTor.Connectors.DocuShare.Library.Models;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Library
{
    /// <summary>
    /// Holds one session per instance. The server and API base URLs, the connection parameters and
    /// the cookie token are all set by Connect and read by every later request, so an instance has
    /// to be connected before any other call.
    /// </summary>
    internal class WebClient : IWebClient, IDisposable
    {
        /// <summary>
        /// Server address as passed to Connect, with any trailing slash removed.
        /// </summary>
        private Uri _serverUrl;

        /// <summary>
        /// Base for every request URI; endpoints such as SEARCH or PROPFIND followed by a handle
        /// are resolved relative to it.
        /// </summary>
        private Uri _baseApiUrl;

        /// <summary>
        /// Kept from Connect and read by every request for the proxy address. Connect also fills in
        /// the domain here when it is empty.
        /// </summary>
        private ConnectionParams _connectionparams;

        /// <summary>
        /// Raw Set-Cookie value from the last response that carried one, sent back unchanged as the
        /// Cookie header. Null or empty means no session, which IsConnected checks before making
        /// any request.
        /// </summary>
        private string _authToken = "";

        /// <summary>
        /// Read from the DocuShare-user header of a successful login.
        /// </summary>
        private string _loggedInUserName;

        private readonly ILogger _logger;

        /// <summary>
        /// Numeric part of the DocuShare-handle header returned at login.
        /// </summary>
        private int _loggedInUserHandleNum;

        /// <summary>
        /// Lower bound for request timeouts in milliseconds, also used as is for bodies of zero
        /// length.
        /// </summary>
        private const int MINIMUM_REQUEST_TIMEOUT = 60000;

        /// <summary>
        /// Milliseconds added per whole megabyte of request body when CalculateRequestTimeout sizes
        /// the timeout.
        /// </summary>
        private const int TIMEOUT_PER_MEGABYTE = 25000;

        /// <summary>
        /// The only state that Dispose touches.
        /// </summary>
        private bool disposedValue;

        public Uri ServerUrl => _serverUrl;

        public string AuthToken => _authToken;

        public string LoggedInUserName => _loggedInUserName;

        public bool ServiceMode { get; set; }

        public WebClient(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Logs in and reports the outcome as a ConnectStatus. Exceptions during the login request
        /// and header parsing are logged and reported as Error rather than thrown. A malformed
        /// server address still throws from the Uri constructor, because that runs before the try.
        /// </summary>
        public ConnectStatus Connect(ConnectionParams connection_info)
        {
            _serverUrl = new Uri(connection_info.Server.TrimEnd('/'));
            // The base ends in "/" so relative endpoints such as "LOGIN" resolve beneath ds.py
            // instead of replacing its last segment.
            // (Uri writes a bare host with a trailing "/", so that is trimmed again here.)
            _baseApiUrl = new Uri(_serverUrl.ToString().TrimEnd('/') + "/dscgi/ds.py/");

            _connectionparams = connection_info;
            // An empty domain falls back to the built-in DocuShare domain before the login body is
            // built.
            if (string.IsNullOrEmpty(_connectionparams.Domain))
            {
                _logger.LogDebug("Using default DocuShare domain");
                _connectionparams.Domain = "DocuShare";
            }

            // Clearing the token first leaves no earlier session behind. HttpRequest stores a
            // successful reply's Set-Cookie before this method reads the reply headers.
            _authToken = null;
            try
            {
                _logger.LogInformation("Connnecting to docushare via HTTP/XML Interface");
                // The login request is sent without the Cookie header, since no session exists
                // yet.
                LoginRequest body = new LoginRequest
                {
                    Username = _connectionparams.Username,
                    Password = _connectionparams.Password,
                    Domain = _connectionparams.Domain
                };
                using HttpWebResponse web_response = HttpRequest("POST", "LOGIN", null, body, include_auth_token: false);
                if (web_response.StatusCode == HttpStatusCode.OK)
                {
                    _loggedInUserName = web_response.Headers["DocuShare-user"];
                    // The handle header is split on '-' and its second piece parsed, so a value
                    // such as User-12 gives 12. A header with no hyphen, or no header at all,
                    // throws and ends in the Error result below.
                    _loggedInUserHandleNum = StringConverter.ConvertToInteger(web_response.Headers["DocuShare-handle"].Split('-')[1]);
                    return ConnectStatus.Success;
                }

                // Non-200 replies arrive here rather than as exceptions, because HttpRequest
                // returns protocol-error responses. The status then maps to a ConnectStatus, and
                // any status not listed becomes Error.
                _logger.LogError($"Failed to connect to Docushare server. Status code: {web_response.StatusCode}");
                return web_response.StatusCode switch
                {
                    HttpStatusCode.Forbidden => ConnectStatus.Forbidden,
                    HttpStatusCode.NotFound => ConnectStatus.NotFound,
                    HttpStatusCode.Unauthorized => ConnectStatus.Unauthorised,
                    _ => ConnectStatus.Error,
                };
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
            }

            return ConnectStatus.Error;
        }

        /// <summary>
        /// Only forgets the cookie locally; no request goes to the server. IsConnected reports
        /// false afterwards.
        /// </summary>
        public void Disconnect()
        {
            _authToken = "";
        }

        public ClientResult<List<PropSchema>> GetClassProperties(string class_name)
        {
            try
            {
                // GetClassSchemas matches the name exactly and case-sensitively. First() throws
                // when nothing matches, and the catch turns that into an error result.
                return ClientResult<List<PropSchema>>.Ok(GetClassSchemas(class_name).First()?.PropSchemas.ToList());
            }
            catch (Exception ex)
            {
                return ClientResult<List<PropSchema>>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Lists the names of every custom class, whatever its base class.
        /// </summary>
        public ClientResult<List<string>> GetCustomClasses()
        {
            try
            {
                return ClientResult<List<string>>.Ok(GetCustomClassNames(""));
            }
            catch (Exception ex)
            {
                return ClientResult<List<string>>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Fetches the full schema list and keeps only custom types. An empty base_filter accepts
        /// every base class; otherwise BaseClass must equal it exactly, as with the Collection
        /// filter used by collection searches.
        /// </summary>
        private List<string> GetCustomClassNames(string base_filter = "")
        {
            return GetClassSchemas("").Where((ClassSchema s) => s.IsCustomType && (base_filter == "" || s.BaseClass == base_filter)).Select((ClassSchema s) => s.Name)
                .ToList();
        }

        /// <summary>
        /// Builds one entry in the form ClassName || PropertyName for each property with a positive
        /// MenuLength. Classes without property schemas are skipped.
        /// </summary>
        public ClientResult<List<string>> GetMenuPropertiesFromSchema()
        {
            try
            {
                List<string> list = new List<string>();
                foreach (ClassSchema item in GetClassSchemas(""))
                {
                    if (item.PropSchemas == null)
                    {
                        continue;
                    }

                    foreach (PropSchema prop_schema in item.PropSchemas.Where((PropSchema p) => p.MenuLength > 0))
                    {
                        _logger.LogInformation($"Property {prop_schema.Name} has {prop_schema.MenuLength} menu items");
                        list.Add(item.Name + " || " + prop_schema.Name);
                    }
                }

                return ClientResult<List<string>>.Ok(list);
            }
            catch (Exception ex)
            {
                return ClientResult<List<string>>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Renders each item as position, period, space and value, so position 3 with value Red
        /// becomes "3. Red". FormatMenuPropertyValue later reads the leading number back out of
        /// such a string. Null input gives null, not an empty array.
        /// </summary>
        public string[] FormatPropertyItems(List<PropItem> prop_items)
        {
            if (prop_items == null)
            {
                return null;
            }

            return prop_items.Select((PropItem item) => $"{item.Position}. {item.Value}").ToArray();
        }

        public ClientResult<List<PropItem>> GetPropertyMenuItems(string class_name, string property_name)
        {
            try
            {
                // Class and property names are matched ignoring case under the current culture. A
                // missing class, a missing property and a property without items all lead to the
                // same error result.
                PropSchema propSchema = GetClassSchemas("").FirstOrDefault((ClassSchema c) => string.Equals(c.Name, class_name, StringComparison.CurrentCultureIgnoreCase))?.PropSchemas?.FirstOrDefault((PropSchema p) => p.Name.Equals(property_name, StringComparison.CurrentCultureIgnoreCase));
                if (propSchema != null && propSchema.Items != null)
                {
                    return ClientResult<List<PropItem>>.Ok(propSchema.Items);
                }

                return ClientResult<List<PropItem>>.Error("Failed to get Property Menu Items");
            }
            catch (Exception ex)
            {
                return ClientResult<List<PropItem>>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Tests the session by actually fetching the Server entry; with no token it returns false
        /// without making a request. Only ApiException is caught, so other failures, such as an
        /// empty listing, propagate to the caller.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                bool result = false;
                if (!string.IsNullOrEmpty(_authToken))
                {
                    try
                    {
                        GetObjectInfoInternal("Server");
                        result = true;
                    }
                    catch (ApiException ex)
                    {
                        _logger.LogInformation("Connection test failed with message: " + ex.ErrorMessage);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Strips asterisks from both ends only, so "*pdf*" becomes "pdf" while inner asterisks
        /// stay. Null becomes an empty string.
        /// </summary>
        private static string TrimWildcards(string input_value)
        {
            return input_value?.Trim('*') ?? string.Empty;
        }

        /// <summary>
        /// Wraps one search term into a single parameter. Collections are always searched, and
        /// documents are added when display_files is set.
        /// </summary>
        public ClientResult<List<DSItemInfo>> SearchForCollectionsOrFiles(SearchTypes search_type, string search_for, string custom_property, bool display_files, int max_items)
        {
            SearchParameter item = new SearchParameter
            {
                SearchType = search_type,
                Term = search_for,
                Property = custom_property
            };
            SearchTarget search_target = SearchTarget.Collection;
            if (display_files)
            {
                search_target |= SearchTarget.Document;
            }

            return SearchForCollectionsOrFiles(new List<SearchParameter> { item }, search_target, max_items);
        }

        /// <summary>
        /// Combines the parameter conditions with AND and adds entity-type conditions chosen by
        /// search_target. It then posts a SEARCH asking only for handle, display name and parents,
        /// and maps each result to a DSItemInfo. Any failure is logged and returned as an error
        /// result.
        /// </summary>
        public ClientResult<List<DSItemInfo>> SearchForCollectionsOrFiles(List<SearchParameter> search_params, SearchTarget search_target, int max_items)
        {
            try
            {
                SearchOperator search_operator = new SearchOperator("and");
                // Parameters whose search type has no mapping produce null and are dropped here
                // rather than sent.
                IEnumerable<SearchCondition> searchConditions = search_params.Select(MakeSearchCondition).Where((SearchCondition x) => x != null);
                search_operator.Children.AddRange(searchConditions);
                SearchOperator type_operator = new SearchOperator("or");
                // The flags are compared for exact equality, so only the three combinations below
                // are accepted. Any other value, including no flags, returns the error in the last
                // branch.
                if (search_target == (SearchTarget.Collection | SearchTarget.Document))
                {
                    // Both targets: the OR group lists Collection, Document and every custom
                    // class, and the whole group is ANDed with the parameter conditions.
                    type_operator.Children.Add(new SearchCondition("eq", "entitytype", "Collection"));
                    type_operator.Children.Add(new SearchCondition("eq", "entitytype", "Document"));
                    List<string> customClassNames = GetCustomClassNames();
                    foreach (string item in customClassNames)
                    {
                        _logger.LogInformation("Adding type to search: " + item);
                        type_operator.Children.Add(new SearchCondition("eq", "entitytype", item));
                    }

                    search_operator.Children.Add(type_operator);
                }
                else if (search_target == SearchTarget.Collection)
                {
                    // Collection only: entitytype Collection goes straight into the AND list. The
                    // custom classes based on Collection go into a separate OR group, which is
                    // also ANDed in.
                    search_operator.Children.Add(new SearchCondition("eq", "entitytype", "Collection"));
                    List<string> collectionClassNames = GetCustomClassNames("Collection");
                    foreach (string item in collectionClassNames)
                    {
                        _logger.LogInformation("Adding type to search: " + item);
                        type_operator.Children.Add(new SearchCondition("eq", "entitytype", item));
                    }

                    search_operator.Children.Add(type_operator);
                }
                else
                {
                    if (search_target != SearchTarget.Document)
                    {
                        return ClientResult<List<DSItemInfo>>.Error("No search type set");
                    }

                    // Document only: this has the same shape as the collection branch, but the OR
                    // group holds all custom classes, not just those with one base class.
                    search_operator.Children.Add(new SearchCondition("eq", "entitytype", "Document"));
                    List<string> documentClassNames = GetCustomClassNames();
                    foreach (string item in documentClassNames)
                    {
                        _logger.LogInformation("Adding type to search: " + item);
                        type_operator.Children.Add(new SearchCondition("eq", "entitytype", item));
                    }

                    search_operator.Children.Add(type_operator);
                }

                SearchRequest searchRequest = new SearchRequest();
                searchRequest.SelectProperties.Add("handle");
                searchRequest.SelectProperties.Add("displayname");
                searchRequest.SelectProperties.Add("parents");
                // Left empty here, whereas SearchObjects passes its root argument in this field.
                searchRequest.SourceHandleRef = "";
                searchRequest.MaxResults = max_items;
                searchRequest.WhereOperators.Add(search_operator);
                SearchRequest request_body = searchRequest;
                using HttpWebResponse web_response = HttpRequest("POST", "SEARCH", null, request_body);
                using StreamReader streamReader = new StreamReader(web_response.GetResponseStream());
                MultiStatusResponse<Prop> multiStatusResponse = DeserializeObject<MultiStatusResponse<Prop>>(streamReader);
                List<DSItemInfo> list = new List<DSItemInfo>();
                // A null body yields an empty list, not an error.
                if (multiStatusResponse != null)
                {
                    foreach (PropFindResponse<Prop> response in multiStatusResponse.Responses)
                    {
                        foreach (PropStat<Prop> propStat in response.PropStats)
                        {
                            string status = propStat.Status;
                            Prop properties = propStat.Properties;
                            // Only property blocks whose status line ends in 200 OK are used. The
                            // first such block in each response becomes the item, and the break
                            // skips any later blocks.
                            if (status?.EndsWith("200 OK") != true)
                            {
                                continue;
                            }

                            // Handle and type are read without null checks, unlike the Parents
                            // reference below. A result without a handle throws, and the whole
                            // search is then reported as an error.
                            DSItemInfo itemInfo = new DSItemInfo
                            {
                                Title = properties.DisplayName,
                                Type = properties.Handle.DSReference.HandleType,
                                Handle = properties.Handle.DSReference.Handle,
                                IsCollection = properties.IsCollection,
                                IsLocked = properties.IsLocked,
                                MimeType = properties.ContentType
                            };
                            if (properties.Parents != null && properties.Parents.DSReference != null)
                            {
                                itemInfo.ParentHandle = properties.Parents.DSReference.Handle;
                            }

                            list.Add(itemInfo);
                            break;
                        }
                    }
                }

                return ClientResult<List<DSItemInfo>>.Ok(list);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult<List<DSItemInfo>>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Maps a parameter to one condition. Free-text fields use contains, while times, file
        /// type, handle and custom properties use eq. A null parameter or an unlisted search type
        /// returns null, which callers filter out.
        /// </summary>
        private SearchCondition MakeSearchCondition(SearchParameter search_param)
        {
            if (search_param != null)
            {
                switch (search_param.SearchType)
                {
                case SearchTypes.Content:
                    return new SearchCondition("contains", "content", search_param.Term);
                case SearchTypes.CreatedTime:
                    // Date terms are stripped of asterisks and converted to UTC ISO-8601. An
                    // unparsable term throws from FormatDateTimeIso8601 and fails the whole
                    // search.
                    return new SearchCondition("eq", "creationdate", FormatDateTimeIso8601(TrimWildcards(search_param.Term)));
                case SearchTypes.Custom:
                    // Custom searches use the caller's property name as it stands.
                    return new SearchCondition("eq", search_param.Property, search_param.Term);
                case SearchTypes.FileName:
                    return new SearchCondition("contains", "document", search_param.Term);
                case SearchTypes.FileType:
                    // A file type term such as *pdf* is trimmed and turned into a MIME type by
                    // MimeTypeMapper before it is matched against getcontenttype.
                    return new SearchCondition("eq", "getcontenttype", MimeTypeMapper.Instance.QueryMimeType(TrimWildcards(search_param.Term)));
                case SearchTypes.Handle:
                    return new SearchCondition("eq", "handle", TrimWildcards(search_param.Term));
                case SearchTypes.Keywords:
                    return new SearchCondition("contains", "keywords", search_param.Term);
                case SearchTypes.ModifiedTime:
                    return new SearchCondition("eq", "getlastmodified", FormatDateTimeIso8601(TrimWildcards(search_param.Term)));
                case SearchTypes.Owner:
                    return new SearchCondition("contains", "entityowner", search_param.Term);
                case SearchTypes.Summary:
                    return new SearchCondition("contains", "summary", search_param.Term);
                case SearchTypes.Title:
                    return new SearchCondition("contains", "displayname", search_param.Term);
                }
            }

            return null;
        }

        /// <summary>
        /// Parses with the current culture, converts to UTC and formats with K, which writes Z for
        /// a UTC value. ToUniversalTime treats a parsed value with no zone as local time. On a
        /// parse failure it throws a new exception that names the offending text and wraps the
        /// original.
        /// </summary>
        private static string FormatDateTimeIso8601(string date_string)
        {
            try
            {
                DateTime dateTime = DateTime.Parse(date_string);
                DateTime universalTime = dateTime.ToUniversalTime();
                return universalTime.ToString("yyyy-MM-ddTHH:mm:ssK");
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to parse date string: " + date_string, ex);
            }
        }

        /// <summary>
        /// Reads the non-system property names of the first schema in the full, unfiltered schema
        /// list. Searches and property reads append these names to the properties they request.
        /// </summary>
        private List<string> GetCustomFields(string class_name)
        {
            return GetClassSchemas().First().PropSchemas.Where((PropSchema x) => !x.System).Select((PropSchema x) => x.Name).ToList();
        }

        /// <summary>
        /// Searches for the Collection entity type plus the custom classes based on Collection,
        /// requesting the Collection model's XML properties and the custom fields. A non-empty root
        /// is sent as the source handle reference.
        /// </summary>
        public ClientResult<List<Collection>> SearchCollections(List<SearchParameter> search_params, int max_items, string root = "")
        {
            try
            {
                List<string> custom_classes = GetCustomClassNames("Collection");
                List<string> custom_fields = GetCustomFields("Collection");
                return ClientResult<List<Collection>>.Ok(SearchObjects<Collection>("Collection", custom_classes, custom_fields, search_params, max_items, root));
            }
            catch (Exception ex)
            {
                return ClientResult<List<Collection>>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Same as SearchCollections, but for the Document entity type and with every custom class
        /// in the OR group.
        /// </summary>
        public ClientResult<List<Models.Document>> SearchDocuments(List<SearchParameter> search_params, int max_items, string root = "")
        {
            try
            {
                List<string> custom_classes = GetCustomClassNames();
                List<string> custom_fields = GetCustomFields("File");
                return ClientResult<List<Models.Document>>.Ok(SearchObjects<Models.Document>("Document", custom_classes, custom_fields, search_params, max_items, root));
            }
            catch (Exception ex)
            {
                return ClientResult<List<Models.Document>>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Same pattern for the User entity type; no root is passed.
        /// </summary>
        public ClientResult<List<User>> SearchUsers(List<SearchParameter> search_params, int max_items)
        {
            try
            {
                List<string> custom_classes = GetCustomClassNames();
                List<string> custom_fields = GetCustomFields("User");
                return ClientResult<List<User>>.Ok(SearchObjects<User>("User", custom_classes, custom_fields, search_params, max_items));
            }
            catch (Exception ex)
            {
                return ClientResult<List<User>>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Builds an AND of the parameter conditions, an eq condition on the entity type and an OR
        /// group of the custom classes. It requests TProp's XML element names joined with the
        /// custom fields, duplicates removed. Each result's first property block is returned
        /// without a status check, and failures are logged and rethrown for the public wrapper to
        /// convert.
        /// </summary>
        private List<TProp> SearchObjects<TProp>(string search_entity_type, List<string> custom_classes, List<string> custom_fields, List<SearchParameter> search_params, int max_items, string root = "")
        {
            try
            {
                SearchOperator search_operator = new SearchOperator("and");
                SearchOperator type_operator = new SearchOperator("or");
                search_operator.Children.AddRange(search_params.Select(MakeSearchCondition).Where((SearchCondition x) => x != null));
                search_operator.Children.Add(new SearchCondition("eq", "entitytype", search_entity_type));
                foreach (string custom_class in custom_classes)
                {
                    _logger.LogInformation("Adding type to search: " + custom_class);
                    type_operator.Children.Add(new SearchCondition("eq", "entitytype", custom_class));
                }

                search_operator.Children.Add(type_operator);
                SearchRequest search_request = new SearchRequest
                {
                    SelectProperties = GetXMLProperties<TProp>().Concat(custom_fields).Distinct()
                        .ToList(),
                    SourceHandleRef = root,
                    MaxResults = max_items
                };
                search_request.WhereOperators.Add(search_operator);
                using HttpWebResponse web_response = HttpRequest("POST", "SEARCH", null, search_request);
                using StreamReader reader = new StreamReader(web_response.GetResponseStream());
                MultiStatusResponse<TProp> response_body = DeserializeObject<MultiStatusResponse<TProp>>(reader);
                return GetObjectsFromMultistatusResponse(response_body);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Lists the collection's direct contents, dropping the entry for the collection itself.
        /// </summary>
        public ClientResult<List<DSItemInfo>> GetCollectionChildren(string collection_handle)
        {
            try
            {
                return ClientResult<List<DSItemInfo>>.Ok(GetObjectCollection(collection_handle, true));
            }
            catch (Exception ex)
            {
                return ClientResult<List<DSItemInfo>>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Posts to MKCOL under the parent; a collection type other than Collection, in any case,
        /// is appended as a further path segment. Only 201 Created counts as success, and the new
        /// handle is taken from the DocuShare-handle response header.
        /// </summary>
        public ClientResult<string> CreateCollection(string parent_handle, string title, string collection_type)
        {
            try
            {
                CreateCollectionRequest body = new CreateCollectionRequest(title);
                string endpoint_url = "MKCOL/" + parent_handle;
                if (!string.IsNullOrEmpty(collection_type) && !collection_type.Equals("Collection", StringComparison.InvariantCultureIgnoreCase))
                {
                    endpoint_url = endpoint_url + "/" + collection_type;
                }

                using HttpWebResponse httpWebResponse = HttpRequest("POST", endpoint_url, null, body);
                if (httpWebResponse.StatusCode == HttpStatusCode.Created)
                {
                    return ClientResult<string>.Ok(httpWebResponse.Headers["DocuShare-handle"]);
                }

                throw new ApiException(httpWebResponse.StatusCode, "Failed to create object collection");
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult<string>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Uploads a new document as multipart form data to APPLYUPLOAD under the parent, appending
        /// object_type as a path segment unless it is empty or File. The whole file is buffered in
        /// memory, and that length also sets the timeout. On 201 the handle is read from the XML
        /// body, and any comment is then written to that handle, because the form fields carry no
        /// comment.
        /// </summary>
        public ClientResult<string> CreateFile(string parent_handle, string file_path, string object_type, CreateDocumentOptions create_options)
        {
            try
            {
                string boundary = GenerateBoundary();
                string header = GenerateHeaderTemplate(file_path, boundary, parent_handle, create_options);
                byte[] header_bytes = Encoding.UTF8.GetBytes(header);
                byte[] boundary_bytes = Encoding.UTF8.GetBytes("\r\n--" + boundary + "\r\n");
                string endpoint_url = "APPLYUPLOAD/" + parent_handle;
                if (!string.IsNullOrEmpty(object_type) && !string.Equals(object_type, "File", StringComparison.CurrentCultureIgnoreCase))
                {
                    endpoint_url = endpoint_url + "/" + object_type;
                }

                using MemoryStream memoryStream = new MemoryStream();
                // Body layout: a leading CRLF and boundary line, the property parts (each closed
                // by the next boundary line), the file part's headers, the raw file bytes, then a
                // blank line and the closing boundary with trailing dashes.
                memoryStream.Write(boundary_bytes, 0, boundary_bytes.Length);
                memoryStream.Write(header_bytes, 0, header_bytes.Length);
                using (FileStream fileStream = new FileStream(file_path, FileMode.Open, FileAccess.Read))
                {
                    fileStream.CopyTo(memoryStream);
                    boundary_bytes = Encoding.UTF8.GetBytes("\r\n\r\n--" + boundary + "--\r\n");
                    memoryStream.Write(boundary_bytes, 0, boundary_bytes.Length);
                }

                string contentType = "multipart/form-data; boundary=" + boundary;
                using HttpWebResponse httpWebResponse = HttpRequest("POST", endpoint_url, null, memoryStream, contentType);
                using StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream());
                if (httpWebResponse.StatusCode == HttpStatusCode.Created)
                {
                    string document_handle = DeserializeObject<DocumentResponse>(streamReader).Handle.DSReference.Handle;
                    if (!string.IsNullOrEmpty(create_options.Comment))
                    {
                        UpdateVersionComments(document_handle, create_options.Comment);
                    }

                    return ClientResult<string>.Ok(document_handle);
                }

                throw new ApiException(httpWebResponse.StatusCode, "Error creating document on server");
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult<string>.Error(ex.Message);
            }
        }

        public ClientResult<string> DownloadFile(string file_handle, string folder_path)
        {
            try
            {
                return ClientResult<string>.Ok(DownloadFileInternal(file_handle, folder_path));
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult<string>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Looks up the title with a separate PROPFIND, then GETs the content and saves it under
        /// the title with its extension swapped for the one registered for the response
        /// Content-Type. Returns only the file name, not the full path, so callers join it with
        /// folder_path themselves.
        /// </summary>
        private string DownloadFileInternal(string file_handle, string folder_path)
        {
            try
            {
                DSItemInfo objectInfoInternal = GetObjectInfoInternal(file_handle);
                using HttpWebResponse httpWebResponse = HttpRequest("GET", "GET/" + file_handle, null, null, "text/xml");
                if (httpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    using StreamReader stream_reader = new StreamReader(httpWebResponse.GetResponseStream());
                    string extension = ExtensionFromMimeType(httpWebResponse.Headers["Content-Type"]);
                    // A title that resolves outside folder_path is rejected by GetPathInFolder
                    // before any file is created.
                    string fileName = Path.ChangeExtension(objectInfoInternal.Title, extension);
                    using FileStream fileStream = File.Create(GetPathInFolder(folder_path, fileName));
                    // The body is copied straight from the response stream into the file.
                    httpWebResponse.GetResponseStream().CopyTo(fileStream);
                    return fileName;
                }

                throw new ApiException(httpWebResponse.StatusCode, "Error retrieving document from server");
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Resolves both paths fully and requires the result to start with the folder plus a
        /// separator, compared ignoring case. With folder D, a title of ..\x resolves beside D and
        /// is rejected; the added separator also stops a sibling such as D2 from passing the prefix
        /// test. An empty folder means the current directory.
        /// </summary>
        private static string GetPathInFolder(string folder_path, string file_name)
        {
            string base_path = Path.GetFullPath(string.IsNullOrEmpty(folder_path) ? "." : folder_path);
            string full_path = Path.GetFullPath(Path.Combine(base_path, file_name));
            string prefix = Path.EndsInDirectorySeparator(base_path) ? base_path : base_path + Path.DirectorySeparatorChar;
            if (!full_path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new Exception("Document title '" + file_name + "' does not resolve to a file inside the download folder");
            }

            return full_path;
        }

        public ClientResult<string> PrependFile(IDocumentCombiner document_combiner, string file_handle, string file_path, CreateDocumentOptions create_options)
        {
            return AmendFile(document_combiner, AmendAction.Prepend, file_handle, file_path, create_options);
        }

        public ClientResult<string> ReplaceFile(IDocumentCombiner document_combiner, string file_handle, string file_path, CreateDocumentOptions create_options)
        {
            return AmendFile(document_combiner, AmendAction.Replace, file_handle, file_path, create_options);
        }

        public ClientResult<string> AppendFile(IDocumentCombiner document_combiner, string file_handle, string file_path, CreateDocumentOptions create_options)
        {
            return AmendFile(document_combiner, AmendAction.Append, file_handle, file_path, create_options);
        }

        /// <summary>
        /// Shared entry for the three amendment kinds; failures are logged and returned as error
        /// results.
        /// </summary>
        public ClientResult<string> AmendFile(IDocumentCombiner document_combiner, AmendAction amend_type, string file_handle, string file_path, CreateDocumentOptions create_options)
        {
            try
            {
                return ClientResult<string>.Ok(AmendFileInternal(document_combiner, amend_type, file_handle, file_path, create_options));
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult<string>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Downloads the current content to the temp folder and merges or replaces it there. The
        /// result is then uploaded as a new version of the same handle, keeping the object's
        /// existing type. The finally block deletes the temp file whether or not the upload
        /// succeeds; a download failure happens before the try and leaves nothing to clean up.
        /// </summary>
        private string AmendFileInternal(IDocumentCombiner document_combiner, AmendAction amend_type, string file_handle, string file_path, CreateDocumentOptions create_options)
        {
            string path = Path.GetTempPath();
            string filename = DownloadFileInternal(file_handle, path);
            string full_path = Path.Combine(path, filename);
            try
            {
                switch (amend_type)
                {
                case AmendAction.Append:
                    // The combiner gets the new file and the downloaded copy. The downloaded path
                    // is what gets uploaded afterwards, so the merged result has to end up there.
                    // A false return becomes an AmendException.
                    if (!document_combiner.MergeDocuments(file_path, full_path, MergeActions.Append))
                    {
                        throw new AmendException(AmendAction.Append, "Failed to append pages to file - " + filename);
                    }

                    break;
                case AmendAction.Prepend:
                    if (!document_combiner.MergeDocuments(file_path, full_path, MergeActions.Prepend))
                    {
                        throw new AmendException(AmendAction.Prepend, "Failed to prepend pages to file - " + filename);
                    }

                    break;
                case AmendAction.Replace:
                {
                    try
                    {
                        // Replace moves the caller's file onto the downloaded copy's path, so
                        // nothing remains at file_path afterwards.
                        MoveFileOver(file_path, full_path);
                    }
                    catch (Exception ex)
                    {
                        throw new AmendException(ex, AmendAction.Replace, "Failed to replace pages for file - " + filename + ".");
                    }

                    break;
                }
                }

                // A blank comment is replaced with a default version comment, written into the
                // caller's options object.
                if (string.IsNullOrWhiteSpace(create_options.Comment))
                {
                    create_options.Comment = "New version created using PriraTor";
                }

                // Looked up after the amendment so the upload can put the object's type in its
                // endpoint.
                DSItemInfo objectInfoInternal = GetObjectInfoInternal(file_handle);
                return UploadFile(file_handle, full_path, objectInfoInternal.Type, create_options);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                throw;
            }
            finally
            {
                if (!string.IsNullOrEmpty(full_path) && File.Exists(full_path))
                {
                    _logger.LogInformation("Deleting download file at " + full_path);
                    File.Delete(full_path);
                }
            }
        }

        /// <summary>
        /// File.Move does not overwrite, so the destination is cleared first; whatever its prior
        /// state, it is absent when Move runs.
        /// </summary>
        private void MoveFileOver(string source_path, string destination_path)
        {
            try
            {
                if (!File.Exists(destination_path))
                {
                    using (File.Create(destination_path))
                    {
                    }
                }

                if (File.Exists(destination_path))
                {
                    File.Delete(destination_path);
                }

                File.Move(source_path, destination_path);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Whole megabytes, truncated, times 25000 ms, with a floor of 60000 ms, then rounded to
        /// whole seconds. A 5 MB body (5242880 bytes) gives 5 × 25000 = 125000 ms. A 1.5 MB body
        /// truncates to 1, giving 25000 and so the 60000 floor.
        /// </summary>
        private int CalculateRequestTimeout(long content_length)
        {
            if (content_length == 0L)
            {
                return MINIMUM_REQUEST_TIMEOUT;
            }

            return (int)(Math.Round(Math.Max((double)((int)((double)content_length / 1048576.0)) * TIMEOUT_PER_MEGABYTE, MINIMUM_REQUEST_TIMEOUT) / 1000.0, 0) * 1000.0);
        }

        /// <summary>
        /// Posts a new version of an existing document to APPLYUPLOAD with only the parent and file
        /// parts, since no options reach the header builder. On 200 the preferred version's handle
        /// is read from the body. Properties are then patched on the document handle and the
        /// comment on the version handle. Any other status, or an empty body, throws.
        /// </summary>
        private string UploadFile(string file_handle, string file_path, string object_type, CreateDocumentOptions update_options)
        {
            string result = null;
            try
            {
                string boundary = GenerateBoundary();
                string header = GenerateHeaderTemplate(file_path, boundary, file_handle, null);
                byte[] header_bytes = Encoding.UTF8.GetBytes(header);
                byte[] boundary_bytes = Encoding.UTF8.GetBytes("\r\n--" + boundary + "\r\n");
                string endpoint_url = "APPLYUPLOAD/" + file_handle;
                if (!string.IsNullOrEmpty(object_type) && !string.Equals(object_type, "File", StringComparison.CurrentCultureIgnoreCase))
                {
                    endpoint_url = endpoint_url + "/" + object_type;
                }

                using MemoryStream memoryStream = new MemoryStream();
                memoryStream.Write(boundary_bytes, 0, boundary_bytes.Length);
                memoryStream.Write(header_bytes, 0, header_bytes.Length);
                using (FileStream fileStream = new FileStream(file_path, FileMode.Open, FileAccess.Read))
                {
                    fileStream.CopyTo(memoryStream);
                    boundary_bytes = Encoding.UTF8.GetBytes("\r\n\r\n--" + boundary + "--\r\n");
                    memoryStream.Write(boundary_bytes, 0, boundary_bytes.Length);
                }

                string contentType = "multipart/form-data; boundary=" + boundary;
                using HttpWebResponse httpWebResponse = HttpRequest("POST", endpoint_url, null, memoryStream, contentType);
                // Version uploads succeed on 200 OK, whereas CreateFile expects 201 Created.
                if (httpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    using StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream());
                    PreferredVersion preferredVersion = DeserializeObject<PreferredVersion>(streamReader);
                    if (preferredVersion != null)
                    {
                        result = preferredVersion.Handle.DSReference.Handle;
                        UpdateProperties(file_handle, update_options);
                        if (!string.IsNullOrEmpty(update_options.Comment))
                        {
                            UpdateVersionComments(result, update_options.Comment);
                        }

                        return result;
                    }

                    throw new Exception("Failed to retrieve request results from server.");
                }

                throw new ApiException(httpWebResponse.StatusCode, "Failed to upload document to server");
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Sends a PROPPATCH containing only the non-empty standard fields plus all custom
        /// properties, and requires a 207 reply.
        /// </summary>
        private void UpdateProperties(string file_handle, CreateDocumentOptions update_options)
        {
            try
            {
                _logger.LogInformation("Updating file properties");
                UpdatePropertyRequest updatePropertyRequest = new UpdatePropertyRequest();
                if (!string.IsNullOrEmpty(update_options.Title))
                {
                    _logger.LogInformation("Settings property 'Title' = '" + update_options.Title + "'");
                    updatePropertyRequest.Title = update_options.Title;
                }

                if (!string.IsNullOrEmpty(update_options.Author))
                {
                    _logger.LogInformation("Settings property 'Author' = '" + update_options.Author + "'");
                    updatePropertyRequest.Author = update_options.Author;
                }

                if (!string.IsNullOrEmpty(update_options.Description))
                {
                    _logger.LogInformation("Settings property 'Description' = '" + update_options.Description + "'");
                    updatePropertyRequest.Description = update_options.Description;
                }

                if (!string.IsNullOrEmpty(update_options.Keywords))
                {
                    _logger.LogInformation("Settings property 'Keywords' = '" + update_options.Keywords + "'");
                    updatePropertyRequest.Keywords = update_options.Keywords;
                }

                if (!string.IsNullOrEmpty(update_options.Summary))
                {
                    _logger.LogInformation("Settings property 'Summary' = '" + update_options.Summary + "'");
                    updatePropertyRequest.Summary = update_options.Summary;
                }

                if (update_options.CustomProperties != null)
                {
                    CustomPropertyValue[] customProperties = update_options.CustomProperties;
                    foreach (CustomPropertyValue customPropertyValue in customProperties)
                    {
                        FormatCustomPropertyValue(customPropertyValue);
                        _logger.LogInformation($"Settings property '{customPropertyValue.PropertyName}' = '{customPropertyValue.PropertyValue}'");
                        updatePropertyRequest.CustomProperties.Add(customPropertyValue);
                    }
                }

                using HttpWebResponse httpWebResponse = HttpRequest("POST", "PROPPATCH/" + file_handle, null, updatePropertyRequest);
                // 207 (MultiStatus) is compared by number: the enum now names it, so its text is not "207".
                if ((int)httpWebResponse.StatusCode != 207)
                {
                    throw new ApiException(httpWebResponse.StatusCode, "Failed to update properties");
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Patches the comment on a single version handle. An empty comment sends a request with no
        /// comment set.
        /// </summary>
        private void UpdateVersionComments(string version_handle, string comments)
        {
            try
            {
                _logger.LogInformation("Updating version comments");
                UpdatePropertyRequest updatePropertyRequest = new UpdatePropertyRequest();
                if (!string.IsNullOrEmpty(comments))
                {
                    _logger.LogInformation("Settings property 'Comment' = '" + comments + "'");
                    updatePropertyRequest.Comment = comments;
                }

                using HttpWebResponse httpWebResponse = HttpRequest("POST", "PROPPATCH/" + version_handle, null, updatePropertyRequest);
                if ((int)httpWebResponse.StatusCode != 207)
                {
                    throw new ApiException(httpWebResponse.StatusCode, "Failed to update version comments");
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Sends a schema PROPFIND for the Server entry with Depth 1 and requires 207. The class
        /// list is read from the first response's first property block, optionally narrowed to one
        /// exact, case-sensitive name. Nothing is cached, so SearchCollections, for example,
        /// fetches the schemas twice.
        /// </summary>
        private List<ClassSchema> GetClassSchemas(string class_name = "")
        {
            SchemaRequest request_body = new SchemaRequest();
            Dictionary<string, string> headers = new Dictionary<string, string> { { "Depth", "1" } };
            try
            {
                using HttpWebResponse httpWebResponse = HttpRequest("POST", "PROPFIND/Server", headers, request_body);
                if ((int)httpWebResponse.StatusCode == 207)
                {
                    using StreamReader stream_reader = new StreamReader(httpWebResponse.GetResponseStream());
                    MultiStatusResponse<Prop> multi_response = DeserializeObject<MultiStatusResponse<Prop>>(stream_reader);
                    return GetClassSchemasFromMultistatusResponse(multi_response, class_name);
                }

                throw new ApiException(httpWebResponse.StatusCode, "Failed to get class schemas");
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                throw;
            }
        }

        public ClientResult<DSItemInfo> GetObjectInfo(string handle)
        {
            try
            {
                return ClientResult<DSItemInfo>.Ok(GetObjectInfoInternal(handle));
            }
            catch (Exception ex)
            {
                return ClientResult<DSItemInfo>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Uses the Depth 1 listing and returns the entry whose handle matches; for Server, the
        /// first entry of the title-sorted list is returned instead. An empty listing throws, while
        /// a listing with no match returns null.
        /// </summary>
        private DSItemInfo GetObjectInfoInternal(string handle)
        {
            List<DSItemInfo> objectCollection = GetObjectCollection(handle);
            if (objectCollection != null && objectCollection.Any())
            {
                return objectCollection.Where((DSItemInfo c) => c.Handle == handle || handle == "Server").FirstOrDefault();
            }

            throw new Exception("Object not found");
        }

        public ClientResult<Collection> GetCollectionProperties(string handle)
        {
            try
            {
                return ClientResult<Collection>.Ok(GetObjectProperties<Collection>(handle, GetCustomFields("Collection")));
            }
            catch (Exception ex)
            {
                return ClientResult<Collection>.Error(ex.Message);
            }
        }

        public ClientResult<Models.Document> GetDocumentProperties(string handle)
        {
            try
            {
                return ClientResult<Models.Document>.Ok(GetObjectProperties<Models.Document>(handle, GetCustomFields("File")));
            }
            catch (Exception ex)
            {
                return ClientResult<Models.Document>.Error(ex.Message);
            }
        }

        public ClientResult<User> GetUserProperties(string handle)
        {
            try
            {
                return ClientResult<User>.Ok(GetObjectProperties<User>(handle, GetCustomFields("User")));
            }
            catch (Exception ex)
            {
                return ClientResult<User>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Collects the ElementName of every XmlArray and XmlElement attribute on TProp's public
        /// properties. The requested property names then match the elements the deserializer maps.
        /// </summary>
        private List<string> GetXMLProperties<TProp>()
        {
            List<string> list = new List<string>();
            PropertyInfo[] properties = typeof(TProp).GetProperties();
            foreach (PropertyInfo propertyInfo in properties)
            {
                object[] customAttributes = propertyInfo.GetCustomAttributes(inherit: false);
                foreach (object obj in customAttributes)
                {
                    if (obj is XmlArrayAttribute xmlArrayAttribute)
                    {
                        list.Add(xmlArrayAttribute.ElementName);
                        continue;
                    }

                    if (obj is XmlElementAttribute xmlElementAttribute)
                    {
                        list.Add(xmlElementAttribute.ElementName);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Reads one object's properties with Depth 0, requesting TProp's XML names plus the custom
        /// fields; Server maps to the bare PROPFIND endpoint. The first response's first property
        /// block becomes the result, or default when there are no responses.
        /// </summary>
        private TProp GetObjectProperties<TProp>(string handle, List<string> custom_fields)
        {
            try
            {
                _logger.LogInformation("Get object collection from handle: " + handle);
                FindPropertyRequest request_body = new FindPropertyRequest
                {
                    Properties = GetXMLProperties<TProp>().Concat(custom_fields).Distinct()
                        .ToList()
                };
                string endpoint_url = ((!(handle == "Server")) ? ("PROPFIND/" + handle) : "PROPFIND");
                Dictionary<string, string> headers = new Dictionary<string, string> { { "Depth", "0" } };
                using HttpWebResponse httpWebResponse = HttpRequest("POST", endpoint_url, headers, request_body);
                if ((int)httpWebResponse.StatusCode == 207)
                {
                    using StreamReader stream_reader = new StreamReader(httpWebResponse.GetResponseStream());
                    MultiStatusResponse<TProp> multi_response = DeserializeObject<MultiStatusResponse<TProp>>(stream_reader);
                    return GetObjectFromMultistatusResponse(multi_response);
                }

                throw new ApiException(httpWebResponse.StatusCode, "Failed to get object properties");
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                throw;
            }
        }

        private TProp GetObjectFromMultistatusResponse<TProp>(MultiStatusResponse<TProp> multi_response)
        {
            return GetObjectsFromMultistatusResponse(multi_response).FirstOrDefault();
        }

        /// <summary>
        /// Takes the first property block of each response without checking its status. A response
        /// with no blocks throws.
        /// </summary>
        private List<TProp> GetObjectsFromMultistatusResponse<TProp>(MultiStatusResponse<TProp> multi_response)
        {
            return multi_response.Responses.Select((PropFindResponse<TProp> x) => x.PropStats.FirstOrDefault().Properties).ToList();
        }

        /// <summary>
        /// Requests display name, parents, handle, content type and the collection flag with Depth
        /// 1, so the listing holds the object itself and its direct children.
        /// </summary>
        private List<DSItemInfo> GetObjectCollection(string handle, bool exclude_parent = false)
        {
            try
            {
                _logger.LogInformation("Get object collection from handle: " + handle);
                FindPropertyRequest request_body = new FindPropertyRequest
                {
                    Properties = new List<string> { "displayname", "parents", "handle", "getcontenttype", "iscollection" }
                };
                // Server has no handle segment and maps to the bare PROPFIND endpoint.
                string endpoint_url = ((!(handle == "Server")) ? ("PROPFIND/" + handle) : "PROPFIND");
                Dictionary<string, string> headers = new Dictionary<string, string> { { "Depth", "1" } };
                using HttpWebResponse httpWebResponse = HttpRequest("POST", endpoint_url, headers, request_body);
                if ((int)httpWebResponse.StatusCode == 207)
                {
                    using StreamReader stream_reader = new StreamReader(httpWebResponse.GetResponseStream());
                    MultiStatusResponse<Prop> multi_response = DeserializeObject<MultiStatusResponse<Prop>>(stream_reader);
                    return GetItemInfoFromMultistatusResponse(multi_response, handle, exclude_parent);
                }

                throw new ApiException(httpWebResponse.StatusCode, "Failed to get object collection");
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Flattens the element names found in each response's first property block. A null
        /// response gives null.
        /// </summary>
        private List<string> GetPropertyNamesFromMultistatusResponse(MultiStatusResponse<PropDynamic> multi_response)
        {
            if (multi_response == null)
            {
                return null;
            }

            return multi_response.Responses.SelectMany((PropFindResponse<PropDynamic> x) => x.PropStats.FirstOrDefault()?.Properties?.AllElements?.Select((XmlElement y) => y.Name)).ToList();
        }

        /// <summary>
        /// Returns null rather than an empty list when the response, its first entry or that
        /// entry's first property block is missing.
        /// </summary>
        private List<ClassSchema> GetClassSchemasFromMultistatusResponse(MultiStatusResponse<Prop> multi_response, string class_name = "")
        {
            List<ClassSchema> result = null;
            if (multi_response != null)
            {
                PropFindResponse<Prop> propFindResponse = multi_response.Responses.FirstOrDefault();
                if (propFindResponse != null)
                {
                    PropStat<Prop> propStat = propFindResponse.PropStats.FirstOrDefault();
                    if (propStat != null)
                    {
                        result = ((!string.IsNullOrEmpty(class_name)) ? propStat.Properties.Schemata.ClassSchemas.Where((ClassSchema c) => c.Name == class_name).ToList() : propStat.Properties.Schemata.ClassSchemas.ToList());
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds one DSItemInfo per response, skipping responses without a property block; handle
        /// fields and parent are filled only when present. With exclude_parent, the entry whose
        /// handle equals parent_handle is dropped. The result is sorted by title, with null titles
        /// first.
        /// </summary>
        private List<DSItemInfo> GetItemInfoFromMultistatusResponse(MultiStatusResponse<Prop> multi_response, string parent_handle, bool exclude_parent)
        {
            List<DSItemInfo> list = null;
            if (multi_response != null)
            {
                list = new List<DSItemInfo>();
                for (int i = 0; i < multi_response.Responses.Count; i++)
                {
                    PropStat<Prop> propStat = multi_response.Responses[i].PropStats.FirstOrDefault();
                    if (propStat == null)
                    {
                        continue;
                    }

                    Prop properties = propStat.Properties;
                    if (properties == null)
                    {
                        continue;
                    }

                    DSItemInfo itemInfo = new DSItemInfo();
                    if (properties.Handle != null && properties.Handle.DSReference != null)
                    {
                        itemInfo.Handle = properties.Handle.DSReference.Handle;
                        itemInfo.HandleNum = properties.Handle.DSReference.HandleNumber;
                        itemInfo.Type = properties.Handle.DSReference.HandleType;
                    }

                    itemInfo.Title = properties.DisplayName;
                    itemInfo.IsCollection = properties.IsCollection;
                    itemInfo.IsLocked = properties.IsLocked;
                    itemInfo.MimeType = properties.ContentType;
                    if (properties.Parents != null && properties.Parents.DSReference != null)
                    {
                        itemInfo.ParentHandle = properties.Parents.DSReference.Handle;
                    }

                    if (!exclude_parent || (exclude_parent && itemInfo.Handle != parent_handle))
                    {
                        list.Add(itemInfo);
                    }
                }
            }

            return list.OrderBy((DSItemInfo i) => i.Title).ToList();
        }

        /// <summary>
        /// Builds the form fields that follow the opening boundary. Parent always comes first, then
        /// each non-empty standard option and the custom properties, each closed by a boundary
        /// line, and finally the headers of the file part named file1. Null options give just the
        /// parent and file parts.
        /// </summary>
        private string GenerateHeaderTemplate(string file_path, string boundary, string parent_handle, CreateDocumentOptions create_options)
        {
            _logger.LogInformation("Setting property 'Parent' = '" + parent_handle + "'");
            string text = CreatePropertyHeader("parent", parent_handle, boundary);
            if (create_options != null)
            {
                if (!string.IsNullOrEmpty(create_options.Title))
                {
                    _logger.LogInformation("Setting property 'Title' = '" + create_options.Title + "'");
                    text += CreatePropertyHeader("title", create_options.Title, boundary);
                }

                if (!string.IsNullOrEmpty(create_options.Author))
                {
                    _logger.LogInformation("Setting property 'Author' = '" + create_options.Author + "'");
                    text += CreatePropertyHeader("author", create_options.Author, boundary);
                }

                if (!string.IsNullOrEmpty(create_options.Description))
                {
                    _logger.LogInformation("Setting property 'Description' = '" + create_options.Description + "'");
                    text += CreatePropertyHeader("description", create_options.Description, boundary);
                }

                if (!string.IsNullOrEmpty(create_options.Keywords))
                {
                    _logger.LogInformation("Setting property 'Keywords' = '" + create_options.Keywords + "'");
                    text += CreatePropertyHeader("keywords", create_options.Keywords, boundary);
                }

                if (!string.IsNullOrEmpty(create_options.Summary))
                {
                    _logger.LogInformation("Setting property 'Summary' = '" + create_options.Summary + "'");
                    text += CreatePropertyHeader("summary", create_options.Summary, boundary);
                }

                if (create_options.CustomProperties != null && create_options.CustomProperties.Any())
                {
                    text += CreateCustomPropertyHeaders(create_options.CustomProperties, boundary);
                }
            }

            // The file part comes last, labelled application/octet-stream with binary transfer
            // encoding, and named after the last segment of file_path. The blank line ends its
            // headers, so the file bytes follow directly.
            text += "Content-Disposition: form-data; name=\"file1\"; filename=\"";
            text = text + Path.GetFileName(file_path) + "\"\r\nContent-Type: application/octet-stream\r\n";
            return text + "Content-Transfer-Encoding: binary\r\n\r\n";
        }

        private string CreateCustomPropertyHeaders(IEnumerable<CustomPropertyValue> custom_properties, string boundary)
        {
            List<string> list = new List<string>();
            foreach (CustomPropertyValue custom_property in custom_properties)
            {
                string text = FormatCustomPropertyValue(custom_property);
                _logger.LogInformation($"Setting custom property '{custom_property.PropertyName}' = '{text}'");
                list.Add(CreatePropertyHeader(custom_property.PropertyName, text, boundary));
            }

            return string.Concat(list);
        }

        /// <summary>
        /// Dates become UTC ISO-8601 and menu values keep only their leading item number; other
        /// types and empty values pass through unchanged. The property object itself is not
        /// modified, and the formatted text is only the return value.
        /// </summary>
        private string FormatCustomPropertyValue(CustomPropertyValue custom_property)
        {
            string text = custom_property.PropertyValue;
            if (!string.IsNullOrEmpty(text))
            {
                switch (custom_property.PropertyType)
                {
                case PropertyTypes.Date:
                    _logger.LogDebug("Converting date '" + text + "' to ISO-8601 format");
                    text = FormatDateTimeIso8601(text);
                    break;
                case PropertyTypes.Menu:
                    _logger.LogDebug("Extracting item number from menu item string '" + text + "'");
                    text = FormatMenuPropertyValue(text);
                    break;
                }
            }

            return text;
        }

        /// <summary>
        /// Keeps the leading digits, so "3. Red" gives "3". A value that does not start with a
        /// digit throws.
        /// </summary>
        private static string FormatMenuPropertyValue(string property_value)
        {
            Match match = Regex.Match(property_value, "^\\d+");
            if (!match.Success)
            {
                throw new Exception($"Menu property value '{property_value}' is invalid, it must be prefixed with the item number");
            }

            return match.Value;
        }

        /// <summary>
        /// One form field followed by the next boundary line. For name title, value Report and
        /// boundary ab, this yields the disposition line, a blank line, Report and CRLF, then --ab
        /// and CRLF.
        /// </summary>
        private string CreatePropertyHeader(string name, string value, string boundary)
        {
            return string.Concat("Content-Disposition: form-data; name=\"" + name + "\"\r\n\r\n", value, "\r\n") + "--" + boundary + "\r\n";
        }

        /// <summary>
        /// Sixteen hex characters from a new GUID, drawn fresh for each upload.
        /// </summary>
        private string GenerateBoundary()
        {
            return Guid.NewGuid().ToString().Replace("-", string.Empty)
                .Substring(0, 16);
        }

        /// <summary>
        /// Looks the MIME type up in the Windows registry MIME database and returns its Extension
        /// value. An unknown type returns an empty string.
        /// </summary>
        private string ExtensionFromMimeType(string mime_type)
        {
            RegistryKey registryKey = Registry.ClassesRoot.OpenSubKey("MIME\\Database\\Content Type\\" + mime_type, writable: false);
            object value = registryKey?.GetValue("Extension", null);
            if (value == null)
            {
                return string.Empty;
            }

            return value.ToString();
        }

        /// <summary>
        /// Serializes the body to XML in memory and sends it as text/xml. The stream is disposed
        /// once the request has been written and the response received.
        /// </summary>
        private HttpWebResponse HttpRequest<TRequest>(string method, string endpoint_url, Dictionary<string, string> headers, TRequest request_body, bool include_auth_token = true)
        {
            using Stream content_stream = SerializeObject(request_body);
            return HttpRequest(method, endpoint_url, headers, content_stream, "text/xml", include_auth_token);
        }

        /// <summary>
        /// Sends one request to an endpoint under the API base. It adds the session cookie unless
        /// told not to, any extra headers, and the proxy from the connection parameters. Connect
        /// must have run first, because both the base URL and the parameters come from it.
        /// </summary>
        private HttpWebResponse HttpRequest(string method, string endpoint_url, Dictionary<string, string> headers, Stream content_stream = null, string content_type = "text/xml", bool include_auth_token = true)
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(_baseApiUrl, endpoint_url));
            httpWebRequest.Method = method;
            httpWebRequest.ContentType = content_type;
            httpWebRequest.Accept = "*/*, text/xml";
            httpWebRequest.UserAgent = "DsAxess/4.0";
            httpWebRequest.Headers.Set("Accept-Language", "en");
            httpWebRequest.Headers.Set("DocuShare-Version", "5.0");
            if (include_auth_token)
            {
                // The stored Set-Cookie text goes back verbatim as the Cookie header.
                httpWebRequest.Headers.Set("Cookie", _authToken);
            }

            if (headers != null)
            {
                foreach (string key in headers.Keys)
                {
                    httpWebRequest.Headers.Set(key, headers[key]);
                }
            }

            if (!string.IsNullOrEmpty(_connectionparams.ProxyAddress))
            {
                httpWebRequest.Proxy = new WebProxy(_connectionparams.ProxyAddress);
            }

            // Only POST bodies are written. The stream is rewound first, because serialization and
            // buffering leave its position at the end.
            if (method == "POST" && content_stream != null)
            {
                int num = CalculateRequestTimeout(content_stream.Length);
                if (num > MINIMUM_REQUEST_TIMEOUT)
                {
                    _logger.LogInformation($"Setting Timeout: {num}ms");
                }

                // Length and timeout are set before GetRequestStream, because the request's
                // headers and settings cannot change once that stream is opened.
                httpWebRequest.ContentLength = content_stream.Length;
                httpWebRequest.Timeout = num;
                using Stream stream = httpWebRequest.GetRequestStream();
                content_stream.Position = 0L;
                content_stream.CopyTo(stream);
            }

            HttpWebResponse httpWebResponse = null;
            try
            {
                // Protocol errors return their response instead of throwing, so callers compare
                // status codes themselves. Other failures, such as timeouts, propagate.
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            }
            catch (WebException ex) when (ex.Status == WebExceptionStatus.ProtocolError)
            {
                httpWebResponse = (HttpWebResponse)ex.Response;
            }

            // Every response, failed or not, may refresh the stored cookie.
            UpdateAuthToken(httpWebResponse);
            return httpWebResponse;
        }

        /// <summary>
        /// Stores the whole Set-Cookie header value when one is present; a response without it
        /// leaves the current token in place. Exceptions here are only logged.
        /// </summary>
        private void UpdateAuthToken(HttpWebResponse web_response)
        {
            try
            {
                if (web_response.Headers.AllKeys.Contains("Set-Cookie"))
                {
                    _authToken = web_response.Headers["Set-Cookie"];
                    _logger.LogDebug("Set-Cookie received, session token updated");
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
            }
        }

        /// <summary>
        /// CloseOutput false keeps the memory stream open when the writer is disposed on return,
        /// and that disposal also flushes the XML into it. The empty namespace mapping stops the
        /// serializer from writing its default xsi and xsd declarations. The caller owns the
        /// returned stream; on failure it is disposed here.
        /// </summary>
        private static Stream SerializeObject<T>(T obj)
        {
            MemoryStream memoryStream = new MemoryStream();
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings
                {
                    CloseOutput = false,
                    Encoding = Encoding.UTF8,
                    Indent = false
                };
                using XmlWriter xmlWriter = XmlWriter.Create(memoryStream, settings);
                XmlSerializerNamespaces xmlSerializerNamespaces = new XmlSerializerNamespaces();
                xmlSerializerNamespaces.Add("", "");
                System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                xmlSerializer.Serialize(xmlWriter, obj, xmlSerializerNamespaces);
                return memoryStream;
            }
            catch
            {
                memoryStream.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Deserializes the whole response body as T through CustomXmlTextReader.
        /// </summary>
        private static T DeserializeObject<T>(StreamReader stream_reader)
        {
            using CustomXmlTextReader reader = new CustomXmlTextReader(stream_reader);
            System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            return (T)xmlSerializer.Deserialize(reader);
        }

        /// <summary>
        /// Only records that disposal happened. Nothing is released here, because responses and
        /// streams are disposed in the methods that open them.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
