// The ECM REST API client's resource calls, written from 156's callers. Paths: api/{resources}/{id}[/{part}];
// "expand" names the related objects to send in full; a document's content goes as multipart form data.
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using PriraTor.ObjectiveEcmApi.Models;
using PriraTor.ObjectiveEcmApi.Models.Options;
using PriraTor.ObjectiveEcmApi.Models.Requests;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using PriraTor.ObjectiveEcmApi.Params;

namespace PriraTor.ObjectiveEcmApi;

public partial class EcmHttpClient
{
    /// <summary>
    /// Escapes the id so it stays one path segment, e.g. "a/b c" becomes "a%2Fb%20c". A null id
    /// throws ArgumentNullException before any request is built.
    /// </summary>
    private static string Id(string id) => Uri.EscapeDataString(id ?? throw new ArgumentNullException(nameof(id)));

    /// <summary>
    /// Null options or a null Expand list give null, and GetAsync then sends no expand parameter
    /// because Query drops null values.
    /// </summary>
    private static ExpandOptions Expanding(GetResourceOptions options) => options?.Expand == null ? null : new ExpandOptions(options.Expand);

    /// <summary>
    /// true becomes "true" (bool.ToString gives "True", hence the lowercasing) and null stays null,
    /// so Query leaves that parameter out.
    /// </summary>
    private static string Flag(bool? value) => value?.ToString().ToLowerInvariant();

    // Objects of any type.
    public Task<ResponseRef> GetObjectByIdAsync(string id, GetResourceOptions options = null)
        => GetAsync<ResponseRef>($"api/objects/{Id(id)}", Expanding(options));

    /// <summary>
    /// A fixed path, so no id needs escaping.
    /// </summary>
    public Task<ResponseUser> GetCurrentUserAsync(ExpandOptions expand = null)
        => GetAsync<ResponseUser>("api/users/me", expand);

    public Task<ResponseFolder> GetFoldersByIdAsync(string id, ExpandOptions expand = null)
        => GetAsync<ResponseFolder>($"api/folders/{Id(id)}", expand);

    /// <summary>
    /// Reads the children as one plain list with no page or size parameters; GetFolderChildren
    /// pages the same path instead.
    /// </summary>
    public Task<List<ResponseFolderItem>> GetFoldersChildrenByIdAsync(string id, ExpandOptions expand = null)
        => GetAsync<List<ResponseFolderItem>>($"api/folders/{Id(id)}/children", expand);

    /// <summary>
    /// Pages the children from page 0 with page_size items each; PagesAsync decides when to stop.
    /// </summary>
    public IAsyncEnumerable<IPageResult<IList<ResponseRef>>> GetFolderChildren(string id, int page_size = 50)
        => PagesAsync<ResponseRef>($"api/folders/{Id(id)}/children", page_size);

    /// <summary>
    /// Same paging as GetFolderChildren, under api/files.
    /// </summary>
    public IAsyncEnumerable<IPageResult<IList<ResponseRef>>> GetFileChildren(string id, int page_size = 50)
        => PagesAsync<ResponseRef>($"api/files/{Id(id)}/children", page_size);

    /// <summary>One range of a container's children.</summary>
    public async Task<List<ResponseRef>> ListResourcesByParentIdAsync(ListResourcesOptions options, PageRange range)
    {
        // Null values drop out of the query. E.g. ParentId "x", ContainersFirst true, no sort and
        // a range starting at 0 with Count 20 give
        // api/objects/x/children?containersFirst=true&start=0&size=20. Here the range is an offset
        // and a count, not the page number PagesAsync sends. A null ParentId throws from Id.
        var path = Query($"api/objects/{Id(options.ParentId)}/children",
            ("containersFirst", Flag(options.ContainersFirst)), ("sortBy", options.SortBy), ("sortDirection", options.SortDirection),
            ("start", range.StartIndex.ToString()), ("size", range.Count.ToString()));

        // A blank response body makes SendAsync return null, so this returns null rather than an
        // empty list.
        return (await SendAsync<ResponseList<ResponseRef>>(HttpMethod.Get, path).ConfigureAwait(false))?.Content;
    }

