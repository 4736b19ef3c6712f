// Stand-in for the Google Drive API v3 client library (Google.Apis.Drive.v3, not served here): only the service,
// resources and requests that 109's Google Drive connector calls, built on the served Google.Apis core
// (ClientServiceRequest for the JSON calls, ResumableUpload for uploads, MediaDownloader for downloads), so the
// credential's interceptor and unsuccessful-response handler run as they do with the real library. The connector
// gives no base address: requests go to the Initializer's BaseUri, else to GOOGLE_DRIVE_BASE_ADDRESS (the files API
// under "files", "drives", the upload path "/upload/drive/v3/files" from the host root), else Drive's own address.
using Google.Apis.Discovery;
using Google.Apis.Download;
using Google.Apis.Requests;
using Google.Apis.Services;
using Google.Apis.Upload;
using Google.Apis.Util;
using File = Google.Apis.Drive.v3.Data.File;

namespace Google.Apis.Drive.v3
{
    public class DriveService : BaseClientService
    {
        public const string BaseAddressVariable = "GOOGLE_DRIVE_BASE_ADDRESS";
        private const string DEFAULT_BASE_ADDRESS = "https://www.googleapis.com/drive/v3/";

        public DriveService(Initializer initializer) : base(initializer)
        {
            // Only this stub reads GOOGLE_DRIVE_BASE_ADDRESS; the real DriveService takes its
            // BaseUri from the Initializer's override, else Drive's own address, and ignores the
            // environment.
            var configured = BaseUriOverride ?? Environment.GetEnvironmentVariable(BaseAddressVariable);
            _baseUri = string.IsNullOrEmpty(configured) ? DEFAULT_BASE_ADDRESS : configured.EndsWith('/') ? configured : configured + "/";
            Files = new FilesResource(this);
            Drives = new DrivesResource(this);
        }

        private readonly string _baseUri;

        public virtual FilesResource Files { get; }
        public virtual DrivesResource Drives { get; }

        public override string Name => "drive";
        public override string BaseUri => _baseUri;
        public override string BasePath => "drive/v3/";
        public override string BatchUri => new Uri(new Uri(_baseUri), "/batch/drive/v3").ToString();
        public override string BatchPath => "batch/drive/v3";
        public override IList<string> Features => Array.Empty<string>();

        /// <summary>The OAuth scopes the connector asks for.</summary>
        public static class Scope
        {
            /// <summary>Full access to the user's files.</summary>
            public const string Drive = "https://www.googleapis.com/auth/drive";
        }
    }

    /// <summary>A request with the query parameters every Drive call takes.</summary>
    public abstract class DriveBaseServiceRequest<TResponse> : ClientServiceRequest<TResponse>
    {
        protected DriveBaseServiceRequest(IClientService service) : base(service)
        {
        }

        /// <summary>The fields of the answer the caller wants.</summary>
        [RequestParameter("fields", RequestParameterType.Query)]
        public virtual string Fields { get; set; }

        /// <summary>
        /// Only fields is declared as a query parameter, while the real base request also declares
        /// alt, key, oauth_token, prettyPrint, quotaUser, uploadType and the other standard
        /// parameters.
        /// </summary>
        protected override void InitParameters()
        {
            base.InitParameters();
            Query("fields");
        }

        protected void Query(string name) =>
            RequestParameters.Add(name, new Parameter { Name = name, IsRequired = false, ParameterType = "query" });

        protected void Path(string name) =>
            RequestParameters.Add(name, new Parameter { Name = name, IsRequired = true, ParameterType = "path" });
    }

    /// <summary>
    /// Only get, list, create, update and delete are offered; the real FilesResource also has copy,
    /// export, emptyTrash, watch and more, and its Update can also send content.
    /// </summary>
    public class FilesResource
    {
        private readonly IClientService _service;

        public FilesResource(IClientService service) => _service = service;

        public virtual GetRequest Get(string fileId) => new GetRequest(_service, fileId);

        public virtual ListRequest List() => new ListRequest(_service);

        public virtual CreateRequest Create(File body) => new CreateRequest(_service, body);

