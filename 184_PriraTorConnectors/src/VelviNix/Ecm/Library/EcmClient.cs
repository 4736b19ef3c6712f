// Written for the build: the connector's ECM client (the IEcmClient both connectors make), not shipped. It talks to
// the server's CMIS browser binding at <Server>/browser/<Repository> over HTTP, JSON in and out:
// - GET ?cmisselector=<selector>[&name=value...] reads (repositoryInfo, typeDefinition, classes, members, member,
//   callSites, callTypes, tasks, taskDefaults, quickAddProfiles, quickAddProfileDefaults, views, viewFields,
//   viewMaxLevels, noteTemplates, documentSetId, documentIdFromIndex, query);
// - POST /root with a multipart form (cmisaction=createDocument | checkIn | createTask, propertyId[n]/propertyValue[n]
//   pairs, and the file as "content") writes; GET /content?documentId= downloads a document's file.
// Basic credentials or a bearer token from the OAuth handler go with every call; a 401 gives an Unauthorised result.
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.VelviNix.Ecm.Library.CMIS;
using PriraTor.Connectors.VelviNix.Ecm.Library.Models;
using PriraTor.Connectors.VelviNix.Ecm.Settings;

namespace PriraTor.Connectors.VelviNix.Ecm.Library;

/// <summary>
/// Speaks the server's browser-binding HTTP interface. Login builds the base URL and an HttpClient
/// carrying the auth header. Reads do a GET with a cmisselector through Get and Send, and writes
/// POST a multipart form through Form and Send. Map turns every JSON answer into a typed result and
/// keeps Unauthorised apart from other errors.
/// </summary>
public class EcmClient : IEcmClient
{
    /// <summary>
    /// Maps property ids, in any letter case, to the fields the connector treats specially;
    /// GetDocumentFieldDefinitions marks every other property as Other.
    /// </summary>
    private static readonly Dictionary<string, SystemDocumentFields> SYSTEM_FIELDS = new(StringComparer.OrdinalIgnoreCase)
    {
        { DocumentProperties.Author, SystemDocumentFields.Author },
        { DocumentProperties.CallSiteNo, SystemDocumentFields.CallSite },
        { DocumentProperties.CallTypeNo, SystemDocumentFields.CallType },
        { DocumentProperties.ClassId, SystemDocumentFields.Class },
        { DocumentProperties.DocumentDate, SystemDocumentFields.DocumentDate },
        { DocumentProperties.Precis, SystemDocumentFields.Precis },
        { DocumentProperties.ResponsibleEcmUserId, SystemDocumentFields.ResponsibleOfficer },
        { DocumentProperties.QapId, SystemDocumentFields.QuickAddProfile },
    };

    private readonly ILogger _logger;
    /// <summary>
    /// Null until Login and after Dispose; Send answers "Not logged in." while it is null.
    /// </summary>
    private HttpClient _http;
    private string _baseUrl;

    public EcmClient(ILogger logger)
    {
        _logger = logger;
    }

    public MemberInfo CurrentUser { get; private set; }

    public string DocumentViewName { get; private set; }

    public bool IsConnected { get; private set; }

    public string ServerURL { get; private set; }

