using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.NetDocuments.ApiClients.Models;
using PriraTor.Connectors.NetDocuments.ApiClients.Models.Requests;
using PriraTor.Connectors.Shared;
using PriraTor.Connectors.Shared.Core.IO.Windows;

using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.NetDocuments.ApiClients;

public partial class NetDocumentsClient : IDisposable
{
    private readonly ILogger _logger;

    private readonly JsonHttpClient _jsonClient;

    private bool _isDisposed;

    /// <summary>
    /// Get a list of storage locations associated with a specific repository.
    /// </summary>
    public Task<ClientResult<List<FlexstoreLocation>>> GetFlexstoresAsync(
        string repository_guid)
    {
        return GetAsync<List<FlexstoreLocation>>($"v2/admin/{repository_guid}/flexstores");
    }


    /// <summary>
    /// Save information for a new location to store content in a repository.
    /// Works for storage locations that support the creation of a flexstore and those in
    /// the process of migration.
    ///
    ///
    /// **Warning:** Some work with the account representative if the customer has a closed
    /// environment and the flexstore you are creating does not connect for some reason.
    /// A wrong configuration will restrict writes to the repository.
    /// </summary>
    /// <param name="repository_guid">
    /// The repository's GUID.
    /// </param>
    /// <param name="location_name">
    /// Location Name for a flexstore
    /// </param>
    /// <param name="base_url">
    /// Base URL to connect to flexstore store
    /// </param>
    /// <param name="access_key_id">
    /// Access Key ID for flexstore
    /// </param>
    /// <param name="access_key_secret">
    /// Access Key Secret for flexstore
    /// </param>
    /// <param name="storage_type">
    /// Type of flexstore to be created
    /// </param>
    /// <param name="description">
    /// Description for flexstore
    /// </param>
    /// <param name="container">
    /// Container on external system for flexstore. This container should be an empty container.
    /// </param>
    /// <param name="connection_string">
    /// Azure connection string to connect to container in flexstore
    /// </param>
    /// <param name="exclude_from_index">
    ///             Should exclude this flexstore from being indexed, used for connecting to an existing
    /// legacy store in the migration process.
    /// </param>
    public Task<ClientResult<FlexstoreLocation>> PostFlexstoresAsync(
        string repository_guid,
        object location_name,
        object storage_type,
        object exclude_from_index,
        object base_url = null,
        object access_key_id = null,
        object access_key_secret = null,
        object description = null,
        object container = null,
        object connection_string = null)
    {
        // All fields are sent by the dictionary PostAsync overload. Null optional values are
        // passed to the JSON client as they are; they are not filtered out here.
        var post_parameters = new Dictionary<string, object> {
 { "locationname", location_name },
 { "baseurl", base_url },
 { "accesskeyid", access_key_id },
 { "accesskeysecret", access_key_secret },
 { "storagetype", storage_type },
 { "description", description },
 { "container", container },
 { "connectionstring", connection_string },
 { "excludefromindex", exclude_from_index },
};

        return PostAsync<FlexstoreLocation>($"v2/admin/{repository_guid}/flexstores", post_parameters);
    }


    /// <summary>
    /// Update information for specified location in a repository.
    /// Works for storage locations defined as migration destinations. 
    /// </summary>
    /// <param name="repository_guid">
    /// The repository's GUID.
    /// </param>
    /// <param name="flexstore_id">
    /// The flexstore's GUID.
    /// </param>
    /// <param name="location_name">
    /// New location name
    /// </param>
    /// <param name="base_url">
    /// Base URL for flexstore
    /// </param>
    /// <param name="access_key_id">
    /// Access Key ID for flexstore
    /// </param>
    /// <param name="access_key_secret">
    /// Access Key Secret for flexstore
    /// </param>
    /// <param name="storage_type">
    /// Type of flexstore
    /// </param>
    /// <param name="description">
    /// Description for flexstore
    /// </param>
    /// <param name="container">
    /// Container of external system for flexstore
    /// </param>
    /// <param name="connection_string">
    /// Azure connection string to connect to container in flexstore
    /// </param>
    /// <param name="exclude_from_index">
    /// Should exclude this flexstore from being indexed, used for connecting to an existing
    /// legacy store in the migration process.
    /// </param>
    public Task<ClientResult<object>> UpdateFlexstoresAsync(
        string repository_guid,
        string flexstore_id,
        object location_name,
        object storage_type,
        object exclude_from_index,
        object base_url = null,
        object access_key_id = null,
        object access_key_secret = null,
        object description = null,
        object container = null,
        object connection_string = null)
    {
        // The same field set as creation, but sent with PUT to the flexstore's own path.
        var post_parameters = new Dictionary<string, object> {
 { "locationname", location_name },
 { "baseurl", base_url },
 { "accesskeyid", access_key_id },
 { "accesskeysecret", access_key_secret },
 { "storagetype", storage_type },
 { "description", description },
 { "container", container },
 { "connectionstring", connection_string },
 { "excludefromindex", exclude_from_index },
};

        return PutAsync<object>($"v2/admin/{repository_guid}/flexstores/{flexstore_id}", post_parameters);
    }


    /// <summary>
    /// Add a security group (cabinet-level) external group.
    /// </summary>
    /// <param name="id">
    /// The cabinet's GUID.
    /// </param>
    /// <param name="name">
    /// Display name of the group
    /// </param>
    /// <param name="options">
    /// Options for creating the group (bit field: 1 - read/write cabinet search folder, 2 - write
    /// group)
    /// </param>
    /// <param name="member_ids">
    /// Array of group member user IDs
    /// </param>
    /// <param name="collaboration_space_id">
    /// If group should be a General Access group for a collaboration space, specify a
    /// collaboration space GUID. The 'name' parameter must match the name of the collaboration
    /// space.
    /// </param>
    /// <param name="cabinet_guid">
    /// Deprecated in 4.2.1. Use id instead.                                               The
    /// cabinet's 32 character GUID NOT the name.
    ///
    /// NOTE: While this parameter is optional in NetDocuments APIv1 it is mandatory in priraTor.
    /// </param>
    /// <param name="access">
    /// Set the access rights the external group has to the cabinet.
    ///
    /// 8 - Add nested groups
    /// 256 - Who Can View Group
    /// 512 - Who Can Add People To Group
    /// 1024 - Can Group Owners Edit Group
    /// </param>
    /// <param name="collaboration_space_access">
    /// If creating a collaboration space general access group, specify additional access
    /// permissions:
    ///
    /// 1 - Can share items with external users
    /// 2 - Packages can be sent and received by group members
    /// </param>
    /// <param name="topws_attribute_group_key">
    /// The security group key from the Other tab of the custom attribute
    /// </param>
    public Task<ClientResult<UserGroupResponse>> CabinetAddExternalGroupAsync(
        string id,
        object name,
        object options = null,
        object access = null,
        object member_ids = null,
        object collaboration_space_id = null,
        object cabinet_guid = null,
        object collaboration_space_access = null,
        object topws_attribute_group_key = null)
    {
        // The dictionary key casing is mixed ("collaborationSpaceId" next to lowercase keys). The
        // keys go out exactly as written.
        var post_parameters = new Dictionary<string, object> {
 { "name", name },
 { "options", options },
 { "access", access },
 { "memberids", member_ids },
 { "collaborationSpaceId", collaboration_space_id },
 { "cabinetguid", cabinet_guid },
 { "collaborationspaceaccess", collaboration_space_access },
 { "topwsattributegroupkey", topws_attribute_group_key },
};

        return PostAsync<UserGroupResponse>($"v1/cabinet/{id}/group/external", post_parameters);
    }


    /// <summary>
    /// Get the cabinet's custom attributes.
    /// </summary>
    /// <param name="id">
    /// The cabinet's GUID.
    /// </param>
    public Task<ClientResult<List<CustomAttributeDefinition>>> CabinetCustomAttributesGetAsync(
        string id,
        CancellationToken cancellation_token = default)
    {
        return GetAsync<List<CustomAttributeDefinition>>($"v1/cabinet/{id}/customAttributes", cancellation_token);
    }


    /// <summary>
    /// Get the cabinet's cover sheet image.
    /// </summary>
    /// <param name="id">
    /// The cabinet's GUID.
    /// </param>
    public Task<ClientResult<string>> CabinetCoverSheetTemplateAsync(
        string id)
    {
        return GetAsync<string>($"v1/cabinet/{id}/coversheettemplate");
    }


