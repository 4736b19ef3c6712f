/*
 * Lets a user browse the ECM folder tree and pick folders or documents, depending on two checkbox
 * settings. GetNodeAsync and GetChildrenAsync each read those settings, ask the connector for a
 * new client, and make one folder request through it. Each result becomes a BrowseNode from
 * MakeBrowseNode, with CanSelect chosen by DetermineSelect from the item's kind and the settings.
 * Failures while connecting, failed requests and exceptions all come back as a failed result and
 * are not thrown.
 */
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Folder   = PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read.Folder;
using ClientResult = PriraTor.Connectors.FentaRen.AltusEcm.Library.ClientResult;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Service.Actions;

internal class DocumentAndFolderBrowse : IBrowse
{
	/// <summary>
	/// Setting keys shared by SettingDefinitions, which declares the checkboxes, and LoadSettings,
	/// which reads them back, so both sides must use the same key.
	/// </summary>
	private const string BROWSE_FOLDERS = "BrowseFolders";
	private const string BROWSE_DOCUMENTS = "BrowseDocuments";

	private readonly Connector _connector;

	public DocumentAndFolderBrowse(Connector connector)
	{
		_connector = connector;
	}

	public bool SettingDefinitions(IContext context, ISettings browse_settings)
	{
		// With the defaults, documents can be selected and folders can only be opened, not
		// selected.
		browse_settings.AddCheckBoxSetting(BROWSE_DOCUMENTS, "Browse Documents",   "Browse for Documents to select", checked_value: "true", unchecked_value: "false", default_checked: true);
		browse_settings.AddCheckBoxSetting(BROWSE_FOLDERS,   "Browse Collections", "Browse for Folders to select", checked_value: "true", unchecked_value: "false", default_checked: false);

		return true;
	}

	/// <summary>
	/// Only the Checked state of each checkbox is read here.
	/// </summary>
	private static DocumentAndFolderBrowseSettings LoadSettings(ISettings action_settings)
	{
		return new DocumentAndFolderBrowseSettings
		{
			BrowseFolders   = action_settings[BROWSE_FOLDERS].   Checked,
			BrowseDocuments = action_settings[BROWSE_DOCUMENTS].Checked,
		};
	}

	public async Task<GetNodeResult> GetNodeAsync(IContext context, ISettings connection_settings, ClientAuthorisation? client_authorisation, ISettings browse_settings, string? node_id, CancellationToken cancellation_token)
	{
		try
		{
			var settings = LoadSettings(browse_settings);

			// Connect and get client
			var result_short = _connector.CreateClient(context, connection_settings, client_authorisation, out var client);
			if (result_short.Status != StatusCodes.Success)
			{
				context.Logger.LogWarning("Error logging on");
				// The fixed message comes first, followed by any errors CreateClient reported.
				return new GetNodeResult(result_short.Status, new[] { "Error logging on" }.Concat(result_short.Errors).ToList());
			}

			BrowseNode? browse_node = null;
			var       display_properties = GetDisplayProperties();

			var node_result = await client!.GetFolderAsync(node_id).ConfigureAwait(false);
			// When node_id is null the node is built even if the lookup failed, so a root can
			// still be shown. A value that is neither Folder nor Record, including null, becomes
			// the Root node.
			if (node_result.Success || node_id == null)
			{
				browse_node = MakeBrowseNode(node_result?.Value, DetermineSelect(settings, node_result?.Value));
			}
			else
			{
				// Cancelled lookups are not logged but are still returned as a failure.
				if (!node_result.Cancelled)
				{
					context.Logger.LogWarning("Browse failed - " + node_result.ErrorMessage);
				}
				// ToStatusCode throws for any status other than Error, Success or Unauthorised,
				// and the catch below then reports Error with the exception message.
				return new GetNodeResult(node_result.ToStatusCode(), ["Browse failed", node_result.ErrorMessage]);
			}
			return new GetNodeResult(StatusCodes.Success, display_properties, browse_node);
		}
		catch (Exception ex)
		{
			context.Logger.LogWarning(ex, "{Exception}", ex.ToString());
			return new GetNodeResult(StatusCodes.Error, ex.Message);
		}
	}