    /// <summary>
    /// The create calls send the request object as camel-case JSON with null members left out (see
    /// JsonSettings) and parse the created resource from the response.
    /// </summary>
    public Task<ResponseFolder> PostFoldersAsync(RequestFolder request) => SendAsync<ResponseFolder>(HttpMethod.Post, "api/folders", request);

    public Task<ResponseFile> PostFilesAsync(RequestFile request) => SendAsync<ResponseFile>(HttpMethod.Post, "api/files", request);

    public Task<ResponseAlias> PostAliasesAsync(RequestAlias request) => SendAsync<ResponseAlias>(HttpMethod.Post, "api/aliases", request);

    /// <summary>
    /// SendAsync&lt;object&gt; parses any response body, and the value is dropped.
    /// </summary>
    public Task PutAliasesNameByIdAsync(string id, RequestRename request) => SendAsync<object>(HttpMethod.Put, $"api/aliases/{Id(id)}/name", request);

    public Task<ResponseWorkflow> PostWorkflowSlipsAsync(RequestSlip request) => SendAsync<ResponseWorkflow>(HttpMethod.Post, "api/workflowslips", request);

    /// <summary>
    /// Null options send no filters. A blank body or a null Content gives an empty list, never
    /// null.
    /// </summary>
    public async Task<List<ResponseWorkflow>> GetWorkflowsAsync(GetWorkflowsOptions options)
        => (await SendAsync<ResponseList<ResponseWorkflow>>(HttpMethod.Get,
               Query("api/workflows", ("caseObjectType", options?.CaseObjectType), ("hasPublished", Flag(options?.HasPublished)))).ConfigureAwait(false))?.Content ?? new();

    // Electronic objects and documents.
    public Task<ResponseElectronicObject> GetElectronicobjectsByIdAsync(string id, ExpandOptions expand = null)
        => GetAsync<ResponseElectronicObject>($"api/electronicobjects/{Id(id)}", expand);

    public Task<ResponseElectronicObject> PostElectronicobjectsAsync(RequestElectronicObject request)
        => SendAsync<ResponseElectronicObject>(HttpMethod.Post, "api/electronicobjects", request);

    /// <summary>
    /// merge is a plain bool here, so the merge parameter is always sent.
    /// </summary>
    public Task UpdateElectronicObjectCatalogueValuesAsync(string id, bool merge, IList<RequestCatalogue> catalogues)
        => PutFieldsAsync("electronicobjects", id, merge, catalogues);

    public Task<ResponseEDocument> GetDocumentsByIdAsync(string id, ExpandOptions expand = null)
        => GetAsync<ResponseEDocument>($"api/documents/{Id(id)}", expand);

    /// <summary>
    /// Same endpoint as GetDocumentsByIdAsync; the expand list comes from the options object.
    /// </summary>
    public Task<ResponseEDocument> GetDocument(string id, GetDocumentOptions options)
        => GetAsync<ResponseEDocument>($"api/documents/{Id(id)}", Expanding(options));

    public Task<ResponseDocumentVersion> GetDocumentversionsByIdAsync(string id, ExpandOptions expand = null)
        => GetAsync<ResponseDocumentVersion>($"api/documentversions/{Id(id)}", expand);

    /// <summary>Creates a document with its first version's content (multipart: "document" JSON and "content" file).</summary>
    public Task<ResponseEDocument> CreateDocument(RequestDocument request)
        => SendMultipartAsync<ResponseEDocument>(HttpMethod.Post, "api/documents", request, request.Content, request.FileName);

    /// <summary>Checks in new content for a document as its next version.</summary>
    public Task<ResponseDocumentVersion> ReleaseDocument(string document_id, RequestDocumentRelease request)
        => SendMultipartAsync<ResponseDocumentVersion>(HttpMethod.Post, $"api/documents/{Id(document_id)}/release", request, request.Content, request.FileName);

    /// <summary>Releases a checked-out document version with its content.</summary>
    public Task<ResponseDocumentVersion> ReleaseDocumentVersion(string version_id, RequestDocumentRelease request)
        => SendMultipartAsync<ResponseDocumentVersion>(HttpMethod.Post, $"api/documentversions/{Id(version_id)}/release", request, request.Content, request.FileName);

    /// <summary>
    /// Plain JSON with no file part, unlike the multipart release calls.
    /// </summary>
    public Task<ResponseDocumentVersion> CreateDocumentVersion(RequestDocumentVersionCreate request)
        => SendAsync<ResponseDocumentVersion>(HttpMethod.Post, "api/documentversions", request);

