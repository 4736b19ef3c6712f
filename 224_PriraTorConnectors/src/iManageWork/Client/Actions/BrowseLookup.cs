/*
 * Resolves a lookup query typed into a field setting to one iManage Work object and writes a
 * formatted text value for it into the field's display values. ShowBrowseDialogAsync drives the
 * flow: it loads the field settings, creates a REST client, parses the query into an object type
 * and per-field filters, picks a Find method by type, then fills the Return Format placeholders
 * from the object found. Each Find method turns the filters into query parameters for its endpoint
 * and keeps only the first match, or does a direct get when the query is an exact object id. The
 * Root Folder setting gets its value from a browse window opened by the SettingBrowsing handler
 * hooked up in SettingDefinitions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.iManageWork.Extensions;
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.Connectors.iManageWork.ObjectQueries;
using PriraTor.Connectors.iManageWork.UI;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.iManageWork.RestApi.QueryParams;

namespace PriraTor.Connectors.iManageWork.Client.Actions;

/// <summary>
/// Field action whose value is produced only through its browse dialog; the connector given to the
/// constructor creates the REST clients used both when browsing for the root folder and when
/// running a lookup.
/// </summary>
internal class BrowseLookup : IAsyncKfiBrowse
{
    /// <summary>
    /// Setting ids shared by SettingDefinitions, LoadSettings and OnBrowseSetting, so a changed id
    /// changes what all three read and register.
    /// </summary>
    private const string ROOT_FOLDER = "RootFolder";
    private const string LOOKUP_QUERY = "LookupQuery";
    private const string RETURN_FORMAT = "ReturnFormat";
    private const string MAX_RESULTS = "MaxResults";
    private readonly Connector _connector;

    public BrowseLookup(Connector connector)
    {
        _connector = connector;
    }

    /// <summary>
    /// Registers the four settings and subscribes OnBrowseSetting so the Root Folder browse button
    /// opens the folder and workspace picker. Always returns true.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        kfi_field_settings.AddBrowseSetting(ROOT_FOLDER, "Start at folder", "Select the workspace/folder to start at when using a lookup query for Documents or Folders");
        kfi_field_settings.AddTextSetting(LOOKUP_QUERY, "Lookup Query", "Specify the search query used to find the target entity where the query is formatted as " +
                                                         "ObjectType/SearchField/FilterOperator/SearchValue.\r\nThe " +
                                                         "ObjectType must be one of Document, Folder, User, or Workspace.\r\n\r\nExa" +
                                                         "mple 1 - Find document by name:\r\nDocument/Name/Equals/<<Name>>\r\n\r\nExample 2 - Find" +
                                                         " workspace by client id and matter no:\r\nWorkspace/CustomProperty[1]/equals/<<F1>>/An" +
                                                         "d/CustomProperty[2]/equals/<<F2>>");
        kfi_field_settings.AddTextSetting(RETURN_FORMAT, "Return Format", "Specify the return text format, including placeholders to be used to retrieve the query lookup value. eg: {Description}");
        kfi_field_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return", validation: ConnectorTextBoxValidations.NumbersOnly, default_value: "200");

        kfi_field_settings.SettingBrowsing += OnBrowseSetting;

        return true;
    }

    /// <summary>
    /// Builds the per-call settings from the field's stored values. The query is escaped with the
    /// context before TryParseLookupQuery splits it, and Root Folder has its placeholders replaced
    /// here, while search values get placeholder replacement later, one filter at a time. Max
    /// Results is read with 200 passed as the fallback, the same as the setting's default.
    /// </summary>
    private BrowseLookupSettings LoadSettings(IContext context, ISettings action_settings)
    {
        return new BrowseLookupSettings
        {
            LookupQuery = QueryBuilder.EscapeLookupQueryString(context, action_settings[LOOKUP_QUERY].Value),
            MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200),
            ReturnFormat = action_settings[RETURN_FORMAT].Value,
            RootFolder = context.ReplacePlaceholders(
                action_settings[ROOT_FOLDER].Value),
        };
    }

    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings,
        out bool returns_hidden_data)
    {
        // The field never carries hidden data; only the single display value written by
        // ShowBrowseDialogAsync is used.
        returns_hidden_data = false;
        return ActionResult.Success;
    }

    public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values,
        List<string> hidden_values, CancellationToken cancellation_token)
    {
        // Values are not fetched outside the dialog; the lookup runs only in
        // ShowBrowseDialogAsync.
        return Task.FromResult(ActionResult.NotSupported);
    }

    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings,
        out KfiFieldTypes field_type)
    {
        // The looked-up value is reported as plain text.
        field_type = KfiFieldTypes.Text;
        return ActionResult.Success;
    }

    /// <summary>
    /// Runs the whole lookup each time the browse is triggered. Any exception along the way, such
    /// as a non-numeric document number reaching int.Parse, is caught below, logged and returned as
    /// Fail. On success display_values is replaced by exactly one entry; hidden_values is left
    /// untouched.
    /// </summary>
    public async Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings,
        List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
    {
        try
        {
            var settings = LoadSettings(context, kfi_field_settings);
            // MaxResults is handed to client creation; if the client cannot be created the lookup
            // ends with Fail.
            if (_connector.CreateClient(context, connection_settings, out IRestClient client, settings.MaxResults) == false)
            {
                return ActionResult.Fail;
            }
            
            // Parse errors are already logged and reported to the user inside TryParseLookupQuery,
            // so only Fail is returned here.
            if (TryParseLookupQuery(context, settings.LookupQuery, out string object_type, out List<ProfileSearchFilter> profile_search_filters) == false)
            {
                return ActionResult.Fail;
            }

            // Extract the profile fields and values (filter operator removed) so that we can search for the object as a simple query string
            Dictionary<ProfileSearchFields, string> search_fields = profile_search_filters.ToDictionary(f => f.Field, f => f.Value);

            // Alphabetic characters only in the object type for content filtering
            string searchType = new(object_type.Where(char.IsLetter).ToArray());

            // Filters were keyed by field just above, so a query naming the same field twice makes
            // ToDictionary throw and the lookup lands in the catch. The type is matched
            // letters-only and lower-cased, so 'CustomProperty3' becomes 'customproperty', while
            // the original object_type is passed on so FindCustomPropertyAsync can read the
            // number. Any other type goes to FindUnsureType, which fails.
            var (action_result, found_object) = searchType.ToLowerInvariant() switch
            {
                "document" => await FindDocumentAsync(context, client, settings, search_fields, cancellation_token).ConfigureAwait(false),
                "folder" => await FindFolderAsync(context, client, settings, search_fields, cancellation_token).ConfigureAwait(false),
                "user" => await FindUserAsync(context, client, settings, search_fields, cancellation_token).ConfigureAwait(false),
                "workspace" => await FindWorkspaceAsync(context, client, settings, search_fields, cancellation_token).ConfigureAwait(false),
                "customproperty" =>
                    await FindCustomPropertyAsync(object_type, context, client, settings, search_fields, cancellation_token).ConfigureAwait(false),
                _ => await FindUnsureType(object_type, context).ConfigureAwait(false)
            };

            // Only FindCustomPropertyAsync and FindUnsureType return Fail; a search with no match
            // still succeeds and carries a null object into the placeholder step.
            if (action_result != ActionResult.Success)
            {
                return action_result;
            }

            // The replacer and its property query provider share the client and logger used for
            // the search.
            var placeholder_replacer = new ObjectPlaceholderReplacer(
                new ObjectPropertyQueryProvider(client, context.Logger),
                context.Logger);

            string return_value = await placeholder_replacer.ReplacePlaceholders(
                settings.ReturnFormat, found_object, cancellation_token).ConfigureAwait(false);

            display_values.Clear();
            // A null from the replacer becomes an empty string, so a successful lookup always
            // leaves exactly one display value.
            display_values.Add(return_value ?? string.Empty);

            return ActionResult.Success;
        }
        catch (Exception ex)
        {
            // Display values are only written after the replacer returns, so a failure before that
            // leaves the field's values as they were.
            context.Logger.LogWarning("Lookup failed. Error = {ex}", ex);
            context.LogUserErrorMessage("ShowBrowseDialogAsync Ex: " + ex.Message);
            return ActionResult.Fail;
        }
    }

    /// <summary>
    /// Handles every setting's browse button but acts only for Root Folder. It opens a picker
    /// limited to folders and workspaces; if the client cannot be created or the dialog does not
    /// return true, the current value is kept.
    /// </summary>
    private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
    {
        if (e.CurrentSetting.Id == ROOT_FOLDER)
        {
            var result = _connector.CreateClient(e.Context, e.ConnectionSettings, out IRestClient client);
            if (result == false)
            {
                return;
            }

            var browse_window_mediator = new iManageBrowseWindowMediator(e.Context, client, null,
                BrowseTypes.FOLDER, BrowseTypes.WORKSPACE);
            if (DialogUtil.ShowBrowseWindowForId(e.Context, browse_window_mediator, null, null, out var new_id) == true)
            {
                e.NewValue = new_id;
            }
        }
    }

    /// <summary>
    /// Splits the query into the object type plus one or more field/operator/value triples joined
    /// by a connector word. Trace for
    /// 'Workspace/CustomProperty[1]/equals/ABC/And/CustomProperty[2]/equals/42': eight parts; the
    /// type takes one, the first pass takes three leaving four, the second pass drops 'And' and
    /// takes three, leaving none, so two filters are built. The connector word is discarded without
    /// checking its text. On failure false is returned even though object_type and some filters may
    /// already be set.
    /// </summary>
    private bool TryParseLookupQuery(IContext context, string lookup_query, out string object_type, out List<ProfileSearchFilter> profile_search_filters)
    {
        object_type = null;
        profile_search_filters = null;

        // Break the search criteria into the component parts (objectType/field/operator/value)
        // Split on `/` when not preceded by a tilde to allow for paths in values, e.g. `Folder/Name/Equals/00000~//2025-General`
        // Value is unescaped after the split. The 1st character after a `~` is taken literally, in this case `/`
        var remaining = new Queue<string>(Regex.Split(lookup_query ?? string.Empty, @"(?<!~)/").Select(QueryBuilder.UnescapeString));

        if (remaining.Count() == 0)
        {
            context.Logger.LogWarning("Lookup query cannot be blank");
            context.LogUserErrorMessage("Lookup query cannot be blank");
            return false;
        }

        // First component is always the object type
        object_type = remaining.Dequeue();

        profile_search_filters = new();

        do
        {
            // Every pass after the first expects a connector token in front of the next triple.
            if (profile_search_filters.Count > 0)
            {
                // Skip past the AND statement
                remaining.Dequeue();
            }

            // A short triple or a trailing connector ends here: 'Document/Name/Equals' has two
            // parts left after the type and fails as filter 1 with 2 parts, and
            // 'Document/Name/Equals/x/And' fails as filter 2 with 0 parts.
            if (remaining.Count() < 3)
            {
                context.Logger.LogWarning(
                    $"Profile search filter {(profile_search_filters.Count + 1)} is not valid, expecting 3 parts but found {remaining.Count()}");
                context.LogUserErrorMessage(
                    $"Profile search filter {(profile_search_filters.Count + 1)} is not valid, expecting 3 parts but found {remaining.Count()}");
                return false;
            }

            // Profile field to search on, e.g. Name 
            var search_field = remaining.Dequeue();

            // Filter operator, e.g. Equals
            var filter = remaining.Dequeue();

            // Search value, e.g. Mydoc1
            // Allow the use of placeholders for the search value
            // Unescaping occurs when the query is split above
            var search_exp = context.ReplacePlaceholders(remaining.Dequeue());

            // Field and operator names are matched case-insensitively by lower-casing them; the
            // search value keeps its case.
            ProfileSearchFields? profile_search_field = GetProfileSearchField(search_field.ToLowerInvariant());
            if (profile_search_field == null)
            {
                context.Logger.LogWarning($"Profile field '{search_field}' is not supported");
                context.LogUserErrorMessage($"Profile field '{search_field}' is not supported");
                return false;
            }

            // Operators become wildcards on the value, so every filter reduces to one search
            // string per field and the operator itself is not kept.
            search_exp = ApplyOperators(filter.ToLowerInvariant(), search_exp!);
            if (search_exp == null)
            {
                context.Logger.LogWarning($"Profile filter operator '{filter}' is not supported");
                context.LogUserErrorMessage($"Profile filter operator '{filter}' is not supported");
                return false;
            }

            var profile_search_filter = new ProfileSearchFilter(profile_search_field.Value, search_exp);
            profile_search_filters.Add(profile_search_filter);
        } while (remaining.Count() > 0);

        return true;
    }

    /// <summary>
    /// Maps lower-cased field names to search fields. Several spellings share one target (number
    /// and documentnumber, id and objectid, workspace.id and workspace.objectid), so a query using
    /// two of them gives a duplicate key when ShowBrowseDialogAsync builds its dictionary. Unknown
    /// names give null, which the parser reports as unsupported.
    /// </summary>
    private static ProfileSearchFields? GetProfileSearchField(string field)
    {
        return field switch
        {
            "name" => ProfileSearchFields.Name,
            "parent.name" => ProfileSearchFields.ParentName,
            "description" => ProfileSearchFields.Description,
            "customproperty[1]" => ProfileSearchFields.CustomProperty1,
            "customproperty[2]" => ProfileSearchFields.CustomProperty2,
            "number" => ProfileSearchFields.DocumentNumber,
            "documentnumber" => ProfileSearchFields.DocumentNumber,
            "email" => ProfileSearchFields.Email,
            "id" => ProfileSearchFields.ObjectId,
            "objectid" => ProfileSearchFields.ObjectId,
            "workspace.id" => ProfileSearchFields.WorkspaceId,
            "workspace.objectid" => ProfileSearchFields.WorkspaceId,
            _ => null,
        };
    }

    /// <summary>
    /// Turns an operator into wildcard placement: with value 'abc', contains gives '*abc*',
    /// startswith 'abc*', endswith '*abc' and equals leaves 'abc'. Any other operator yields null,
    /// which the parser reports as unsupported.
    /// </summary>
    private static string ApplyOperators(string filter, string exp)
    {
        return filter switch
        {
            "contains" => "*" + exp + "*",
            "startswith" => exp + "*",
            "endswith" => "*" + exp,
            "equals" => exp,
            _ => null
        };
    }

    /// <summary>
    /// Returns true if only the Id is being searched for and does NOT contain wildcards
    /// </summary>
    private static bool IsFindObjectByIdQuery(IReadOnlyDictionary<ProfileSearchFields, string> search_fields)
    {
        // A second field beside the id, or a wildcard added by contains, startswith or endswith,
        // sends the Find method down its search path instead of a direct get.
        if (search_fields.Count == 1 && search_fields.TryGetValue(ProfileSearchFields.ObjectId, out string id))
        {
            return string.IsNullOrEmpty(id) == false && id.Contains('*') == false;
        }

        return false;
    }

    /// <summary>
    /// Either fetches the document directly by an exact id, or searches the Root Folder container
    /// for the first document matching name, custom properties and document number. Fields missing
    /// from the query stay null in the search parameters, and an id with wildcards is not used by
    /// the search.
    /// </summary>
    private async Task<(ActionResult, object)> FindDocumentAsync(IContext context, IRestClient client, BrowseLookupSettings settings,
        IReadOnlyDictionary<ProfileSearchFields, string> search_fields, CancellationToken cancellation_token)
    {
        if (IsFindObjectByIdQuery(search_fields))
        {
            string object_id = search_fields[ProfileSearchFields.ObjectId];
            var response = await client.GetDocumentAsync(object_id, cancellation_token).ConfigureAwait(false);
            return (ActionResult.Success, response.Data);
        }

        search_fields.TryGetValue(ProfileSearchFields.Name, out string name);
        search_fields.TryGetValue(ProfileSearchFields.CustomProperty1, out string custom1);
        search_fields.TryGetValue(ProfileSearchFields.CustomProperty2, out string custom2);
        search_fields.TryGetValue(ProfileSearchFields.DocumentNumber, out string document_number);

        int? document_number2 = null;
        // The document number must parse as an int; a value such as '12*' from a wildcard operator
        // throws FormatException, which ShowBrowseDialogAsync turns into Fail.
        if (string.IsNullOrEmpty(document_number) == false)
        {
            document_number2 = int.Parse(document_number);
        }

        var search_params = new DocumentsQueryParams
        {
            Name = name,
            ContainerId = settings.RootFolder.NullIfEmpty(),
            Custom1 = custom1,
            Custom2 = custom2,
            DocumentNumber = document_number2,

            Limit = 1
        };

        // Only one result is requested and the first is taken; no match gives a null document with
        // Success.
        var result = await client.SearchDocumentsAsync(search_params, cancellation_token).ConfigureAwait(false);
        Document document = result.Data.FirstOrDefault();

        return (ActionResult.Success, document);
    }

    /// <summary>
    /// Folders have no direct-get path: an object id becomes an IncludeIds filter on the search,
    /// and a Workspace.Id in the query replaces Root Folder as the container searched.
    /// </summary>
    private async Task<(ActionResult, object)> FindFolderAsync(IContext context, IRestClient client, BrowseLookupSettings settings,
        IReadOnlyDictionary<ProfileSearchFields, string> search_fields, CancellationToken cancellation_token)
    {
        search_fields.TryGetValue(ProfileSearchFields.Name, out string name);
        search_fields.TryGetValue(ProfileSearchFields.CustomProperty1, out string custom1);
        search_fields.TryGetValue(ProfileSearchFields.CustomProperty2, out string custom2);
        search_fields.TryGetValue(ProfileSearchFields.WorkspaceId, out string workspace_id);
        search_fields.TryGetValue(ProfileSearchFields.ObjectId, out string id);

        var container_id = settings.RootFolder;
        // Workspace.Id takes precedence over Root Folder whenever the query names it, which is
        // logged for diagnosis.
        if (workspace_id != null)
        {
            context.Logger.LogInformation("Ignoring Root folder setting, as Workspace Id is defined");
            container_id = workspace_id;
        }

        var search_params = new FoldersQueryParams
        {
            Name = name,
            Custom1 = custom1,
            Custom2 = custom2,
            IncludeIds = string.IsNullOrEmpty(id) == false ? [id] : null,
            Limit = 1
        };

        var result = await client.SearchFoldersAsync(search_params, container_id, cancellation_token).ConfigureAwait(false);
        Folder folder = result.Data.FirstOrDefault();

        return (ActionResult.Success, folder);
    }

    /// <summary>
    /// Users ignore Root Folder; the name goes into the free-text query and email into its own
    /// filter, and only the first user found is kept.
    /// </summary>
    private async Task<(ActionResult, object)> FindUserAsync(IContext context, IRestClient client, BrowseLookupSettings settings,
        IReadOnlyDictionary<ProfileSearchFields, string> search_fields, CancellationToken cancellation_token)
    {
        if (IsFindObjectByIdQuery(search_fields))
        {
            string object_id = search_fields[ProfileSearchFields.ObjectId];
            var response = await client.GetUserByIdAsync(object_id, cancellation_token).ConfigureAwait(false);
            return (ActionResult.Success, response.Data);
        }

        search_fields.TryGetValue(ProfileSearchFields.Name, out string name);
        search_fields.TryGetValue(ProfileSearchFields.Email, out string email);

        var search_params = new UsersQueryParams
        {
            Query = name,
            Email = email,
            Limit = 1 // Do not send paging params because the query param cannot be set at the same time
        };

        var result = await client.SearchUsersAsync(search_params).ConfigureAwait(false);
        User user = result.Data.FirstOrDefault();

        return (ActionResult.Success, user);
    }

    /// <summary>
    /// Workspaces ignore Root Folder and, besides name and custom properties, accept a document
    /// number.
    /// </summary>
    private async Task<(ActionResult, object)> FindWorkspaceAsync(IContext context, IRestClient client, BrowseLookupSettings settings,
        IReadOnlyDictionary<ProfileSearchFields, string> search_fields, CancellationToken cancellationToken)
    {
        if (IsFindObjectByIdQuery(search_fields))
        {
            string object_id = search_fields[ProfileSearchFields.ObjectId];
            var response = await client.GetWorkspaceAsync(object_id, cancellationToken).ConfigureAwait(false);
            return (ActionResult.Success, response.Data);
        }

        search_fields.TryGetValue(ProfileSearchFields.Name, out string name);
        search_fields.TryGetValue(ProfileSearchFields.CustomProperty1, out string custom1);
        search_fields.TryGetValue(ProfileSearchFields.CustomProperty2, out string custom2);
        search_fields.TryGetValue(ProfileSearchFields.DocumentNumber, out string document_number);

        int? document_number2 = null;
        if (string.IsNullOrEmpty(document_number) == false)
        {
            // Same rule as for documents: a non-numeric value throws and the lookup fails in the
            // caller's catch.
            document_number2 = int.Parse(document_number);
        }

        var search_params = new WorkspacesQueryParams
        {
            Name = name,
            Custom1 = custom1,
            Custom2 = custom2,
            DocumentNumber = document_number2,

            Limit = 1   // Do not send paging params because the query param cannot be set at the same time
        };

        var result = await client.SearchWorkspacesAsync(search_params).ConfigureAwait(false);
        Workspace folder = result.Data.FirstOrDefault();

        return (ActionResult.Success, folder);
    }

    /// <summary>
    /// Resolves a value from a numbered custom property list: the number is the text after
    /// 'customproperty' in the original type, so 'CustomProperty29' searches list 29. Only Name,
    /// Parent.Name and Description filters are accepted; Parent.Name is passed to the search as the
    /// parent value and the others choose the text to search for.
    /// </summary>
    private async Task<(ActionResult, object)> FindCustomPropertyAsync(string object_type, IContext context, IRestClient client,
        BrowseLookupSettings settings, IReadOnlyDictionary<ProfileSearchFields, string> search_fields, CancellationToken cancellation_token)
    {
        string suffix = object_type.Substring("customproperty".Length);
        // A type with no digits after the prefix, such as plain 'CustomProperty', leaves an empty
        // suffix that fails to parse.
        if (int.TryParse(suffix, out int nr) == false)
        {
            context.Logger.LogWarning("Invalid custom property number: {Suffix}", suffix);
            context.LogUserErrorMessage("Invalid custom property number: " + suffix);
            return (ActionResult.Fail, null);
        }

        search_fields.TryGetValue(ProfileSearchFields.Name, out string name);
        search_fields.TryGetValue(ProfileSearchFields.ParentName, out string parentName);
        search_fields.TryGetValue(ProfileSearchFields.Description, out string description);

        string searchText = null;
        var searchType = AttributeSearchType.Name;

        var permitted = new[] { ProfileSearchFields.ParentName, ProfileSearchFields.Name, ProfileSearchFields.Description };
        // Checked after the fields are read, so any other field, such as Id, fails the whole
        // lookup rather than being ignored.
        if (search_fields.Any(x => permitted.Contains(x.Key) == false))
        {
            context.Logger.LogWarning("Only Parent Name, Name and Description search fields are supported");
            context.LogUserErrorMessage("Only Parent Name, Name and Description search fields are supported");
            return (ActionResult.Fail, null);
        }

        // Name wins over Description when both are set. With neither, searchText stays null: the
        // server query is empty and no item can match below, so the result is Success with a null
        // object.
        if (string.IsNullOrEmpty(name) == false)
        {
            searchText = name;
            searchType = AttributeSearchType.Name;
        }
        else if (string.IsNullOrEmpty(description) == false)
        {
            searchText = description;
            searchType = AttributeSearchType.Description;
        }

        var search_params = new CustomsQueryParams
        {
            Query = searchText ?? string.Empty,
        };

        var result = await client.SearchCustomAttributesAsync(nr, search_params, parentName ?? string.Empty).ConfigureAwait(false);
        // The final match is exact and case-insensitive, so wildcards from contains, startswith or
        // endswith only shape the server query; a Name filter is compared to each item's Id, and
        // the first matching item is returned.
        foreach (var custom in result.Data)
        {
            switch (searchType)
            {
                case AttributeSearchType.Name:
                    if (custom.Id.Equals(searchText, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return (ActionResult.Success, custom);
                    }
                    break;

                case AttributeSearchType.Description:
                    if (custom.Description.Equals(searchText, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return (ActionResult.Success, custom);
                    }
                    break;
            }
        }

        return (ActionResult.Success, null);
    }

    /// <summary>
    /// Fails for any object type the dispatch does not recognise, reporting the type as written in
    /// the query; the task is already completed when returned.
    /// </summary>
    private Task<(ActionResult, object)> FindUnsureType(string object_type, IContext context)
    {
        context.Logger.LogWarning("Object type {ObjectType} is not supported", object_type);
        context.LogUserErrorMessage($"Object type '{object_type}' is not supported");

        return Task.FromResult((ActionResult.Fail, default(object)));
    }
}