	public async Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings connection_settings, ClientAuthorisation? client_authorisation, ISettings browse_settings, string? node_id, CancellationToken cancellation_token)
	{
		try
		{
			var settings = LoadSettings(browse_settings);

			// Connect and get client
			var result_short = _connector.CreateClient(context, connection_settings, client_authorisation, out var client);
			if (result_short.Status != StatusCodes.Success)
			{
				context.Logger.LogWarning("Error logging on");
				return new GetChildrenResult(result_short.Status, new[] { "Error logging on" }.Concat(result_short.Errors).ToList());
			}

			List<BrowseNode>?   browse_nodes       = null;
			var                 display_properties = new List<NodeProperty>();

			// Document children are requested only when documents are selectable, so unchecking
			// that box leaves documents out of the list.
			var children = await client!.GetFolderChildrenAsync(node_id, include_documents: settings.BrowseDocuments).ConfigureAwait(false);
			if (children.Success)
			{
				// Each child gets CanSelect from its own kind, so one list can mix selectable
				// documents and unselectable folders.
				browse_nodes = children.Value.Select(x => MakeBrowseNode(x, DetermineSelect(settings, x))).ToList();

				display_properties = GetDisplayProperties();
				return new GetChildrenResult(StatusCodes.Success, display_properties, browse_nodes);
			}
			else
			{
				return new GetChildrenResult(children.ToStatusCode(), children.ErrorMessage);
			}
		}
		catch (Exception ex)
		{
			context.Logger.LogWarning(ex, "{Exception}", ex.ToString());
			return new GetChildrenResult(StatusCodes.Error, ex.Message);
		}
	}

	/// <summary>
	/// Only Folder items use BrowseFolders, while Record, null and any other kind use
	/// BrowseDocuments. For example, with folders off and documents on, a Folder returns false and
	/// a Record returns true.
	/// </summary>
	private bool DetermineSelect(DocumentAndFolderBrowseSettings document_and_folder_browse_settings, IFolderChildren? item)
	{
		if (item is Folder)
		{
			return document_and_folder_browse_settings.BrowseFolders;
		}
		else
		{
			return document_and_folder_browse_settings.BrowseDocuments;
		}
	}

	/// <summary>
	/// A new list is built on each call, and it names the columns returned alongside the nodes.
	/// </summary>
	private List<NodeProperty> GetDisplayProperties()
	{
		var node_properties = new List<NodeProperty>
		{
			new ("Id",   "Id",   NodePropertyTypes.Text),
			new ("Name", "Name", NodePropertyTypes.Text),
			new ("Size", "Size", NodePropertyTypes.Text),
			new ("Type", "Type", NodePropertyTypes.Text),
		};

		return node_properties;
	}

#pragma warning disable CA1865
	/// <summary>
	/// Folders are always reported as containers with children, without checking, so the tree
	/// offers to expand them, and records are leaves. Anything else yields a Root node whose Id is
	/// null and whose Id property is the empty string, and it can never be selected, whatever
	/// can_select says.
	/// </summary>
	private BrowseNode MakeBrowseNode(IFolderChildren? metadata, bool can_select = false)
	{
		switch (metadata)
		{
			case Folder folder:
			{
				return new BrowseNode
				{
					Id            = folder.FolderId,
					Name          = folder.FolderName,
					CanSelect     = can_select,
					IsContainer   = true,
					HasChildren   = true,
					Properties    = new Dictionary<string, string>
					{
						{"Id",     folder.FolderId},
						{"Name",   folder.FolderName},
						{"Type",   "Folder"},
					},
				};
			}
			case Record record:
			{
				return new BrowseNode
				{
					Id         = record.RecId,
					Name       = record.Name,
					CanSelect  = can_select,
					IsContainer = false,
					HasChildren = false,
					Properties = new Dictionary<string, string>
					{
						{"Id",   record.RecId},
						{"Name", record.Name},
						{"Type", "Document"},
					},
				};
			}
			default:
			{
				return new BrowseNode
				{
					Id          = null,
					Name        = "Root",
					CanSelect   = false,
					IsContainer = true,
					HasChildren = true,
					Properties = new Dictionary<string, string>
					{
						{"Id",   ""},
						{"Name", "Root"},
						{"Type", "Folder"},
					},
				};
			}
		}
	}
#pragma warning restore CA1865
}