    /// <summary>Drops a document's checked-out version.</summary>
    public Task RevertDocument(string document_id) => SendAsync<object>(HttpMethod.Post, $"api/documents/{Id(document_id)}/revert");

    /// <summary>
    /// Streams the body into destination. SendRawAsync returns once the headers arrive, and a
    /// failed status throws before anything is written. Writing starts at destination's current
    /// position, and the stream is left open for the caller.
    /// </summary>
    public async Task DownloadDocument(string document_id, Stream destination)
    {
        using var response = await SendRawAsync(() => new HttpRequestMessage(HttpMethod.Get, $"api/documents/{Id(document_id)}/content"), default).ConfigureAwait(false);
        // The using disposes the response only after the copy finishes, so the content stays
        // readable until then.
        await response.Content.CopyToAsync(destination).ConfigureAwait(false);
    }

    public Task UpdateDocumentCatalogueValues(string document_id, bool merge, IList<RequestCatalogue> catalogues)
        => PutFieldsAsync("documents", document_id, merge, catalogues);

    public Task UpdateDocumentVersionCatalogueValues(string version_id, bool merge, IList<RequestCatalogue> catalogues)
        => PutFieldsAsync("documentversions", version_id, merge, catalogues);

    /// <summary>
    /// These four put a small JSON body at a sub-path of the document and ignore any response body.
    /// </summary>
    public Task PutDocumentsNameByIdAsync(string id, RequestRename request) => SendAsync<object>(HttpMethod.Put, $"api/documents/{Id(id)}/name", request);
    public Task PutDocumentsCommentByIdAsync(string id, RequestComment request) => SendAsync<object>(HttpMethod.Put, $"api/documents/{Id(id)}/comment", request);
    public Task PutDocumentsNoteByIdAsync(string id, RequestNote request) => SendAsync<object>(HttpMethod.Put, $"api/documents/{Id(id)}/note", request);
    public Task PutDocumentsCorporatevalueByIdAsync(string id, RequestCorporateValue request) => SendAsync<object>(HttpMethod.Put, $"api/documents/{Id(id)}/corporatevalue", request);

    /// <summary>Writes a reference file (one line per object) for the objects asked for.</summary>
    public async Task GetBulkReferencesAsync(GetBulkReferencesOptions options, Stream destination, CancellationToken cancellation_token = default)
    {
        // The body is built inside the factory, so a retry after a 401 gets a new request message
        // and new content.
        using var response = await SendRawAsync(() => new HttpRequestMessage(HttpMethod.Post, "api/bulkreferences")
        {
            Content = new StringContent(JsonConvert.SerializeObject(options, JsonSettings), System.Text.Encoding.UTF8, "application/json")
        }, cancellation_token).ConfigureAwait(false);

        // The same token also cancels the copy.
        await response.Content.CopyToAsync(destination, cancellation_token).ConfigureAwait(false);
    }

    // Definitions, catalogues and fields.
    public Task<ResponseObjectType> GetTypeDefinition(string id, GetDefinitionOptions options = null)
        => GetAsync<ResponseObjectType>($"api/definitions/{Id(id)}", Expanding(options));

    /// <summary>
    /// Same endpoint as GetTypeDefinition.
    /// </summary>
    public Task<ResponseObjectType> GetDefinitionsByIdAsync(string id, ExpandOptions expand = null)
        => GetAsync<ResponseObjectType>($"api/definitions/{Id(id)}", expand);

    /// <summary>Every catalogue a type definition's objects can hold, its own and inherited.</summary>
    public Task<List<ResponseCatalogue>> GetDefinitionsAllcataloguesByIdAsync(string id, ExpandOptions expand = null)
        => GetAsync<List<ResponseCatalogue>>($"api/definitions/{Id(id)}/allcatalogues", expand);