    public EcmClientResult Login(ConnectionParams connection_params, IOAuthAuthenticationHandler oauth_authentication_handler, ILoginDialogService login_dialog)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(connection_params?.Server))
            {
                return EcmClientResult.Error("No server is set.");
            }

            // Trailing slashes are trimmed so the base joins cleanly: a server "host/" and
            // repository "My Repo" give "host/browser/My%20Repo". A null repository leaves the URL
            // ending in "/browser/".
            ServerURL = connection_params.Server.TrimEnd('/');
            _baseUrl = $"{ServerURL}/browser/{Uri.EscapeDataString(connection_params.Repository ?? "")}";
            // A second Login drops the previous client and its header rather than adding to them.
            _http?.Dispose();
            _http = new HttpClient();

            // Blocks on the handler's async call; a null or empty token falls back to basic
            // credentials.
            var token = oauth_authentication_handler?.GetAccessTokenAsync(CancellationToken.None).GetAwaiter().GetResult();

            if (!string.IsNullOrEmpty(token))
            {
                _http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }
            else
            {
                // Only BasicAuthenticationOptions supply a user name and password; any other
                // options type starts with none.
                var (username, password) = connection_params.AuthenticationOptions is BasicAuthenticationOptions basic
                    ? (basic.Username, basic.Password)
                    : (null, null);

                // The dialog is shown only when no user name is configured; a cancelled dialog
                // leaves none, which ends in Unauthorised below.
                if (string.IsNullOrEmpty(username) && login_dialog != null)
                {
                    var (success, entered_username, entered_password) = login_dialog.ShowDialog();

                    if (success)
                    {
                        (username, password) = (entered_username, entered_password);
                    }
                }

                if (string.IsNullOrEmpty(username))
                {
                    return EcmClientResult.Unauthorised("No credentials were given.");
                }

                // The Basic value is the base64 of the UTF-8 bytes of "user:password".
                _http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic",
                    Convert.ToBase64String(Encoding.UTF8.GetBytes($"{username}:{password}")));
            }

            // Doubles as the credential check: a 401 comes back Unauthorised from ErrorOf and is
            // returned as is, before any state is set.
            var info = Get("repositoryInfo");

            if (!info.Success)
            {
                return info;
            }

            // A missing documentViewName leaves the name null and a missing user gives a null
            // CurrentUser, while a user without an id throws and ends in the catch.
            DocumentViewName = (string)info.Value["documentViewName"];
            CurrentUser = ReadMember(info.Value["user"]);
            // Set only after repositoryInfo succeeded; the connection pool drops idle clients
            // whose IsConnected is false.
            IsConnected = true;
            _logger?.LogInformation($"Logged in to {_baseUrl} as {CurrentUser?.MemberName}");

            return EcmClientResult.Ok();
        }
        catch (Exception ex)
        {
            _logger?.LogWarning(ex, ex.ToString());
            return EcmClientResult.Error(ex.Message);
        }
    }

    /// <summary>
    /// Clears state only; the HttpClient and its auth header stay until Dispose or the next Login.
    /// </summary>
    public void Logout()
    {
        IsConnected = false;
        CurrentUser = null;
    }

    public void Dispose()
    {
        Logout();
        _http?.Dispose();
        _http = null;
    }

    /// <summary>
    /// Each list read expects a JSON array. An item missing its id makes the int cast throw, and
    /// Map turns that into an error result for the whole list.
    /// </summary>
    public EcmClientResult<IList<ClassificationInfo>> GetClasses()
        => GetList("classes", item => new ClassificationInfo { ClassID = (int)item["id"], Abbrev = (string)item["abbrev"], Name = (string)item["name"] });

    public EcmClientResult<IList<CallSiteInfo>> GetCallSites()
        => GetList("callSites", item => new CallSiteInfo { SiteID = (int)item["id"], SiteName = (string)item["name"] });

    public EcmClientResult<IList<CallTypeInfo>> GetCallTypes()
        => GetList("callTypes", item => new CallTypeInfo { TypeID = (int)item["id"], TypeName = (string)item["name"] });

    public EcmClientResult<IList<TaskInfo>> GetTasks()
        => GetList("tasks", item => new TaskInfo { TaskID = (int)item["id"], TaskName = (string)item["name"] });

    /// <summary>
    /// The flag goes as bool text, e.g. active=True or active=False.
    /// </summary>
    public EcmClientResult<IList<MemberInfo>> GetMembers(bool active_members_only)
        => GetList("members", ReadMember, ("active", active_members_only.ToString()));

    public EcmClientResult<IList<MemberInfo>> FindMembersByName(string search_name, bool active_members_only)
        => GetList("members", ReadMember, ("name", search_name), ("active", active_members_only.ToString()));

    /// <summary>
    /// Ids are written with the invariant culture, so the text never depends on the machine's
    /// locale.
    /// </summary>
    public EcmClientResult<MemberInfo> GetMemberById(int member_id)
        => Map(Get("member", ("id", member_id.ToString(CultureInfo.InvariantCulture))), ReadMember);

    public EcmClientResult<IList<QuickAddProfile>> GetQuickAddProfiles()
        => GetList("quickAddProfiles", item => new QuickAddProfile { Id = (long)item["id"], Name = (string)item["name"] });

    /// <summary>
    /// Each JSON value becomes the text of its ToString(), and a JSON null becomes a null entry.
    /// </summary>
    public EcmClientResult<IDictionary<string, object>> GetQuickAddProfileDefaults(string profile_id)
        => Map(Get("quickAddProfileDefaults", ("id", profile_id)),
            node => (IDictionary<string, object>)node.AsObject().ToDictionary(pair => pair.Key, pair => (object)pair.Value?.ToString()));

    /// <summary>
    /// Reads every task and takes the first whose name matches, ignoring case under the current
    /// culture; a failed read passes its message on.
    /// </summary>
    public EcmClientResult<TaskInfo> GetTaskByName(string task_name)
    {
        var tasks = GetTasks();

        if (!tasks.Success)
        {
            return EcmClientResult<TaskInfo>.Error(tasks.ErrorMessage);
        }

        var task = tasks.Value.FirstOrDefault(t => string.Equals(t.TaskName, task_name, StringComparison.CurrentCultureIgnoreCase));

        return task != null ? EcmClientResult<TaskInfo>.Ok(task) : EcmClientResult<TaskInfo>.Error($"Task '{task_name}' was not found.");
    }

    /// <summary>
    /// Missing numbers default to 0 and a missing date to default(DateTime). Deadline text is
    /// matched to DeadlineTypes ignoring case, and missing or unknown text gives None.
    /// </summary>
    public EcmClientResult<TaskDefaults> GetTaskDefaults(int task_id)
        => Map(Get("taskDefaults", ("id", task_id.ToString(CultureInfo.InvariantCulture))), node => new TaskDefaults
        {
            RecipientId = (int?)node["recipientId"] ?? 0,
            Deadline = Enum.TryParse<DeadlineTypes>((string)node["deadline"], true, out var deadline) ? deadline : DeadlineTypes.None,
            Date = (DateTime?)node["date"] ?? default,
            Months = (int?)node["months"] ?? 0,
            Days = (int?)node["days"] ?? 0,
            Hours = (int?)node["hours"] ?? 0,
            Minutes = (int?)node["minutes"] ?? 0,
            WorkingDays = (int?)node["workingDays"] ?? 0,
        });

    public EcmClientResult<IList<ViewLevelInfo>> GetViews(bool all_views)
        => GetList("views", item => new ViewLevelInfo { ViewName = (string)item["name"], DisplayName = (string)item["displayName"] }, ("all", all_views.ToString()));

    /// <summary>
    /// queryName and caption fall back to name, level to 1 and an unknown type to FieldText.
    /// </summary>
    public EcmClientResult<IList<ViewFieldInfo>> GetViewFields(string view_name)
        => GetList("viewFields", item => new ViewFieldInfo
        {
            FieldName = (string)item["name"],
            QueryName = (string)item["queryName"] ?? (string)item["name"],
            Caption = (string)item["caption"] ?? (string)item["name"],
            ViewLevel = (int?)item["level"] ?? 1,
            FieldType = Enum.TryParse<FieldTypes>((string)item["type"], true, out var type) ? type : FieldTypes.FieldText,
        }, ("view", view_name));

    /// <summary>
    /// Uses the document view name read at Login; before that it is null and goes as an empty view
    /// parameter.
    /// </summary>
    public EcmClientResult<IEnumerable<ViewFieldInfo>> GetDefaultDocumentSearchFields()
    {
        var fields = GetViewFields(DocumentViewName);

        return fields.Success ? EcmClientResult<IEnumerable<ViewFieldInfo>>.Ok(fields.Value) : EcmClientResult<IEnumerable<ViewFieldInfo>>.Error(fields.ErrorMessage);
    }

    public EcmClientResult<int> GetViewMaxLevels(string view_name)
        => Map(Get("viewMaxLevels", ("view", view_name)), node => (int)node["levels"]);

    public EcmClientResult<int> GetDocumentSetID(int document_id)
        => Map(Get("documentSetId", ("documentId", document_id.ToString(CultureInfo.InvariantCulture))), node => (int)node["documentSetId"]);

    public EcmClientResult<int> DocumentIdFromIndexString(string document_index)
        => Map(Get("documentIdFromIndex", ("index", document_index)), node => (int)node["documentId"]);

    /// <summary>The repository's document property definitions; those the settings file describes are left as the server gives them.</summary>
    public EcmClientResult<IList<DocumentFieldDefinition>> GetDocumentFieldDefinitions(EcmSettings settings_file)
        => Map(Get("typeDefinition", ("typeId", "cmis:document")), node => (IList<DocumentFieldDefinition>)node["propertyDefinitions"].AsObject()
            .Select(pair => new DocumentFieldDefinition
            {
                Name = pair.Key,
                DisplayName = (string)pair.Value["displayName"] ?? pair.Key,
                Field = SYSTEM_FIELDS.TryGetValue(pair.Key, out var field) ? field : SystemDocumentFields.Other,
                DataType = ((string)pair.Value["propertyType"])?.ToLowerInvariant() switch
                {
                    "boolean" => DocumentFieldTypes.Boolean,
                    "datetime" => DocumentFieldTypes.DateTime,
                    "date" => DocumentFieldTypes.Date,
                    "integer" or "decimal" => DocumentFieldTypes.Number,
                    "id" => DocumentFieldTypes.Custom,
                    _ => DocumentFieldTypes.String,
                },
                IsLookup = (bool?)pair.Value["lookup"] ?? false,
                IsMandatory = (bool?)pair.Value["required"] ?? false,
                MaxLength = (int?)pair.Value["maxLength"] ?? 255,
            }).ToList());

    /// <summary>
    /// Templates in the settings file win, and the server is asked only when there are none;
    /// OrderBy is stable, so templates with equal Order keep their file order.
    /// </summary>
    public EcmClientResult<IList<NoteTemplate>> GetNoteTemplates(EcmSettings settings_file)
    {
        if (settings_file?.NoteTemplates != null && settings_file.NoteTemplates.Length > 0)
        {
            return EcmClientResult<IList<NoteTemplate>>.Ok(settings_file.NoteTemplates.OrderBy(t => t.Order).ToList());
        }

        return GetList("noteTemplates", item => new NoteTemplate { ID = (int)item["id"], Title = (string)item["title"], Text = (string)item["text"], Order = (int?)item["order"] ?? 0 });
    }

    /// <summary>
    /// search_criteria goes as the query text, changed only by URL escaping; the answer's results
    /// array is read recursively by ReadIndex.
    /// </summary>
    public EcmClientResult<IList<IndexInfo>> SearchView(string search_criteria)
        => Map(Get("query", ("q", search_criteria)), node => (IList<IndexInfo>)node["results"].AsArray().Select(ReadIndex).ToList());

    /// <summary>Each view's conditions are searched in that view; the results follow in view order.</summary>
    public EcmClientResult<IList<IndexInfo>> SearchView(SearchQuery search_query)
    {
        var results = new List<IndexInfo>();

        foreach (var view_query in search_query.Conditions)
        {
            // Empty conditions are dropped before joining. A Contains on Name with "ab" plus an
            // empty date range give "SELECT * FROM Idx WHERE Name LIKE '%ab%'", and no usable
            // conditions give a bare SELECT.
            var where = string.Join(" AND ", view_query.Conditions.Select(ConditionText).Where(text => text.Length > 0));
            var query = where.Length == 0 ? $"SELECT * FROM {view_query.IndexName}" : $"SELECT * FROM {view_query.IndexName} WHERE {where}";
            var result = SearchView(query);

            // The first failing view ends the search, and the results of earlier views are
            // discarded.
            if (!result.Success)
            {
                return result;
            }

            results.AddRange(result.Value);
        }

        return EcmClientResult<IList<IndexInfo>>.Ok(results);
    }

    /// <summary>
    /// With attach_file false, the form carries the properties only, with no content part.
    /// </summary>
    public EcmClientResult<DocumentLink> CreateDocument(string document_path, bool attach_file, int upload_chunk_size, CreateDocInfo create_info)
        => Post("createDocument", create_info, attach_file ? document_path : null, []);

    /// <summary>
    /// documentId and documentSetId follow cmisaction, ahead of the property fields.
    /// </summary>
    public EcmClientResult<DocumentLink> UploadRevision(int document_id, int upload_chunk_size, CreateDocInfo create_info, int document_set_id, string document_path)
        => Post("checkIn", create_info, document_path,
            [("documentId", document_id.ToString(CultureInfo.InvariantCulture)), ("documentSetId", document_set_id.ToString(CultureInfo.InvariantCulture))]);

    public EcmClientResult CreateTask(int document_id, CreateTaskOptions create_task_options)
    {
        var fields = new List<(string, string)>
        {
            ("cmisaction", "createTask"),
            ("documentId", document_id.ToString(CultureInfo.InvariantCulture)),
            ("taskId", create_task_options.TaskId.ToString(CultureInfo.InvariantCulture)),
            ("assigneeId", create_task_options.AssigneeId.ToString(CultureInfo.InvariantCulture)),
            ("deadline", create_task_options.Deadline?.ToString("o", CultureInfo.InvariantCulture) ?? ""),
            ("workDays", create_task_options.WorkDays.ToString(CultureInfo.InvariantCulture)),
        };

        // Only success counts here; the reply's JSON is discarded.
        var response = Send(HttpMethod.Post, $"{_baseUrl}/root", Form(fields, null));

        return response.Success ? EcmClientResult.Ok() : response;
    }

    public EcmClientResult<string> DownloadDocument(int document_id, string output_folder)
    {
        try
        {
            using var response = _http.GetAsync($"{_baseUrl}/content?documentId={document_id}").GetAwaiter().GetResult();

            if (!response.IsSuccessStatusCode)
            {
                return ErrorOf<string>(response);
            }

            // The name comes from Content-Disposition's filename*, then its quoted filename, then
            // the document id. Path.GetFileName keeps only the last path segment, so the file is
            // written directly into output_folder.
            var file_name = response.Content.Headers.ContentDisposition?.FileNameStar ?? response.Content.Headers.ContentDisposition?.FileName?.Trim('"') ?? $"{document_id}";
            var path = Path.Combine(output_folder, Path.GetFileName(file_name));
            // The whole body is held in memory, and an existing file of that name is overwritten.
            File.WriteAllBytes(path, response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());

            return EcmClientResult<string>.Ok(path);
        }
        catch (Exception ex)
        {
            _logger?.LogWarning(ex, ex.ToString());
            return EcmClientResult<string>.Error(ex.Message);
        }
    }

    public void ShowIndexInWebBrowser(string view_name_or_index_url, IndexBrowseModes web_form_type, int child_index_level = 1)
    {
        // Opens the default browser through the shell; web_form_type goes in as the text of its
        // enum name.
        var url = $"{ServerURL}/index/{view_name_or_index_url}?mode={web_form_type}&level={child_index_level}";
        Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
    }

    private EcmClientResult<DocumentLink> Post(string action, CreateDocInfo info, string document_path, (string, string)[] extra)
    {
        // cmisaction leads, then the extra fields, then the numbered properties and lists.
        var fields = new List<(string, string)> { ("cmisaction", action) };
        fields.AddRange(extra);

        var properties = new List<(string Id, string Value)>
        {
            (DocumentProperties.Precis, info.Precis),
            (DocumentProperties.Author, info.Author),
            (DocumentProperties.ClassId, info.ClassID?.ToString(CultureInfo.InvariantCulture)),
            (DocumentProperties.DocumentDate, info.DocumentDate?.ToString("o", CultureInfo.InvariantCulture)),
            (DocumentProperties.LockedSeq, info.LockDocument ? "1" : null),
        };
        // A custom field is keyed by its definition's Name, or by its Caption when it has no
        // definition; values go through ValueText.
        properties.AddRange(info.Fields.Select(field => (field.Defintion?.Name ?? field.Caption, ValueText(field.Value))));

        // Properties with a null value are skipped and the numbering stays consecutive. Precis
        // "p", Author null and ClassID 7 give propertyId[0]/propertyValue[0] for the precis and
        // propertyId[1]/propertyValue[1] = "7" for the class. LockedSeq appears, as "1", only when
        // LockDocument is set.
        var n = 0;
        foreach (var (id, value) in properties.Where(p => p.Value != null))
        {
            fields.Add(($"propertyId[{n}]", id));
            fields.Add(($"propertyValue[{n}]", value));
            n++;
        }

        // Indexes, notes and related documents each number their fields from 0 on their own.
        for (var i = 0; i < info.Indexes.Count; i++)
        {
            fields.Add(($"index[{i}]", info.Indexes[i]));
        }

        for (var i = 0; i < info.Notes.Count; i++)
        {
            fields.Add(($"noteTitle[{i}]", info.Notes[i].Title ?? ""));
            fields.Add(($"noteText[{i}]", info.Notes[i].Text ?? ""));
        }

        for (var i = 0; i < info.RelatedDocuments.Count; i++)
        {
            fields.Add(($"relatedDocument[{i}]", info.RelatedDocuments[i].ToString(CultureInfo.InvariantCulture)));
        }

        // The parent is sent only when it has a document id.
        if (info.ParentCompoundDocument?.DocumentId != null)
        {
            fields.Add(("parentDocumentId", info.ParentCompoundDocument.DocumentId.Value.ToString(CultureInfo.InvariantCulture)));
        }

        var response = Send(HttpMethod.Post, $"{_baseUrl}/root", Form(fields, document_path));

        // A reply without documentId or documentSetId leaves that id null.
        return Map(response, node => new DocumentLink { DocumentId = (int?)node["documentId"], DocumentSetId = (int?)node["documentSetId"] });
    }

    private static MultipartFormDataContent Form(IEnumerable<(string Name, string Value)> fields, string document_path)
    {
        var form = new MultipartFormDataContent();

        foreach (var (name, value) in fields)
        {
            // Null values go as empty parts, so the field is still present.
            form.Add(new StringContent(value ?? ""), name);
        }

        if (!string.IsNullOrEmpty(document_path))
        {
            // The file is read whole into memory and sent as the "content" part under its own file
            // name.
            form.Add(new ByteArrayContent(File.ReadAllBytes(document_path)), "content", Path.GetFileName(document_path));
        }

        return form;
    }

    /// <summary>
    /// Dates use the round-trip "o" format and other formattable values the invariant culture, so
    /// 1.5 is sent as "1.5" whatever the machine's locale.
    /// </summary>
    private static string ValueText(object value) => value switch
    {
        null => null,
        DateTime date => date.ToString("o", CultureInfo.InvariantCulture),
        IFormattable formattable => formattable.ToString(null, CultureInfo.InvariantCulture),
        _ => value.ToString(),
    };

    private static string ConditionText(ISearchCondition condition)
    {
        switch (condition)
        {
            case SearchCondition field:
                // Only non-empty values count; a condition with none renders as an empty string,
                // which callers drop.
                var values = (field.Values ?? []).Where(v => !string.IsNullOrEmpty(v)).ToArray();

                if (values.Length == 0)
                {
                    return "";
                }

                // The date bounds read Values[0] and Values[1] directly: values d1 and d2 give "F
                // >= 'd1' AND F <= 'd2'", and an empty first value leaves only the upper bound.
                if (field.FieldType == FieldTypes.FieldDate)
                {
                    // A date range: from the first value, up to the second.
                    var range = new List<string>();
                    if (!string.IsNullOrEmpty(field.Values[0])) range.Add($"{field.FieldName} >= '{QueryBuilder.EscapeString(field.Values[0])}'");
                    if (field.Values.Length > 1 && !string.IsNullOrEmpty(field.Values[1])) range.Add($"{field.FieldName} <= '{QueryBuilder.EscapeString(field.Values[1])}'");
                    return string.Join(" AND ", range);
                }

                // Outside dates, only the first non-empty value is used. Contains becomes LIKE
                // with % on both sides, and every other operator becomes equality.
                var value = QueryBuilder.EscapeString(values[0]);
                return field.ComparisonOperator == FieldComparisonTypes.Contains
                    ? $"{field.FieldName} LIKE '%{value}%'"
                    : $"{field.FieldName} = '{value}'";

            case SearchConditions group:
                var parts = group.Conditions.Select(ConditionText).Where(text => text.Length > 0).ToList();
                // Groups render recursively inside parentheses, joined by OR only for
                // LogicalOperators.Or and otherwise by AND, e.g. "(A OR B)". A group whose parts
                // are all empty renders as nothing.
                return parts.Count == 0 ? "" : "(" + string.Join(group.LogicalOperator == LogicalOperators.Or ? " OR " : " AND ", parts) + ")";

            default:
                // Other condition types add nothing to the query.
                return "";
        }
    }

    /// <summary>
    /// A null node, such as a missing user in repositoryInfo, gives a null member.
    /// </summary>
    private static MemberInfo ReadMember(JsonNode node)
        => node == null ? null : new MemberInfo { MemberID = (int)node["id"], MemberName = (string)node["name"] };

    private static IndexInfo ReadIndex(JsonNode node)
    {
        var index = new IndexInfo
        {
            Url = (string)node["url"],
            Description = (string)node["description"],
            ViewName = (string)node["viewName"],
            Level = (int?)node["level"] ?? 1,
        };

        // Missing fields or subItems arrays mean none. Sub-items are read by this same method, so
        // nesting goes as deep as the answer.
        foreach (var field in node["fields"]?.AsArray() ?? [])
        {
            // A field's value is the text of its JSON, or null when the JSON value is null.
            index.Fields.Add(new IndexField { Name = (string)field["name"], Caption = (string)field["caption"], Value = field["value"]?.ToString() });
        }

        foreach (var child in node["subItems"]?.AsArray() ?? [])
        {
            index.SubItems.Add(ReadIndex(child));
        }

        return index;
    }

    /// <summary>
    /// ToList runs inside Map's mapping, so a bad item fails there and becomes an error result
    /// instead of throwing later when the list is read.
    /// </summary>
    private EcmClientResult<IList<T>> GetList<T>(string selector, Func<JsonNode, T> read, params (string Name, string Value)[] parameters)
        => Map(Get(selector, parameters), node => (IList<T>)node.AsArray().Select(read).ToList());

    private EcmClientResult<JsonNode> Get(string selector, params (string Name, string Value)[] parameters)
    {
        // Values are escaped but names and the selector are not; GetMembers(true) asks for
        // "<base>?cmisselector=members&active=True".
        var query = string.Concat(parameters.Select(p => $"&{p.Name}={Uri.EscapeDataString(p.Value ?? "")}"));

        return Send(HttpMethod.Get, $"{_baseUrl}?cmisselector={selector}{query}", null);
    }

    private EcmClientResult<JsonNode> Send(HttpMethod method, string url, HttpContent content)
    {
        if (_http == null)
        {
            return EcmClientResult<JsonNode>.Error("Not logged in.");
        }

        try
        {
            // Disposing the request disposes its content too, including a posted form.
            using var request = new HttpRequestMessage(method, url) { Content = content };
            using var response = _http.SendAsync(request).GetAwaiter().GetResult();

            // A non-success status goes to ErrorOf so that a 401 keeps its Unauthorised status.
            if (!response.IsSuccessStatusCode)
            {
                return ErrorOf<JsonNode>(response);
            }

            var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

            // An empty body becomes an empty JSON object, so actions that answer with nothing
            // still succeed; network and JSON parse failures land in the catch as Error.
            return EcmClientResult<JsonNode>.Ok(string.IsNullOrEmpty(body) ? new JsonObject() : JsonNode.Parse(body));
        }
        catch (Exception ex)
        {
            _logger?.LogWarning(ex, ex.ToString());
            return EcmClientResult<JsonNode>.Error(ex.Message);
        }
    }

    /// <summary>The server's message (a CMIS error body's "message"), or the HTTP status.</summary>
    private static EcmClientResult<T> ErrorOf<T>(HttpResponseMessage response)
    {
        // Starts as the status, e.g. "404 Not Found", and is replaced only by a string message in
        // a JSON body.
        var message = $"{(int)response.StatusCode} {response.ReasonPhrase}";

        try
        {
            var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            message = (string)JsonNode.Parse(body)?["message"] ?? message;
        }
        catch (Exception)
        {
            // Not a JSON error body: the status is the message.
        }

        return response.StatusCode == HttpStatusCode.Unauthorized
            ? EcmClientResult<T>.Unauthorised(message)
            : EcmClientResult<T>.Error(message);
    }

    /// <summary>
    /// A failure keeps Unauthorised apart from every other status and passes its message on. On
    /// success, an exception in the mapping, such as a cast of a missing field, becomes an
    /// "Unexpected answer from the server" error.
    /// </summary>
    private static EcmClientResult<TOut> Map<TIn, TOut>(EcmClientResult<TIn> result, Func<TIn, TOut> map)
    {
        if (!result.Success)
        {
            return result.Status == ClientStatus.Unauthorised
                ? EcmClientResult<TOut>.Unauthorised(result.ErrorMessage)
                : EcmClientResult<TOut>.Error(result.ErrorMessage);
        }

        try
        {
            return EcmClientResult<TOut>.Ok(map(result.Value));
        }
        catch (Exception ex)
        {
            return EcmClientResult<TOut>.Error($"Unexpected answer from the server: {ex.Message}");
        }
    }
}