    /// <summary>
    /// Get the cabinet's internal and general access groups.
    /// </summary>
    /// <param name="id">
    /// The cabinet's GUID.
    /// </param>
    public Task<ClientResult<List<GroupInformation>>> CabinetGroupInformationAsync(
        string id)
    {
        return GetAsync<List<GroupInformation>>($"v1/cabinet/{id}/groups");
    }


    /// <summary>
    /// Down the cabinet's logo image.
    /// </summary>
    /// <param name="id">
    /// The cabinet's GUID.
    /// </param>
    public Task<ClientResult<Models.ByteArrayContent>> CabinetLogoAsync(
        string id)
    {
        return GetAsync<Models.ByteArrayContent>($"v1/cabinet/{id}/logo");
    }


    /// <summary>
    /// Get all the top level folders in a cabinet
    /// </summary>
    /// <param name="id">
    /// The cabinet's GUID.
    /// </param>
    /// <param name="select">
    /// Specifies the data that should be returned in the results.
    /// These keywords can be combined in a comma separated string.<br
    /// /><br
    /// />
    /// <ul>
    /// <li>
    /// StandardAttributes - Gets the standard attributes (Basic Details).
    /// </li>
    /// <li>
    /// StatusAttributes - Gets the status attributes.
    /// </li>
    /// <li>
    /// CustomAttributes - Gets the custom attributes.
    /// </li>
    /// <li>
    /// UseLongName - Returns the extended names of the cabinet, author and author's editor, for
    /// folders only; otherwise null is returned.
    /// </li>
    /// <li>
    /// GetWorkspaceStatistics - Gets the count of folders, documents, and other workspaces (for
    /// folders only).
    /// </li>
    /// <li>
    /// Privileges - Return the user's privileges for the document.
    /// </li>
    /// <li>
    /// Recursive - Gets data from all items within and below a container. Must be used with
    /// ListFlags=1.
    /// </li>
    /// <li>
    /// TriggerNDWorkFlow - Starts the selected document-based workflow process for each result.
    /// Set ListFlags=4 when using this parameter.
    /// </li>
    /// </ul>
    /// </param>
    /// <param name="list_flags">
    /// Adjusts the search to include subfolders of the searched container with 1 and to not
    /// include subfolders with 0, by default
    /// </param>
    /// <param name="top">
    /// Controls the number of results to return for each content server.
    /// </param>
    /// <param name="skip">
    /// Controls starting point for a subset of possible results to return.
    /// </param>
    /// <param name="skip_token">
    /// A reference or bookmark that existing searches can be continued from. If this is provided
    /// then the results will exclude duplicates that are already known by the client application.
    /// To start a new search this should be empty.
    /// </param>
    /// <param name="order_by">
    /// Parameter name and sort direction for returned results such as EditDate+descending,
    /// CreateDate+descending or DocNum+descending
    /// </param>
    /// <param name="filter">
    /// Criteria to restrict the results returned.
    /// </param>
    /// <param name="filter_type">
    /// Specifies an expression filter.<br />
    /// Supported values:
    /// <ul>
    /// <li>
    /// <strong>Basic</strong> - equals all.
    /// </li>
    /// <li>
    /// <strong>Intermediate</strong> - equals any.
    /// </li>
    /// <li>
    /// <strong>Advanced</strong> -  equals all. Must be used with 'recent' doctype.
    /// </li>
    /// </ul>
    /// </param>
    /// <param name="search_flags">
    /// A bit flag that controls characteristics of the search that will be executed.
    ///
    /// <ul>
    /// <li>
    /// 1024 - Perform the search using the legacy full text engine rather than the default new
    /// full text engine when full text search criteria are present within the query
    /// </li>
    /// <li>
    /// 2048 - Used with q parameter, excludes results with DocType?3
    /// </li>
    /// <li>
    /// 0, 4608 - Defaults to using modern search
    /// </li>
    /// <li>
    /// 4096 - Disable modern search
    /// </li>
    /// <li>
    /// 8192 - Adds diagnostic logging to events.txt detailing actual query performed,
    /// notifications about disabled attributes, and logging about object counts.
    /// </li>
    /// <li>
    /// 16384 - Indicates to the search treat the autoiteration character as a normal character.
    /// </li>
    /// <li>
    /// 32768 - Includes sub-folder parents for cross-repository searches.
    /// </li>
    /// <li>
    /// 65536 - Indicates to the search to sort on the 1st attribute requested.
    /// </li>
    /// </ul>
    /// </param>
    public IAsyncEnumerable<ClientResult<IReadOnlyList<DocumentModel>>> CabinetTopLevelFolderGetAsync(
        string id,
        object select = null,
        object list_flags = null,
        object top = null,
        object skip = null,
        object skip_token = null,
        object order_by = null,
        object filter = null,
        object filter_type = null,
        object search_flags = null,
        CancellationToken cancellation_token = default)
    {
        // Each page rebuilds the full query with the current skip token. All other parameters are
        // captured by the lambda, so they stay the same across pages.
        return GetListViewPaginatedResponseAsync((inner_skip_token) => {
                var query_params = new Dictionary<string, object> {
 { "select", select ?? "StandardAttributes,StatusAttributes,CustomAttributes,UseLongName" },
 { "listflags", list_flags ?? 131072 },
 { "top", top },
 { "skip", skip },
 { "skiptoken", inner_skip_token },
 { "orderby", order_by ?? "3|asc" },
 { "filter", filter },
 { "filtertype", filter_type },
 { "searchflags", search_flags },
};

                // BuildUrlPath drops the null top, skip and filter entries, so only the parameters
                // the caller supplied reach the server.
                var url_path = BuildUrlPath($"v2/cabinet/{id}/folders", query_params);

                return GetAsync<ListViewResponse>(url_path, cancellation_token);
            }, skip_token);
    }


    /// <summary>
    /// Get all of the replica workspace versions in a cabinet
    /// </summary>
    /// <param name="cabinet_id">
    /// Cabinet's GUID
    /// </param>
    public async Task<ClientResult<List<DocumentVersion>>> CabinetWorkspacesGetAsync(string cabinet_id,
        CancellationToken cancellation_token = default)
    {
        // Fixed query "=11(ndws)" with only standard attributes selected. The search endpoint is
        // used instead of a dedicated workspace listing.
        var query_params = new Dictionary<string, object> {
 { "q", "=11(ndws)" },
 { "$select", "standardAttributes" },
};

        var url_path = BuildUrlPath($"v1/search/{cabinet_id}", query_params);

        var response = await GetAsync<CabinetWorkspaceModel>(url_path, cancellation_token)
           .ConfigureAwait(false);

        // On success, Workspaces is returned as deserialised and may be null. The null-forgiving
        // operators only silence the compiler.
        if (response.Success)
        {
            return ClientResult.Ok(response.Value!.Workspaces!);
        }
        else
        {
            return response.AsType<List<DocumentVersion>>();
        }
    }
    /// <summary>
    /// Builds a v1 search expression by plain concatenation. The order is: name clause, then the
    /// type clause, then up to two custom attribute clauses.
    /// </summary>
    public async Task<ClientResult<List<WorkspaceModel>>> SearchCabinetContainersAsync(string cabinet_id, string custom1_key, string custom1,
        string? custom2_key = null, string? custom2 = null, ContainerSearchOption search_option = ContainerSearchOption.Workspaces, string? name = null,
        CancellationToken cancellation_token = default)
    {
        var selectAttributes = "standardAttributes";

        var q = "";
        // Example: name "Acme", Workspaces and custom1_key "1" with value "123" give
        // "=3(Acme)=11(ndws)" followed by the translated key, as in "=<key>(123)".
        if (!string.IsNullOrEmpty(name))
        {
            q += $"=3({name})";
        }
        // Any other enum value adds no type clause, so the search is not limited to folders or
        // workspaces.
        q += search_option switch
        {
            ContainerSearchOption.Both => "=11( ndfld OR ndws )",
            ContainerSearchOption.Workspaces => "=11(ndws)",
            ContainerSearchOption.Folders => "=11(ndfld)",
            _ => string.Empty
        };

        // A key without a value still adds that attribute to $select, so it is returned, but the
        // results are not filtered by it.
        if (!string.IsNullOrEmpty(custom1_key))
        {
            selectAttributes += $",{custom1_key}";
            // Values are inserted raw into the expression. Parentheses or search operators inside
            // a value change the query. The URL escaping in BuildUrlPath only protects the
            // transport.
            if(!string.IsNullOrEmpty(custom1))
                q += $"={CommonFunctions.TranslateCustomAttributeIdV1ToV2(custom1_key)}({custom1})";
        }
        // The second custom attribute follows the same rule as the first, and its clause is
        // appended after the first one.
        if (!string.IsNullOrEmpty(custom2_key))
        {
            selectAttributes += $",{custom2_key}";
            if(!string.IsNullOrEmpty(custom2))
                q += $"={CommonFunctions.TranslateCustomAttributeIdV1ToV2(custom2_key)}({custom2})";
        }

        var query_params = new Dictionary<string, object>()
        {
            {"q", q },
            { "$select", selectAttributes }
        };

        // The whole expression travels as the single "q" query parameter.
        var url_path = BuildUrlPath($"v1/search/{cabinet_id}", query_params);

        var response = await GetAsync<WorkspaceSearchModel>(url_path, cancellation_token)
            .ConfigureAwait(false);

        if (response.Success)
        {
            return ClientResult.Ok(response.Value!.Workspaces!);
        }
        else
        {
            return response.AsType<List<WorkspaceModel>>();
        }
    }
    /// <summary>
    /// Get a list of user that are administrators of the specified Cabinet.
    /// </summary>
    /// <param name="id">
    /// The cabinet's GUID.
    /// </param>
    public Task<ClientResult<List<UserModel>>> GetCabinetAdministatorsAsync(
        string id)
    {
        return GetAsync<List<UserModel>>($"v1/cabinet/{id}/admins");
    }