        public virtual CreateMediaUpload Create(File body, Stream stream, string contentType) =>
            new CreateMediaUpload(_service, body, stream, contentType);

        public virtual UpdateRequest Update(File body, string fileId) => new UpdateRequest(_service, body, fileId);

        public virtual DeleteRequest Delete(string fileId) => new DeleteRequest(_service, fileId);

        /// <summary>GET files/{fileId}: a file's metadata, or its content through <see cref="DownloadAsync"/>.</summary>
        public class GetRequest : DriveBaseServiceRequest<File>
        {
            public GetRequest(IClientService service, string fileId) : base(service)
            {
                FileId = fileId;
                InitParameters();
            }

            [RequestParameter("fileId", RequestParameterType.Path)]
            public virtual string FileId { get; private set; }

            [RequestParameter("supportsAllDrives", RequestParameterType.Query)]
            public virtual bool? SupportsAllDrives { get; set; }

            public override string MethodName => "get";
            public override string HttpMethod => "GET";
            public override string RestPath => "files/{fileId}";

            protected override void InitParameters()
            {
                base.InitParameters();
                Path("fileId");
                Query("supportsAllDrives");
            }

            /// <summary>
            /// Writes the file's content to the stream: the downloader asks the same address for the media (alt=media).
            /// </summary>
            public virtual Task<IDownloadProgress> DownloadAsync(Stream stream, CancellationToken cancellationToken) =>
                new MediaDownloader(Service).DownloadAsync(GenerateRequestUri(), stream, cancellationToken);
        }

        /// <summary>GET files: the files a query matches.</summary>
        public class ListRequest : DriveBaseServiceRequest<Data.FileList>
        {
            /// <summary>
            /// This list request has no pageToken parameter, unlike the real
            /// FilesResource.ListRequest, so a caller can only get the first page; it also lacks
            /// orderBy and the other real options.
            /// </summary>
            public ListRequest(IClientService service) : base(service) => InitParameters();

            [RequestParameter("q", RequestParameterType.Query)]
            public virtual string Q { get; set; }

            [RequestParameter("pageSize", RequestParameterType.Query)]
            public virtual int? PageSize { get; set; }

            [RequestParameter("spaces", RequestParameterType.Query)]
            public virtual string Spaces { get; set; }

            [RequestParameter("corpora", RequestParameterType.Query)]
            public virtual string Corpora { get; set; }

            [RequestParameter("driveId", RequestParameterType.Query)]
            public virtual string DriveId { get; set; }

            [RequestParameter("includeItemsFromAllDrives", RequestParameterType.Query)]
            public virtual bool? IncludeItemsFromAllDrives { get; set; }

            [RequestParameter("supportsAllDrives", RequestParameterType.Query)]
            public virtual bool? SupportsAllDrives { get; set; }

            public override string MethodName => "list";
            public override string HttpMethod => "GET";
            public override string RestPath => "files";

            protected override void InitParameters()
            {
                base.InitParameters();
                foreach (var name in new[] { "q", "pageSize", "spaces", "corpora", "driveId", "includeItemsFromAllDrives", "supportsAllDrives" })
                    Query(name);
            }
        }

        /// <summary>POST files: a new file with metadata only (a folder).</summary>
        public class CreateRequest : DriveBaseServiceRequest<File>
        {
            public CreateRequest(IClientService service, File body) : base(service)
            {
                Body = body;
                InitParameters();
            }

            [RequestParameter("supportsAllDrives", RequestParameterType.Query)]
            public virtual bool? SupportsAllDrives { get; set; }

            private File Body { get; }

            protected override object GetBody() => Body;

            public override string MethodName => "create";
            public override string HttpMethod => "POST";
            public override string RestPath => "files";

            protected override void InitParameters()
            {
                base.InitParameters();
                Query("supportsAllDrives");
            }
        }

        /// <summary>PATCH files/{fileId}: changes the metadata the body sets.</summary>
        public class UpdateRequest : DriveBaseServiceRequest<File>
        {
            public UpdateRequest(IClientService service, File body, string fileId) : base(service)
            {
                Body = body;
                FileId = fileId;
                InitParameters();
            }