    /// <summary>
    /// Lists become comma-joined values, e.g. Category ["a","b"] gives category=a%2Cb after
    /// escaping. PagesAsync then adds page and size with &amp; because the path already holds a ?.
    /// </summary>
    public IAsyncEnumerable<IPageResult<IList<ResponseObjectType>>> ListTypeDefinitions(ListTypeDefinitionsOptions options, int page_size = 50)
        => PagesAsync<ResponseObjectType>(Query("api/definitions",
            ("category", options?.Category == null ? null : string.Join(",", options.Category)), ("rootType", options?.RootType),
            ("rootTypesOnly", Flag(options?.RootTypesOnly)), ("searchable", Flag(options?.Searchable)), ("subTypesAllowed", Flag(options?.SubTypesAllowed))), page_size);

    public Task<ResponseCatalogue> GetCatalogue(string id, GetCatalogueOptions options)
        => GetAsync<ResponseCatalogue>($"api/catalogues/{Id(id)}", Expanding(options));

    /// <summary>
    /// Pages every catalogue with no filters.
    /// </summary>
    public IAsyncEnumerable<IPageResult<IList<ResponseCatalogue>>> ListCatalogues(int page_size = 50)
        => PagesAsync<ResponseCatalogue>("api/catalogues", page_size);

    /// <summary>
    /// The expand names are joined into a query value here rather than through ExpandOptions, and
    /// they go on every page request.
    /// </summary>
    public IAsyncEnumerable<IPageResult<IList<ResponseFieldDefinition>>> FieldDefinitions(ListFieldDefinitionsOptions options, int page_size = 50)
        => PagesAsync<ResponseFieldDefinition>(Query("api/fields",
            ("name", options?.Name), ("searchable", Flag(options?.Searchable)), ("applicableTo", options?.ApplicableTo == null ? null : string.Join(",", options.ApplicableTo)),
            ("expand", options?.Expand == null ? null : string.Join(",", options.Expand)), ("sortBy", options?.SortBy)), page_size);

    /// <summary>
    /// One unpaged request. Its Content is unwrapped, and a blank body gives an empty list.
    /// </summary>
    public async Task<List<ResponseFieldDefinition>> GetFieldsAsync(GetFieldsOptions options)
        => (await SendAsync<ResponseList<ResponseFieldDefinition>>(HttpMethod.Get, Query("api/fields", ("applicableTo", options?.ApplicableTo))).ConfigureAwait(false))?.Content ?? new();

    public Task<ResponseFieldDefinition> GetFieldsByIdAsync(string id, ExpandOptions expand = null)
        => GetAsync<ResponseFieldDefinition>($"api/fields/{Id(id)}", expand);

    /// <summary>
    /// Null options list every operator. Each page request repeats typeId and sortBy.
    /// </summary>
    public IAsyncEnumerable<IPageResult<IList<Operator>>> ListSearchOperators(ListSearchOperatorsOptions options, int page_size = 50)
        => PagesAsync<Operator>(Query("api/searchoperators", ("typeId", options?.TypeId), ("sortBy", options?.SortBy)), page_size);

    // The catalogue values of each kind of object.
    private Task<List<ResponseCatalogueValue>> GetFieldsAsync(string resources, string id)
        => GetAsync<List<ResponseCatalogueValue>>($"api/{resources}/{Id(id)}/fields");

    /// <summary>Sets catalogue values; with merge the fields not named keep their values.</summary>
    private Task PutFieldsAsync(string resources, string id, bool? merge, IList<RequestCatalogue> catalogues)
        => SendAsync<object>(HttpMethod.Put, Query($"api/{resources}/{Id(id)}/fields", ("merge", Flag(merge))), catalogues ?? new List<RequestCatalogue>());