    /// <summary>
    /// Get cabinet information, such as the cabinet name, logo, cover sheet, and folders
    /// directly under the top-level.
    /// </summary>
    /// <param name="id">
    /// The cabinet's GUID.
    /// </param>
    public Task<ClientResult<CabinetInfo>> CabinetInfoGetAsync(
        string id,
        CancellationToken cancellation_token = default)
    {
        return GetAsync<CabinetInfo>($"v1/cabinet/{id}/info", cancellation_token);
    }


    /// <summary>
    /// Get a container's access list.
    /// </summary>
    /// <param name="id">
    /// The container's GUID.
    /// </param>
    /// <param name="filter_type">
    /// Any ASP object property/method names that should be used as a filter
    /// </param>
    /// <param name="filter">
    /// Specifies the properties in the object to return
    /// </param>
    public Task<ClientResult<PermissionsModel>> ContainerAccessListAsync(
        string id,
        object filter_type = null,
        object filter = null)
    {
        var query_params = new Dictionary<string, object> {
 { "filtertype", filter_type },
 { "filter", filter },
};

        var url_path = BuildUrlPath($"v2/container/{id}/accesslist", query_params);

        return GetAsync<PermissionsModel>(url_path);
    }


    /// <summary>
    /// Add a collaboration space to a cabinet.
    /// </summary>
    /// <param name="id">
    /// The cabinet GUID into which the new collaboration space is being added
    /// </param>
    /// <param name="name">
    /// Name of the collaboration space to be created in the cabinet
    /// </param>
    /// <param name="description">
    /// Description of the collaboration space
    /// </param>
    /// <param name="order_by">
    /// SortParameter and SortDirection as pipe (|) delimited string
    /// </param>
    /// <param name="sanitise_name">
    /// True if CS name should be sanitized (by removing @,/,+,:,\,+,#,%), false otherwise
    /// </param>
    public Task<ClientResult<NewCollaborationSpaceResponse>> ContainerAddCollaborationSpaceAsync(
        string id,
        object name,
        object sanitise_name = null,
        object description = null,
        object order_by = null)
    {
        var post_parameters = new Dictionary<string, object> {
 { "name", name },
 { "sanitizeName", sanitise_name },
 { "description", description },
 { "orderby", order_by },
};

        return PostAsync<NewCollaborationSpaceResponse>($"v2/container/{id}/collabspace", post_parameters);
    }


    /// <summary>
    /// Saves a query/search as a SavedSearch item in the parent container as a document.
    /// </summary>
    /// <param name="id">
    /// The saved search's container GUID
    /// </param>
    /// <param name="name">
    /// Name of the saved search
    /// </param>
    /// <param name="q">
    /// Search expression
    /// </param>
    /// <param name="options">
    /// Flags. Only option 64 is supported, which indicates that the ACL for the saved search
    /// should be the same that of the parent container.
    /// </param>
    /// <param name="version">
    /// Saved search document's initial version's GUID
    /// </param>
    /// <param name="select">
    /// Specifies the data that should be returned in the results.
    /// These keywords can be combined in a comma separated string.<br
    /// /><br
    /// />
    /// <ul>
    /// <li>
    /// StandardAttributes - Gets the standard attributes (Basic Details).
    /// </li>
    /// <li>
    /// StatusAttributes - Gets the status attributes.
    /// </li>
    /// <li>
    /// CustomAttributes - Gets the custom attributes.
    /// </li>
    /// <li>
    /// UseLongName - Returns the extended names of the cabinet, author and author's editor, for
    /// folders only; otherwise null is returned.
    /// </li>
    /// <li>
    /// GetWorkspaceStatistics - Gets the count of folders, documents, and other workspaces (for
    /// folders only).
    /// </li>
    /// <li>
    /// Privileges - Return the user's privileges for the document.
    /// </li>
    /// <li>
    /// Recursive - Gets data from all items within and below a container. Must be used with
    /// ListFlags=1.
    /// </li>
    /// <li>
    /// TriggerNDWorkFlow - Starts the selected document-based workflow process for each result.
    /// Set ListFlags=4 when using this parameter.
    /// </li>
    /// </ul>
    /// </param>
    public Task<ClientResult<DocumentModel>> ContainerAddSavedSearchAsync(
        string id,
        object name = null,
        object q = null,
        object options = null,
        object version = null,
        object select = null)
    {
        var post_parameters = new Dictionary<string, object> {
 { "name", name },
 { "q", q },
 { "options", options },
 { "version", version },
 { "select", select },
};

        return PostAsync<DocumentModel>($"v2/container/{id}/savedsearch", post_parameters);
    }


    /// <summary>
    /// Adds a summary section to cabinet, workspace or folder's summary page.
    ///
    /// Naming sections is recommended so they are easier to find for editing later.
    ///
    /// Summary sections must be inserted in the correct section, it will not automatically
    /// move to any available space. Use containerGetSummary to get a list of available places
    /// for sections.
    ///
    /// Content sections may not be added programmatically at this time.
    /// </summary>
    /// <param name="id">
    /// The container's GUID, use the 'top' info call to retrieve it
    /// </param>
    /// <param name="name">
    /// The section names
    /// </param>
    /// <param name="id2">
    /// The id of the section. Will display on the page summary in the order left to right
    /// Column1.1, Column1.2, Column1.3, Column2.1, Column2.2, Column2.3,  Column3.1, Column3.2,
    /// Column3.3
    /// </param>
    /// <param name="max_items">
    /// The maximum items to display if there are more than the pixel height allows. Min 1, Max
    /// 100.
    /// </param>
    /// <param name="layout">
    /// The layout of the content in the section between 1 and 6.
    ///
    /// 1 - Work Space Events
    /// 2 - Flow Feed
    /// 3 - Recent Matter Documents
    /// 4 - Flow Suggestions and Upcoming Workflow Steps
    /// 5 - Work in Progress
    /// 6 - Matters of Interest
    /// </param>
    /// <param name="external_users">
    /// External users can access this section
    /// </param>
    /// <param name="type">
    /// C - Content,  U - URL, H - HTML, S - Summary - if not provided this is 'S'
    /// </param>
    /// <param name="pixel_height">
    /// Provide the pixel height in pixels. When provided max items parameter is redundant.
    /// </param>
    /// <param name="url">
    /// Provide a url to add as content
    /// </param>
    /// <param name="include_ws_criteria">
    /// Replace ''?WSCriteria?'' with a no-sub-folders based query in the URL provided
    /// </param>
    /// <param name="criteria">
    /// A content queries name
    /// </param>
    public Task<ClientResult<Section>> ContainerAddSummarySectionAsync(
        string id,
        object name,
        object id2 = null,
        object max_items = null,
        object layout = null,
        object external_users = null,
        object type = null,
        object pixel_height = null,
        object url = null,
        object include_ws_criteria = null,
        object criteria = null)
    {
        var post_parameters = new Dictionary<string, object> {
 { "id", id2 },
 { "name", name },
 { "maxitems", max_items },
 { "layout", layout },
 { "externalusers", external_users },
 { "type", type },
 { "pixelheight", pixel_height },
 { "url", url },
 { "includewscriteria", include_ws_criteria },
 { "criteria", criteria },
};

