// Stand-in for the Microsoft Graph SDK v4 request builders and requests (Microsoft.Graph 4.x) that 107/136/137
// call: each builder adds its URL segment, each request sends its JSON over the client (see Core.cs).
using System.Net.Http.Headers;
using System.Text.Json;

namespace Microsoft.Graph
{
    #region generic requests
    /// <summary>
    /// Each builder holds only the URL built so far. Its properties and indexers return new
    /// builders with one more path segment, and Request() ends the chain in a request object. That
    /// object's GetAsync, UpdateAsync, DeleteAsync, AddAsync, PostAsync or PutAsync sets the HTTP
    /// method and sends through BaseRequest. Select, Filter, Top and similar methods replace one
    /// query option and return the same request, so calls can be chained. A collection page carries
    /// a request of the same type built from the answer's next link.
    /// </summary>
    public interface IEntityRequest<TEntity, TSelf> : IBaseRequest where TSelf : class
    {
        TSelf Select(string value);
        TSelf Expand(string value);
        Task<TEntity> GetAsync(CancellationToken cancellationToken = default);
        Task<TEntity> UpdateAsync(TEntity entity, CancellationToken cancellationToken = default);
        Task DeleteAsync(CancellationToken cancellationToken = default);
    }

    public class EntityRequest<TEntity, TSelf> : BaseRequest, IEntityRequest<TEntity, TSelf> where TSelf : class
    {
        public EntityRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options) : base(requestUrl, client, options) { }

        public TSelf Select(string value) { SetQueryOption("$select", value); return this as TSelf; }
        public TSelf Expand(string value) { SetQueryOption("$expand", value); return this as TSelf; }

        public Task<TEntity> GetAsync(CancellationToken cancellationToken = default)
        {
            Method = "GET";
            return SendAsync<TEntity>(null, cancellationToken);
        }

        public Task<TEntity> UpdateAsync(TEntity entity, CancellationToken cancellationToken = default)
        {
            Method = "PATCH";
            return SendAsync<TEntity>(entity, cancellationToken);
        }

