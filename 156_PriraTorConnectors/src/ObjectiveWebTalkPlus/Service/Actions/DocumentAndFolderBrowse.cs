/*
 * Presents an Objective ECM repository as a browsable tree for the connector SDK. The browse
 * settings control which object types are listed and which can be picked, where browsing starts,
 * and whether the user's home folder is offered. GetNodeAsync and GetChildrenAsync each create and
 * dispose their own API client. Each resolves a blank id to the configured start id or the global
 * folder, then fetches that object with its parent expanded. Results become BrowseNode values,
 * filtered by type lists that two switch tables derive from the browse type string. Unauthorized
 * API errors become AccessDenied, and every other exception becomes UnknownError.
 */
using System.Net;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using PriraTor.ObjectiveEcmApi.Extensions;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Common;
using PriraTor.ObjectiveEcmApi.Models.Options;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Service.Actions;

internal class DocumentAndFolderBrowse(IApiClientFactory client_factory) : IBrowse
{
	/// <summary>
	/// Fallback start id, used when neither the caller nor the ParentId setting supplies one;
	/// CanShowCurrentUserHomeFolder also treats it as a top-level id.
	/// </summary>
	private const string GLOBAL_FOLDER_ID = "fA0";
	/// <summary>
	/// Setting keys, shared by SettingDefinitions and every browse_settings lookup, so a rename
	/// must change both sides.
	/// </summary>
	private const string BROWSE_TYPE = "BrowseType";
	private const string PARENT_ID = "ParentId";
	private const string SHOW_USER_HOME_FOLDER = "ShowUserHomeFolder";

	/// <summary>
	/// These labels are both the list options stored in the setting and the case labels in the two
	/// type switches, so the text must match exactly or the lookups throw.
	/// </summary>
	private const string DOCUMENTS = "Documents";
	private const string FILES = "Files";
	private const string FOLDERS = "Folders";
	private const string FILES_AND_FOLDERS = "Files and Folders";
	private const string DOCUMENTS_AND_FOLDERS = "Documents and Folders";
	private const string DOCUMENTS_FILES_AND_FOLDERS = "Documents, Files and Folders";

	private readonly string[] BROWSE_TYPES = [
		DOCUMENTS,
		DOCUMENTS_AND_FOLDERS,
		DOCUMENTS_FILES_AND_FOLDERS,
		FILES,
		FILES_AND_FOLDERS,
		FOLDERS,
	];

	private readonly IApiClientFactory _clientFactory = client_factory;

	/// <summary>
	/// Registers the browse type list (default Folders), a free-text start id, and a checkbox whose
	/// stored "true"/"false" strings CanShowCurrentUserHomeFolder later parses. Always reports
	/// success.
	/// </summary>
	public bool SettingDefinitions(IContext context, ISettings browse_settings)
	{
		// Types of objects to display
		browse_settings.AddListSetting(
			BROWSE_TYPE,
			"Browse Type",
			"Select the type of objects to browse",
			FOLDERS,
			BROWSE_TYPES
		);

		// Node Id
		browse_settings.AddTextSetting(
			PARENT_ID,
			"Start At Parent Id",
			"Enter the id of the file or folder to start browsing at",
			TextBoxValidations.None,
			""
		);

		// Current User home folder
		browse_settings.AddCheckBoxSetting(
			SHOW_USER_HOME_FOLDER,
			"Show User Home Folder",
			"Show the current user's \"My Home\" folder",
			"true",
			"false",
			false
		);

		return true;
	}

	/// <summary>
	/// A non-empty id passes through unchanged. A null or empty id becomes the ParentId setting if
	/// that is non-empty, otherwise GLOBAL_FOLDER_ID. For example, ("", setting "") gives the
	/// global id.
	/// </summary>
	private static string GetNodeIdIfBlank(IContext context, ISettings browse_settings, string node_id)
	{
		if (string.IsNullOrEmpty(node_id))
		{
			// Is there a "ParentId" browse setting used to figure out the root browse nodes
			if (!string.IsNullOrEmpty(browse_settings[PARENT_ID].Value))
			{
				context.Logger.LogInformation("Using browse Start At Parent Id as parent id");
				node_id = browse_settings[PARENT_ID].Value;
			}
			else
			{
				context.Logger.LogInformation("Using global folder as parent id");
				node_id = GLOBAL_FOLDER_ID;
			}
		}
		return node_id;
	}

