/*
 * Serves a two-level browse of Box content. GetNodeAsync describes one folder, and
 * GetChildrenAsync lists a folder's files and subfolders. Both use the root id when no node id is
 * given. Each call reads the checkbox settings into a DocumentAndFolderBrowseSettings and asks the
 * shared Connector to build and connect a client from the caller's authorisation. It then maps Box
 * items to BrowseNode values through MakeBrowseNode, with DetermineSelect deciding selectability
 * by item kind. Failures, including exceptions, come back as a status on the result and are not
 * thrown.
 */
using PriraTor.Connectors.Box.Library;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Shared.Core.Environment;

namespace PriraTor.Connectors.Box.Service.Actions;

internal class DocumentAndFolderBrowse : IBrowse
{
	/// <summary>
	/// Keys shared by SettingDefinitions and LoadSettings, so the definition and the lookup always
	/// name the same setting.
	/// </summary>
	private const string BROWSE_FOLDERS = "BrowseFolders";
	private const string BROWSE_DOCUMENTS = "BrowseDocuments";
	
	/// <summary>
	/// Used on every browse call to build a fresh connected client; no client is kept between
	/// calls.
	/// </summary>
	readonly Connector _connector;

	public DocumentAndFolderBrowse(Connector connector)
	{
		_connector = connector;
	}

	public bool SettingDefinitions(IContext context, ISettings browse_settings)
	{
		browse_settings.AddCheckBoxSetting(BROWSE_DOCUMENTS, "Browse Documents", "Browse for Documents to select", "true", "false", true);
		browse_settings.AddCheckBoxSetting(BROWSE_FOLDERS, "Browse Collections", "Browse for Folders to select", "true", "false", false);

		return true;
	}

	/// <summary>
	/// Snapshots both checkbox states once, so DetermineSelect can be applied to every item without
	/// re-reading settings.
	/// </summary>
	static DocumentAndFolderBrowseSettings LoadSettings(ISettings action_settings)
	{
		return new DocumentAndFolderBrowseSettings()
		{
			BrowseFolders = action_settings[BROWSE_FOLDERS].Checked,
			BrowseDocuments = action_settings[BROWSE_DOCUMENTS].Checked
		};
			
	}

	static string GetNodeIdOrRoot(string node_id)
	{
		return string.IsNullOrEmpty(node_id) ? BoxConstants.ROOT_ID : node_id;
	}

	#region IBrowser
	/// <summary>
	/// Returns one node for node_id, or for the root when node_id is null or empty. A client that
	/// fails to connect hands back its own status and errors unchanged. A failed folder fetch is
	/// logged and reported with that fetch's status.
	/// </summary>
	public async Task<GetNodeResult> GetNodeAsync(
		IContext context, ISettings connection_settings,
		ClientAuthorisation client_authorisation, ISettings browse_settings,
		string node_id,
		CancellationToken cancellation_token
	)
	{
		try
		{
			var settings = LoadSettings(browse_settings);
			
			// Client Create
			var create_status = _connector.CreateClient(context, connection_settings, client_authorisation, out IBoxClient client);
			if (create_status.Status != StatusCodes.Success)
			{
				return new GetNodeResult(create_status.Status, create_status.Errors);
			}
			
			// Workspace node Id
			if (string.IsNullOrEmpty(node_id))
			{
				node_id = BoxConstants.ROOT_ID;
			}

			var display_properties = GetDisplayProperties();

			var folder_result = await client.GetFolderAsync(node_id).ConfigureAwait(false);
			if (!folder_result.Success)
			{
				context.Logger.LogWarning($"Browse failed. Error = {folder_result.ErrorMessage}");
				return new GetNodeResult(folder_result.ToStatusCode(), $"Browse failed. Error = {folder_result.ErrorMessage}");
			}

			// The folder is selectable only when BrowseFolders is checked. If the fetched value is
			// neither a BoxFile nor a BoxFolder, MakeBrowseNode falls back to the unselectable
			// Root node.
			var node = MakeBrowseNode(folder_result.Value, DetermineSelect(settings, folder_result.Value));
			
			return new GetNodeResult(StatusCodes.Success, display_properties, node);
		}
		catch (Exception ex)
		{
			context.Logger.LogWarning(ex, ex.ToString());
			return new GetNodeResult(StatusCodes.Error, ex.Message);
		}
	}