        public Task DeleteAsync(CancellationToken cancellationToken = default)
        {
            Method = "DELETE";
            return SendAsync(null, cancellationToken);
        }
    }

    public interface ICollectionRequest<TItem, TPage, TSelf> : IBaseRequest where TSelf : class
    {
        TSelf Select(string value);
        TSelf Expand(string value);
        TSelf Filter(string value);
        TSelf Top(int value);
        TSelf Skip(int value);
        TSelf OrderBy(string value);
        Task<TPage> GetAsync(CancellationToken cancellationToken = default);
        Task<TItem> AddAsync(TItem item, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// A collection GET: the answer's "value" array becomes the page, its other members the page's AdditionalData
    /// (JsonElement values) and "@odata.nextLink" a request of the same kind for the next page.
    /// </summary>
    public class CollectionRequest<TItem, TPage, TSelf, TPageImpl> : BaseRequest, ICollectionRequest<TItem, TPage, TSelf>
        where TSelf : class
        where TPageImpl : PagedCollection<TItem, TSelf>, TPage, new()
    {
        public CollectionRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options) : base(requestUrl, client, options) { }

        public TSelf Select(string value) { SetQueryOption("$select", value); return this as TSelf; }
        public TSelf Expand(string value) { SetQueryOption("$expand", value); return this as TSelf; }
        public TSelf Filter(string value) { SetQueryOption("$filter", value); return this as TSelf; }
        public TSelf Top(int value) { SetQueryOption("$top", value.ToString()); return this as TSelf; }
        public TSelf Skip(int value) { SetQueryOption("$skip", value.ToString()); return this as TSelf; }
        public TSelf OrderBy(string value) { SetQueryOption("$orderby", value); return this as TSelf; }

        public async Task<TPage> GetAsync(CancellationToken cancellationToken = default)
        {
            Method = "GET";
            var json = await SendAsync<JsonElement>(null, cancellationToken).ConfigureAwait(false);
            var page = new TPageImpl();
            if (json.ValueKind != JsonValueKind.Object) return page;
            foreach (var property in json.EnumerateObject())
            {
                if (property.Name == "value")
                {
                    foreach (var item in property.Value.EnumerateArray())
                        page.Add(item.Deserialize<TItem>(GraphJson.Options));
                }
                else if (property.Name == "@odata.nextLink")
                {
                    page.NextPageRequest = (TSelf)Activator.CreateInstance(GetType(), property.Value.GetString(), Client, null);
                }
                else
                {
                    page.AdditionalData[property.Name] = property.Value.Clone();
                }
            }
            return page;
        }

        public Task<TItem> AddAsync(TItem item, CancellationToken cancellationToken = default)
        {
            Method = "POST";
            return SendAsync<TItem>(item, cancellationToken);
        }
    }

    /// <summary>A POST action (move, create upload session) answering one entity.</summary>
    public class ActionRequest<TResult> : BaseRequest
    {
        private readonly object _body;

        public ActionRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options, object body) : base(requestUrl, client, options)
        {
            _body = body;
            Method = "POST";
        }

        public Task<TResult> PostAsync(CancellationToken cancellationToken = default) => SendAsync<TResult>(_body, cancellationToken);
    }

    /// <summary>The raw content of an item ($value / content).</summary>
    public class ContentRequest : BaseRequest
    {
        public ContentRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options) : base(requestUrl, client, options) { }

        public Task<Stream> GetAsync(CancellationToken cancellationToken = default, HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead)
        {
            Method = "GET";
            return SendStreamRequestAsync(null, cancellationToken, completionOption);
        }

        public Task<T> PutAsync<T>(Stream content, CancellationToken cancellationToken = default, HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead)
        {
            Method = "PUT";
            ContentType = "application/octet-stream";
            return SendAsync<T>(content, cancellationToken, completionOption);
        }
    }
    #endregion

    #region service client
    public class GraphServiceClient : BaseClient
    {
        public GraphServiceClient(IAuthenticationProvider authenticationProvider, IHttpProvider httpProvider = null)
            : this(null, authenticationProvider, httpProvider) { }

        public GraphServiceClient(string baseUrl, IAuthenticationProvider authenticationProvider, IHttpProvider httpProvider = null)
            : base(baseUrl, authenticationProvider, httpProvider) { }

        public IUserRequestBuilder Me => new UserRequestBuilder(BaseUrl + "/me", this);
        public GraphServiceUsersCollectionRequestBuilder Users => new(BaseUrl + "/users", this);
        public GraphServiceSitesCollectionRequestBuilder Sites => new(BaseUrl + "/sites", this);
        public GraphServiceServicePrincipalsCollectionRequestBuilder ServicePrincipals => new(BaseUrl + "/servicePrincipals", this);
    }

    public class GraphServiceUsersCollectionRequestBuilder : BaseRequestBuilder
    {
        public GraphServiceUsersCollectionRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) { }
        public IUserRequestBuilder this[string id] => new UserRequestBuilder(AppendSegmentToRequestUrl(id), Client);
        public IGraphServiceUsersCollectionRequest Request(IEnumerable<Option> options = null) => new GraphServiceUsersCollectionRequest(RequestUrl, Client, options);
    }

    public interface IGraphServiceUsersCollectionRequest : ICollectionRequest<User, IGraphServiceUsersCollectionPage, IGraphServiceUsersCollectionRequest> { }
    public class GraphServiceUsersCollectionRequest : CollectionRequest<User, IGraphServiceUsersCollectionPage, IGraphServiceUsersCollectionRequest, GraphServiceUsersCollectionPage>, IGraphServiceUsersCollectionRequest
    {
        public GraphServiceUsersCollectionRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options) : base(requestUrl, client, options) { }
    }
    public interface IGraphServiceUsersCollectionPage : ICollectionPage<User> { IGraphServiceUsersCollectionRequest NextPageRequest { get; } }
    public class GraphServiceUsersCollectionPage : PagedCollection<User, IGraphServiceUsersCollectionRequest>, IGraphServiceUsersCollectionPage { }

    public class GraphServiceSitesCollectionRequestBuilder : BaseRequestBuilder
    {
        public GraphServiceSitesCollectionRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) { }
        public SiteRequestBuilder this[string id] => new(AppendSegmentToRequestUrl(id), Client);
    }

    public class SiteRequestBuilder : BaseRequestBuilder
    {
        public SiteRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) { }
        public ISiteRequest Request(IEnumerable<Option> options = null) => new SiteRequest(RequestUrl, Client, options);
    }
    public interface ISiteRequest : IEntityRequest<Site, ISiteRequest> { }
    public class SiteRequest : EntityRequest<Site, ISiteRequest>, ISiteRequest
    {
        public SiteRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options) : base(requestUrl, client, options) { }
    }

    public class GraphServiceServicePrincipalsCollectionRequestBuilder : BaseRequestBuilder
    {
        public GraphServiceServicePrincipalsCollectionRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) { }
        public ServicePrincipalRequestBuilder this[string id] => new(AppendSegmentToRequestUrl(id), Client);
    }

    public class ServicePrincipalRequestBuilder : BaseRequestBuilder
    {
        public ServicePrincipalRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) { }
        public IServicePrincipalRequest Request(IEnumerable<Option> options = null) => new ServicePrincipalRequest(RequestUrl, Client, options);
    }
    public interface IServicePrincipalRequest : IEntityRequest<ServicePrincipal, IServicePrincipalRequest> { }
    public class ServicePrincipalRequest : EntityRequest<ServicePrincipal, IServicePrincipalRequest>, IServicePrincipalRequest
    {
        public ServicePrincipalRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options) : base(requestUrl, client, options) { }
    }
    #endregion

    #region users
    public interface IUserRequestBuilder : IBaseRequestBuilder
    {
        IUserRequest Request(IEnumerable<Option> options = null);
        IDriveRequestBuilder Drive { get; }
        UserDrivesCollectionRequestBuilder Drives { get; }
        UserMailFoldersCollectionRequestBuilder MailFolders { get; }
        UserMessagesCollectionRequestBuilder Messages { get; }
    }

    public class UserRequestBuilder : BaseRequestBuilder, IUserRequestBuilder
    {
        public UserRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) { }
        public IUserRequest Request(IEnumerable<Option> options = null) => new UserRequest(RequestUrl, Client, options);
        public IDriveRequestBuilder Drive => new DriveRequestBuilder(AppendSegmentToRequestUrl("drive"), Client);
        public UserDrivesCollectionRequestBuilder Drives => new(AppendSegmentToRequestUrl("drives"), Client);
        public UserMailFoldersCollectionRequestBuilder MailFolders => new(AppendSegmentToRequestUrl("mailFolders"), Client);
        public UserMessagesCollectionRequestBuilder Messages => new(AppendSegmentToRequestUrl("messages"), Client);
    }

    public interface IUserRequest : IEntityRequest<User, IUserRequest> { }
    public class UserRequest : EntityRequest<User, IUserRequest>, IUserRequest
    {
        public UserRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options) : base(requestUrl, client, options) { }
    }

    public class UserDrivesCollectionRequestBuilder : BaseRequestBuilder
    {
        public UserDrivesCollectionRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) { }
        public IDriveRequestBuilder this[string id] => new DriveRequestBuilder(AppendSegmentToRequestUrl(id), Client);
        public IUserDrivesCollectionRequest Request(IEnumerable<Option> options = null) => new UserDrivesCollectionRequest(RequestUrl, Client, options);
    }
    public interface IUserDrivesCollectionRequest : ICollectionRequest<Drive, IUserDrivesCollectionPage, IUserDrivesCollectionRequest> { }
    public class UserDrivesCollectionRequest : CollectionRequest<Drive, IUserDrivesCollectionPage, IUserDrivesCollectionRequest, UserDrivesCollectionPage>, IUserDrivesCollectionRequest
    {
        public UserDrivesCollectionRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options) : base(requestUrl, client, options) { }
    }
    public interface IUserDrivesCollectionPage : ICollectionPage<Drive> { IUserDrivesCollectionRequest NextPageRequest { get; } }
    public class UserDrivesCollectionPage : PagedCollection<Drive, IUserDrivesCollectionRequest>, IUserDrivesCollectionPage { }
    #endregion

    #region drives
    public interface IDriveRequestBuilder : IBaseRequestBuilder
    {
        IDriveRequest Request(IEnumerable<Option> options = null);
        IDriveItemRequestBuilder Root { get; }
        DriveItemsCollectionRequestBuilder Items { get; }
    }

    public class DriveRequestBuilder : BaseRequestBuilder, IDriveRequestBuilder
    {
        public DriveRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) { }
        public IDriveRequest Request(IEnumerable<Option> options = null) => new DriveRequest(RequestUrl, Client, options);
        public IDriveItemRequestBuilder Root => new DriveItemRequestBuilder(AppendSegmentToRequestUrl("root"), Client);
        public DriveItemsCollectionRequestBuilder Items => new(AppendSegmentToRequestUrl("items"), Client);
    }
    public interface IDriveRequest : IEntityRequest<Drive, IDriveRequest> { }
    public class DriveRequest : EntityRequest<Drive, IDriveRequest>, IDriveRequest
    {
        public DriveRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options) : base(requestUrl, client, options) { }
    }

    public class DriveItemsCollectionRequestBuilder : BaseRequestBuilder
    {
        public DriveItemsCollectionRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) { }
        public IDriveItemRequestBuilder this[string id] => new DriveItemRequestBuilder(AppendSegmentToRequestUrl(id), Client);
    }

    public interface IDriveItemRequestBuilder : IBaseRequestBuilder
    {
        IDriveItemRequest Request(IEnumerable<Option> options = null);
        DriveItemChildrenCollectionRequestBuilder Children { get; }
        DriveItemContentRequestBuilder Content { get; }
        DriveItemSearchRequestBuilder Search(string q = null);
        IDriveItemRequestBuilder ItemWithPath(string path);
        DriveItemCreateUploadSessionRequestBuilder CreateUploadSession(DriveItemUploadableProperties item = null);
    }

    public class DriveItemRequestBuilder : BaseRequestBuilder, IDriveItemRequestBuilder
    {
        public DriveItemRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) { }
        public IDriveItemRequest Request(IEnumerable<Option> options = null) => new DriveItemRequest(RequestUrl, Client, options);
        public DriveItemChildrenCollectionRequestBuilder Children => new(AppendSegmentToRequestUrl("children"), Client);
        public DriveItemContentRequestBuilder Content => new(AppendSegmentToRequestUrl("content"), Client);

        /// <summary>The search function: .../search(q='term'), quotes doubled.</summary>
        public DriveItemSearchRequestBuilder Search(string q = null) =>
            new(AppendSegmentToRequestUrl("search(q='" + Uri.EscapeDataString((q ?? string.Empty).Replace("'", "''")) + "')"), Client);

        /// <summary>An item addressed by its path below this one: ...:/path:</summary>
        public IDriveItemRequestBuilder ItemWithPath(string path) =>
            new DriveItemRequestBuilder(RequestUrl + ":/" + string.Join("/", path.TrimStart('/').Split('/').Select(Uri.EscapeDataString)) + ":", Client);

        public DriveItemCreateUploadSessionRequestBuilder CreateUploadSession(DriveItemUploadableProperties item = null) =>
            new(AppendSegmentToRequestUrl("createUploadSession"), Client, item);
    }
    public interface IDriveItemRequest : IEntityRequest<DriveItem, IDriveItemRequest> { }
    public class DriveItemRequest : EntityRequest<DriveItem, IDriveItemRequest>, IDriveItemRequest
    {
        public DriveItemRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options) : base(requestUrl, client, options) { }
    }

    public class DriveItemChildrenCollectionRequestBuilder : BaseRequestBuilder
    {
        public DriveItemChildrenCollectionRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) { }
        public IDriveItemChildrenCollectionRequest Request(IEnumerable<Option> options = null) => new DriveItemChildrenCollectionRequest(RequestUrl, Client, options);
    }
    public interface IDriveItemChildrenCollectionRequest : ICollectionRequest<DriveItem, IDriveItemChildrenCollectionPage, IDriveItemChildrenCollectionRequest> { }
    public class DriveItemChildrenCollectionRequest : CollectionRequest<DriveItem, IDriveItemChildrenCollectionPage, IDriveItemChildrenCollectionRequest, DriveItemChildrenCollectionPage>, IDriveItemChildrenCollectionRequest
    {
        public DriveItemChildrenCollectionRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options) : base(requestUrl, client, options) { }
    }
    public interface IDriveItemChildrenCollectionPage : ICollectionPage<DriveItem> { IDriveItemChildrenCollectionRequest NextPageRequest { get; } }
    public class DriveItemChildrenCollectionPage : PagedCollection<DriveItem, IDriveItemChildrenCollectionRequest>, IDriveItemChildrenCollectionPage { }

    public class DriveItemSearchRequestBuilder : BaseRequestBuilder
    {
        public DriveItemSearchRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) { }
        public IDriveItemSearchRequest Request(IEnumerable<Option> options = null) => new DriveItemSearchRequest(RequestUrl, Client, options);
    }
    public interface IDriveItemSearchRequest : ICollectionRequest<DriveItem, IDriveItemSearchCollectionPage, IDriveItemSearchRequest> { }
    public class DriveItemSearchRequest : CollectionRequest<DriveItem, IDriveItemSearchCollectionPage, IDriveItemSearchRequest, DriveItemSearchCollectionPage>, IDriveItemSearchRequest
    {
        public DriveItemSearchRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options) : base(requestUrl, client, options) { }
    }
    public interface IDriveItemSearchCollectionPage : ICollectionPage<DriveItem> { IDriveItemSearchRequest NextPageRequest { get; } }
    public class DriveItemSearchCollectionPage : PagedCollection<DriveItem, IDriveItemSearchRequest>, IDriveItemSearchCollectionPage { }

    public class DriveItemContentRequestBuilder : BaseRequestBuilder
    {
        public DriveItemContentRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) { }
        public IDriveItemContentRequest Request(IEnumerable<Option> options = null) => new DriveItemContentRequest(RequestUrl, Client, options);
    }
    public interface IDriveItemContentRequest : IBaseRequest
    {
        Task<Stream> GetAsync(CancellationToken cancellationToken = default, HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead);
        Task<T> PutAsync<T>(Stream content, CancellationToken cancellationToken = default, HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead);
    }
    public class DriveItemContentRequest : ContentRequest, IDriveItemContentRequest
    {
        public DriveItemContentRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options) : base(requestUrl, client, options) { }
    }

    public class DriveItemCreateUploadSessionRequestBuilder : BaseRequestBuilder
    {
        private readonly DriveItemUploadableProperties _item;

        public DriveItemCreateUploadSessionRequestBuilder(string requestUrl, IBaseClient client, DriveItemUploadableProperties item) : base(requestUrl, client)
        {
            _item = item;
        }

        public ActionRequest<UploadSession> Request(IEnumerable<Option> options = null) =>
            new(RequestUrl, Client, options, new Dictionary<string, object> { ["item"] = _item ?? new DriveItemUploadableProperties() });
    }
    #endregion

    #region mail
    public class UserMailFoldersCollectionRequestBuilder : BaseRequestBuilder
    {
        public UserMailFoldersCollectionRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) { }
        public MailFolderRequestBuilder this[string id] => new(AppendSegmentToRequestUrl(id), Client);
        public IUserMailFoldersCollectionRequest Request(IEnumerable<Option> options = null) => new UserMailFoldersCollectionRequest(RequestUrl, Client, options);
    }
    public interface IUserMailFoldersCollectionRequest : ICollectionRequest<MailFolder, IUserMailFoldersCollectionPage, IUserMailFoldersCollectionRequest> { }
    public class UserMailFoldersCollectionRequest : CollectionRequest<MailFolder, IUserMailFoldersCollectionPage, IUserMailFoldersCollectionRequest, UserMailFoldersCollectionPage>, IUserMailFoldersCollectionRequest
    {
        public UserMailFoldersCollectionRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options) : base(requestUrl, client, options) { }
    }
    public interface IUserMailFoldersCollectionPage : ICollectionPage<MailFolder> { IUserMailFoldersCollectionRequest NextPageRequest { get; } }
    public class UserMailFoldersCollectionPage : PagedCollection<MailFolder, IUserMailFoldersCollectionRequest>, IUserMailFoldersCollectionPage { }

    public class MailFolderRequestBuilder : BaseRequestBuilder
    {
        public MailFolderRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) { }
        public IMailFolderRequest Request(IEnumerable<Option> options = null) => new MailFolderRequest(RequestUrl, Client, options);
        public MailFolderChildFoldersCollectionRequestBuilder ChildFolders => new(AppendSegmentToRequestUrl("childFolders"), Client);
        public MailFolderMessagesCollectionRequestBuilder Messages => new(AppendSegmentToRequestUrl("messages"), Client);
    }
    public interface IMailFolderRequest : IEntityRequest<MailFolder, IMailFolderRequest> { }
    public class MailFolderRequest : EntityRequest<MailFolder, IMailFolderRequest>, IMailFolderRequest
    {
        public MailFolderRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options) : base(requestUrl, client, options) { }
    }

    public class MailFolderChildFoldersCollectionRequestBuilder : BaseRequestBuilder
    {
        public MailFolderChildFoldersCollectionRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) { }
        public IMailFolderChildFoldersCollectionRequest Request(IEnumerable<Option> options = null) => new MailFolderChildFoldersCollectionRequest(RequestUrl, Client, options);
    }
    public interface IMailFolderChildFoldersCollectionRequest : ICollectionRequest<MailFolder, IMailFolderChildFoldersCollectionPage, IMailFolderChildFoldersCollectionRequest> { }
    public class MailFolderChildFoldersCollectionRequest : CollectionRequest<MailFolder, IMailFolderChildFoldersCollectionPage, IMailFolderChildFoldersCollectionRequest, MailFolderChildFoldersCollectionPage>, IMailFolderChildFoldersCollectionRequest
    {
        public MailFolderChildFoldersCollectionRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options) : base(requestUrl, client, options) { }
    }
    public interface IMailFolderChildFoldersCollectionPage : ICollectionPage<MailFolder> { IMailFolderChildFoldersCollectionRequest NextPageRequest { get; } }
    public class MailFolderChildFoldersCollectionPage : PagedCollection<MailFolder, IMailFolderChildFoldersCollectionRequest>, IMailFolderChildFoldersCollectionPage { }

    public class MailFolderMessagesCollectionRequestBuilder : BaseRequestBuilder
    {
        public MailFolderMessagesCollectionRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) { }
        public IMailFolderMessagesCollectionRequest Request(IEnumerable<Option> options = null) => new MailFolderMessagesCollectionRequest(RequestUrl, Client, options);
    }
    public interface IMailFolderMessagesCollectionRequest : ICollectionRequest<Message, IMailFolderMessagesCollectionPage, IMailFolderMessagesCollectionRequest> { }
    public class MailFolderMessagesCollectionRequest : CollectionRequest<Message, IMailFolderMessagesCollectionPage, IMailFolderMessagesCollectionRequest, MailFolderMessagesCollectionPage>, IMailFolderMessagesCollectionRequest
    {
        public MailFolderMessagesCollectionRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options) : base(requestUrl, client, options) { }
    }
    public interface IMailFolderMessagesCollectionPage : ICollectionPage<Message> { IMailFolderMessagesCollectionRequest NextPageRequest { get; } }
    public class MailFolderMessagesCollectionPage : PagedCollection<Message, IMailFolderMessagesCollectionRequest>, IMailFolderMessagesCollectionPage { }

    public class UserMessagesCollectionRequestBuilder : BaseRequestBuilder
    {
        public UserMessagesCollectionRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) { }
        public MessageRequestBuilder this[string id] => new(AppendSegmentToRequestUrl(id), Client);
        public IUserMessagesCollectionRequest Request(IEnumerable<Option> options = null) => new UserMessagesCollectionRequest(RequestUrl, Client, options);
    }
    public interface IUserMessagesCollectionRequest : ICollectionRequest<Message, IUserMessagesCollectionPage, IUserMessagesCollectionRequest> { }
    public class UserMessagesCollectionRequest : CollectionRequest<Message, IUserMessagesCollectionPage, IUserMessagesCollectionRequest, UserMessagesCollectionPage>, IUserMessagesCollectionRequest
    {
        public UserMessagesCollectionRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options) : base(requestUrl, client, options) { }
    }
    public interface IUserMessagesCollectionPage : ICollectionPage<Message> { IUserMessagesCollectionRequest NextPageRequest { get; } }
    public class UserMessagesCollectionPage : PagedCollection<Message, IUserMessagesCollectionRequest>, IUserMessagesCollectionPage { }

    public class MessageRequestBuilder : BaseRequestBuilder
    {
        public MessageRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) { }
        public IMessageRequest Request(IEnumerable<Option> options = null) => new MessageRequest(RequestUrl, Client, options);
        public MessageMoveRequestBuilder Move(string destinationId) => new(AppendSegmentToRequestUrl("move"), Client, destinationId);
        public MessageContentRequestBuilder Content => new(AppendSegmentToRequestUrl("$value"), Client);
        public MessageAttachmentsCollectionRequestBuilder Attachments => new(AppendSegmentToRequestUrl("attachments"), Client);
    }
    public interface IMessageRequest : IEntityRequest<Message, IMessageRequest> { }
    public class MessageRequest : EntityRequest<Message, IMessageRequest>, IMessageRequest
    {
        public MessageRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options) : base(requestUrl, client, options) { }
    }

    public class MessageMoveRequestBuilder : BaseRequestBuilder
    {
        private readonly string _destinationId;

        public MessageMoveRequestBuilder(string requestUrl, IBaseClient client, string destinationId) : base(requestUrl, client)
        {
            _destinationId = destinationId;
        }

        public ActionRequest<Message> Request(IEnumerable<Option> options = null) =>
            new(RequestUrl, Client, options, new Dictionary<string, object> { ["destinationId"] = _destinationId });
    }

    public class MessageContentRequestBuilder : BaseRequestBuilder
    {
        public MessageContentRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) { }
        public ContentRequest Request(IEnumerable<Option> options = null) => new(RequestUrl, Client, options);
    }

    public class MessageAttachmentsCollectionRequestBuilder : BaseRequestBuilder
    {
        public MessageAttachmentsCollectionRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) { }
        public AttachmentRequestBuilder this[string id] => new(AppendSegmentToRequestUrl(id), Client);
        public IMessageAttachmentsCollectionRequest Request(IEnumerable<Option> options = null) => new MessageAttachmentsCollectionRequest(RequestUrl, Client, options);
    }
    public interface IMessageAttachmentsCollectionRequest : ICollectionRequest<Attachment, IMessageAttachmentsCollectionPage, IMessageAttachmentsCollectionRequest> { }
    public class MessageAttachmentsCollectionRequest : CollectionRequest<Attachment, IMessageAttachmentsCollectionPage, IMessageAttachmentsCollectionRequest, MessageAttachmentsCollectionPage>, IMessageAttachmentsCollectionRequest
    {
        public MessageAttachmentsCollectionRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options) : base(requestUrl, client, options) { }
    }
    public interface IMessageAttachmentsCollectionPage : ICollectionPage<Attachment> { IMessageAttachmentsCollectionRequest NextPageRequest { get; } }
    public class MessageAttachmentsCollectionPage : PagedCollection<Attachment, IMessageAttachmentsCollectionRequest>, IMessageAttachmentsCollectionPage { }

    public class AttachmentRequestBuilder : BaseRequestBuilder
    {
        public AttachmentRequestBuilder(string requestUrl, IBaseClient client) : base(requestUrl, client) { }
        public IAttachmentRequest Request(IEnumerable<Option> options = null) => new AttachmentRequest(RequestUrl, Client, options);
    }
    public interface IAttachmentRequest : IEntityRequest<Attachment, IAttachmentRequest> { }
    public class AttachmentRequest : EntityRequest<Attachment, IAttachmentRequest>, IAttachmentRequest
    {
        public AttachmentRequest(string requestUrl, IBaseClient client, IEnumerable<Option> options) : base(requestUrl, client, options) { }
    }
    #endregion
}