        return PostAsync<Section>($"v2/container/{id}/summary", post_parameters);
    }


    /// <summary>
    /// Get all ancestors of a container.
    /// </summary>
    /// <param name="id">
    /// The container's GUID.
    /// </param>
    /// <param name="parent_id">
    /// When using custom file plans, specify the container's parent ID of the container to use
    /// multiple locations in the ancestry.
    /// </param>
    public Task<ClientResult<List<BasicContainerInformation>>> ContainerAncestryAsync(
        string id,
        string? parent_id = null)
    {
        // Only the key "parent_id", with an underscore, is sent. A null parent_id is omitted
        // entirely.
        var query_params = new Dictionary<string, object> {
 { "parent_id", parent_id },
};

        var url_path = BuildUrlPath($"v2/container/{id}/ancestry", query_params);

        return GetAsync<List<BasicContainerInformation>>(url_path);
    }


    /// <summary>
    /// Get the contents of a container.
    /// </summary>
    /// <param name="id">
    /// The container's GUID.
    /// </param>
    /// <param name="select">
    /// Specifies the data that should be returned in the results.
    /// These keywords can be combined in a comma separated string.<br
    /// /><br
    /// />
    /// <ul>
    /// <li>
    /// StandardAttributes - Gets the standard attributes (Basic Details).
    /// </li>
    /// <li>
    /// StatusAttributes - Gets the status attributes.
    /// </li>
    /// <li>
    /// CustomAttributes - Gets the custom attributes.
    /// </li>
    /// <li>
    /// UseLongName - Returns the extended names of the cabinet, author and author's editor, for
    /// folders only; otherwise null is returned.
    /// </li>
    /// <li>
    /// GetWorkspaceStatistics - Gets the count of folders, documents, and other workspaces (for
    /// folders only).
    /// </li>
    /// <li>
    /// Privileges - Return the user's privileges for the document.
    /// </li>
    /// <li>
    /// Recursive - Gets data from all items within and below a container. Must be used with
    /// ListFlags=1.
    /// </li>
    /// <li>
    /// TriggerNDWorkFlow - Starts the selected document-based workflow process for each result.
    /// Set ListFlags=4 when using this parameter.
    /// </li>
    /// </ul>
    /// </param>
    /// <param name="list_flags">
    /// Adjusts the results for specific information such as subfolders
    /// </param>
    /// <param name="top">
    /// Controls the number of results to return for each content server.
    /// </param>
    /// <param name="skip">
    /// Controls starting point for a subset of possible results to return.
    /// </param>
    /// <param name="skip_token">
    /// A reference or bookmark that existing searches can be continued from. If this is provided
    /// then the results will exclude duplicates that are already known by the client application.
    /// To start a new search this should be empty.
    /// </param>
    /// <param name="order_by">
    /// Parameter name and sort direction for returned results such as EditDate|descending,
    /// CreateDate|descending or DocNum|descending
    /// </param>
    /// <param name="filter">
    /// Add a filter to the search.
    /// </param>
    /// <param name="filter_type">
    /// Specifies an expression filter.<br />
    /// Supported values:<br />
    /// Basic (equals all),<br />
    /// Intermediate (equals any),<br />
    /// Advanced (equals all, must be used with the recent doctype).
    /// </param>
    /// <param name="search_flags">
    /// A bit flag that controls characteristics of the search that will be executed.
    ///
    /// <ul>
    /// <li>
    /// 1024 - Perform the search using the legacy full text engine rather than the default new
    /// full text engine when full text search criteria are present within the query
    /// </li>
    /// <li>
    /// 2048 - Used with q parameter, excludes results with DocType?3
    /// </li>
    /// <li>
    /// 0, 4608 - Defaults to using modern search
    /// </li>
    /// <li>
    /// 4096 - Disable modern search
    /// </li>
    /// <li>
    /// 8192 - Adds diagnostic logging to events.txt detailing actual query performed,
    /// notifications about disabled attributes, and logging about object counts.
    /// </li>
    /// <li>
    /// 16384 - Indicates to the search treat the autoiteration character as a normal character.
    /// </li>
    /// <li>
    /// 32768 - Includes sub-folder parents for cross-repository searches.
    /// </li>
    /// <li>
    /// 65536 - Indicates to the search to sort on the 1st attribute requested.
    /// </li>
    /// </ul>
    /// </param>
    public IAsyncEnumerable<ClientResult<IReadOnlyList<DocumentModel>>> ContainerContentsGetAsync(
        string id,
        object select = null,
        object list_flags = null,
        object top = null,
        object skip = null,
        object skip_token = null,
        object order_by = null,
        object filter = null,
        object filter_type = null,
        object search_flags = null,
        CancellationToken cancellation_token = default)
    {
        return GetListViewPaginatedResponseAsync((inner_skip_token) => {
                // Unlike the top-level folder listing, only the select default applies here. List
                // flags and sort order are left to the server when they are null.
                var query_params = new Dictionary<string, object> {
 { "select", select ?? "StandardAttributes,StatusAttributes,CustomAttributes,UseLongName" },
 { "listflags", list_flags },
 { "top", top },
 { "skip", skip },
 { "skiptoken", inner_skip_token },
 { "orderby", order_by },
 { "filter", filter },
 { "filtertype", filter_type },
 { "searchflags", search_flags },
};

                var url_path = BuildUrlPath($"v2/container/{id}", query_params);

                return GetAsync<ListViewResponse>(url_path, cancellation_token);
            }, skip_token);
    }


    /// <summary>
    /// Delete a container and optionally its contents.
    /// Security Management is required to delete collaboration spaces.
    /// </summary>
    /// <param name="id">
    /// The container's GUID.
    /// </param>
    /// <param name="options">
    /// Options to be used on the operation.<br />
    /// If this value is not supplied then rights are based on normal container view, edit, share
    /// and administer permissions of the user for the container.<br />
    /// If this value is provided the the maximum rights that will be available to the request is
    /// limited by the options given.<br />
    /// This means that if you can view only, but not edit a folder then providing the edit option
    /// will cause the command to fail., and if you can edit but no share or administer then only
    /// edit is usable.<br />
    /// Options can reduce rights, but not increasing them over the normal rights expected for
    /// the command and user.<br />
    /// Options are set as bit flags indicating the permissions possible when using the command.
    /// </param>
    public Task<ClientResult> ContainerDeleteContainerAsync(
        string id,
        object options = null)
    {
        var query_params = new Dictionary<string, object> {
 { "options", options },
};

        var url_path = BuildUrlPath($"v2/container/{id}", query_params);

        return DeleteAsync(url_path);
    }


    /// <summary>
    /// Get the contents of a container.
    /// </summary>
    /// <param name="id">
    /// The container's GUID.
    /// </param>
    public async Task<ClientResult<Stream>> ContainerDownloadContentAsync(
        string id)
    {
        // This call does not go through the GetAsync helper, so it has its own mapping.
        // Cancellation is logged and reported as Error rather than Cancel.
        try
        {
            
            // The path has no version prefix, unlike the other container calls. The caller
            // receives the stream and is responsible for disposing it.
            return ClientResult.Ok(
                await _jsonClient.GetStreamAsync($"container/{id}/download")
                    .ConfigureAwait(false));
        }
        catch (Exception exception)
        {
            if (exception is ApiException api_exception)
            {
                if (api_exception.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    return ClientResult<Stream>.Unauthorised(exception.Message);
                }
                else
                {
                    return ClientResult<Stream>.Error(api_exception.ApiErrorMessage ?? exception.Message);
                }
            }
            _logger.LogWarning(exception, exception.ToString());
            return ClientResult<Stream>.Error(exception.Message);
        }
    }