	public async Task<GetNodeResult> GetNodeAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation,
		ISettings browse_settings, string node_id, CancellationToken cancellation_token)
	{
		try
		{
			var client_result = _clientFactory.CreateApiClient(context, connection_settings, client_authorisation, out var objective_client);
			if (client_result.Status != StatusCodes.Success)
			{
				return new GetNodeResult(client_result.Status, client_result.Errors);
			}
			using (objective_client)
			{
				// Resolves a blank id before the lookup so the SDK's request for the root node
				// returns the configured start object.
				node_id = GetNodeIdIfBlank(context, browse_settings, node_id);
				// Throws for an unrecognised browse type, which the general catch turns into
				// UnknownError.
				var selectable_types = GetSelectableObjectTypes(browse_settings[BROWSE_TYPE].Value);

				// Using the global parent folder id or using a custom id
				var result = await objective_client.GetObjectByIdAsync(node_id,
					new ObjectiveEcmApi.Params.GetResourceOptions()
					{
						Expand = [
							"parent"
						]
					}).ConfigureAwait(false);
				// A null lookup result is reported as NotFound instead of an exception.
				if (result is null)
				{
					context.Logger.LogWarning("Could not find object id {ObjectId}", node_id);
					return new GetNodeResult(StatusCodes.NotFound, $"Could not find object id {node_id}");
				}
				// Only hierarchy objects carry the Parent, Name and IsFolder values the node
				// needs, so any other response type is rejected.
				if (result is not ResponseHierarchyObject object_info)
				{
					context.Logger.LogWarning("Object {ObjectId} is not a browesable object type", node_id);
					return new GetNodeResult(StatusCodes.UnknownError, $"Object {node_id} is not a browesable object type");
				}

				// The column keys here must match the Properties dictionary keys that
				// ConvertToBrowseNode fills.
				var properties = new List<NodeProperty>
				{
					new NodeProperty("Title", "Title", NodePropertyTypes.StringValue),
					new NodeProperty("ObjectId", "Object Id", NodePropertyTypes.StringValue)
				};
				
				var can_select = CanSelectNode(selectable_types, object_info);
				// The parent values come from the expanded "parent"; a root object without one
				// gets null parent id and name.
				var node = ConvertToBrowseNode(object_info, object_info.Parent?.Id, object_info.Parent?.GetName(), can_select);
				return new GetNodeResult(StatusCodes.Success, properties, node);
			}
		}
		catch (ApiException api_ex) when (api_ex.StatusCode == HttpStatusCode.Unauthorized)
		{
			// Unauthorized is caught first so it maps to AccessDenied; the order of the two catch
			// blocks matters.
			context.Logger.LogWarning(api_ex, api_ex.ToString());
			return new GetNodeResult(StatusCodes.AccessDenied, api_ex.Message);
		}
		catch (Exception ex)
		{
			context.Logger.LogWarning(ex, ex.ToString());
			return new GetNodeResult(StatusCodes.UnknownError, ex.Message);
		}
	}

	public async Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation,
		ISettings browse_settings, string parent_id, CancellationToken cancellation_token)
	{
		try
		{
			var client_result = _clientFactory.CreateApiClient(context, connection_settings, client_authorisation, out var objective_client);
			if (client_result.Status != StatusCodes.Success)
			{
				return new GetChildrenResult(client_result.Status, client_result.Errors);
			}
			using (objective_client)
			{
				var child_nodes = new List<IBrowseNode>();
				var browse_type = browse_settings[BROWSE_TYPE].Value;
				var displayable_types = GetDisplayableObjectTypes(browse_type);
				var selectable_types = GetSelectableObjectTypes(browse_type);

				// The home folder is added only at the top level, meaning a blank, global or
				// configured-start parent id, and only when the checkbox value parses as true.
				if (CanShowCurrentUserHomeFolder(browse_settings, parent_id))
				{
					context.Logger.LogWarning("Getting current user home folder");
					var current_user = await objective_client.GetCurrentUserAsync(new ExpandOptions("HomeFolder")).ConfigureAwait(false);
					if (current_user?.HomeFolder is not null)
					{
						var folder_info = await objective_client.GetFoldersByIdAsync(current_user.HomeFolder.Id);
						// Overwrites the fetched name so the entry reads "My Home"; it is given no
						// parent, so it sits beside the root children.
						folder_info.Name = "My Home";
						var can_select = CanSelectNode(selectable_types, folder_info);
						var node = ConvertToBrowseNode(folder_info, null, null, can_select);
						child_nodes.Add(node);
					}
				}

				parent_id = GetNodeIdIfBlank(context, browse_settings, parent_id);
				// Fetched to confirm the parent exists and to read its name for every child node.
				var result = await objective_client.GetObjectByIdAsync(parent_id,
					new ObjectiveEcmApi.Params.GetResourceOptions()
					{
						Expand = [
							"parent"
						]
					}).ConfigureAwait(false);
				if (result is null)
				{
					context.Logger.LogWarning("Could not find object id {ObjectId}", parent_id);
					return new GetChildrenResult(StatusCodes.NotFound, $"Could not find object id {parent_id}");
				}

				// The type is derived from the id string, not the fetched object. Ids that are
				// neither folders nor files throw ArgumentException, which ends as UnknownError.
				ObjectTypeEnum object_type = ObjectiveHelper.GetObjectTypeFromObjectId(parent_id);
				var children_results = object_type switch
				{
					ObjectTypeEnum.ObjectTypeFolder => objective_client.GetFolderChildren(parent_id, 50).WithCancellation(cancellation_token),
					ObjectTypeEnum.ObjectTypeFile => objective_client.GetFileChildren(parent_id, 50).WithCancellation(cancellation_token),
					_ => throw new ArgumentException($"Parent must be of type folder or file. Id={parent_id} Type={object_type}"),
				};

				var parent_name = result.GetName();
				int total_count = 0;
				// Pages are enumerated lazily with the caller's cancellation token. total_count
				// includes items later filtered out and is only logged.
				await foreach (var page in children_results.ConfigureAwait(false))
				{
					var page_count = page.Content.Count;
					total_count += page_count;
					context.Logger.LogInformation("Found {ItemCount} child items. TotalCount={TotalCount}", page_count, total_count);

					// OfType silently drops non-hierarchy items, and the display filter then
					// removes types the browse type does not list.
					foreach (var object_info in page.Content.OfType<ResponseHierarchyObject>())
					{
						if (CanDisplayNode(displayable_types, object_info))
						{
							var can_select = CanSelectNode(selectable_types, object_info);
							var node = ConvertToBrowseNode(object_info, parent_id, parent_name, can_select);
							child_nodes.Add(node);
						}
					}
				}

				var properties = new List<NodeProperty>
				{
					new NodeProperty("Title", "Title", NodePropertyTypes.StringValue),
					new NodeProperty("ObjectId", "Object Id", NodePropertyTypes.StringValue)
				};
				// Containers come first, because descending order puts true before false, and ties
				// sort by name. For example, document "a", folder "b", folder "a" becomes folder
				// "a", folder "b", document "a". This also moves "My Home" in among the folders.
				child_nodes = [.. child_nodes
					.OrderByDescending(node => node.IsContainer)
					.ThenBy(node => node.Name)];
				return new GetChildrenResult(StatusCodes.Success, properties, child_nodes);
			}
		}
		catch(ApiException api_ex) when (api_ex.StatusCode == HttpStatusCode.Unauthorized)
		{
			context.Logger.LogWarning(api_ex, api_ex.ToString());
			return new GetChildrenResult(StatusCodes.AccessDenied, api_ex.Message);
		}
		catch (Exception ex)
		{
			context.Logger.LogWarning(ex, ex.ToString());
			return new GetChildrenResult(StatusCodes.UnknownError, ex.Message);
		}
	}

	/// <summary>
	/// Check if can browse the current user's home folder.
	/// </summary>
	private static bool CanShowCurrentUserHomeFolder(ISettings browse_settings, string parent_id)
	{
		// If the checkbox value is missing or unparseable, TryParse fails and the home folder is
		// hidden.
		return (string.IsNullOrEmpty(parent_id) || string.Equals(parent_id, GLOBAL_FOLDER_ID) ||
			string.Equals(parent_id, browse_settings[PARENT_ID].Value)) &&
			bool.TryParse(browse_settings[SHOW_USER_HOME_FOLDER].Value, out bool show_home_folder)
				&& show_home_folder;
	}

	private static bool CanDisplayNode(IEnumerable<string> displayable_types, ResponseHierarchyObject object_info)
	{
		// The match is case-insensitive, so an object Type of "Folder" matches the list entry
		// "folder".
		return displayable_types.Any(c => string.Equals(c, object_info.Type, StringComparison.InvariantCultureIgnoreCase));
	}

	private static bool CanSelectNode(IEnumerable<string> selectable_types, ResponseHierarchyObject object_info)
	{
		// The same comparison as CanDisplayNode but against the narrower selectable list, so a
		// node can be shown yet not be pickable.
		return selectable_types.Any(c => string.Equals(c, object_info.Type, StringComparison.InvariantCultureIgnoreCase));
	}

	private static BrowseNode ConvertToBrowseNode(ResponseHierarchyObject object_info, string? parent_id, string? parent_name, bool can_select)
	{
		// HasChildren is always false, and IsContainer follows IsFolder. The Properties entries
		// repeat Name and Id for the Title and Object Id columns.
		return new BrowseNode()
		{
			Id = object_info.Id,
			Name = object_info.Name,
			CanSelect = can_select,
			IsContainer = object_info.IsFolder,
			HasChildren = false,
			ParentId = parent_id,
			ParentName = parent_name,
			Properties = new Dictionary<string, string>
			{
				{ "Title", object_info.Name },
				{ "ObjectId", object_info.Id }
			}
		};
	}

	/// <summary>
	/// Optional types that can be selected.
	/// </summary>
	private static IReadOnlyList<string> GetSelectableObjectTypes(string browse_type)
	{
		// Each browse type maps to exactly the types named in its label. For example, Files and
		// Folders gives ["file", "folder"].
		var selectable_types = new List<string>();
		switch (browse_type)
		{
			case DOCUMENTS:
				selectable_types.Add("document");
				break;
			case DOCUMENTS_AND_FOLDERS:
				selectable_types.Add("document");
				selectable_types.Add("folder");
				break;
			case DOCUMENTS_FILES_AND_FOLDERS:
				selectable_types.Add("document");
				selectable_types.Add("file");
				selectable_types.Add("folder");
				break;
			case FILES:
				selectable_types.Add("file");
				break;
			case FILES_AND_FOLDERS:
				selectable_types.Add("file");
				selectable_types.Add("folder");
				break;
			case FOLDERS:
				selectable_types.Add("folder");
				break;
			default:
				// This is the only validation of the stored setting value; callers rely on it
				// throwing.
				throw new Exception($"Browse type '{browse_type}' is not valid");
		}
		return selectable_types;
	}

	private static IReadOnlyList<string> GetDisplayableObjectTypes(string browse_type)
	{
		// The displayable set is always at least the selectable set. For example, Folders still
		// shows files so users can navigate into them. Documents are listed only for browse types
		// that include documents.
		var displayable_types = new List<string>();
		switch (browse_type)
		{
			case DOCUMENTS:
			case DOCUMENTS_AND_FOLDERS:
			case DOCUMENTS_FILES_AND_FOLDERS:
				displayable_types.Add("document");
				displayable_types.Add("file");
				displayable_types.Add("folder");
				break;
			case FILES:
			case FILES_AND_FOLDERS:
			case FOLDERS:
				displayable_types.Add("file");
				displayable_types.Add("folder");
				break;
			default:
				throw new Exception($"Browse type '{browse_type}' is not valid");
		}
		return displayable_types;
	}
}
