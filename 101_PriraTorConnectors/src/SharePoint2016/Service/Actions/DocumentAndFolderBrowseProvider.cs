/*
 * Lets a user browse a SharePoint tree of sites, libraries, folders and files, and pick the nodes
 * whose type fits the chosen browse type. SettingDefinitions declares the browse-type list and an
 * optional start URL. GetNodeAsync and GetChildrenAsync each open their own connection through the
 * connector and resolve a blank node id to a start URL. They then fetch the node or its children
 * from the client and convert each one to a BrowseNode. Each BrowseNode's Id is the node URL, so a
 * child returned by one call can be passed back as the node id of the next. Connection errors and
 * other exceptions come back as status results instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.SharePoint2016.Library;

namespace PriraTor.Connectors.SharePoint2016.Service.Actions;

class DocumentAndFolderBrowseProvider : IBrowse
{
	const string BROWSE_TYPE = "BrowseType";


	const string SITE_URL = "SiteUrl";

	const string DOCUMENTS = "Documents";
	const string FOLDERS = "Folders";
	const string DOCUMENTS_AND_FOLDERS = "Documents and Folders";
	const string SITES = "Sites";
	/// <summary>
	/// These values must match the switch cases in both fetch methods exactly, because any other
	/// stored value makes those methods fail with an invalid browse type.
	/// </summary>
	readonly string[] BROWSE_TYPES = [
		DOCUMENTS,
		DOCUMENTS_AND_FOLDERS,
		FOLDERS,
		SITES
	];

	private readonly Connector _connector;

	public DocumentAndFolderBrowseProvider(Connector connector)
	{
		_connector = connector;
	}

	public bool SettingDefinitions(IContext context, ISettings browse_settings)
	{
		// FOLDERS is the value preselected in the list.
		browse_settings.AddListSetting(BROWSE_TYPE, "Browse Type", "Select the type of objects to browse", FOLDERS, BROWSE_TYPES);
		// An empty default means browsing starts at the connection's own site URL.
		browse_settings.AddTextSetting(SITE_URL, "Site Url", "The site or library url to browse", TextBoxValidations.None, "");
		return true;
	}

	/// <summary>
	/// Precedence is a non-empty node_id, then the browse SITE_URL setting, then client.SiteUrl.
	/// For example, node_id null and SITE_URL "" resolve to client.SiteUrl.
	/// </summary>
	static string GetRootNodeIdIfBlank(IContext context, SharePointClient client, ISettings browse_settings, string node_id)
	{
		if (string.IsNullOrEmpty(node_id))
		{
			if (!string.IsNullOrEmpty(browse_settings[SITE_URL].Value))
			{
				context.Logger.LogInformation("Using browse site url as parent id");
				node_id = browse_settings[SITE_URL].Value;
			}
			else
			{
				context.Logger.LogInformation("Using connection site url as node id");
				node_id = client.SiteUrl;
			}
		}

		return node_id;
	}

	public async Task<GetNodeResult> GetNodeAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id, CancellationToken cancellation_token)
	{
		try
		{
			// The connection is created on every call and disposed by the using block below, so
			// nothing is kept between calls.
			var (connect_status, client, connect_status_message) = _connector.CreateConnection(context, connection_settings, client_authorisation);
			if (connect_status != StatusCodes.Ok)
			{
				return new GetNodeResult(connect_status, connect_status_message);
			}
			using (client)
			{
				node_id = GetRootNodeIdIfBlank(context, client, browse_settings, node_id);

				var browse_type = browse_settings[BROWSE_TYPE].Value;

				// Here the list only decides whether the requested node itself can be selected.
				// Under Documents, a site or folder root gets CanSelect false and only a File node
				// is selectable.
				List<SPNodeType> valid_sub_node_types = new List<SPNodeType>();
				switch (browse_type)
				{
					case DOCUMENTS:
						valid_sub_node_types.Add(SPNodeType.File);
						break;
					case FOLDERS:
						valid_sub_node_types.Add(SPNodeType.Folder);
						valid_sub_node_types.Add(SPNodeType.Library);
						break;
					case DOCUMENTS_AND_FOLDERS:
						valid_sub_node_types.Add(SPNodeType.File);
						valid_sub_node_types.Add(SPNodeType.Folder);
						valid_sub_node_types.Add(SPNodeType.Library);
						break;
					case SITES:
						valid_sub_node_types.Add(SPNodeType.Site);
						break;
					default:
						// This throw is inside the try, so the general catch logs it and returns
						// it as a Failed result carrying this message.
						throw new Exception($"Browse type '{browse_type}' is not valid");
				}

				context.Logger.LogInformation($"Getting node '{node_id}'");
				var node = client.GetNode(node_id);

				bool can_select = CanSelectNode(valid_sub_node_types, node);
				var browse_node = ConvertToBrowseNode(node, can_select);

				var result = new GetNodeResult(StatusCodes.Ok, browse_node);

				return result;
			}
		}
		catch (ConnectionException ex)
		{
			// A ConnectionException keeps its own status code and is not logged, while other
			// failures are logged and mapped to Failed.
			return new GetNodeResult(ex.StatusCode, ex.Message);
		}
		catch (Exception ex)
		{
			context.Logger.LogWarning(ex, ex.ToString());
			return new GetNodeResult(StatusCodes.Failed, ex.Message);
		}
	}

	public async Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id, CancellationToken cancellation_token)
	{
		try
		{
			var (connect_status, client, connect_status_message) = _connector.CreateConnection(context, connection_settings, client_authorisation);
			if (connect_status != StatusCodes.Ok)
			{
				return new GetChildrenResult(connect_status, connect_status_message);
			}
			using (client)
			{
				node_id = GetRootNodeIdIfBlank(context, client, browse_settings, node_id);

				var browse_type = browse_settings[BROWSE_TYPE].Value;

				// Two lists are kept apart. valid_sub_node_types limits what GetSubNodes returns,
				// and selectable_types sets CanSelect. Containers stay listed so the user can
				// navigate down to files even when only files can be picked. Under Sites, only
				// site children are listed.
				List<SPNodeType> valid_sub_node_types = new List<SPNodeType>();
				List<SPNodeType> selectable_types = new List<SPNodeType>();
				switch (browse_type)
				{
					case DOCUMENTS:
						valid_sub_node_types.Add(SPNodeType.File);
						valid_sub_node_types.Add(SPNodeType.Folder);
						valid_sub_node_types.Add(SPNodeType.Library);
						valid_sub_node_types.Add(SPNodeType.Site);

						selectable_types.Add(SPNodeType.File);
						break;
					case FOLDERS:
						valid_sub_node_types.Add(SPNodeType.Folder);
						valid_sub_node_types.Add(SPNodeType.Library);
						valid_sub_node_types.Add(SPNodeType.Site);

						selectable_types.Add(SPNodeType.Folder);
						selectable_types.Add(SPNodeType.Library);
						break;
					case DOCUMENTS_AND_FOLDERS:
						valid_sub_node_types.Add(SPNodeType.File);
						valid_sub_node_types.Add(SPNodeType.Folder);
						valid_sub_node_types.Add(SPNodeType.Library);
						valid_sub_node_types.Add(SPNodeType.Site);

						selectable_types.Add(SPNodeType.File);
						selectable_types.Add(SPNodeType.Folder);
						selectable_types.Add(SPNodeType.Library);
						break;
					case SITES:
						valid_sub_node_types.Add(SPNodeType.Site);

						selectable_types.Add(SPNodeType.Site);
						break;
					default:
						throw new Exception($"Browse type '{browse_type}' is not valid");
				}

				// These keys must match the Properties dictionary keys built in
				// ConvertToBrowseNode, or the columns will show no values.
				List<NodeProperty> node_properties = new List<NodeProperty>();
				node_properties.Add(new NodeProperty("Name", "Name", NodePropertyTypes.String));
				node_properties.Add(new NodeProperty("NodeType", "Node Type", NodePropertyTypes.String));
				node_properties.Add(new NodeProperty("ServerRelativeUrl", "Server Relative URL", NodePropertyTypes.String));
				node_properties.Add(new NodeProperty("Uid", "Unique ID", NodePropertyTypes.String));

				context.Logger.LogInformation($"Getting node '{node_id}'");
				SPObservableCollection<SPNode> nodes = new SPObservableCollection<SPNode>();
				// GetSubNodes fills the collection that is passed in rather than returning a new
				// one.
				client.GetSubNodes(node_id, valid_sub_node_types, nodes);

				// Select is deferred, so each conversion runs when the result enumerates the
				// sequence, not at this line.
				var browse_nodes = nodes.Select(child =>
				{
					bool can_select = CanSelectNode(selectable_types, child);
					return ConvertToBrowseNode(child, can_select);
				});

				var result = new GetChildrenResult(
					StatusCodes.Ok, node_properties, browse_nodes);

				return result;
			}
		}
		catch (ConnectionException ex)
		{
			return new GetChildrenResult(ex.StatusCode, ex.Message);
		}
		catch (Exception ex)
		{
			context.Logger.LogWarning(ex, ex.ToString());
			return new GetChildrenResult(StatusCodes.Failed, ex.Message);
		}
	}

	private static bool CanSelectNode(IEnumerable<SPNodeType> selectable_types, SPNode node_info)
	{
		// An empty type list gives false, so nothing is selectable.
		return selectable_types.Any(t => t == node_info.Type);
	}

	private static BrowseNode ConvertToBrowseNode(SPNode node_info, bool can_select)
	{
		// Every non-File node counts as a container and is reported as having children without
		// checking, so an empty folder still looks expandable until its children are fetched.
		var child_is_container = node_info.Type != SPNodeType.File;

		return new BrowseNode
		{
			Id = node_info.URL,
			Name = node_info.Name,
			CanSelect = can_select,
			IsContainer = child_is_container,
			HasChildren = child_is_container,
			Properties = new Dictionary<string, string>
			{
				{ "Name", node_info.Name },
				{ "NodeType", NodeTypeToName(node_info.Type) },
				{ "ServerRelativeUrl", node_info.ServerRelativeUrl},
				{ "Uid", node_info.ID }
			},
		};
	}

	private static string NodeTypeToName(SPNodeType node_type)
	{
		switch (node_type)
		{
			case SPNodeType.File:
				return "File";
			case SPNodeType.Folder:
				return "Folder";
			case SPNodeType.Library:
				return "Library";
			case SPNodeType.Site:
				return "Site";
			default:
				// An unlisted SPNodeType throws here. Inside the fetch methods this is caught and
				// returned as a Failed result.
				throw new ArgumentException($"Node type '{node_type}' is not valid");
		}
	}
}
