/*
 * Wraps the remote content server's XML-over-HTTP interface, rooted at a fixed xcm/v1/shadow/
 * path, behind result-returning async operations. Most public operations run their body through
 * ClientCall, which turns cancellation into a cancel result and any other exception into a logged
 * error result, so callers check Success instead of catching. Reads unwrap the Found response by
 * flattening its FoundObjects groups and filtering by model type, while writes serialize request
 * models to XML, using XmlAttributeOverrides to supply qualified element names. Uploads send that
 * XML and the file bytes together as one multipart post. Higher-level flows are built from these
 * pieces: batch download chooses handles by pattern, then downloads and deletes, and the amend
 * flows download a copy to the temp folder, let a callback change it, upload it as a new version
 * or a new document, and then delete the copy.
 */
using PriraTor.Connectors.DocuShare.Flex.Library.Exceptions;
using PriraTor.Connectors.DocuShare.Flex.Library.Models;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using Microsoft.Extensions.Logging;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
namespace PriraTor.Connectors.DocuShare.Flex.Library;

public class FlexClient : XmlHttpClient, IFlexClient
{
    /// <summary>
    /// Set once in the constructor from the same logger that is given to the base class. It is used
    /// for the warnings, information and debug messages written in this class.
    /// </summary>
    private readonly ILogger _logger = null;

    /// <summary>
    /// Reflects only local state: the connection counts as live until the base class's
    /// authentication handler has been disposed. No request is sent to check it.
    /// </summary>
    public bool IsConnected
    {
        get { return !AuthenticationHandler.IsDisposed; }
    }

    /// <summary>
    /// The relative path is resolved against base_url under standard URI rules, so a base path
    /// without a trailing slash loses its last segment. A base path of /app yields /xcm/v1/shadow/,
    /// while /app/ yields /app/xcm/v1/shadow/.
    /// </summary>
    public FlexClient(Uri base_url, ILogger logger, AuthenticationHandler authentication_handler = null)
        : base(new Uri(base_url, "xcm/v1/shadow/"), logger, authentication_handler)
    {
        _logger = logger;
    }

    /// <summary>
    /// OperationCanceledException, which also covers TaskCanceledException, becomes a cancel result
    /// and is not logged. Any other exception is logged as a warning with its full text and becomes
    /// an error result that carries only its message.
    /// </summary>
    private Task<FlexClientResult> ProcessException(Exception ex, ParamsAction func)
    {
        if (ex is OperationCanceledException)
            return Task.FromResult(FlexClientResult.Cancel(ex.Message));

        _logger.LogWarning(ex, ex.ToString());
        return Task.FromResult(FlexClientResult.Error(ex.Message));
    }

    /// <summary>
    /// Same mapping as the untyped overload, but it produces the typed cancel or error result so a
    /// typed operation can return it directly.
    /// </summary>
    private Task<FlexClientResult<TResult>> ProcessException<TResult>(Exception ex, ParamsAction<TResult> func)
    {
        if (ex is OperationCanceledException)
            return Task.FromResult(FlexClientResult<TResult>.Cancel(ex.Message));

        _logger.LogWarning(ex, ex.ToString());
        return Task.FromResult(FlexClientResult<TResult>.Error(ex.Message));
    }

    /// <summary>
    /// Runs an operation body so that a thrown failure comes back as a result rather than an
    /// exception. A result the body returns itself, whether success or failure, passes through
    /// unchanged; only thrown exceptions are rewritten.
    /// </summary>
    private async Task<FlexClientResult<TResult>> ClientCall<TResult>(ParamsAction<TResult> func)
    {
        try
        {
            return await func().ConfigureAwait(false);
        }
        catch (AggregateException agg_ex)
        {
            // Flatten collapses nested aggregates, and InnerException is then the first inner
            // exception. A cancellation wrapped in an aggregate is therefore still recognised, but
            // only that first exception is reported.
            var ex = agg_ex.Flatten().InnerException;
            return await ProcessException(ex, func).ConfigureAwait(false);
        }
        catch (ApiException aex)
        {
            return await ProcessException(aex, func).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            return await ProcessException(ex, func).ConfigureAwait(false);
        }
    }


    /// <summary>
    /// Untyped counterpart for operations that report only success or failure, such as deletes and
    /// renames.
    /// </summary>
    private async Task<FlexClientResult> ClientCall(ParamsAction func)
    {
        try
        {
            return await func().ConfigureAwait(false);
        }
        catch (AggregateException agg_ex)
        {
            var ex = agg_ex.Flatten().InnerException;
            return await ProcessException(ex, func).ConfigureAwait(false);
        }
        catch (ApiException aex)
        {
            return await ProcessException(aex, func).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            return await ProcessException(ex, func).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Builds the upload body from two parts. The part named request holds the XML metadata as
    /// UTF-8 application/xml, and the part named content holds the file bytes under the given file
    /// name and MIME type.
    /// </summary>
    internal MultipartFormDataContent PrepareUpload(string xml_request, string file_name, string mime_type, FileStream content_stream)
    {
        var request_content = new StringContent(xml_request, Encoding.UTF8, "application/xml");

        // StreamContent reads the stream when the request is sent, so the stream must stay open
        // until the post completes. The callers dispose it in a using block only after awaiting
        // the post.
        var upload_content = new StreamContent(content_stream);
        upload_content.Headers.ContentType = new MediaTypeHeaderValue(mime_type);

        var content = new MultipartFormDataContent()
        {
            { request_content, "request" },
            { upload_content, "content", file_name }
        };
        // MultipartFormDataContent writes its generated boundary parameter in double quotes, and
        // this step leaves a bare token in the Content-Type header. The body delimiters already
        // use the unquoted value, so the header and body still agree.
        var boundary_header = content.Headers.ContentType.Parameters.First(i => i.Name == "boundary");

        boundary_header.Value = boundary_header.Value.Replace("\"", "");

        return content;
    }

    /// <summary>
    /// Upload form of PostAsync: it builds the multipart content and sends it through the base
    /// class's PostAsync, with the same response type and cancellation token.
    /// </summary>
    private Task<TResponse> PostAsync<TResponse>(string path, string xml_request, string file_name, string mime_type, FileStream content_stream, CancellationToken cancellation_token = default)

    {
        var content = PrepareUpload(xml_request, file_name, mime_type, content_stream);
        return PostAsync<TResponse>(path, content, cancellation_token);
    }

    /// <summary>
    /// Appends a query string, escaping values with Uri.EscapeDataString but leaving keys as given.
    /// For example, path p with {a: "x y", b: ""} gives p?a=x%20y, because the empty b is dropped
    /// unless include_empty_values is true. If no pairs remain, the path comes back unchanged with
    /// no question mark.
    /// </summary>
    private static string BuildUrlPath(string path, Dictionary<string, string> query_params, bool include_empty_values = false)
    {
        var valid_kvps = query_params.Where(kvp => include_empty_values || !string.IsNullOrEmpty(kvp.Value));

        if (valid_kvps.Any())
        {
            var query_strings = valid_kvps.Select(kvp =>
                             kvp.Key + "=" + Uri.EscapeDataString(kvp.Value));

            path += "?" + string.Join("&", query_strings);
        }

        return path;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
    }

    /// <summary>
    /// Only a login-based authentication handler gets an explicit Login call here; other handlers
    /// authenticate as requests go out. This method is not wrapped in ClientCall, so an exception
    /// from Login reaches the caller instead of becoming an error result.
    /// </summary>
    public Task<FlexClientResult> ConnectAsync()
    {
        if (AuthenticationHandler is LoginAuthenticationHandler)
            (AuthenticationHandler as LoginAuthenticationHandler).Login();

        return Task.FromResult(FlexClientResult.Ok());
    }

    /// <summary>
    /// Creates one folder under parent_handle with the given title and returns the handle the
    /// server assigns to it.
    /// </summary>
    public Task<FlexClientResult<string>> CreateFolderAsync(string parent_handle, string title, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            // The class type, title and parent are the only properties sent; anything else is left
            // for the server to fill.
            var folder = new Folder()
            {
                BaseClassType = new BaseClassType() { ClassType = "com.xerox.xcm.falcon.Folder" },
                Displayable = new Displayable()
                {
                    Title = title
                },
                Containable = new Containable()
                {
                    Parent = parent_handle
                }
            };

            var objectCreateRequest = new ObjectCreateRequest<Folder>() { Objects = new[] { folder } };

            // These overrides make XmlSerializer emit the three Folder properties under the
            // server's qualified element names instead of the C# property names. Without them the
            // server would not see the title, parent or class type under the names it expects.
            var attribs = new XmlAttributeOverrides();
            attribs.Add(typeof(Folder), "Displayable", new System.Xml.Serialization.XmlAttributes() { XmlElements = { new XmlElementAttribute("com.xerox.xcm.elf.Displayable") } });
            attribs.Add(typeof(Folder), "Containable", new System.Xml.Serialization.XmlAttributes() { XmlElements = { new XmlElementAttribute("com.xerox.xcm.falcon.Containable") } });
            attribs.Add(typeof(Folder), "BaseClassType", new System.Xml.Serialization.XmlAttributes() { XmlElements = { new XmlElementAttribute("com.xerox.xcm.elf.BaseClassType") } });

            // The folder is posted to falcon/objects as XML. If the response carries no Object,
            // reading its Handle throws, and ClientCall returns that as an error result.
            var response = await PostAsync<ObjectCreateRequest<Folder>, ObjectCreateResponse>($"falcon/objects", objectCreateRequest, attribs, cancellation_token).ConfigureAwait(false);

            return FlexClientResult<string>.Ok(response.Object.Handle);

        });
    }