    /// <summary>
    /// Each getter reads api/{resources}/{id}/fields through the private GetFieldsAsync and differs
    /// only in the resource segment.
    /// </summary>
    public Task<List<ResponseCatalogueValue>> GetDocumentsFieldsByIdAsync(string id) => GetFieldsAsync("documents", id);
    public Task<List<ResponseCatalogueValue>> GetDocumentversionsFieldsByIdAsync(string id) => GetFieldsAsync("documentversions", id);
    public Task<List<ResponseCatalogueValue>> GetFilepartsFieldsByIdAsync(string id) => GetFieldsAsync("fileparts", id);
    public Task<List<ResponseCatalogueValue>> GetFilesFieldsByIdAsync(string id) => GetFieldsAsync("files", id);
    public Task<List<ResponseCatalogueValue>> GetFoldersFieldsByIdAsync(string id) => GetFieldsAsync("folders", id);
    public Task<List<ResponseCatalogueValue>> GetGroupsFieldsByIdAsync(string id) => GetFieldsAsync("groups", id);
    public Task<List<ResponseCatalogueValue>> GetInternetlinksFieldsByIdAsync(string id) => GetFieldsAsync("internetlinks", id);
    public Task<List<ResponseCatalogueValue>> GetKeywordlibrariesFieldsByIdAsync(string id) => GetFieldsAsync("keywordlibraries", id);
    public Task<List<ResponseCatalogueValue>> GetKeywordsFieldsByIdAsync(string id) => GetFieldsAsync("keywords", id);
    public Task<List<ResponseCatalogueValue>> GetLocationsFieldsByIdAsync(string id) => GetFieldsAsync("locations", id);
    public Task<List<ResponseCatalogueValue>> GetPhysicalcontainersFieldsByIdAsync(string id) => GetFieldsAsync("physicalcontainers", id);
    public Task<List<ResponseCatalogueValue>> GetPhysicaldocumentsFieldsByIdAsync(string id) => GetFieldsAsync("physicaldocuments", id);
    public Task<List<ResponseCatalogueValue>> GetPhysicalobjectsFieldsByIdAsync(string id) => GetFieldsAsync("physicalobjects", id);
    public Task<List<ResponseCatalogueValue>> GetReportsFieldsByIdAsync(string id) => GetFieldsAsync("reports", id);
    public Task<List<ResponseCatalogueValue>> GetRepositoriesFieldsByIdAsync(string id) => GetFieldsAsync("repositories", id);
    public Task<List<ResponseCatalogueValue>> GetUsersFieldsByIdAsync(string id) => GetFieldsAsync("users", id);
    public Task<List<ResponseCatalogueValue>> GetWorkflowsFieldsByIdAsync(string id) => GetFieldsAsync("workflows", id);

    /// <summary>
    /// A null merge sends no merge parameter. Null catalogues become an empty list because
    /// SendAsync attaches no body when the body is null, so the server still gets [] rather than an
    /// empty request.
    /// </summary>
    public Task PutDocumentsFieldsByIdAsync(string id, bool? merge, IList<RequestCatalogue> catalogues) => PutFieldsAsync("documents", id, merge, catalogues);
    public Task PutDocumentversionsFieldsByIdAsync(string id, bool? merge, IList<RequestCatalogue> catalogues) => PutFieldsAsync("documentversions", id, merge, catalogues);
    public Task PutFilepartsFieldsByIdAsync(string id, bool? merge, IList<RequestCatalogue> catalogues) => PutFieldsAsync("fileparts", id, merge, catalogues);
    public Task PutFilesFieldsByIdAsync(string id, bool? merge, IList<RequestCatalogue> catalogues) => PutFieldsAsync("files", id, merge, catalogues);
    public Task PutFoldersFieldsByIdAsync(string id, bool? merge, IList<RequestCatalogue> catalogues) => PutFieldsAsync("folders", id, merge, catalogues);
    public Task PutGroupsFieldsByIdAsync(string id, bool? merge, IList<RequestCatalogue> catalogues) => PutFieldsAsync("groups", id, merge, catalogues);
    public Task PutInternetlinksFieldsByIdAsync(string id, bool? merge, IList<RequestCatalogue> catalogues) => PutFieldsAsync("internetlinks", id, merge, catalogues);
    public Task PutKeywordlibrariesFieldsByIdAsync(string id, bool? merge, IList<RequestCatalogue> catalogues) => PutFieldsAsync("keywordlibraries", id, merge, catalogues);
    public Task PutKeywordsFieldsByIdAsync(string id, bool? merge, IList<RequestCatalogue> catalogues) => PutFieldsAsync("keywords", id, merge, catalogues);
    public Task PutLocationsFieldsByIdAsync(string id, bool? merge, IList<RequestCatalogue> catalogues) => PutFieldsAsync("locations", id, merge, catalogues);
    public Task PutPhysicalcontainersFieldsByIdAsync(string id, bool? merge, IList<RequestCatalogue> catalogues) => PutFieldsAsync("physicalcontainers", id, merge, catalogues);
    public Task PutPhysicaldocumentsFieldsByIdAsync(string id, bool? merge, IList<RequestCatalogue> catalogues) => PutFieldsAsync("physicaldocuments", id, merge, catalogues);
    public Task PutPhysicalobjectsFieldsByIdAsync(string id, bool? merge, IList<RequestCatalogue> catalogues) => PutFieldsAsync("physicalobjects", id, merge, catalogues);
    public Task PutReportsFieldsByIdAsync(string id, bool? merge, IList<RequestCatalogue> catalogues) => PutFieldsAsync("reports", id, merge, catalogues);
    public Task PutRepositoriesFieldsByIdAsync(string id, bool? merge, IList<RequestCatalogue> catalogues) => PutFieldsAsync("repositories", id, merge, catalogues);
    public Task PutUsersFieldsByIdAsync(string id, bool? merge, IList<RequestCatalogue> catalogues) => PutFieldsAsync("users", id, merge, catalogues);
    public Task PutWorkflowsFieldsByIdAsync(string id, bool? merge, IList<RequestCatalogue> catalogues) => PutFieldsAsync("workflows", id, merge, catalogues);

