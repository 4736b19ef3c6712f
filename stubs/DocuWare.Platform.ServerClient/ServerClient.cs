// Stand-in for the DocuWare Platform .NET client (DocuWare.Platform.ServerClient), which is not served here. It holds
// only the members 148's connector calls, and sends them as plain JSON requests to the Service URL (stubs/DocuWareService
// serves them on 127.0.0.1): Account/Logon (a session token for the other calls), FileCabinets (the organisation's
// cabinets with their fields and dialogs), a document upload with its index values, a dialog field's select list, and the
// checkout / check-in of a new version. A refused request throws HttpClientRequestException with the HTTP status.
using System.Net;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using DocuWare.Services.Http.Client;

namespace DocuWare.Services.Http.Client
{
    /// <summary>A file sent to the platform.</summary>
    public interface IFileUploadInfo
    {
        string ContentType { get; }
        string Name { get; }
        long Length { get; }
        DateTime LastWriteTimeUtc { get; }
        Stream CreateStream();
    }

    /// <summary>A request the platform answered with an error status.</summary>
    public class HttpClientRequestException(HttpStatusCode status_code, string message) : Exception(message)
    {
        public HttpStatusCode StatusCode { get; } = status_code;
    }
}

namespace DocuWare.Platform.ServerClient
{
    public enum DWFieldType { Text, Numeric, Decimal, Date, DateTime, Keywords, Memo, Table }

    public enum FileCabinetFieldScope { Public, System }

    public enum ItemChoiceType { String, Decimal, Int, Date, DateTime, Keywords, Memo, Table }

    public enum VersionManagementStatus { NotCheckedOut, CheckedOut }

    public enum DocumentAction { CancelCheckout }

    /// <summary>A session with the platform: every call of the objects it hands out goes through it.</summary>
    public class ServiceConnection
    {
        private readonly HttpClient _http;
        private string _token = "";

        private ServiceConnection(Uri service_uri)
        {
            var base_address = service_uri.ToString().TrimEnd('/') + "/";
            _http = new HttpClient { BaseAddress = new Uri(base_address) };
        }

        public static ServiceConnection Create(Uri service_uri, string user_name, string password, string? organization = null)
        {
            var connection = new ServiceConnection(service_uri);
            connection.Logon(new JsonObject { ["UserName"] = user_name, ["Password"] = password, ["Organization"] = organization ?? "" });
            return connection;
        }

        /// <summary>
        /// The credentials argument is ignored in this stub: only a Windows flag and the
        /// organisation are sent, and the DocuWareService stub always answers that with 401. The
        /// DocuWare client signs on with the given Windows credentials.
        /// </summary>
        public static ServiceConnection CreateWithWindowsAuthentication(Uri service_uri, ICredentials credentials, string? organization = null)
        {
            var connection = new ServiceConnection(service_uri);
            connection.Logon(new JsonObject { ["Windows"] = true, ["Organization"] = organization ?? "" });
            return connection;
        }

        private void Logon(JsonObject request)
        {
            var answer = Send(HttpMethod.Post, "Account/Logon", request);
            _token = answer!["Token"]!.GetValue<string>();
            _http.DefaultRequestHeaders.Add("X-DocuWare-Session", _token);
            Organizations = answer["Organizations"]!.AsArray().Select(name => new Organization(this, name!.GetValue<string>())).ToList();
        }

        public IReadOnlyList<Organization> Organizations { get; private set; } = [];

        public void Disconnect()
        {
            Send(HttpMethod.Post, "Account/Logoff", null);
        }

        /// <summary>
        /// Every call in this stub blocks on its HTTP request. The Async methods only wrap that
        /// blocking call in Task.Run, whereas the DocuWare client's asynchronous calls do not block
        /// a thread while they wait.
        /// </summary>
        internal JsonNode? Send(HttpMethod method, string path, JsonNode? body)
        {
            using var request = new HttpRequestMessage(method, path);
            if (body != null)
            {
                request.Content = JsonContent.Create(body);
            }
            using var response = _http.Send(request);
            var text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpClientRequestException(response.StatusCode, string.IsNullOrEmpty(text) ? response.ReasonPhrase ?? response.StatusCode.ToString() : text);
            }
            return string.IsNullOrEmpty(text) ? null : JsonNode.Parse(text);
        }

        internal Document Document(string file_cabinet_id, JsonNode node) => new(this, file_cabinet_id, node);