    /// <summary>
    /// Get information about a container.
    /// </summary>
    /// <param name="id">
    /// The container's GUID.
    /// </param>
    public Task<ClientResult<DownloadInfoData>> ContainerDownloadInfoContentAsync(
        string id)
    {
        return GetAsync<DownloadInfoData>($"v2/container/{id}/downloadinfo");
    }


    /// <summary>
    /// Follow the folder's contents for new documents.
    /// </summary>
    /// <param name="id">
    /// The containers's GUID.
    /// </param>
    /// <param name="recipients">
    /// Notification recipients (type and id)<br />
    /// Use array with type: "u" for Users, "g" for Groups, "f" for Email Addresses.<br />
    /// Group ids are from polgroups.gRowId. User IDs are from polusers.gRowId. Emails are
    /// strings.
    /// </param>
    /// <param name="options">
    /// Change general options for follow request.<br />
    /// Options: 0x1 - Dispatch now<br />
    /// Username is included in deap string<br />
    /// 0x2 - Include subfolders<br />
    /// It is set by default<br />
    /// 0x4 - Preserve existing following params<br />
    /// 0x8 - Update existing parameters<br />
    /// Used with 0x4 flag (preserve) to update ai/start params.
    /// 0x16 - Remove following from folder/WS
    /// (using 0x16 overrides a lot of the settings used during the call and really just removes
    /// any following)</p>
    /// <p>0x64 - Deprecated as of 4.2.0.<br />
    /// Use the Search API's 'container' parameter to search child containers
    /// DAVE 3.2.0+ - The search call builds a recursive search, but to disable subfolder
    /// inclusion use this flag<br />
    /// 0x4096 - When set the command expects that the request will have query elements inserted
    /// into the containers_xml tree for the request.<br />
    /// This features allows the caller to override the queries used for specific containers, or
    /// to provide new ones when directly specifying the cabinet, rather than specifying a
    /// container.
    /// </param>
    /// <param name="on_behalfof">
    /// On behalf of guid value if not provided will assume user's guid in api call.<br />
    /// Note : Impersonation header or Connector property must be set to allow this call.
    /// </param>
    public Task<ClientResult<FollowContainerResponse>> ContainerFollowAsync(
        string id,
        object recipients = null,
        object options = null,
        object on_behalfof = null)
    {
        var query_params = new Dictionary<string, object> {
 { "recipients", recipients },
 { "options", options },
 { "onbehalfof", on_behalfof },
};

        var url_path = BuildUrlPath($"v2/container/{id}/follow", query_params);

        return GetAsync<FollowContainerResponse>(url_path);
    }


    /// <summary>
    /// Generates contact list for the collaboration space.
    /// A CSV file will be returned.
    /// </summary>
    /// <param name="id">
    /// The collaboration space's GUID.
    /// </param>
    public Task<ClientResult<object>> ContainerGenerateCollaborationSpaceContactListAsync(
        string id)
    {
        return GetAsync<object>($"v2/container/{id}/collaborationspace/contactlist/csv");
    }


    /// <summary>
    /// Get all sub items (folders only) from container GUID. Supports enumerating all children
    /// and sub children by using recursive=1 with max value. Supports Search Paging.
    /// </summary>
    /// <param name="id">
    /// The container's GUID.
    /// </param>
    /// <param name="recursive">
    /// Indicates whether search should be recursive (1 when all children and sub children should
    /// be returned, 0 when just the immediate children should be returned).
    /// </param>
    /// <param name="max">
    /// MAX number of subfolders/children to return.
    /// </param>
    /// <param name="select">
    /// Specifies the data that should be returned in the results.
    /// These keywords can be combined in a comma separated string.<br
    /// /><br
    /// />
    /// <ul>
    /// <li>
    /// StandardAttributes - Gets the standard attributes (Basic Details).
    /// </li>
    /// <li>
    /// StatusAttributes - Gets the status attributes.
    /// </li>
    /// <li>
    /// CustomAttributes - Gets the custom attributes.
    /// </li>
    /// <li>
    /// UseLongName - Returns the extended names of the cabinet, author and author's editor, for
    /// folders only; otherwise null is returned.
    /// </li>
    /// <li>
    /// GetWorkspaceStatistics - Gets the count of folders, documents, and other workspaces (for
    /// folders only).
    /// </li>
    /// <li>
    /// Privileges - Return the user's privileges for the document.
    /// </li>
    /// <li>
    /// Recursive - Gets data from all items within and below a container. Must be used with
    /// ListFlags=1.
    /// </li>
    /// <li>
    /// TriggerNDWorkFlow - Starts the selected document-based workflow process for each result.
    /// Set ListFlags=4 when using this parameter.
    /// </li>
    /// </ul>
    /// </param>
    /// <param name="list_flags">
    /// Adjusts the search to include subfolders of the searched container with 1 and to not
    /// include subfolders with 0, by default
    /// </param>
    /// <param name="top">
    /// Controls the number of results to return for each content server.
    /// </param>
    /// <param name="skip">
    /// Controls starting point for a subset of possible results to return.
    /// </param>
    /// <param name="skip_token">
    /// A reference or bookmark that existing searches can be continued from. If this is provided
    /// then the results will exclude duplicates that are already known by the client application.
    /// To start a new search this should be empty.
    /// </param>
    /// <param name="order_by">
    /// Parameter name and sort direction for returned results such as EditDate+descending,
    /// CreateDate+descending or DocNum+descending
    /// </param>
    /// <param name="filter">
    /// Criteria to restrict the results returned.
    /// </param>
    /// <param name="filter_type">
    /// Specifies an expression filter.<br />
    /// Supported values:
    /// <ul>
    /// <li>
    /// <strong>Basic</strong> - equals all.
    /// </li>
    /// <li>
    /// <strong>Intermediate</strong> - equals any.
    /// </li>
    /// <li>
    /// <strong>Advanced</strong> -  equals all. Must be used with 'recent' doctype.
    /// </li>
    /// </ul>
    /// </param>
    /// <param name="search_flags">
    /// A bit flag that controls characteristics of the search that will be executed.
    ///
    /// <ul>
    /// <li>
    /// 1024 - Perform the search using the legacy full text engine rather than the default new
    /// full text engine when full text search criteria are present within the query
    /// </li>
    /// <li>
    /// 2048 - Used with q parameter, excludes results with DocType?3
    /// </li>
    /// <li>
    /// 0, 4608 - Defaults to using modern search
    /// </li>
    /// <li>
    /// 4096 - Disable modern search
    /// </li>
    /// <li>
    /// 8192 - Adds diagnostic logging to events.txt detailing actual query performed,
    /// notifications about disabled attributes, and logging about object counts.
    /// </li>
    /// <li>
    /// 16384 - Indicates to the search treat the autoiteration character as a normal character.
    /// </li>
    /// <li>
    /// 32768 - Includes sub-folder parents for cross-repository searches.
    /// </li>
    /// <li>
    /// 65536 - Indicates to the search to sort on the 1st attribute requested.
    /// </li>
    /// </ul>
    /// </param>
    public IAsyncEnumerable<ClientResult<IReadOnlyList<DocumentModel>>> ContainerGetSubFoldersAsync(
        string id,
        bool? recursive = null,
        int? max = null,
        object select = null,
        object list_flags = null,
        object top = null,
        object skip = null,
        object skip_token = null,
        object order_by = null,
        object filter = null,
        object filter_type = null,
        object search_flags = null,
        CancellationToken cancellation_token = default)
    {
        return GetListViewPaginatedResponseAsync((inner_skip_token) => {
                // recursive is a bool? and is sent as "True" or "False" through ToString when it
                // is set.
                var query_params = new Dictionary<string, object> {
 { "recursive", recursive },
 { "max", max },
 { "select", select ?? "StandardAttributes,StatusAttributes,CustomAttributes,UseLongName" },
 { "listflags", list_flags },
 { "top", top },
 { "skip", skip },
 { "skiptoken", inner_skip_token },
 { "orderby", order_by },
 { "filter", filter },
 { "filtertype", filter_type },
 { "searchflags", search_flags },
};

                var url_path = BuildUrlPath($"v2/container/{id}/sub", query_params);

                return GetAsync<ListViewResponse>(url_path, cancellation_token);
            }, skip_token);
    }