    // Groups and keywords, through request builders.
    public ResourceSet<ResponseGroup, GroupRequest> Groups => new(this, "api/groups", (c, p) => new GroupRequest(c, p));
    /// <summary>
    /// Each access builds a new set holding only the client, base path and factory, so nothing
    /// carries over between accesses. E.g. KeywordLibraries["lib"].Root.RequestPaginated() pages
    /// api/keywordlibraries/lib/root.
    /// </summary>
    public ResourceSet<ResponseKeywordLibrary, KeywordLibraryRequest> KeywordLibraries => new(this, "api/keywordlibraries", (c, p) => new KeywordLibraryRequest(c, p));
    public ResourceSet<ResponseKeyword, KeywordRequest> Keywords => new(this, "api/keywords", (c, p) => new KeywordRequest(c, p));

    /// <summary>
    /// The form is built inside the factory so SendRawAsync can rebuild it for its retry after a
    /// 401. The response is read as SendAsync reads it: a blank body gives default(T).
    /// </summary>
    private async Task<T> SendMultipartAsync<T>(HttpMethod method, string path, object metadata, Stream content, string file_name)
    {
        using var response = await SendRawAsync(() =>
        {
            // The metadata uses the same serializer settings as plain JSON bodies, so null members
            // are left out.
            var form = new MultipartFormDataContent
            {
                { new StringContent(JsonConvert.SerializeObject(metadata, JsonSettings), System.Text.Encoding.UTF8, "application/json"), "document" }
            };

            // With no stream, the form carries only the metadata part.
            if (content != null)
            {
                if (content.CanSeek)
                {
                    // Rewinding sends the whole stream every time the form is built, including the
                    // rebuild after a 401 and a stream the caller has already read to its end.
                    content.Position = 0;
                }

                var file = new StreamContent(new NonClosingStream(content));
                // The file part is sent as raw bytes whatever the file type.
                file.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                // The name falls back to "content", so the part always has a file name in its
                // Content-Disposition header.
                form.Add(file, "content", file_name ?? "content");
            }

            return new HttpRequestMessage(method, path) { Content = form };
        }, default).ConfigureAwait(false);

        var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        return string.IsNullOrWhiteSpace(json) ? default : JsonConvert.DeserializeObject<T>(json, JsonSettings);
    }

    /// <summary>Keeps the caller's stream open when the request content is disposed.</summary>
    private sealed class NonClosingStream(Stream inner) : Stream
    {
        /// <summary>
        /// Reads, seeks, Length and Position all pass to the inner stream, so the rewind above
        /// works through the wrapper. Dispose is not overridden, so disposing the wrapper runs only
        /// the base Stream cleanup and never reaches inner.
        /// </summary>
        public override bool CanRead => inner.CanRead;
        public override bool CanSeek => inner.CanSeek;
        /// <summary>
        /// Writing is refused because the wrapper only serves as upload content.
        /// </summary>
        public override bool CanWrite => false;
        public override long Length => inner.Length;
        public override long Position { get => inner.Position; set => inner.Position = value; }
        /// <summary>
        /// Nothing is ever written, so there is nothing to flush.
        /// </summary>
        public override void Flush() { }
        public override int Read(byte[] buffer, int offset, int count) => inner.Read(buffer, offset, count);
        public override long Seek(long offset, SeekOrigin origin) => inner.Seek(offset, origin);
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    }
}

