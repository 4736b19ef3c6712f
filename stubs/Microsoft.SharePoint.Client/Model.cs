// Stand-in for the SharePoint client object model (CSOM): the site objects the connectors call (web, lists, folders,
// files, list items, fields, content types, groups and roles). Each is reached from the web by its path; properties
// are those the server sent for it, and its methods are queued for the next ExecuteQuery.
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Client
{
    public enum BaseType { None = -1, GenericList = 0, DocumentLibrary = 1, Unused = 2, DiscussionBoard = 3, Survey = 4, Issue = 5 }
    public enum FileSystemObjectType { Invalid = -1, File = 0, Folder = 1, Web = 2 }
    public enum CheckinType { MinorCheckIn = 0, MajorCheckIn = 1, OverwriteCheckIn = 2 }
    public enum CheckOutType { Online = 0, Offline = 1, None = 2 }

    [Flags]
    public enum PrincipalType { None = 0, User = 1, DistributionList = 2, SecurityGroup = 4, SharePointGroup = 8, All = 15 }

    [Flags]
    public enum PrincipalSource { None = 0, UserInfoList = 1, Windows = 2, MembershipProvider = 4, RoleProvider = 8, All = 15 }

    public enum FieldType
    {
        Invalid = 0, Integer = 1, Text = 2, Note = 3, DateTime = 4, Counter = 5, Choice = 6, Lookup = 7, Boolean = 8,
        Number = 9, Currency = 10, URL = 11, Computed = 12, Threading = 13, Guid = 14, MultiChoice = 15,
        GridChoice = 16, Calculated = 17, File = 18, Attachments = 19, User = 20, Recurrence = 21, CrossProjectLink = 22,
        ModStat = 23, Error = 24, ContentTypeId = 25, PageSeparator = 26, ThreadIndex = 27, WorkflowStatus = 28,
        AllDayEvent = 29, WorkflowEventType = 30, Geolocation = 31, OutcomeChoice = 32, MaxItems = 33
    }

    public class ContentTypeId
    {
        public ContentTypeId(string value) { StringValue = value; }
        public string StringValue { get; }
        public override string ToString() => StringValue;
    }

    public class Site : ClientObject
    {
        public Site(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public Guid Id => Get<Guid>("Id");
        public string Url => Get<string>("Url");
        public Web RootWeb => Child<Web>("RootWeb");
    }

    public class SubwebQuery
    {
        public int ConfigurationFilter { get; set; } = -1;
        public int WebTemplateFilter { get; set; } = -1;
    }

    public class Web : ClientObject
    {
        public Web(ClientRuntimeContext context, JsonArray path) : base(context, path) { }

        public Guid Id => Get<Guid>("Id");
        public string Title => Get<string>("Title");
        public string Description => Get<string>("Description");
        public string ServerRelativeUrl => Get<string>("ServerRelativeUrl");
        public string Url => Get<string>("Url");
        public ListCollection Lists => Child<ListCollection>("Lists");
        public FieldCollection Fields => Child<FieldCollection>("Fields");
        public FieldCollection AvailableFields => Child<FieldCollection>("AvailableFields");
        public ContentTypeCollection ContentTypes => Child<ContentTypeCollection>("ContentTypes");
        public ContentTypeCollection AvailableContentTypes => Child<ContentTypeCollection>("AvailableContentTypes");
        public GroupCollection SiteGroups => Child<GroupCollection>("SiteGroups");
        public RoleDefinitionCollection RoleDefinitions => Child<RoleDefinitionCollection>("RoleDefinitions");
        public Folder RootFolder => Child<Folder>("RootFolder");
        public WebCollection Webs => Child<WebCollection>("Webs");

        public File GetFileByServerRelativeUrl(string serverRelativeUrl) => PathObject<File>(nameof(GetFileByServerRelativeUrl), serverRelativeUrl);
        public Folder GetFolderByServerRelativeUrl(string serverRelativeUrl) => PathObject<Folder>(nameof(GetFolderByServerRelativeUrl), serverRelativeUrl);
        /// <summary>
        /// The query argument is dropped in this stub, so no configuration or web template filter
        /// reaches the server; CSOM sends both filters with the call.
        /// </summary>
        public WebCollection GetSubwebsForCurrentUser(SubwebQuery query) => PathObject<WebCollection>(nameof(GetSubwebsForCurrentUser));
        public User EnsureUser(string logonName) => InvokeObject<User>(nameof(EnsureUser), logonName);
        public List GetList(string strUrl) => PathObject<List>(nameof(GetList), strUrl);

        /// <summary>The URL of the web that a page belongs to, asked of the server at once.</summary>
        public static Uri WebUrlFromPageUrlDirect(ClientContext context, Uri pageFullUrl)
        {
            // CSOM answers this with a separate direct request. This stub instead queues the call
            // on the context and runs ExecuteQuery, so anything else already queued on that
            // context is sent in the same batch.
            var result = context.Web.InvokeValue<string>("WebUrlFromPageUrl", pageFullUrl.AbsoluteUri);
            context.ExecuteQuery();
            return new Uri(result.Value);
        }
    }

    public class WebCollection : ClientObjectCollection<Web>
    {
        public WebCollection(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
    }

    public class List : ClientObject
    {
        public List(ClientRuntimeContext context, JsonArray path) : base(context, path) { }

        public Guid Id => Get<Guid>("Id");
        public string Title => Get<string>("Title");
        public string Description => Get<string>("Description");
        public BaseType BaseType => Get<BaseType>("BaseType");
        public int BaseTemplate => Get<int>("BaseTemplate");
        public bool Hidden => Get<bool>("Hidden");
        public bool IsApplicationList => Get<bool>("IsApplicationList");
        public bool IsCatalog => Get<bool>("IsCatalog");
        public int ItemCount => Get<int>("ItemCount");
        public bool EnableVersioning => Get<bool>("EnableVersioning");
        public bool ForceCheckout => Get<bool>("ForceCheckout");
        public Folder RootFolder => Child<Folder>("RootFolder");
        public FieldCollection Fields => Child<FieldCollection>("Fields");
        public ContentTypeCollection ContentTypes => Child<ContentTypeCollection>("ContentTypes");
        public Microsoft.SharePoint.Client.Workflow.WorkflowAssociationCollection WorkflowAssociations
            => Child<Microsoft.SharePoint.Client.Workflow.WorkflowAssociationCollection>("WorkflowAssociations");
        public Web ParentWeb => Child<Web>("ParentWeb");

        public ListItem AddItem(ListItemCreationInformation parameters)
            => InvokeObject<ListItem>(nameof(AddItem), new JsonObject
            {
                ["UnderlyingObjectType"] = parameters.UnderlyingObjectType.ToString(),
                ["LeafName"] = parameters.LeafName,
                ["FolderUrl"] = parameters.FolderUrl,
            });

        /// <summary>
        /// Only ViewXml and FolderServerRelativeUrl are sent in this stub; DatesInUtc and
        /// ListItemCollectionPosition are ignored. CSOM passes them, so the server can give dates
        /// in UTC and resume from a paging position.
        /// </summary>
        public ListItemCollection GetItems(CamlQuery query)
            => PathObject<ListItemCollection>(nameof(GetItems), new JsonObject
            {
                ["ViewXml"] = query.ViewXml,
                ["FolderServerRelativeUrl"] = query.FolderServerRelativeUrl,
            });

        public ListItem GetItemById(int id) => PathObject<ListItem>(nameof(GetItemById), id);
        public void Update() => InvokeMethod(nameof(Update));
    }

    public class ListCollection : ClientObjectCollection<List>
    {
        public ListCollection(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public List GetById(Guid id) => PathObject<List>(nameof(GetById), id);
        public List GetByTitle(string title) => PathObject<List>(nameof(GetByTitle), title);
    }

    public class ListItemCreationInformation
    {
        public FileSystemObjectType UnderlyingObjectType { get; set; } = FileSystemObjectType.File;
        public string LeafName { get; set; }
        public string FolderUrl { get; set; }
    }

    public class CamlQuery
    {
        public string ViewXml { get; set; }
        public string FolderServerRelativeUrl { get; set; }
        public bool DatesInUtc { get; set; }
        public ListItemCollectionPosition ListItemCollectionPosition { get; set; }

        public static CamlQuery CreateAllItemsQuery() => new CamlQuery { ViewXml = "<View Scope=\"RecursiveAll\"><Query></Query></View>" };

        public static CamlQuery CreateAllItemsQuery(int rowLimit, params string[] viewFields)
            => new CamlQuery
            {
                ViewXml = new XElement("View", new XAttribute("Scope", "RecursiveAll"), new XElement("Query"),
                    new XElement("ViewFields", viewFields.Select(f => new XElement("FieldRef", new XAttribute("Name", f)))),
                    new XElement("RowLimit", rowLimit)).ToString(SaveOptions.DisableFormatting)
            };

        public static CamlQuery CreateAllFoldersQuery()
            => new CamlQuery { ViewXml = "<View Scope=\"RecursiveAll\"><Query><Where><Eq><FieldRef Name=\"FSObjType\" /><Value Type=\"Integer\">1</Value></Eq></Where></Query></View>" };
    }

    public class ListItemCollectionPosition
    {
        public string PagingInfo { get; set; }
    }

    public class ListItem : ClientObject
    {
        private readonly Dictionary<string, object> _changes = new();

        public ListItem(ClientRuntimeContext context, JsonArray path) : base(context, path) { }

        public int Id => Get<int>("Id");
        public string DisplayName => Get<string>("DisplayName");
        public FileSystemObjectType FileSystemObjectType => Get<FileSystemObjectType>("FileSystemObjectType");
        public List ParentList => Child<List>("ParentList");
        public File File => Child<File>("File");
        public Folder Folder => Child<Folder>("Folder");
        public ContentType ContentType => Child<ContentType>("ContentType");
        public AttachmentCollection AttachmentFiles => Child<AttachmentCollection>("AttachmentFiles");
        public RoleAssignmentCollection RoleAssignments => Child<RoleAssignmentCollection>("RoleAssignments");

        /// <summary>The field values the server sent, by internal name.</summary>
        public Dictionary<string, object> FieldValues
        {
            get
            {
                var values = new Dictionary<string, object>();
                if (Properties["FieldValues"] is JsonObject fields)
                {
                    foreach (var (key, value) in fields) values[key] = ToValue(value);
                }
                foreach (var (key, value) in _changes) values[key] = value;
                return values;
            }
        }

        public object this[string fieldName]
        {
            get
            {
                if (_changes.TryGetValue(fieldName, out var changed)) return changed;
                if (Properties["FieldValues"] is JsonObject fields && fields.ContainsKey(fieldName)) return ToValue(fields[fieldName]);
                throw new PropertyOrFieldNotInitializedException(fieldName);
            }
            set => _changes[fieldName] = value;
        }

        /// <summary>
        /// Dates come back here as strings, and lookup, user and other object values as JSON text.
        /// CSOM gives DateTime, FieldLookupValue, FieldUserValue and similar typed objects instead.
        /// </summary>
        private static object ToValue(JsonNode node)
        {
            // Typed values the server marks: {"$guid": "..."}.
            if (node is JsonObject typed && typed["$guid"] is JsonNode guid) return Guid.Parse(guid.GetValue<string>());
            if (node is not JsonValue value) return node?.ToJsonString();
            if (value.TryGetValue<string>(out var s)) return s;
            if (value.TryGetValue<bool>(out var b)) return b;
            if (value.TryGetValue<int>(out var i)) return i;
            if (value.TryGetValue<long>(out var l)) return l;
            if (value.TryGetValue<double>(out var d)) return d;
            return value.ToString();
        }

        /// <summary>Sends the field values set since the last update.</summary>
        public void Update()
        {
            var values = new Dictionary<string, object>(_changes);
            _changes.Clear();
            InvokeMethod(nameof(Update), values);
        }

        /// <summary>
        /// SystemUpdate sends an ordinary Update in this stub. In CSOM it is its own server call,
        /// which saves without changing Modified or Editor and without adding a version.
        /// </summary>
        public void SystemUpdate() => Update();
        public void DeleteObject() => InvokeMethod(nameof(DeleteObject));
        public void BreakRoleInheritance(bool copyRoleAssignments, bool clearSubscopes)
            => InvokeMethod(nameof(BreakRoleInheritance), copyRoleAssignments, clearSubscopes);
    }

    public class ListItemCollection : ClientObjectCollection<ListItem>
    {
        public ListItemCollection(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        /// <summary>
        /// Always null in this stub, so a paging loop that waits for a null position ends after the
        /// first batch. CSOM gives a position whenever the server holds more items past the row
        /// limit.
        /// </summary>
        public ListItemCollectionPosition ListItemCollectionPosition => null;
    }

    public class Folder : ClientObject
    {
        public Folder(ClientRuntimeContext context, JsonArray path) : base(context, path) { }

        public string Name => Get<string>("Name");
        public string ServerRelativeUrl => Get<string>("ServerRelativeUrl");
        public int ItemCount => Get<int>("ItemCount");
        public bool Exists => Get<bool>("Exists");
        public ListItem ListItemAllFields => Child<ListItem>("ListItemAllFields");
        public FileCollection Files => Child<FileCollection>("Files");
        public FolderCollection Folders => Child<FolderCollection>("Folders");
        public Folder ParentFolder => Child<Folder>("ParentFolder");
        public void DeleteObject() => InvokeMethod(nameof(DeleteObject));
        public void Update() => InvokeMethod(nameof(Update));
    }

    public class FolderCollection : ClientObjectCollection<Folder>
    {
        public FolderCollection(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public Folder Add(string url) => InvokeObject<Folder>(nameof(Add), url);
    }

    public class FileCreationInformation
    {
        public byte[] Content { get; set; }
        public Stream ContentStream { get; set; }
        public bool Overwrite { get; set; }
        public string Url { get; set; }
    }

    public class FileSaveBinaryInformation
    {
        public byte[] Content { get; set; }
        public Stream ContentStream { get; set; }
        public string ETag { get; set; }
        public bool CheckRequiredFields { get; set; }
    }

    public class File : ClientObject
    {
        public File(ClientRuntimeContext context, JsonArray path) : base(context, path) { }

        public string Name => Get<string>("Name");
        public string Title => Get<string>("Title");
        public string ServerRelativeUrl => Get<string>("ServerRelativeUrl");
        public long Length => Get<long>("Length");
        public bool Exists => Get<bool>("Exists");
        public string UIVersionLabel => Get<string>("UIVersionLabel");
        public DateTime TimeLastModified => Get<DateTime>("TimeLastModified");
        public DateTime TimeCreated => Get<DateTime>("TimeCreated");
        public CheckOutType CheckOutType => Get<CheckOutType>("CheckOutType");
        public ListItem ListItemAllFields => Child<ListItem>("ListItemAllFields");

        public void CheckIn(string comment, CheckinType checkInType) => InvokeMethod(nameof(CheckIn), comment, checkInType);
        public void CheckOut() => InvokeMethod(nameof(CheckOut));
        public void UndoCheckOut() => InvokeMethod(nameof(UndoCheckOut));
        public void DeleteObject() => InvokeMethod(nameof(DeleteObject));
        public ClientResult<Stream> OpenBinaryStream() => InvokeValue<Stream>(nameof(OpenBinaryStream));

        /// <summary>
        /// ETag and CheckRequiredFields are not sent in this stub; CSOM passes both to the server
        /// with the content.
        /// </summary>
        public void SaveBinary(FileSaveBinaryInformation parameters)
            => InvokeMethod(nameof(SaveBinary), (object)parameters.ContentStream ?? parameters.Content);

        public ClientResult<long> StartUpload(Guid uploadId, Stream stream) => InvokeValue<long>(nameof(StartUpload), uploadId, stream);
        public ClientResult<long> ContinueUpload(Guid uploadId, long fileOffset, Stream stream) => InvokeValue<long>(nameof(ContinueUpload), uploadId, fileOffset, stream);
        public File FinishUpload(Guid uploadId, long fileOffset, Stream stream) => InvokeObject<File>(nameof(FinishUpload), uploadId, fileOffset, stream);
    }

    public class FileCollection : ClientObjectCollection<File>
    {
        public FileCollection(ClientRuntimeContext context, JsonArray path) : base(context, path) { }

        public File Add(FileCreationInformation parameters)
            => InvokeObject<File>(nameof(Add), parameters.Url, parameters.Overwrite, (object)parameters.ContentStream ?? parameters.Content ?? Array.Empty<byte>());
    }

    public class Field : ClientObject
    {
        public Field(ClientRuntimeContext context, JsonArray path) : base(context, path) { }

        public Guid Id => Get<Guid>("Id");
        public string Title => Get<string>("Title");
        public string InternalName => Get<string>("InternalName");
        public string StaticName => Get<string>("StaticName");
        public string TypeAsString => Get<string>("TypeAsString");
        public FieldType FieldTypeKind => Get<FieldType>("FieldTypeKind");
        public bool Hidden => Get<bool>("Hidden");
        public bool ReadOnlyField => Get<bool>("ReadOnlyField");
        public bool Required => Get<bool>("Required");
        public string Group => Get<string>("Group");
        public string Description => Get<string>("Description");
        public string DefaultValue => Get<string>("DefaultValue");
        public string SchemaXml => Get<string>("SchemaXml");
    }

    public class FieldCollection : ClientObjectCollection<Field>
    {
        public FieldCollection(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public Field GetById(Guid id) => PathObject<Field>(nameof(GetById), id);
        public Field GetByInternalNameOrTitle(string strName) => PathObject<Field>(nameof(GetByInternalNameOrTitle), strName);
        public Field GetByTitle(string title) => PathObject<Field>(nameof(GetByTitle), title);
    }

    public class ContentType : ClientObject
    {
        public ContentType(ClientRuntimeContext context, JsonArray path) : base(context, path) { }

        public ContentTypeId Id => Get<ContentTypeId>("Id");
        public string StringId => Get<string>("StringId");
        public string Name => Get<string>("Name");
        public string Description => Get<string>("Description");
        public string Group => Get<string>("Group");
        public bool Hidden => Get<bool>("Hidden");
        public string SchemaXml => Get<string>("SchemaXml");
        public FieldCollection Fields => Child<FieldCollection>("Fields");
        public Microsoft.SharePoint.Client.Workflow.WorkflowAssociationCollection WorkflowAssociations
            => Child<Microsoft.SharePoint.Client.Workflow.WorkflowAssociationCollection>("WorkflowAssociations");
    }

    public class ContentTypeCollection : ClientObjectCollection<ContentType>
    {
        public ContentTypeCollection(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public ContentType GetById(string contentTypeId) => PathObject<ContentType>(nameof(GetById), contentTypeId);
    }

    public class Principal : ClientObject
    {
        public Principal(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public int Id => Get<int>("Id");
        public string Title => Get<string>("Title");
        public string LoginName => Get<string>("LoginName");
        public PrincipalType PrincipalType => Get<PrincipalType>("PrincipalType");
    }

    public class User : Principal
    {
        public User(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public string Email => Get<string>("Email");
    }

    public class Group : Principal
    {
        public Group(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
    }

    public class GroupCollection : ClientObjectCollection<Group>
    {
        public GroupCollection(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public Group GetByName(string name) => PathObject<Group>(nameof(GetByName), name);
        public Group GetById(int id) => PathObject<Group>(nameof(GetById), id);
    }

    public class RoleDefinition : ClientObject
    {
        public RoleDefinition(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public int Id => Get<int>("Id");
        public string Name => Get<string>("Name");
    }

    public class RoleDefinitionCollection : ClientObjectCollection<RoleDefinition>
    {
        public RoleDefinitionCollection(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
    }

    /// <summary>Role definitions gathered on the client for one role assignment.</summary>
    public class RoleDefinitionBindingCollection : ClientObjectCollection<RoleDefinition>
    {
        public RoleDefinitionBindingCollection(ClientRuntimeContext context) : base(context, null) { }
        public RoleDefinitionBindingCollection(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public void Add(RoleDefinition roleDefinition) => AddLocal(roleDefinition);
        internal IEnumerable<string> Names => Items.Select(r => r.Name);
    }

    public class RoleAssignment : ClientObject
    {
        public RoleAssignment(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public int PrincipalId => Get<int>("PrincipalId");
    }

    public class RoleAssignmentCollection : ClientObjectCollection<RoleAssignment>
    {
        public RoleAssignmentCollection(ClientRuntimeContext context, JsonArray path) : base(context, path) { }

        public RoleAssignment Add(Principal principal, RoleDefinitionBindingCollection roleBindings)
            => InvokeObject<RoleAssignment>(nameof(Add), principal, roleBindings.Names.ToList());
    }

    public class AttachmentCreationInformation
    {
        public string FileName { get; set; }
        public Stream ContentStream { get; set; }
    }

    public class Attachment : ClientObject
    {
        public Attachment(ClientRuntimeContext context, JsonArray path) : base(context, path) { }
        public string FileName => Get<string>("FileName");
        public string ServerRelativeUrl => Get<string>("ServerRelativeUrl");
    }

    public class AttachmentCollection : ClientObjectCollection<Attachment>
    {
        public AttachmentCollection(ClientRuntimeContext context, JsonArray path) : base(context, path) { }

        public Attachment Add(AttachmentCreationInformation attachmentCreationInformation)
            => InvokeObject<Attachment>(nameof(Add), attachmentCreationInformation.FileName, attachmentCreationInformation.ContentStream);
    }
}