	/// <summary>
	/// Lists the direct children of node_id. A non-empty id is first confirmed to be an existing
	/// folder, so a file id yields the error "Path is not a folder" and no children request is
	/// made. An empty id goes straight to the root without that check.
	/// </summary>
	public async Task<GetChildrenResult> GetChildrenAsync(
		IContext context, ISettings connection_settings,
		ClientAuthorisation client_authorisation, ISettings browse_settings,
		string node_id,
		CancellationToken cancellation_token
	)
	{
		DocumentAndFolderBrowseSettings settings;
		try
		{
			settings = LoadSettings(browse_settings);

			// Client Create
			var create_status = _connector.CreateClient(context, connection_settings, client_authorisation, out IBoxClient client);
			if (create_status.Status != StatusCodes.Success)
			{
				return new GetChildrenResult(create_status.Status, create_status.Errors);
			}

			// Workspace node Id
			if (string.IsNullOrEmpty(node_id))
			{
				// No workspace passed, get root
				node_id = BoxConstants.ROOT_ID;
			}
			else
			{
				context.Logger.LogInformation($"Checking directory exists. Id='{node_id}'");

				// Check that the given path exists
				var dir_exists_result = await client.DirectoryExistsAsync(node_id).ConfigureAwait(false);
				if (!dir_exists_result.Success)
				{
					return new GetChildrenResult(dir_exists_result.ToStatusCode(), dir_exists_result.ErrorMessage);
				}

				// Verify that the given path is a folder
				if (!dir_exists_result.Value)
				{
					return new GetChildrenResult(StatusCodes.Error, "Path is not a folder");
				}
			}

			context.Logger.LogInformation($"Getting folder children. Id='{node_id}'");
			var children = await client.GetFolderChildrenAsync(node_id).ConfigureAwait(false);
			if (!children.Success)
			{
				return new GetChildrenResult(children.ToStatusCode(), children.ErrorMessage);
			}

			var properties = GetDisplayProperties();
			// Each child gets its own selectability. With Browse Documents checked and Browse
			// Collections unchecked, a file child has CanSelect true and a folder child has false.
			var nodes = children.Value.Select(x => MakeBrowseNode(x, DetermineSelect(settings, x))).ToList();
			return new GetChildrenResult(StatusCodes.Success, properties, nodes);
		}
		catch (Exception ex)
		{
			context.Logger.LogWarning(ex, ex.ToString());
			return new GetChildrenResult(StatusCodes.Error, ex.Message);
		}
	}
	#endregion

	/// <summary>
	/// Splits by kind only: anything BoxClient.IsDirectory does not report as a directory counts as
	/// a document.
	/// </summary>
	private bool DetermineSelect(DocumentAndFolderBrowseSettings document_and_folder_browse_settings, global::Box.V2.Models.BoxItem file)
	{
		if (!BoxClient.IsDirectory(file))
		{
			return document_and_folder_browse_settings.BrowseDocuments;
		}

		return document_and_folder_browse_settings.BrowseFolders;
	}

	/// <summary>
	/// Column definitions returned with every result; the names must match the Properties keys that
	/// MakeBrowseNode fills in.
	/// </summary>
	private List<NodeProperty> GetDisplayProperties()
	{
		return new List<NodeProperty>()
		{
			new NodeProperty("Id", "Id", NodePropertyTypes.String),
			new NodeProperty("Name", "Name", NodePropertyTypes.String),
			new NodeProperty("Size", "Size", NodePropertyTypes.String),
			new NodeProperty("Type", "Type", NodePropertyTypes.String),
		};
	}



	/// <summary>
	/// Folders are marked HasChildren true without checking and carry no Size entry; files are
	/// leaves. The default branch also catches a null item, since type patterns never match null,
	/// and yields an unselectable Root node with a null Id.
	/// </summary>
	private BrowseNode MakeBrowseNode(global::Box.V2.Models.BoxItem metadata, bool can_select = false)
	{
		switch (metadata)
		{
			// Size stays null when Box leaves it unset; otherwise ByteFormatter formats the byte
			// count with automatic units and the two number patterns shown.
			case global::Box.V2.Models.BoxFile file: return new BrowseNode
			{
				Id = file.Id,
				Name = file.Name,
				CanSelect = can_select,
				IsContainer = false,
				HasChildren = false,
				Properties = new Dictionary<string, string>
				{
					{ "Id", file.Id },
					{ "Name", file.Name },
					{ "Size", file.Size == null ? null : PriraTor.Connectors.Shared.Core.Environment.ByteFormatter.FormatValue((long)file.Size, ByteFormats.Auto, "#,##0", "#,##0.0") },
					{ "Type", "Document" }
				}
			};

			case global::Box.V2.Models.BoxFolder folder: return new BrowseNode
			{
				Id = folder.Id,
				Name = folder.Name,
				CanSelect = can_select,
				IsContainer = true,
				HasChildren = true,
				Properties = new Dictionary<string, string>
				{
					{ "Id", folder.Id },
					{ "Name", folder.Name },
					{ "Type", "Folder" }
				}
			};

			default: return new BrowseNode
			{
				Id = (string)null,
				Name = "Root",
				CanSelect = false,
				IsContainer = true,
				HasChildren = true,
				Properties = new Dictionary<string, string>
				{
					{ "Id", "" },
					{ "Name", "Root" },
					{ "Type", "Folder" }
				}
			};
		}
	}
}