/// <summary>A collection of resources: every item page by page, or one item by id.</summary>
public class ResourceSet<TItem, TRequest>
{
    private readonly EcmHttpClient _client;
    private readonly string _path;
    /// <summary>
    /// Builds the request object for one item from the client and the item's escaped path. This
    /// lets one ResourceSet type serve groups, keyword libraries and keywords.
    /// </summary>
    private readonly Func<EcmHttpClient, string, TRequest> _item;

    internal ResourceSet(EcmHttpClient client, string path, Func<EcmHttpClient, string, TRequest> item)
    {
        _client = client;
        _path = path;
        _item = item;
    }

    /// <summary>
    /// E.g. Groups["a b"] gives a GroupRequest for api/groups/a%20b, and a null id throws from
    /// Uri.EscapeDataString. Nothing is sent until GetAsync or a listing is used.
    /// </summary>
    public TRequest this[string id] => _item(_client, $"{_path}/{Uri.EscapeDataString(id)}");

    /// <summary>
    /// Pages the whole collection from page 0 through PagesAsync.
    /// </summary>
    public IAsyncEnumerable<IPageResult<IList<TItem>>> RequestPaginated(int pageSize = 50) => _client.PagesAsync<TItem>(_path, pageSize);
}

/// <summary>A listing under one resource (a group's members, a keyword's narrower keywords).</summary>
public class ListRequest<TItem>
{
    private readonly EcmHttpClient _client;
    private readonly string _path;

    internal ListRequest(EcmHttpClient client, string path)
    {
        _client = client;
        _path = path;
    }

    /// <summary>
    /// Same paging, over the sub-path this listing was built with.
    /// </summary>
    public IAsyncEnumerable<IPageResult<IList<TItem>>> RequestPaginated(int pageSize = 50) => _client.PagesAsync<TItem>(_path, pageSize);
}

/// <summary>One resource, with the related objects to expand.</summary>
public class ItemRequest<TItem, TSelf> where TSelf : ItemRequest<TItem, TSelf>
{
    protected readonly EcmHttpClient Client;
    /// <summary>
    /// Protected so derived requests can build sub-paths such as /members from the item path.
    /// </summary>
    protected readonly string Path;
    /// <summary>
    /// Null until Expand is called, then sent with every GetAsync on this instance.
    /// </summary>
    private string[] _expand;

    internal ItemRequest(EcmHttpClient client, string path)
    {
        Client = client;
        Path = path;
    }

    /// <summary>
    /// Replaces any earlier list rather than adding to it, and returns this instance typed as the
    /// derived request so calls chain, e.g. Keywords["k"].Expand("x").GetAsync().
    /// </summary>
    public TSelf Expand(params string[] fields)
    {
        _expand = fields;
        // The cast holds because each derived class names itself as TSelf.
        return (TSelf) this;
    }

    public Task<TItem> GetAsync(CancellationToken cancellation_token = default)
        => Client.GetAsync<TItem>(Path, _expand == null ? null : new ExpandOptions(_expand), cancellation_token);
}

public class GroupRequest : ItemRequest<ResponseGroup, GroupRequest>
{
    internal GroupRequest(EcmHttpClient client, string path) : base(client, path) { }

    /// <summary>
    /// E.g. Groups["g"].Members pages api/groups/g/members.
    /// </summary>
    public ListRequest<ResponseGroup> Members => new(Client, Path + "/members");
}

public class KeywordLibraryRequest : ItemRequest<ResponseKeywordLibrary, KeywordLibraryRequest>
{
    internal KeywordLibraryRequest(EcmHttpClient client, string path) : base(client, path) { }

    /// <summary>The library's top keywords.</summary>
    public ListRequest<ResponseKeyword> Root => new(Client, Path + "/root");
}

public class KeywordRequest : ItemRequest<ResponseKeyword, KeywordRequest>
{
    internal KeywordRequest(EcmHttpClient client, string path) : base(client, path) { }

    /// <summary>
    /// Keeps the escaped keyword path and adds /narrower.
    /// </summary>
    public ListRequest<ResponseKeyword> Narrower => new(Client, Path + "/narrower");
}