    /// <summary>
    /// Get a container's summary page.
    /// Summary pages have rows and columns.
    /// </summary>
    /// <param name="id">
    /// The container's GUID.
    /// </param>
    /// <param name="external_users">
    /// External users can see the summary page.
    /// </param>
    public Task<ClientResult<List<List<Section>>>> ContainerGetSummaryAsync(
        string id,
        bool? external_users = null,
        CancellationToken cancellation_token = default)
    {
        // A bool is sent as "True" or "False". Null omits the parameter.
        var query_params = new Dictionary<string, object> {
 { "externalUsers", external_users },
};

        var url_path = BuildUrlPath($"v2/container/{id}/summary", query_params);

        return GetAsync<List<List<Section>>>(url_path, cancellation_token);
    }

    /// <summary>
    /// Get information about a container.
    /// </summary>
    /// <param name="id">
    /// The container's GUID.
    /// </param>
    /// <param name="parent_id">
    /// Specify the container's parent ID to use multiple locations in the ancestry for
    /// containers that implement a custom filing location hierarchy.
    /// </param>
    /// <param name="options">
    /// Options to be used on the operation.<br />
    /// If this value is not supplied then rights are based on normal container view, edit, share
    /// and administer permissions of the user for the container.<br />
    /// If this value is provided the the maximum rights that will be available to the request is
    /// limited by the options given.<br />
    /// This means that if you can view only, but not edit a folder then providing the edit option
    /// will cause the command to fail., and if you can edit but no share or administer then only
    /// edit is usable.<br />
    /// Options can reduce rights, but not increasing them over the normal rights expected for
    /// the command and user.<br />
    /// Options are set as bit flags indicating the permissions possible when using the command.
    /// </param>
    /// <param name="name">
    /// Replace the name.
    /// </param>
    /// <param name="description">
    /// Replace the description.
    /// </param>
    /// <param name="select">
    /// Contains standardAttributes, statusAttributes and customAttributes.
    /// </param>
    /// <param name="order_by">
    /// Parameter name and sort direction for returned results such as EditDate|descending,
    /// CreateDate|descending or DocNum|descending
    /// </param>
    /// <param name="custom_attributes">
    /// An array of custom attributes with new values.
    /// </param>
    public Task<ClientResult<DocumentModel>> ContainerGetInfoAsync(
        string id,
        string parent_id = null,
        object options = null,
        object name = null,
        object description = null,
        object select = null,
        object order_by = null,
        object custom_attributes = null,
        CancellationToken cancellation_token = default)
    {
        // These are all sent as GET query parameters even though they describe changes. This call
        // only reads the info.
        var query_params = new Dictionary<string, object> {
 { "parentId", parent_id },
 { "options", options },
 { "name", name },
 { "description", description },
 { "select", select },
 { "orderby", order_by },
 { "customattributes", custom_attributes },
};

        var url_path = BuildUrlPath($"v2/container/{id}/info", query_params);

        return GetAsync<DocumentModel>(url_path, cancellation_token);
    }


    /// <summary>
    /// Get a container's summary page logo.
    /// </summary>
    /// <param name="id">
    /// The container's GUID.
    /// </param>
    public Task<ClientResult<Models.ByteArrayContent>> ContainerLogoAsync(
        string id)
    {
        return GetAsync<Models.ByteArrayContent>($"v2/container/{id}/logo");
    }


    /// <summary>
    /// Move container (workspace/folder) to another parent folder.
    /// </summary>
    /// <param name="id">
    /// The container's GUID.
    /// </param>
    /// <param name="id2">
    /// The folder GUID to move the container to.
    /// </param>
    public Task<ClientResult<object>> ContainerParentFolderAsync(
        string id,
        object id2)
    {
        // The destination id goes in the query string and the POST body is empty.
        var query_params = new Dictionary<string, object> {
 { "id", id2 },
};

        var url_path = BuildUrlPath($"v2/container/{id}/parent", query_params);

        return PostAsync<object>(url_path);
    }


    /// <summary>
    /// Search within a container or workspace. Supports Search Paging.
    /// </summary>
    /// <param name="id">
    /// The container's GUID.
    /// </param>
    /// <param name="container">
    /// Folder or workspace's GUID. If none set to cabinet's top
    /// </param>
    /// <param name="cabinets">
    /// Specify the cabinet GUID(s) - preferred search method. This is a comma delimited list
    /// </param>
    /// <param name="search_as">
    /// N - Respect options and Q parameter verbatim. Will override search_as option flag 1048576
    /// Y - Allow per-user and per-cabinet defaults to be set and as the default
    /// </param>
    /// <param name="add_to_recents">
    /// 0 - Do not add search query to Recents / 1 - Add query to recents
    /// </param>
    /// <param name="select">
    /// Specifies the data that should be returned in the results.
    /// These keywords can be combined in a comma separated string.<br
    /// /><br
    /// />
    /// <ul>
    /// <li>
    /// StandardAttributes - Gets the standard attributes (Basic Details).
    /// </li>
    /// <li>
    /// StatusAttributes - Gets the status attributes.
    /// </li>
    /// <li>
    /// CustomAttributes - Gets the custom attributes.
    /// </li>
    /// <li>
    /// UseLongName - Returns the extended names of the cabinet, author and author's editor, for
    /// folders only; otherwise null is returned.
    /// </li>
    /// <li>
    /// GetWorkspaceStatistics - Gets the count of folders, documents, and other workspaces (for
    /// folders only).
    /// </li>
    /// <li>
    /// Privileges - Return the user's privileges for the document.
    /// </li>
    /// <li>
    /// Recursive - Gets data from all items within and below a container. Must be used with
    /// ListFlags=1.
    /// </li>
    /// <li>
    /// TriggerNDWorkFlow - Starts the selected document-based workflow process for each result.
    /// Set ListFlags=4 when using this parameter.
    /// </li>
    /// </ul>
    /// </param>
    /// <param name="top">
    /// MAX number of results to return.
    /// </param>
    /// <param name="skip">
    /// Number of items to skip in the results.
    /// </param>
    /// <param name="skip_token">
    /// A reference or bookmark that existing searches can be continued from. If this is provided
    /// then the results will exclude duplicates that are already known by the client application.
    /// To start a new search this should be empty.
    /// </param>
    /// <param name="search_flags">
    /// A bit flag that controls characteristics of the search that will be executed.
    ///
    /// <ul>
    /// <li>
    /// 1024 - Perform the search using the legacy full text engine rather than the default new
    /// full text engine when full text search criteria are present within the query
    /// </li>
    /// <li>
    /// 2048 - Used with q parameter, excludes results with DocType?3
    /// </li>
    /// <li>
    /// 0, 4608 - Defaults to using modern search
    /// </li>
    /// <li>
    /// 4096 - Disable modern search
    /// </li>
    /// <li>
    /// 8192 - Adds diagnostic logging to events.txt detailing actual query performed,
    /// notifications about disabled attributes, and logging about object counts.
    /// </li>
    /// <li>
    /// 16384 - Indicates to the search treat the autoiteration character as a normal character.
    /// </li>
    /// <li>
    /// 32768 - Includes sub-folder parents for cross-repository searches.
    /// </li>
    /// <li>
    /// 65536 - Indicates to the search to sort on the 1st attribute requested.
    /// </li>
    /// </ul>
    /// </param>
    public IAsyncEnumerable<ClientResult<IReadOnlyList<DocumentModel>>> ContainerSearchAsync(
        string id,
        object container = null,
        object cabinets = null,
        object search_as = null,
        object add_to_recents = null,
        object select = null,
        object top = null,
        object skip = null,
        object skip_token = null,
        object search_flags = null,
        CancellationToken cancellation_token = default)
    {
        return GetListViewPaginatedResponseAsync((inner_skip_token) => {
                // This search applies no select default, so a null select leaves the returned
                // attributes to the server.
                var query_params = new Dictionary<string, object> {
 { "container", container },
 { "cabinets", cabinets },
 { "searchas", search_as },
 { "addtorecents", add_to_recents },
 { "select", select },
 { "top", top },
 { "skip", skip },
 { "skiptoken", inner_skip_token },
 { "searchflags", search_flags },
};

                var url_path = BuildUrlPath($"v2/container/{id}/search", query_params);

                return GetAsync<ListViewResponse>(url_path, cancellation_token);
            }, skip_token);
    }