        public Task<Document> GetFromDocumentForDocumentAsync(int document_id, string file_cabinet_id) =>
            Task.Run(() => Document(file_cabinet_id, Send(HttpMethod.Get, $"FileCabinets/{file_cabinet_id}/Documents/{document_id}", null)!));

        public Task<CheckOutResult> EasyCheckOutToFileSystemAsync(string file_cabinet_id, int document_id) =>
            Task.Run(() => new CheckOutResult(Send(HttpMethod.Post, $"FileCabinets/{file_cabinet_id}/Documents/{document_id}/CheckOut", null)!["EncodedFileName"]!.GetValue<string>()));

        /// <summary>
        /// Only DocumentVersion.Major reaches the request; Minor is never sent, though the type
        /// carries it. The whole file is read into memory and sent base64-encoded in one JSON body.
        /// </summary>
        public Task<Document> EasyCheckInFromFileSystemAsync(IFileUploadInfo file, CheckInActionParameters parameters) => Task.Run(() =>
        {
            using var stream = file.CreateStream();
            using var content = new MemoryStream();
            stream.CopyTo(content);
            var answer = Send(HttpMethod.Post, "CheckIn", new JsonObject
            {
                ["EncodedFileName"] = file.Name,
                ["ContentType"] = file.ContentType,
                ["Major"] = parameters.DocumentVersion?.Major ?? 0,
                ["Content"] = Convert.ToBase64String(content.ToArray())
            })!;
            return Document(answer["FileCabinetId"]!.GetValue<string>(), answer);
        });
    }

    public record CheckOutResult(string EncodedFileName);

    public class Organization(ServiceConnection connection, string name)
    {
        public string Name { get; } = name;

        /// <summary>
        /// The organisation's name is never sent in this stub, so the list holds every cabinet the
        /// service returns, whichever Organization object asked for it.
        /// </summary>
        public FileCabinets GetFileCabinetsFromFilecabinetsRelation() =>
            new() { FileCabinet = connection.Send(HttpMethod.Get, "FileCabinets", null)!.AsArray().Select(node => new FileCabinet(connection, node!)).ToList() };
    }

    public class FileCabinets
    {
        public List<FileCabinet> FileCabinet { get; set; } = [];
    }

    public class FileCabinet
    {
        private readonly ServiceConnection _connection;

        internal FileCabinet(ServiceConnection connection, JsonNode node)
        {
            _connection = connection;
            Id = node["Id"]!.GetValue<string>();
            Name = node["Name"]!.GetValue<string>();
            Fields = node["Fields"]!.AsArray().Select(field => FileCabinetField.From(field!)).ToList();
            Dialogs = node["Dialogs"]!.AsArray().Select(dialog => new DialogInfo(connection, Id, dialog!)).ToList();
        }

        public string Id { get; }
        public string Name { get; }
        public List<FileCabinetField> Fields { get; }
        private List<DialogInfo> Dialogs { get; }

        public FileCabinet GetFileCabinetFromSelfRelation() =>
            new(_connection, _connection.Send(HttpMethod.Get, $"FileCabinets/{Id}", null)!);

        /// <summary>
        /// No request is made here: the dialogs are the ones read when this cabinet was built. The
        /// DocuWare client fetches the Stores relation from the platform.
        /// </summary>
        public DialogInfos GetDialogInfosFromStoresRelation() => new() { Dialog = Dialogs };

        /// <summary>Stores the file with the document's index values; the answer is the stored document.</summary>
        public Document ChunkUploadDocument(Document document, FileInfo file, int chunk_size)
        {
            var fields = new JsonArray(document.Fields.Select(field => (JsonNode)field.ToJson()).ToArray());
            var answer = _connection.Send(HttpMethod.Post, $"FileCabinets/{Id}/Documents", new JsonObject
            {
                ["FileName"] = file.Name,
                ["Content"] = Convert.ToBase64String(File.ReadAllBytes(file.FullName)),
                ["Fields"] = fields
            })!;
            return _connection.Document(Id, answer);
        }
    }

    public class DialogInfos
    {
        public List<DialogInfo> Dialog { get; set; } = [];
    }

    public class DialogInfo
    {
        private readonly ServiceConnection _connection;
        private readonly string _fileCabinetId;

        internal DialogInfo(ServiceConnection connection, string file_cabinet_id, JsonNode node)
        {
            _connection = connection;
            _fileCabinetId = file_cabinet_id;
            Id = node["Id"]!.GetValue<string>();
            DisplayName = node["DisplayName"]!.GetValue<string>();
        }

        public string Id { get; }
        public string DisplayName { get; }

        public Dialog GetDialogFromSelfRelation() =>
            new(_connection, _fileCabinetId, _connection.Send(HttpMethod.Get, $"FileCabinets/{_fileCabinetId}/Dialogs/{Id}", null)!);
    }

    public class Dialog
    {
        private readonly ServiceConnection _connection;
        private readonly string _fileCabinetId;

        internal Dialog(ServiceConnection connection, string file_cabinet_id, JsonNode node)
        {
            _connection = connection;
            _fileCabinetId = file_cabinet_id;
            Id = node["Id"]!.GetValue<string>();
            DisplayName = node["DisplayName"]!.GetValue<string>();
            Fields = node["Fields"]!.AsArray().Select(field => DialogField.From(field!)).ToList();
        }

        public string Id { get; }
        public string DisplayName { get; }
        public List<DialogField> Fields { get; }

        public SelectListResult PostToSelectListRelationForSelectListResult(SelectListExpression expression)
        {
            var answer = _connection.Send(HttpMethod.Post, $"FileCabinets/{_fileCabinetId}/Dialogs/{Id}/SelectList",
                new JsonObject { ["FieldName"] = expression.FieldName, ["Limit"] = expression.Limit })!;
            return new SelectListResult { Value = answer["Value"]!.AsArray().Select(value => value?.GetValue<string>()).ToList() };
        }
    }

    public class SelectListExpression
    {
        public string FieldName { get; set; } = "";
        public int Limit { get; set; }
    }

    public class SelectListResult
    {
        public List<string?>? Value { get; set; }
    }

    public class FileCabinetFieldBase
    {
        public string DisplayName { get; set; } = "";
        public string DBFieldName { get; set; } = "";
        public DWFieldType DWFieldType { get; set; }
        public int Length { get; set; }
        public int Precision { get; set; }
        public bool NotEmpty { get; set; }
        public FileCabinetFieldScope Scope { get; set; }

        internal void Read(JsonNode node)
        {
            DisplayName = node["DisplayName"]?.GetValue<string>() ?? "";
            DBFieldName = node["DBFieldName"]!.GetValue<string>();
            DWFieldType = Enum.Parse<DWFieldType>(node["DWFieldType"]?.GetValue<string>() ?? "Text");
            Length = node["Length"]?.GetValue<int>() ?? 0;
            Precision = node["Precision"]?.GetValue<int>() ?? 0;
            NotEmpty = node["NotEmpty"]?.GetValue<bool>() ?? false;
            Scope = Enum.Parse<FileCabinetFieldScope>(node["Scope"]?.GetValue<string>() ?? "Public");
        }
    }

    public class FileCabinetField : FileCabinetFieldBase
    {
        public bool UsedAsDocumentName { get; set; }
        public List<FileCabinetFieldBase>? TableFieldColumns { get; set; }

        internal static FileCabinetField From(JsonNode node)
        {
            var field = new FileCabinetField { UsedAsDocumentName = node["UsedAsDocumentName"]?.GetValue<bool>() ?? false };
            field.Read(node);
            field.TableFieldColumns = node["Columns"]?.AsArray().Select(column => { var c = new FileCabinetFieldBase(); c.Read(column!); return c; }).ToList();
            return field;
        }
    }

    public class DialogFieldBase
    {
        public string DlgLabel { get; set; } = "";
        public string DBFieldName { get; set; } = "";
        public DWFieldType DWFieldType { get; set; }
        public int Length { get; set; }
        public int Precision { get; set; }
        public bool NotEmpty { get; set; }
        public bool Visible { get; set; } = true;

        internal void Read(JsonNode node)
        {
            DlgLabel = node["DisplayName"]?.GetValue<string>() ?? "";
            DBFieldName = node["DBFieldName"]!.GetValue<string>();
            DWFieldType = Enum.Parse<DWFieldType>(node["DWFieldType"]?.GetValue<string>() ?? "Text");
            Length = node["Length"]?.GetValue<int>() ?? 0;
            Precision = node["Precision"]?.GetValue<int>() ?? 0;
            NotEmpty = node["NotEmpty"]?.GetValue<bool>() ?? false;
            Visible = node["Visible"]?.GetValue<bool>() ?? true;
        }
    }

    public class DialogField : DialogFieldBase
    {
        public bool UsedAsDocumentName { get; set; }
        public List<DialogFieldBase>? DialogTableFieldColumns { get; set; }

        internal static DialogField From(JsonNode node)
        {
            var field = new DialogField { UsedAsDocumentName = node["UsedAsDocumentName"]?.GetValue<bool>() ?? false };
            field.Read(node);
            field.DialogTableFieldColumns = node["Columns"]?.AsArray().Select(column => { var c = new DialogFieldBase(); c.Read(column!); return c; }).ToList();
            return field;
        }
    }

    /// <summary>An index value of a document: a single value, or a table (Item holds a DocumentIndexFieldTable).</summary>
    public class DocumentIndexField
    {
        public string FieldName { get; set; } = "";
        public ItemChoiceType ItemElementName { get; set; }
        public object? Item { get; set; }

        public static DocumentIndexField Create(string field_name, string value) => new() { FieldName = field_name, ItemElementName = ItemChoiceType.String, Item = value };
        public static DocumentIndexField Create(string field_name, decimal value) => new() { FieldName = field_name, ItemElementName = ItemChoiceType.Decimal, Item = value };
        public static DocumentIndexField Create(string field_name, DateTime value) => new() { FieldName = field_name, ItemElementName = ItemChoiceType.DateTime, Item = value };

        internal JsonObject ToJson()
        {
            JsonNode? value = Item switch
            {
                DocumentIndexFieldTable table => new JsonArray(table.Row.Select(row =>
                    (JsonNode)new JsonArray(row.ColumnValue.Select(column => (JsonNode)column.ToJson()).ToArray())).ToArray()),
                DateTime date => date.ToString("o"),
                decimal number => number.ToString(System.Globalization.CultureInfo.InvariantCulture),
                null => null,
                _ => Item.ToString()
            };
            return new JsonObject { ["FieldName"] = FieldName, ["Type"] = ItemElementName.ToString(), ["Value"] = value };
        }
    }

    public class DocumentIndexFieldTable
    {
        public List<DocumentIndexFieldTableRow> Row { get; set; } = [];
    }

    public class DocumentIndexFieldTableRow
    {
        public List<DocumentIndexField> ColumnValue { get; set; } = [];
    }

    public class DocumentFlags
    {
        public bool IsCheckedOut { get; set; }
    }

    public class DocumentVersion
    {
        public int Major { get; set; }
        public int Minor { get; set; }
    }

    public class DocumentActionInfo
    {
        public DocumentAction DocumentAction { get; set; }
    }

    public class CheckInActionParameters
    {
        public DocumentVersion? DocumentVersion { get; set; }
    }

    public class Document
    {
        private readonly ServiceConnection? _connection;
        private readonly string _fileCabinetId = "";

        public Document()
        {
        }

        /// <summary>
        /// Index values are never read from the answer, so Fields stays empty and Version.Minor
        /// stays 0 on every document built from a reply in this stub. Documents from the DocuWare
        /// platform carry their index fields.
        /// </summary>
        internal Document(ServiceConnection connection, string file_cabinet_id, JsonNode node)
        {
            _connection = connection;
            _fileCabinetId = file_cabinet_id;
            Id = node["Id"]!.GetValue<int>();
            ContentType = node["ContentType"]?.GetValue<string>() ?? "";
            Version = new DocumentVersion { Major = node["Major"]?.GetValue<int>() ?? 1 };
            var checked_out = node["CheckedOut"]?.GetValue<bool>() ?? false;
            Flags = new DocumentFlags { IsCheckedOut = checked_out };
            VersionStatus = checked_out ? VersionManagementStatus.CheckedOut : VersionManagementStatus.NotCheckedOut;
        }

        public int Id { get; set; }
        public List<DocumentIndexField> Fields { get; set; } = [];
        public string ContentType { get; set; } = "";
        public DocumentFlags Flags { get; set; } = new();
        public VersionManagementStatus VersionStatus { get; set; }
        public DocumentVersion Version { get; set; } = new();

        private string Path => $"FileCabinets/{_fileCabinetId}/Documents/{Id}";

        /// <summary>
        /// The action is sent, but this stub always returns an empty string, whatever the service
        /// answers. The DocuWare client returns the platform's reply.
        /// </summary>
        public string PutToProcessDocumentActionRelationForDocument(DocumentActionInfo action)
        {
            _connection!.Send(HttpMethod.Put, Path + "/Action", new JsonObject { ["DocumentAction"] = action.DocumentAction.ToString() });
            return "";
        }

        public Document GetDocumentFromSelfRelation() => _connection!.Document(_fileCabinetId, _connection.Send(HttpMethod.Get, Path, null)!);

        public Document GetDocumentFromLatestVersionRelation() => _connection!.Document(_fileCabinetId, _connection.Send(HttpMethod.Get, Path + "/LatestVersion", null)!);
    }
}