            [RequestParameter("fileId", RequestParameterType.Path)]
            public virtual string FileId { get; private set; }

            [RequestParameter("supportsAllDrives", RequestParameterType.Query)]
            public virtual bool? SupportsAllDrives { get; set; }

            private File Body { get; }

            protected override object GetBody() => Body;

            public override string MethodName => "update";
            public override string HttpMethod => "PATCH";
            public override string RestPath => "files/{fileId}";

            protected override void InitParameters()
            {
                base.InitParameters();
                Path("fileId");
                Query("supportsAllDrives");
            }
        }

        /// <summary>DELETE files/{fileId}: removes the file for good.</summary>
        public class DeleteRequest : DriveBaseServiceRequest<string>
        {
            public DeleteRequest(IClientService service, string fileId) : base(service)
            {
                FileId = fileId;
                InitParameters();
            }

            [RequestParameter("fileId", RequestParameterType.Path)]
            public virtual string FileId { get; private set; }

            [RequestParameter("supportsAllDrives", RequestParameterType.Query)]
            public virtual bool? SupportsAllDrives { get; set; }

            public override string MethodName => "delete";
            public override string HttpMethod => "DELETE";
            public override string RestPath => "files/{fileId}";

            protected override void InitParameters()
            {
                base.InitParameters();
                Path("fileId");
                Query("supportsAllDrives");
            }
        }

        /// <summary>
        /// A new file with content, sent as a resumable upload: the metadata starts the session, the content follows.
        /// </summary>
        public class CreateMediaUpload : ResumableUpload<File, File>
        {
            /// <summary>
            /// Only fields and supportsAllDrives are declared; the real upload request also takes
            /// options such as keepRevisionForever, ocrLanguage and useContentAsIndexableText.
            /// </summary>
            public CreateMediaUpload(IClientService service, File body, Stream stream, string contentType)
                : base(service, "/upload/drive/v3/files", "POST", stream, contentType)
            {
                Body = body;
            }

            [RequestParameter("fields", RequestParameterType.Query)]
            public virtual string Fields { get; set; }

            [RequestParameter("supportsAllDrives", RequestParameterType.Query)]
            public virtual bool? SupportsAllDrives { get; set; }
        }
    }

    /// <summary>
    /// Only get and list are offered, while the real DrivesResource also creates, updates, hides
    /// and deletes shared drives.
    /// </summary>
    public class DrivesResource
    {
        private readonly IClientService _service;

        public DrivesResource(IClientService service) => _service = service;

        public virtual GetRequest Get(string driveId) => new GetRequest(_service, driveId);

        public virtual ListRequest List() => new ListRequest(_service);

        /// <summary>GET drives/{driveId}: one shared drive.</summary>
        public class GetRequest : DriveBaseServiceRequest<Data.Drive>
        {
            public GetRequest(IClientService service, string driveId) : base(service)
            {
                DriveId = driveId;
                InitParameters();
            }

            [RequestParameter("driveId", RequestParameterType.Path)]
            public virtual string DriveId { get; private set; }

            public override string MethodName => "get";
            public override string HttpMethod => "GET";
            public override string RestPath => "drives/{driveId}";

            protected override void InitParameters()
            {
                base.InitParameters();
                Path("driveId");
            }
        }

        /// <summary>GET drives: the user's shared drives.</summary>
        public class ListRequest : DriveBaseServiceRequest<Data.DriveList>
        {
            /// <summary>
            /// No pageToken or q parameter is declared, though the real DrivesResource.ListRequest
            /// takes both.
            /// </summary>
            public ListRequest(IClientService service) : base(service) => InitParameters();

            [RequestParameter("pageSize", RequestParameterType.Query)]
            public virtual int? PageSize { get; set; }

            public override string MethodName => "list";
            public override string HttpMethod => "GET";
            public override string RestPath => "drives";

            protected override void InitParameters()
            {
                base.InitParameters();
                Query("pageSize");
            }
        }
    }
}