    /// <summary>
    /// Update a container's access list.
    /// </summary>
    /// <param name="id">
    /// The container's GUID.
    /// </param>
    /// <param name="principal">
    /// New principal
    /// </param>
    /// <param name="name">
    /// Name value
    /// </param>
    /// <param name="edit">
    /// Edit permissions
    /// </param>
    /// <param name="view">
    /// View permissions
    /// </param>
    /// <param name="share">
    /// Share permissions
    /// </param>
    /// <param name="administer">
    /// Administration permissions
    /// </param>
    /// <param name="default_permissions">
    /// Set default matter permissions to the users. Gives users view, comment, edit, share and
    /// administer rights
    /// </param>
    /// <param name="no_access">
    /// Set the workspace as no access
    /// </param>
    public Task<ClientResult<object>> ContainerUpdateContainerAclAsync(
        string id,
        object principal = null,
        object name = null,
        object edit = null,
        object view = null,
        object share = null,
        object administer = null,
        object default_permissions = null,
        object no_access = null)
    {
        var post_parameters = new Dictionary<string, object> {
 { "principal", principal },
 { "name", name },
 { "edit", edit },
 { "view", view },
 { "share", share },
 { "administer", administer },
 { "defaultpermissions", default_permissions },
 { "noaccess", no_access },
};

        return PutAsync<object>($"v2/container/{id}/acl", post_parameters);
    }


    /// <summary>
    /// Updates a container's attributes. Any attribute not provided will not be replaced.
    /// </summary>
    /// <param name="id">
    /// The container's GUID.
    /// </param>
    /// <param name="options">
    /// Options for the transfer
    /// </param>
    /// <param name="name">
    /// Replace the name.
    /// </param>
    /// <param name="description">
    /// Replace the description.
    /// </param>
    /// <param name="select">
    /// Contains standardAttributes, statusAttributes and customAttributes.
    /// </param>
    /// <param name="order_by">
    /// Parameter name and sort direction for returned results such as EditDate|descending,
    /// CreateDate|descending or DocNum|descending
    /// </param>
    /// <param name="custom_attributes">
    /// An array of custom attributes with new values.
    /// </param>
    public Task<ClientResult<DocumentModel>> ContainerUpdateInformationAsync(
        string id,
        object options = null,
        object name = null,
        object description = null,
        object select = null,
        object order_by = null,
        object custom_attributes = null)
    {
        // The update values travel in the query string and the PUT body is empty. Parameters left
        // null are not sent, so the server keeps their current values.
        var query_params = new Dictionary<string, object> {
 { "options", options },
 { "name", name },
 { "description", description },
 { "select", select },
 { "orderby", order_by },
 { "customattributes", custom_attributes },
};

        var url_path = BuildUrlPath($"v2/container/{id}/info", query_params);

        return PutAsync<DocumentModel>(url_path);
    }


    /// <summary>
    /// Update named sorting information on a container.
    /// </summary>
    /// <param name="id">
    /// The container's GUID.
    /// </param>
    public Task<ClientResult<object>> ContainerUpdateSortingAsync(
        string id,
        SortingInfo sorting_info)
    {
        return PutAsync<SortingInfo, object>($"v2/container/{id}/sort", sorting_info);
    }


    /// <summary>
    /// Updates a container's summary attributes. Any attribute not provided will not be
    /// replaced.
    /// </summary>
    /// <param name="id">
    /// The container's GUID.
    /// </param>
    /// <param name="columns">
    /// Due to the page limitations the following constraints apply
    /// Summary  - 3
    /// Work Spaces/Other - 2/3
    /// </param>
    /// <param name="name">
    /// Replace the name.
    /// </param>
    /// <param name="tabs">
    /// The possible options are 1 for enabled and 0 for disabled in a string. For example,
    /// 'Summary NDFollow Matters Linked'.
    /// </param>
    /// <param name="title_type">
    /// Set the custom name to be the siteâ€™s title. Must also set wsCustomName
    /// </param>
    /// <param name="ws_custom_name">
    /// This is the string to appear on the tab if titletype is set to custom
    /// </param>
    /// <param name="description">
    /// Replace the description.
    /// </param>
    /// <param name="logo">
    /// New logo for the cabinet summary page
    /// </param>
    public Task<ClientResult<object>> ContainerUpdateSummaryAsync(
        string id,
        object columns = null,
        object name = null,
        object tabs = null,
        object title_type = null,
        object ws_custom_name = null,
        object description = null,
        object logo = null)
    {
        var post_parameters = new Dictionary<string, object> {
 { "columns", columns },
 { "name", name },
 { "tabs", tabs },
 { "titletype", title_type },
 { "wscustomname", ws_custom_name },
 { "description", description },
 { "logo", logo },
};

        return PutAsync<object>($"v2/container/{id}/summary", post_parameters);
    }


    /// <summary>
    /// Get a container's access list, which is a permission list of users and groups that have
    /// some sort of access to the objects.
    /// </summary>
    /// <param name="id">
    /// The container's GUID.
    /// </param>
    /// <param name="user">
    /// (Deprecated from v2.2.0 onwards, use id instead.) The user's name or userid to find
    /// permission with.
    /// </param>
    /// <param name="user2">
    /// The user's name or userid to find permission with.
    /// </param>
    public Task<ClientResult<Permission>> ContainerUserAccessAsync(
        string id,
        string user = null,
        object user2 = null)
    {
        // The user2 value takes priority over the deprecated user parameter when both are given.
        var query_params = new Dictionary<string, object> {
 { "user", user2 ?? user },
};

        var url_path = BuildUrlPath($"v2/container/{id}/access", query_params);

        return GetAsync<Permission>(url_path);
    }




    /// <summary>
    /// Set once in the constructor and never changed afterwards.
    /// </summary>
    public int MaxResults {get; }

    /// <summary>
    /// max_results defaults to 200 and is only stored here. The logger is shared with the
    /// JsonHttpClient this instance creates.
    /// </summary>
    public NetDocumentsClient(Uri base_url, ILogger logger,
                              IAuthenticationHandler authentication_handler, int max_results = 200)
    {
        _logger = logger;

        // The client owns this JsonHttpClient and disposes it in Dispose(true).
        _jsonClient = new JsonHttpClient(
            base_url,
            logger,
            authentication_handler);

        MaxResults = max_results;
    }

    /// <summary>
    /// Maps any exception from a request into a ClientResult. Cancellation becomes Cancel, an HTTP
    /// 401 ApiException becomes Unauthorised, and any other ApiException becomes Error. None of
    /// these three cases is logged.
    /// </summary>
    private ClientResult<TResult> ProcessException<TResult>(Exception exception)
    {
        if (exception is OperationCanceledException)
        {
            return ClientResult<TResult>.Cancel(exception.Message);
        }
        else if (exception is ApiException api_exception)
        {
            // Only 401 is treated as an authentication failure. A 403 falls into Error like any
            // other API status.
            if (api_exception.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                return ClientResult<TResult>.Unauthorised(exception.Message);
            }
            else
            {
                // Here the exception message is used, not ApiErrorMessage, unlike
                // ContainerDownloadContentAsync and DeleteAsync. The same server response can
                // therefore surface with different text depending on which helper made the call.
                return ClientResult<TResult>.Error(exception.Message);
            }
        }
        // Only exceptions that are neither cancellation nor ApiException reach here, for example
        // network or deserialisation failures. They are logged as warnings before being returned
        // as Error.
        _logger.LogWarning(exception, exception.ToString());
        return ClientResult<TResult>.Error(exception.Message);
    }

    /// <summary>
    /// Builds "path?k1=v1&amp;k2=v2" from the dictionary in its enumeration order. Null values are
    /// dropped unless include_empty_values is true, so optional API parameters can always be put in
    /// the dictionary unconditionally. When nothing survives the filter, the path is returned
    /// without a '?'.
    /// </summary>
    private static string BuildUrlPath(
        string path,
        IEnumerable<KeyValuePair<string, object>>? query_params,
        bool include_empty_values = false,
        bool escape_uri_data = true)
    {
        // With include_empty_values set, a null value would reach kvp.Value.ToString() below and
        // throw. The flag is only meaningful for values that are empty strings.
        var not_null_query_params = query_params?.Where(
            kvp => include_empty_values || kvp.Value != null);

        if (not_null_query_params != null && not_null_query_params.Any())
        {
            // Values are turned into text with ToString(), so a bool becomes "True" or "False" and
            // a nested object becomes its type name unless it overrides ToString. Keys are never
            // escaped, so they must already be URL-safe.
            var part_params = not_null_query_params.Select(kvp =>
                    kvp.Key + "=" + (escape_uri_data ? Uri.EscapeDataString(kvp.Value.ToString()) : kvp.Value.ToString()));

            // Example: path "v2/container/abc" with {select: "A,B", top: 10, skip: null} gives
            // "v2/container/abc?select=A%2CB&top=10".
            path = $"{path}?{string.Join("&", part_params)}";
        }

        return path;
    }