    public void Disconnect()
    {
    }

    /// <summary>
    /// Turns menu items into display strings of the form value, a dot and a space, then label. For
    /// example, value 3 with label Red becomes "3. Red". A null list returns null rather than an
    /// empty array.
    /// </summary>
    public string[] FormatPropertyItems(List<TypeMenuItemsItem> prop_items)
    {
        if (prop_items == null)
            return null;

        return prop_items.Select((item) => item.Value + ". " + item.Label).ToArray();
    }

    /// <summary>
    /// Lists the mixins attached to one document subclass, keeping only those that define
    /// properties. It reads the document class schema once and uses that single response both to
    /// find the subclass and to supply the mixin definitions.
    /// </summary>
    public Task<FlexClientResult<List<Mixin>>> GetClassPropertiesAsync(string class_name, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            var classResult = await GetClasses("com.xerox.xcm.falcon.Document", cancellation_token).ConfigureAwait(false);

            if (classResult.Success)
            {
                // Takes the first Class element in the response as the document class and its
                // ClassType children as its subclasses. If no Class element is present, First
                // throws, and ClientCall turns that into an error result.
                var allClasses = classResult.Value.Items.Where(x => x is Library.Models.Class).Cast<Library.Models.Class>().First().Items.Where(x => (x is Library.Models.ClassType)).Cast<Library.Models.ClassType>();

                // If no subclass has the requested name, First throws, so an unknown class_name
                // ends as an error result rather than an empty list.
                var currentClass = allClasses.Where(x => x.Name == class_name).First();

                // Only the mixin names are kept here, and they are matched against full Mixin
                // definitions found elsewhere in the same response.
                var classMixins = currentClass.Mixins.Select(x => x.Name).ToList();

                // A mixin is returned only if it appears in the subclass's list and has a non-null
                // Properties collection. Mixins named by the class but absent from the response
                // are silently left out.
                return FlexClientResult<List<Mixin>>.Ok(classResult.Value.Items.Where(x => x is Library.Models.Mixin).Cast<Library.Models.Mixin>()
                                    .Where(x => x?.Properties != null).Where(x => classMixins.Contains(x.Name)).ToList());
            }
            else
            {
                // A failed schema fetch is passed on with its error or cancel state, re-typed for
                // this method's result.
                return classResult.AsType<List<Mixin>>();
            }
        });
    }

    /// <summary>
    /// Lists the direct children of a folder. When browsing_files is false, the result is narrowed
    /// to folders only.
    /// </summary>
    public Task<FlexClientResult<List<FoundObject>>> GetFolderChildrenAsync(string folder_handle, bool browsing_files = true, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            // The children response can hold several kinds of item; only FoundObjects groups are
            // kept, and each group is enumerated as a sequence of objects.
            var children = (await GetAsync<Found>($"object/{folder_handle}/falcon/children", cancellation_token).ConfigureAwait(false)).Items.Where(x => x is FoundObjects).Cast<FoundObjects>();

            // Null groups are skipped and the remaining groups are flattened into one list, in
            // server order.
            var results = children?.Where(x => x != null).SelectMany(x => x)?.ToList();

            // Folders are recognised by their class string, not by the deserialized model type.
            if (!browsing_files)
                results = results.Where(x => x.Class == "com.xerox.xcm.falcon.Folder").ToList();

            return FlexClientResult<List<FoundObject>>.Ok(results);
        });
    }

    /// <summary>
    /// Returns the names of the subclasses under the document class, read from the same schema
    /// shape that GetClassPropertiesAsync relies on.
    /// </summary>
    public Task<FlexClientResult<List<string>>> GetDocumentClassesAsync(CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            var classResult = await GetClasses("com.xerox.xcm.falcon.Document", cancellation_token).ConfigureAwait(false);

            if (classResult.Success)
            {
                // As in GetClassPropertiesAsync, this throws when the response has no Class
                // element, and the result is then an error.
                return FlexClientResult<List<string>>.Ok(classResult.Value.Items.Where(x => x is Library.Models.Class).Cast<Library.Models.Class>().First().Items.Where(x => (x is Library.Models.ClassType)).Cast<Library.Models.ClassType>().Select(x => x.Name).ToList());
            }
            else
            {
                return classResult.AsType<List<string>>();
            }
        });
    }

    /// <summary>
    /// Scans the whole schema for properties that have a fixed menu of values. It reports each one
    /// as the class name and the property name joined by " || ".
    /// </summary>
    public Task<FlexClientResult<List<string>>> GetMenuPropertiesFromSchemaAsync(CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            // A null class id makes GetClasses fetch every class instead of one.
            var classResult = await GetClasses(null, cancellation_token).ConfigureAwait(false);

            if (classResult.Success)
            {
                var classes = classResult.Value.Items.Where(x => x is Library.Models.Class).Cast<Library.Models.Class>();

                var result = new List<string>();

                foreach (var item in classes)
                {
                    // A property counts when its type lists at least one menu item; a null type or
                    // null menu item list is skipped by the null-conditional chain.
                    foreach (var prop in item.Items.Where(x => x is Library.Models.Property).Cast<Library.Models.Property>()
                        .Where(x => x.Type?.MenuItems?.Count() > 0))
                    {
                        _logger?.LogInformation($"Property {prop.Name} has {prop.Type.MenuItems.Count()} menu items");
                        // For example, class A with a menu property B gives the entry "A || B". A
                        // property shared by several classes appears once per class.
                        result.Add($"{item.Name} || {prop.Name}");
                    }
                }
                return FlexClientResult<List<string>>.Ok(result);
            }
            else
            {
                return classResult.AsType<List<string>>();
            }
        });
    }

    /// <summary>
    /// With a null or empty class_id, this fetches the full schema from falcon/schema/classes;
    /// otherwise it fetches the single class from falcon/schema/class/{class_id}. The id is
    /// inserted into the path without escaping.
    /// </summary>
    public Task<FlexClientResult<Library.Models.Classes>> GetClasses(string class_id = null, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            Library.Models.Classes classes = null;
            if (string.IsNullOrEmpty(class_id))
            {
                classes = await GetAsync<Library.Models.Classes>($"falcon/schema/classes", cancellation_token).ConfigureAwait(false);

            }
            else
            {
                classes = await GetAsync<Library.Models.Classes>($"falcon/schema/class/{class_id}", cancellation_token).ConfigureAwait(false);
            }

            return FlexClientResult<Library.Models.Classes>.Ok(classes);
        });
    }

    /// <summary>
    /// Fetches the root folder description from falcon/root and returns it as deserialized, with no
    /// filtering.
    /// </summary>
    public Task<FlexClientResult<RootFolder>> GetRootInfoAsync(CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            return FlexClientResult<RootFolder>.Ok(await GetAsync<RootFolder>($"falcon/root", cancellation_token).ConfigureAwait(false));
        });
    }

    /// <summary>
    /// Loads the properties of one object and returns the first object in the response as T.
    /// </summary>
    public Task<FlexClientResult<T>> GetObjectInfoAsync<T>(string handle, CancellationToken cancellation_token = default)
        where T : FoundObject
    {
        return ClientCall(async () =>
        {
            // If the response has no objects, First throws, so a missing handle ends as an error
            // result.
            var response = (await GetAsync<Found>($"object/{handle}/falcon/properties", cancellation_token).ConfigureAwait(false)).Items.Where(x => x is FoundObjects).Cast<FoundObjects>()
                                                        ?.Where(x => x != null).SelectMany(x => x)?.First();

            // If the object's model type is not T, for example a folder requested as a Document,
            // the cast throws InvalidCastException and ClientCall turns it into an error result.
            return FlexClientResult<T>.Ok((T)response);
        });
    }

    /// <summary>
    /// Finds the allowed menu values for one property of a document subclass, by going through
    /// GetClassPropertiesAsync.
    /// </summary>
    public Task<FlexClientResult<List<TypeMenuItemsItem>>> GetPropertyMenuItemsAsync(string class_name, string property_name, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            var classPropertiesResult = await GetClassPropertiesAsync(class_name, cancellation_token).ConfigureAwait(false);

            // Properties from all of the class's mixins are merged, and the first one with a
            // matching name wins. No match makes First throw, which becomes an error result.
            var property = classPropertiesResult.Value.ToList().SelectMany(x => x.Properties).ToList().Where(x => x.Name == property_name).First();

            return FlexClientResult<List<TypeMenuItemsItem>>.Ok(property?.Type?.MenuItems?.ToList());
        });
    }

    /// <summary>
    /// Lists the stored versions of a file. Objects of other model types in the version response
    /// are dropped.
    /// </summary>
    public Task<FlexClientResult<List<PriraTor.Connectors.DocuShare.Flex.Library.Models.Version>>> GetVersionsAsync(string file_id, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            var results = (await GetAsync<Found>($"object/{file_id}/falcon/version", cancellation_token).ConfigureAwait(false)).Items.Where(x => x is FoundObjects).Cast<FoundObjects>()
                                                    .SelectMany(x => x).Where(x => x is PriraTor.Connectors.DocuShare.Flex.Library.Models.Version).ToList();

            return FlexClientResult<List<PriraTor.Connectors.DocuShare.Flex.Library.Models.Version>>.Ok(results.Cast<PriraTor.Connectors.DocuShare.Flex.Library.Models.Version>().ToList());
        });
    }

    /// <summary>
    /// Strips leading and trailing asterisks and turns null into an empty string. For example,
    /// *pdf* becomes pdf; inner asterisks are kept.
    /// </summary>
    private static string TrimWildcards(string input_value)
    {
        return input_value?.Trim('*') ?? string.Empty;
    }

    /// <summary>
    /// Maps one user-facing search parameter to a condition on a schema field. A null parameter or
    /// a search type not listed here gives null, which every caller filters out before building the
    /// query.
    /// </summary>
    private BaseSearchCondition MakeSearchCondition(SearchParameter search_param)
    {
        if (search_param != null)
        {
            switch (search_param.SearchType)
            {
                case SearchTypes.CreatedTime:
                    // Created time must match exactly, because Eq is used on a UTC timestamp
                    // rounded to whole seconds. Any wildcard asterisks are removed before parsing.
                    return SearchCondition.Make<Eq>("com.xerox.xcm.elf.BaseProps/create_date", FormatDateTimeIso8601(TrimWildcards(search_param.Term)));
                case SearchTypes.Custom:
                    // Custom searches pass the caller's property path and term straight through
                    // without any conversion.
                    return SearchCondition.Make<Eq>(search_param.Property, search_param.Term);
                case SearchTypes.FileName:
                    return SearchCondition.Make<Eq>("com.xerox.xcm.elf.ContentBearing/filename", search_param.Term);
                case SearchTypes.FileType:
                    // The term is treated as a file extension and turned into a MIME type, because
                    // the server stores the type, not the extension.
                    return SearchCondition.Make<Eq>("com.xerox.xcm.elf.ContentBearing/mimetype", MimeTypeMapper.Instance.QueryMimeType(TrimWildcards(search_param.Term)));
                case SearchTypes.Keywords:
                    return SearchCondition.Make<Eq>("com.xerox.xcm.elf.Displayable/keywords", search_param.Term);
                case SearchTypes.ModifiedTime:
                    // Unlike created time, modified time uses Ge, so it matches anything modified
                    // at or after the given moment.
                    return SearchCondition.Make<Ge>("com.xerox.xcm.elf.BaseProps/modified_date", FormatDateTimeIso8601(TrimWildcards(search_param.Term)));
                case SearchTypes.Owner:
                    return SearchCondition.Make<Eq>("com.xerox.xcm.elf.Owned/owner", search_param.Term);
                case SearchTypes.Summary:
                    return SearchCondition.Make<Eq>("com.xerox.xcm.elf.Displayable/summary", search_param.Term);
                case SearchTypes.Title:
                    return SearchCondition.Make<Eq>("com.xerox.xcm.elf.Displayable/title", search_param.Term);
            }
        }

        // Reached for a null parameter and for any search type without a case above.
        return null;
    }

    /// <summary>
    /// Converts a free-form date string to a UTC timestamp text. DateTime.Parse uses the current
    /// culture, so the accepted formats and day/month order depend on the machine's settings.
    /// </summary>
    private static string FormatDateTimeIso8601(string date_string)
    {
        try
        {
            var date_result = DateTime.Parse(date_string);
            // A value parsed without an offset is treated as local time. For example, 10:00 parsed
            // in a UTC+2 zone becomes 08:00 UTC on the same day.
            var date_utc = date_result.ToUniversalTime();
            // After ToUniversalTime, the K specifier writes Z, so the result looks like
            // yyyy-MM-ddTHH:mm:ssZ with no fractional seconds.
            return date_utc.ToString("yyyy-MM-ddTHH:mm:ssK");
        }
        catch (Exception ex)
        {
            // Any parse failure is rethrown with the offending text. Inside a search this surfaces
            // as an error result through ClientCall.
            throw new Exception("Unable to parse date string: " + date_string, ex);
        }
    }

    /// <summary>
    /// Searches for folders that are not in the trash, optionally limited to the subtree under
    /// root, and combines the built-in conditions with the caller's conditions using AND.
    /// </summary>
    public Task<FlexClientResult<List<Models.Folder>>> SearchFoldersAsync(List<SearchParameter> search_params, string root = "", int max_items = 200, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            Scope scope = null;
            // Limiting to a root means matching any object that has root among its ancestors at
            // any depth, not just direct children.
            if (!string.IsNullOrEmpty(root))
            {
                scope = new Scope()
                {
                    AllLevels = true,
                    FieldName = "com.xerox.xcm.elf.ReferenceRule/ancestor",
                    Value = root
                };
            }

            // This sequence is lazy: MakeSearchCondition runs only when AddRange enumerates it
            // after the query is built. A bad date term therefore throws at that point, and a null
            // search_params list throws as well.
            var conditions = search_params.Select(x => MakeSearchCondition(x)).Where(x => x != null);

            // The base AND always excludes objects carrying the trash mixin and requires the
            // folder class. Caller conditions are appended to the same AND, so they can only
            // narrow the result further.
            var query = new SearchQuery()
            {
                Scope = scope,
                Select = new Select()
                {
                    ApplicationName = "falcon.Search.AdvancedSearch",
                    PreferenceName = "AdvancedSearch"
                },
                Where = new Where()
                {
                    Item = new And()
                    {
                        Conditions = new List<BaseSearchCondition>()
                        {
                            new Ne()
                            {
                                FieldName = "mixinName",
                                Value = "com.xerox.xcm.falcon.Trash"
                            },
                            new Eq()
                            {
                                FieldName = "className",
                                Value = "com.xerox.xcm.falcon.Folder"
                            }
                        }
                    }
                },
                Offset = "0"
            };

            (query.Where.Item as And).Conditions.AddRange(conditions);

            // Posted to falcon/search/database with no serializer overrides. The FoundObjects
            // groups in the answer are flattened in server order.
            var response = (await PostAsync<SearchQuery, Found>("falcon/search/database", query, null, cancellation_token).ConfigureAwait(false)).Items.Where(x => x is FoundObjects).Cast<FoundObjects>()
                                    ?.Where(x => x != null).SelectMany(x => x);

            // Only items deserialized as Folder models are kept; other model types in the response
            // are dropped.
            return FlexClientResult<List<Models.Folder>>.Ok(response?.Where(x => x is Models.Folder).Cast<Models.Folder>().ToList());
        });
    }

    /// <summary>
    /// Same query shape as SearchFoldersAsync, except that the class condition requires the
    /// document class and the result keeps only Document models.
    /// </summary>
    public Task<FlexClientResult<List<Document>>> SearchDocumentsAsync(List<SearchParameter> search_params, string root = "", int max_items = 200, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            Scope scope = null;
            if (!string.IsNullOrEmpty(root))
            {
                scope = new Scope()
                {
                    AllLevels = true,
                    FieldName = "com.xerox.xcm.elf.ReferenceRule/ancestor",
                    Value = root
                };
            }

            var conditions = search_params.Select(x => MakeSearchCondition(x)).Where(x => x != null);

            var query = new SearchQuery()
            {
                Scope = scope,
                Select = new Select()
                {
                    ApplicationName = "falcon.Search.AdvancedSearch",
                    PreferenceName = "AdvancedSearch"
                },
                Where = new Where()
                {
                    Item = new And()
                    {
                        Conditions = new List<BaseSearchCondition>()
                        {
                            new Ne()
                            {
                                FieldName = "mixinName",
                                Value = "com.xerox.xcm.falcon.Trash"
                            },
                            new Eq()
                            {
                                FieldName = "className",
                                Value = "com.xerox.xcm.falcon.Document"
                            }
                        }
                    }
                },
                Offset = "0"
            };

            (query.Where.Item as And).Conditions.AddRange(conditions);

            var response = (await PostAsync<SearchQuery, Found>("falcon/search/database", query, null, cancellation_token).ConfigureAwait(false)).Items.Where(x => x is FoundObjects).Cast<FoundObjects>()
                                    ?.Where(x => x != null).SelectMany(x => x);

            return FlexClientResult<List<Document>>.Ok(response?.Where(x => x is Document).Cast<Document>().ToList());
        });
    }

    /// <summary>
    /// Same as the two searches above, but either class may match, and the flattened objects come
    /// back without filtering by model type.
    /// </summary>
    public Task<FlexClientResult<List<FoundObject>>> SearchForFoldersOrDocumentsAsync(List<SearchParameter> search_params, string root = "", int max_items = 200, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            Scope scope = null;
            if (!string.IsNullOrEmpty(root))
            {
                scope = new Scope()
                {
                    AllLevels = true,
                    FieldName = "com.xerox.xcm.elf.ReferenceRule/ancestor",
                    Value = root
                };
            }

            var conditions = search_params.Select(x => MakeSearchCondition(x)).Where(x => x != null);

            var query = new SearchQuery()
            {
                Scope = scope,
                Select = new Select()
                {
                    ApplicationName = "falcon.Search.AdvancedSearch",
                    PreferenceName = "AdvancedSearch"
                },
                Where = new Where()
                {
                    Item = new And()
                    {
                        Conditions = new List<BaseSearchCondition>()
                        {
                            new Ne()
                            {
                                // The OR sits inside the top-level AND, so the trash exclusion and
                                // the caller's conditions still apply to both classes.
                                FieldName = "mixinName",
                                Value = "com.xerox.xcm.falcon.Trash"
                            },
                            new Or()
                            {
                                Conditions = new List<BaseSearchCondition>()
                                {
                                    new Eq()
                                    {
                                        FieldName = "className",
                                        Value = "com.xerox.xcm.falcon.Folder"
                                    },
                                    new Eq()
                                    {
                                        FieldName = "className",
                                        Value = "com.xerox.xcm.falcon.Document"
                                    }
                                }
                            }
                        }
                    }
                },
                Offset = "0"
            };

            (query.Where.Item as And).Conditions.AddRange(conditions);

            // Unlike the folder and document searches, this applies no type filter, so callers
            // receive whatever models the server returned.
            var response = (await PostAsync<SearchQuery, Found>("falcon/search/database", query, null, cancellation_token).ConfigureAwait(false)).Items.Where(x => x is FoundObjects).Cast<FoundObjects>()
                                    ?.Where(x => x != null).SelectMany(x => x).ToList();

            return FlexClientResult<List<FoundObject>>.Ok(response);
        });
    }

    /// <summary>
    /// User search has no root scope, since users are not placed in folders. It reuses the same
    /// trash exclusion and caller conditions.
    /// </summary>
    public Task<FlexClientResult<List<User>>> SearchUsersAsync(List<SearchParameter> search_params, int max_items = 200, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            var conditions = search_params.Select(x => MakeSearchCondition(x)).Where(x => x != null);

            var query = new SearchQuery()
            {
                Select = new Select()
                {
                    ApplicationName = "falcon.Search.AdvancedSearch",
                    PreferenceName = "AdvancedSearch"
                },
                Where = new Where()
                {
                    Item = new And()
                    {
                        Conditions = new List<BaseSearchCondition>()
                        {
                            new Ne()
                            {
                                FieldName = "mixinName",
                                Value = "com.xerox.xcm.falcon.Trash"
                            },
                            new Eq()
                            {
                                FieldName = "className",
                                Value = "com.xerox.xcm.elf.User"
                            }
                        }
                    }
                },
                Offset = "0"
            };

            (query.Where.Item as And).Conditions.AddRange(conditions);

            // Only items deserialized as User models are returned from the flattened response.
            var response = (await PostAsync<SearchQuery, Found>("falcon/search/database", query, null, cancellation_token).ConfigureAwait(false)).Items.Where(x => x is FoundObjects).Cast<FoundObjects>()
                                            ?.Where(x => x != null).SelectMany(x => x).ToList();

            return FlexClientResult<List<User>>.Ok(response?.Where(x => x is User).Cast<User>().ToList());
        });
    }

    /// <summary>
    /// Resolves a handle to its Document metadata first, because the file name and extension come
    /// from that metadata, then delegates to the Document overload.
    /// </summary>
    public Task<FlexClientResult<string>> DownloadFileAsync(string file_id, string output_directory, bool delete_server_file = false, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            // A handle that names a non-document object fails the cast inside GetObjectInfoAsync,
            // and that failure is returned here.
            var result = await GetObjectInfoAsync<PriraTor.Connectors.DocuShare.Flex.Library.Models.Document>(file_id, cancellation_token).ConfigureAwait(false);

            if (!result.Success)
            {
                return result.AsType<string>();
            }

            return await DownloadFileAsync(result.Value, output_directory, delete_server_file, cancellation_token).ConfigureAwait(false);
        });
    }

    /// <summary>
    /// Saves one document's content into output_directory and returns the full path it was written
    /// to. It can optionally delete the server object afterwards.
    /// </summary>
    public Task<FlexClientResult<string>> DownloadFileAsync(Document file, string output_directory, bool delete_server_file = false, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            // The name on disk is the document's title plus the extension that matches its stored
            // MIME type, not the stored file name. The title is used as given, with no character
            // cleanup.
            var filename = file.Displayable.Title;
            var file_extension = MimeTypeMapper.Instance.QueryExtension(file.ContentBearing.Mimetype);

            var file_path = Path.Combine(output_directory, filename + file_extension);

            // Rejects names that would land outside output_directory, such as a title starting
            // with ../, before any file is created.
            if (!IsInsideDirectory(output_directory, file_path))
            {
                throw new InvalidOperationException("File name does not resolve to a location inside the output directory: " + filename);
            }

            // FileMode.Create truncates any existing file of the same name, so a second download
            // of the same title overwrites the first.
            using (var file_stream = new FileStream(file_path, FileMode.Create, FileAccess.ReadWrite))
            {
                using (var http_stream = await GetStreamAsync($"object/{file.Handle}/elf/content", cancellation_token).ConfigureAwait(false))
                {
                    // The copy runs through CancellationWrapper so the token can stop it, because
                    // CopyToAsync is called here without the token.
                    await CancellationWrapper(http_stream.CopyToAsync(file_stream), cancellation_token).ConfigureAwait(false);
                }
            }

            if (delete_server_file)
            {
                // Deletion happens only after the local file is complete. If the delete fails,
                // that error is returned even though the file is already on disk.
                var result = await DeleteObjectAsync(file.Handle, cancellation_token).ConfigureAwait(false);
                if (!result.Success)
                {
                    return result.AsType<string>();
                }
            }

            return FlexClientResult<string>.Ok(file_path);
        });
    }

    /// <summary>
    /// Downloads the matching files in a folder and deletes any that match only the delete
    /// patterns. It returns the local paths of the downloaded files.
    /// </summary>
    public Task<FlexClientResult<IList<string>>> DownloadFilesAsync(string folder_id, string download_matching_wildcards, string delete_matching_wildcards, string output_directory, bool delete_server_file, int file_count_limit, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            // The helper returns two handle lists: the first for download and the second for
            // deletion.
            var download_files_result = await GetDownloadFilenames(folder_id, download_matching_wildcards, delete_matching_wildcards, file_count_limit, cancellation_token).ConfigureAwait(false);

            var download_file_ids = download_files_result.Item1;
            var delete_file_ids = download_files_result.Item2;

            // An empty folder, no matches, or a failed listing all give this error rather than an
            // empty success.
            if ((download_file_ids == null || !download_file_ids.Any()) && (delete_file_ids == null || !delete_file_ids.Any()))
            {
                return FlexClientResult<IList<string>>.Error("Unable to get filenames for download or deletion");
            }

            var output_files = new List<string>();
            // Stops at the first failed download. Files already written stay on disk, but their
            // paths are not returned with the error.
            foreach (var id in download_file_ids)
            {
                var result = await DownloadFileAsync(id, output_directory, delete_server_file, cancellation_token).ConfigureAwait(false);
                if (!result.Success)
                {
                    return result.AsType<IList<string>>();
                }
                output_files.Add(result.Value);
            }

            // delete file only to those not following the delete_server_file variable
            foreach (var id in delete_file_ids.Where(x => !delete_server_file || !download_file_ids.Contains(x)))
            {
                // Deletions also stop at the first failure, and any handles after it are left on
                // the server.
                var result = await DeleteObjectAsync(id, cancellation_token).ConfigureAwait(false);
                if (!result.Success)
                {
                    return result.AsType<IList<string>>();
                }
            }

            return FlexClientResult<IList<string>>.Ok(output_files);
        });
    }

    /// <summary>
    /// Picks the documents in a folder that should be downloaded or deleted and returns their
    /// handles, not their names. Any failure, including a failed folder listing, is logged and
    /// gives (null, null).
    /// </summary>
    private async Task<(List<string>, List<string>)> GetDownloadFilenames(string folder_id, string download_matching_wildcards, string delete_matching_wildcards, int file_count_limit, CancellationToken cancellation_token = default)
    {
        var files_to_download = new List<string>();
        var files_to_delete = new List<string>();

        try
        {
            // With no download pattern, every name containing a dot is a candidate, because *.*
            // becomes .*\..*.
            if (string.IsNullOrEmpty(download_matching_wildcards))
                download_matching_wildcards = "*.*";

            // Patterns are split on "|", "||" and " || ", and empty pieces are dropped. In each
            // piece a dot becomes a literal dot and * becomes .*, so *.pdf turns into .*\.pdf.
            // Spaces around a single bar are kept as part of the pattern.
            var downloadRegexMatchArray = download_matching_wildcards.Split(new string[] { "|", "||", " || " }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Replace(".", @"\.").Replace("*", ".*")).ToArray();
            // delete_matching_wildcards is not defaulted the way the download pattern is. A null
            // value contributes no delete fragments.
            var deleteRegexMatchArray = (delete_matching_wildcards ?? string.Empty).Split(new string[] { "|", "||", " || " }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Replace(".", @"\.").Replace("*", ".*")).ToArray();

            var regexMatchAll = downloadRegexMatchArray.Concat(deleteRegexMatchArray);

            // Download and delete pieces are joined into one anchored alternation for a first,
            // case-insensitive pass. For example, *.pdf|*.tif with delete *.tmp gives
            // ^(.*\.pdf|.*\.tif|.*\.tmp)$.
            var file_regex_string = @"^(" + string.Join(@"|", regexMatchAll) + ")$";

            var file_regex = new Regex(file_regex_string, RegexOptions.IgnoreCase);

            // Folder children are listed with browsing_files true so that documents are included
            // and not only subfolders.
            var response = await GetFolderChildrenAsync(folder_id, true, cancellation_token).ConfigureAwait(false);

            if (!response.Success)
                return (null, null);

            // The regex is tested against the server's stored file name. Take applies right after
            // it, so file_count_limit caps the candidates before the in-use and wildcard checks,
            // not the final downloads. A limit of zero or less selects nothing.
            foreach (var file in response.Value.Where(x => x is Document).Cast<Document>().Where(x => file_regex.IsMatch(x.ContentBearing.Filename)).Take(file_count_limit))
            {
                // Documents modified within the last 30 seconds are skipped and are neither
                // downloaded nor deleted.
                if (!FileIsInUse(file))
                {
                    // The second pass works on a local name built from the title with invalid
                    // characters removed. When that name has no extension, the one matching the
                    // MIME type is appended, so title Report with a PDF type becomes Report.pdf.
                    var file_name = new InvalidCharacters(_logger).RemoveFromFilename(file.Displayable.Title);
                    var file_extension = MimeTypeMapper.Instance.QueryExtension(file.ContentBearing.Mimetype).TrimStart('.');

                    if (string.IsNullOrEmpty(Path.GetExtension(file_name)))
                    {
                        file_name = file_name + "." + file_extension;
                    }

                    // Download patterns are checked first, so a file matching both pattern sets
                    // goes into the download list only. Because of this, the two lists never share
                    // a handle.
                    if (new Wildcard(download_matching_wildcards).MatchesFilename(file_name, true))
                    {
                        _logger?.LogDebug($"Adding DocuShare Flex file (name: {file.Displayable.Title}, id: {file.Handle}) to download filenames");
                        files_to_download.Add(file.Handle);
                    }
                    else if (delete_matching_wildcards != null && new Wildcard(delete_matching_wildcards).MatchesFilename(file_name, true))
                    {
                        _logger?.LogDebug($"Adding DocuShare Flex file (name: {file.Displayable.Title}, id: {file.Handle}) to delete filenames");
                        files_to_delete.Add(file.Handle);
                    }
                    else
                    {
                        _logger?.LogDebug($"Not downloading or deleting DocuShare Flex file (name: {file.Displayable.Title}, id: {file.Handle})");
                    }
                }
            }

            return (files_to_download, files_to_delete);
        }
        catch (Exception ex)
        {
            // Any exception, such as a document without ContentBearing or a bad pattern, aborts
            // the whole selection. The caller then sees no handles at all.
            _logger?.LogWarning(ex, ex.ToString());
            return (null, null);
        }
    }

    /// <summary>
    /// Returns true only when file_path resolves strictly below directory; an empty or null
    /// directory means the current working directory.
    /// </summary>
    private static bool IsInsideDirectory(string directory, string file_path)
    {
        var base_path = Path.GetFullPath(string.IsNullOrEmpty(directory) ? "." : directory);
        var full_path = Path.GetFullPath(file_path);
        // The relative path from the directory to the file decides containment. For example,
        // directory out and file out/../x give ../x, which is rejected, while out/a.pdf gives
        // a.pdf, which is accepted.
        var relative = Path.GetRelativePath(base_path, full_path);

        // "." means the path is the directory itself, and a leading ".." means it leaves the
        // directory. A rooted result means the file is on another drive or root.
        return relative != "."
            && relative != ".."
            && !relative.StartsWith(".." + Path.DirectorySeparatorChar)
            && !relative.StartsWith(".." + Path.AltDirectorySeparatorChar)
            && !Path.IsPathRooted(relative);
    }

    /// <summary>
    /// Treats a document as still being written when it was modified within the last 30 seconds of
    /// local time. For example, a document modified 10 seconds ago is in use, while one modified 31
    /// seconds ago is not.
    /// </summary>
    private bool FileIsInUse(PriraTor.Connectors.DocuShare.Flex.Library.Models.Document file)
    {
        return file.BaseProps.ModifiedDate > DateTime.Now.AddSeconds(-30d);
    }

    /// <summary>
    /// Uploads a local file as a new document and returns the new handle. Metadata from file is
    /// used when given; otherwise a bare document of the standard type is built.
    /// </summary>
    public Task<FlexClientResult<string>> UploadFileAsync(string file_path, string upload_folder_id, PriraTor.Connectors.DocuShare.Flex.Library.Models.Document file = null, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            // The local extension without its dot drives both the MIME type and the uploaded name.
            var file_extension = Path.GetExtension(file_path).TrimStart('.');

            // The uploaded name is the title plus the local extension when a title exists, so
            // title Report with a.pdf gives Report.pdf. Without a title, the local file name is
            // used.
            string file_name = null;
            if (!string.IsNullOrEmpty(file?.Displayable?.Title))
            {
                file_name = file?.Displayable?.Title + "." + file_extension;
            }
            else
            {
                file_name = Path.GetFileName(file_path);
            }

            var mime_type = MimeTypeMapper.Instance.QueryMimeType(file_extension);

            // A null file is replaced by a new document. Existing Displayable and ContentBearing
            // values on file are kept as they are and not overwritten.
            file = file ?? new Document() { BaseClassType = new BaseClassType() { ClassType = FlexConstants.FLEX_DOCUMENT_TYPE } };
            file.Displayable = file.Displayable ?? new Displayable() { Title = file_name };
            file.ContentBearing = file.ContentBearing ?? new ContentBearing() { Filename = file_name };
            // Without an upload folder id, any Containable already on file is left as it is.
            if (!string.IsNullOrEmpty(upload_folder_id))
            {
                file.Containable = file.Containable ?? new Containable();
                file.Containable.Parent = upload_folder_id;
            }

            var objectCreateRequest = new ObjectCreateRequest<Document>()
            {
                Objects = new Document[] { file }
            };

            // These overrides give the four Document properties their qualified element names, as
            // in CreateFolderAsync, so the server reads title, parent, content details and class
            // type.
            var attribs = new XmlAttributeOverrides();
            attribs.Add(typeof(Document), "Displayable", new System.Xml.Serialization.XmlAttributes() { XmlElements = { new XmlElementAttribute("com.xerox.xcm.elf.Displayable") } });
            attribs.Add(typeof(Document), "Containable", new System.Xml.Serialization.XmlAttributes() { XmlElements = { new XmlElementAttribute("com.xerox.xcm.falcon.Containable") } });
            attribs.Add(typeof(Document), "ContentBearing", new System.Xml.Serialization.XmlAttributes() { XmlElements = { new XmlElementAttribute("com.xerox.xcm.elf.ContentBearing") } });
            attribs.Add(typeof(Document), "BaseClassType", new System.Xml.Serialization.XmlAttributes() { XmlElements = { new XmlElementAttribute("com.xerox.xcm.elf.BaseClassType") } });

            // The XML is serialized before the file is opened, so a serialization error surfaces
            // before any file handle is taken.
            var xml_request = SerializeObject(objectCreateRequest, attribs);

            using (var file_stream = new FileStream(file_path, FileMode.Open, FileAccess.Read))
            {
                // The metadata XML and the file bytes go in one multipart post, and the new
                // object's handle is returned. Placement comes from file's Containable, whose
                // parent is the upload folder id when one is given.
                var response = await PostAsync<ObjectCreateResponse>($"falcon/object", xml_request, file_name, mime_type, file_stream, cancellation_token).ConfigureAwait(false);

                return FlexClientResult<string>.Ok(response.Object.Handle);
            }
        });
    }

    /// <summary>
    /// Adds a new version of an existing file from a local file and returns the handle reported for
    /// the version. The caller supplies the uploaded name, and the MIME type comes from the local
    /// extension.
    /// </summary>
    public Task<FlexClientResult<string>> UploadFileAsNewVersionAsync(string file_path, string file_id, string file_name, string comment, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            var file_extension = Path.GetExtension(file_path).TrimStart('.');
            var mime_type = MimeTypeMapper.Instance.QueryMimeType(file_extension);

            // An empty or null comment is replaced with a fixed default description.
            var version = new PriraTor.Connectors.DocuShare.Flex.Library.Models.Version()
            {
                Versionable = new Versionable()
                {
                    VersionDescription = !string.IsNullOrEmpty(comment) ? comment : "A new version uploaded from Prirator"
                }
            };

            // Unlock releases the file's lock as part of the upload, and UpdatePreferred makes the
            // new version the preferred one.
            var request = new VersionCreateRequest()
            {
                Unlock = true,
                UpdatePreferred = true,
                Objects = new PriraTor.Connectors.DocuShare.Flex.Library.Models.Version[] { version }
            };

            // No overrides are passed, so the version request is serialized with the element names
            // declared on its models.
            var xml_request = SerializeObject(request, null);

            using (var file_stream = new FileStream(file_path, FileMode.Open, FileAccess.Read))
            {
                // Posted as multipart to the object's version path, with the version XML in the
                // request part and the bytes in the content part.
                var response = await PostAsync<VersionCreateResponse>($"object/{file_id}/falcon/version", xml_request, file_name, mime_type, file_stream, cancellation_token).ConfigureAwait(false);

                return FlexClientResult<string>.Ok(response.Handle);
            }
        });
    }

    /// <summary>
    /// Shared flow for changing an existing file in place. It downloads the current content to the
    /// temp folder, lets amend_action change that copy, and uploads the copy as a new version. The
    /// temp copy is always removed in the finally block.
    /// </summary>
    private async Task<FlexClientResult<string>> AmendReplaceFile(string file_handle, string file_path, string comment, ParamsActionAmend<FlexClientResult> amend_action, CancellationToken cancellation_token = default)
    {
        string download_path = null;

        try
        {
            // The download lands in the system temp folder under the document's title and its MIME
            // extension.
            var file_path_only = Path.GetTempPath();

            var result = await DownloadFileAsync(file_handle, file_path_only, false, cancellation_token).ConfigureAwait(false);

            if (!result.Success)
            {
                return result.AsType<string>();
            }

            download_path = result.Value;

            // The callback receives the caller's local file and the downloaded copy. Whatever is
            // in the downloaded copy afterwards is what gets uploaded.
            var amendResult = await amend_action(file_path, download_path).ConfigureAwait(false);

            if (!amendResult.Success)
            {
                return amendResult.AsType<string>();
            }

            // The metadata is read again after the change so the version's name comes from the
            // document's current title.
            var documentResult = await GetObjectInfoAsync<PriraTor.Connectors.DocuShare.Flex.Library.Models.Document>(file_handle, cancellation_token).ConfigureAwait(false);

            if (!documentResult.Success)
            {
                return documentResult.AsType<string>();
            }
            string file_name = null;
            var item = documentResult.Value;
            // The extension comes from the downloaded copy, which was named from the document's
            // MIME type. The new version therefore keeps the original type's extension even when
            // the local input differs.
            var file_extension = Path.GetExtension(download_path).TrimStart('.');
            if (!string.IsNullOrEmpty(item?.Displayable?.Title))
            {
                file_name = item?.Displayable?.Title + "." + file_extension;
            }
            else
            {
                file_name = Path.GetFileName(file_path);
            }
            // The downloaded copy, not file_path, is the file uploaded as the new version.
            var uploadResult = await UploadFileAsNewVersionAsync(download_path, file_handle, file_name, comment, cancellation_token).ConfigureAwait(false);

            return uploadResult.AsType<string>();
        }
        catch (Exception ex)
        {
            // Exceptions here are caught locally and become an error carrying only the message.
            // They are not logged, and a cancellation is not reported as a cancel result.
            return FlexClientResult<string>.Error(ex.Message);
        }
        finally
        {
            // Runs on success and failure alike, so the temp copy does not build up. If the
            // download itself failed, download_path is still null and nothing is deleted.
            if (!string.IsNullOrEmpty(download_path) && File.Exists(download_path))
            {
                _logger?.LogInformation("Deleting download file at " + download_path);
                File.Delete(download_path);
            }
        }
    }

    /// <summary>
    /// Same download-and-amend flow as AmendReplaceFile, but the changed copy is uploaded as a new
    /// document into folder_handle and the original stays as it was.
    /// </summary>
    private async Task<FlexClientResult<string>> AmendNewFile(IDocumentCombiner document_combiner, string file_handle, string file_path, string folder_handle, PriraTor.Connectors.DocuShare.Flex.Library.Models.Document new_metadata, ParamsActionAmend<FlexClientResult> amend_action, CancellationToken cancellation_token = default)
    {
        string download_path = null;

        try
        {
            var file_path_only = Path.GetTempPath();

            var result = await DownloadFileAsync(file_handle, file_path_only, false, cancellation_token).ConfigureAwait(false);
            if (!result.Success)
            {
                return result.AsType<string>();
            }

            download_path = result.Value;

            var amendResult = await amend_action(file_path, download_path).ConfigureAwait(false);

            if (!amendResult.Success)
            {
                return amendResult.AsType<string>();
            }

            // new_metadata is passed on, so its title and content details win. When it is null,
            // the upload is named after the temp copy, which is the original title plus its
            // extension.
            var uploadResult = await UploadFileAsync(download_path, folder_handle, new_metadata, cancellation_token).ConfigureAwait(false); ;

            return uploadResult.AsType<string>();
        }
        catch (Exception ex)
        {
            return FlexClientResult<string>.Error(ex.Message);
        }
        finally
        {
            if (!string.IsNullOrEmpty(download_path) && File.Exists(download_path))
            {
                _logger?.LogInformation("Deleting download file at " + download_path);
                File.Delete(download_path);
            }
        }
    }

    /// <summary>
    /// Appends the pages of the local file to a copy of an existing document and stores the result
    /// as a new document in the target folder.
    /// </summary>
    public Task<FlexClientResult<string>> AppendNewFileAsync(IDocumentCombiner tools, string file_handle, string file_path, string folder_handle, PriraTor.Connectors.DocuShare.Flex.Library.Models.Document new_metadata, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            return await AmendNewFile(tools, file_handle, file_path, folder_handle, new_metadata, (local_path, download_path) =>
            {
                // The merge writes into the downloaded copy, which is then uploaded. A false
                // return from the combiner becomes an error naming that copy.
                return Task.FromResult(tools.MergeDocuments(local_path, download_path, MergeActions.Append) ? FlexClientResult.Ok() : FlexClientResult.Error($"Failed to append pages to file - {download_path}"));

            }, cancellation_token).ConfigureAwait(false);
        });
    }

    /// <summary>
    /// Appends the local file's pages to the existing document and stores the combined file as a
    /// new version of it.
    /// </summary>
    public Task<FlexClientResult<string>> AppendReplaceFileAsync(IDocumentCombiner document_combiner, string file_handle, string file_path, string comment = null, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            return await AmendReplaceFile(file_handle, file_path, comment, (local_path, download_path) =>
            {
                return Task.FromResult(document_combiner.MergeDocuments(local_path, download_path, MergeActions.Append) ? FlexClientResult.Ok() : FlexClientResult.Error($"Failed to append pages to file - {download_path}"));

            }, cancellation_token).ConfigureAwait(false);
        });
    }

    /// <summary>
    /// Puts the local file's pages before those of an existing document's copy and stores the
    /// result as a new document in the target folder.
    /// </summary>
    public Task<FlexClientResult<string>> PrependNewFileAsync(IDocumentCombiner document_combiner, string file_handle, string file_path, string folder_handle, PriraTor.Connectors.DocuShare.Flex.Library.Models.Document new_metadata, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            return await AmendNewFile(document_combiner, file_handle, file_path, folder_handle, new_metadata, (local_path, download_path) =>
            {
                return Task.FromResult(document_combiner.MergeDocuments(local_path, download_path, MergeActions.Prepend) ? FlexClientResult.Ok() : FlexClientResult.Error($"Failed to prepend pages to file - {download_path}"));

            }, cancellation_token).ConfigureAwait(false);
        });
    }

    /// <summary>
    /// Puts the local file's pages before the existing document's pages and stores the result as a
    /// new version of it.
    /// </summary>
    public Task<FlexClientResult<string>> PrependReplaceFileAsync(IDocumentCombiner document_combiner, string file_handle, string file_path, string comment = null, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            return await AmendReplaceFile(file_handle, file_path, comment, (local_path, download_path) =>
            {
                return Task.FromResult(document_combiner.MergeDocuments(local_path, download_path, MergeActions.Prepend) ? FlexClientResult.Ok() : FlexClientResult.Error($"Failed to prepend pages to file - {download_path}"));

            }, cancellation_token).ConfigureAwait(false);
        });
    }

    /// <summary>
    /// Replaces a file's content with the local file as a new version. The content comes entirely
    /// from the local file, while the name still comes from the document's title and original
    /// extension.
    /// </summary>
    public Task<FlexClientResult<string>> ReplaceFileAsync(string file_handle, string file_path, string comment = null, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            return await AmendReplaceFile(file_handle, file_path, comment, (local_path, download_path) =>
            {
                try
                {
                    // Overwrites the downloaded copy with the local file, so the shared upload
                    // step sends the local bytes. A copy failure becomes an error result and the
                    // temp copy is still removed.
                    File.Copy(local_path, download_path, true);
                    return Task.FromResult(FlexClientResult.Ok());
                }
                catch (Exception ex)
                {
                    return Task.FromResult(FlexClientResult.Error(ex.Message));
                }

            }, cancellation_token).ConfigureAwait(false);
        });
    }

    /// <summary>
    /// Deletes several objects with one request. Each id is trimmed and the ids are joined with
    /// commas, so ["a ", " b"] becomes objects/a,b/falcon. The response content is ignored.
    /// </summary>
    public Task<FlexClientResult> DeleteObjectsAsync(List<string> object_ids, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            var allObjectIds = string.Join(",", object_ids.Select(x => x.Trim()));

            // Success means only that the delete request completed without an exception; the
            // per-object outcome in the response is not examined.
            await DeleteAsync<Found>($"objects/{allObjectIds}/falcon", cancellation_token: cancellation_token).ConfigureAwait(false);
            return FlexClientResult.Ok();
        });
    }


    /// <summary>
    /// Single-object form of DeleteObjectsAsync, using the same path shape with one untrimmed id.
    /// </summary>
    public Task<FlexClientResult> DeleteObjectAsync(string object_id, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            await DeleteAsync<Found>($"objects/{object_id}/falcon", cancellation_token: cancellation_token).ConfigureAwait(false);
            return FlexClientResult.Ok();
        });
    }

    /// <summary>
    /// Changes an object's title. The object is read first because the rename payload must carry
    /// its class and handle along with the new title.
    /// </summary>
    public Task<FlexClientResult> RenameObjectAsync(string new_name, string object_id, CancellationToken cancellation_token = default)
    {
        return ClientCall(async () =>
        {
            // A failed lookup, such as an unknown handle, is returned before any rename request is
            // sent.
            var result = await GetObjectInfoAsync<FoundObject>(object_id, cancellation_token).ConfigureAwait(false);
            if (!result.Success)
            {
                return result.AsType<FoundObject>();
            }

            // Only the title is set in Displayable, so the request carries no other display
            // properties.
            var payload = new ObjectRenameRequestPayload()
            {
                Class = result.Value.Class,
                Handle = result.Value.Handle,
                Displayable = new Displayable()
                {
                    Title = new_name
                }
            };

            var renameRequest = new ObjectRenameRequest()
            {
                Objects = new ObjectRenameRequestPayload[] { payload }
            };

            // The rename is posted to falcon/properties and the returned object is discarded.
            // Success means only that the post did not throw.
            await PostAsync<ObjectRenameRequest, FoundObject>($"falcon/properties", renameRequest, cancellation_token: cancellation_token).ConfigureAwait(false);

            return FlexClientResult.Ok();
        });
    }
}