    /// <summary>
    /// Every typed request helper wraps the JsonHttpClient call the same way. Exceptions never
    /// escape to the caller; they are always turned into a ClientResult by ProcessException.
    /// </summary>
    private async Task<ClientResult<TResponse>> GetAsync<TResponse>(string path,
        CancellationToken cancellation_token = default)
    {
        try
        {
            var response =
                await _jsonClient.GetAsync<TResponse>(path, cancellation_token)
                    .ConfigureAwait(false);

            return ClientResult.Ok(response);
        }
        catch (Exception exception)
        {
            return ProcessException<TResponse>(exception);
        }
    }


    private delegate Task<ClientResult<ListViewResponse>>
        GetListViewResponseHelper(object inner_skip_token);

    /// <summary>
    /// Drives server-side paging for the list-view endpoints. Each request is passed the skip token
    /// from the previous page, and one Ok result is yielded per page. Paging stops once the running
    /// count of returned results reaches TotalFound. A failed request ends the sequence with that
    /// failure converted to the list type, after any pages already yielded. Callers must therefore
    /// check Success on every item rather than only the first.
    /// </summary>
    private async IAsyncEnumerable<ClientResult<IReadOnlyList<DocumentModel>>>
        GetListViewPaginatedResponseAsync(GetListViewResponseHelper request_helper, object skip_token)
    {
        // TotalFound is re-read from every page, so the loop condition always uses the latest
        // figure the server reports. A missing TotalFound counts as zero, which ends paging after
        // the first page.
        long total_results = 0;
        long results_processed = 0;
        ClientResult? bad_result = null;

        // A do/while is used so the first page is always requested, even though nothing is known
        // about the total before the first response.
        do
        {
            // The first call receives the caller's skip token, so enumeration can resume from a
            // bookmark. Every later call receives the token returned by the page before.
            var list_view_response_result = await request_helper(skip_token).ConfigureAwait(false);

            if (!list_view_response_result.Success)
            {
                // The failure is kept and the loop is left, rather than yielding here. The error
                // is yielded once after the loop, so it is always the last item of the sequence.
                bad_result = list_view_response_result;
                break;
            }

            // Worked example: TotalFound is 450 and pages return 200, 200 and 50 results.
            // results_processed runs 200, 400, 450, and the loop stops after the third page.
            total_results = list_view_response_result.Value!.TotalFound ?? 0;
            // A page with a null Results list adds nothing to the count. If the server keeps
            // returning empty pages while TotalFound stays above zero, this loop never ends.
            results_processed += list_view_response_result.Value.Results?.Count ?? 0;
            // The token must be stored before the yield. The consumer may stop enumerating at the
            // yield, and the next iteration must send the newest token.
            skip_token = list_view_response_result.Value.SkipToken;

            // The results are passed on as the server returned them, without copying or filtering,
            // and may be null when the response has no Results.
            yield return ClientResult.Ok<IReadOnlyList<DocumentModel>>(list_view_response_result.Value!.Results!);

        } while (results_processed < total_results);

        // Only reached after a break. A clean finish leaves bad_result null, so no extra item is
        // produced.
        if (bad_result != null)
            yield return bad_result.AsType<IReadOnlyList<DocumentModel>>();
    }

    private async Task<ClientResult<TResponse>> PostAsync<TRequest, TResponse>(string path,
        TRequest request, CancellationToken cancellation_token = default)
    {
        try
        {
            var response =
                await _jsonClient.PostAsync<TRequest, TResponse>(path, request, cancellation_token)
                    .ConfigureAwait(false);

            return ClientResult.Ok(response);
        }
        catch (Exception exception)
        {
            return ProcessException<TResponse>(exception);
        }
    }

    private async Task<ClientResult<TResponse>> PostAsync<TResponse>(string path, CancellationToken cancellation_token = default)
    {
        try
        {
            var response = await _jsonClient.PostAsync<TResponse>(path, (HttpContent?)null, cancellation_token)
                .ConfigureAwait(false);

            return ClientResult.Ok(response);
        }
        catch (Exception exception)
        {
            return ProcessException<TResponse>(exception);
        }
    }

    private async Task<ClientResult<TResponse>> PostAsync<TResponse>(string path,
        Dictionary<string, object>? post_parameters, CancellationToken cancellation_token = default)
    {
        try
        {
            var response =
                await _jsonClient.PostAsync<TResponse>(path, post_parameters, cancellation_token)
                    .ConfigureAwait(false);

            return ClientResult.Ok(response);
        }
        catch (Exception exception)
        {
            return ProcessException<TResponse>(exception);
        }
    }

    private async Task<ClientResult<TResponse>> PostAsync<TResponse>(string path,
        HttpContent request_content, CancellationToken cancellation_token = default)
    {
        try
        {
            var response =
                await _jsonClient.PostAsync<TResponse>(path, request_content, cancellation_token)
                    .ConfigureAwait(false);

            return ClientResult.Ok(response);
        }
        catch (Exception exception)
        {
            return ProcessException<TResponse>(exception);
        }
    }

    private async Task<ClientResult<TResponse>> PutAsync<TRequest, TResponse>(string path,
        TRequest request, CancellationToken cancellation_token = default)
    {
        try
        {
            var response =
                await _jsonClient.PutAsync<TRequest, TResponse>(path, request, cancellation_token)
                    .ConfigureAwait(false);

            return ClientResult.Ok(response);
        }
        catch (Exception exception)
        {
            return ProcessException<TResponse>(exception);
        }
    }

    private async Task<ClientResult<TResponse>> PutAsync<TResponse>(string path,
        Dictionary<string, object>? post_parameters = null, CancellationToken cancellation_token = default)
    {
        try
        {
            var response =
                await _jsonClient.PutAsync<TResponse>(path, post_parameters, cancellation_token)
                    .ConfigureAwait(false);

            return ClientResult.Ok(response);
        }
        catch (Exception exception)
        {
            return ProcessException<TResponse>(exception);
        }
    }

    private async Task<ClientResult<TResponse>> PutAsync<TResponse>(string path,
        HttpContent request_content, CancellationToken cancellation_token = default)
    {
        try
        {
            var response =
                await _jsonClient.PutAsync<TResponse>(path, request_content, cancellation_token)
                    .ConfigureAwait(false);

            return ClientResult.Ok(response);
        }
        catch (Exception exception)
        {
            return ProcessException<TResponse>(exception);
        }
    }

    /// <summary>
    /// DeleteAsync has its own exception mapping instead of using ProcessException. An
    /// OperationCanceledException is therefore reported as Error after being logged, never as
    /// Cancel.
    /// </summary>
    private async Task<ClientResult> DeleteAsync(string path, CancellationToken cancellation_token = default)
    {
        try
        {
            var response =
                await _jsonClient.DeleteAsync(path, cancellation_token)
                    .ConfigureAwait(false);

            return ClientResult.Ok(response);
        }
        catch (Exception exception)
        {
            if (exception is ApiException api_exception)
            {
                if (api_exception.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    return ClientResult.Unauthorised(exception.Message);
                }
                else
                {
                    // The server's own error text is preferred when the API supplied one, falling
                    // back to the exception message.
                    return ClientResult.Error(api_exception.ApiErrorMessage ?? exception.Message);
                }
            }
            _logger.LogWarning(exception, exception.ToString());
            return ClientResult.Error(exception.Message);
        }
    }

#region Dispose

    // Protected implementation of Dispose pattern.
    protected virtual void Dispose(bool disposing)
    {
        if (_isDisposed)
        {
            return;
        }

        if (disposing)
        {
            // Disposing the JSON client ends all further requests on this instance. Calls made
            // after Dispose go to a disposed client.
            _jsonClient.Dispose();
        }

        _isDisposed = true;
    }

    public void Dispose()
    {
        Dispose(true);
        // Lets derived types that add a finaliser skip it once disposal has run.
        GC.SuppressFinalize(this);
    }

#endregion
}
