/*
 * Serves the browse action for the connector: it registers two checkbox settings, then for each
 * node or child request it reads those settings, opens a client through the shared Connector, asks
 * the client for object info or folder children, and turns each returned folder or document into a
 * BrowseNode. Whether a node can be selected depends on its class and the two checkboxes, through
 * DetermineSelect. Anything not recognised as a folder or document, including a null lookup value,
 * becomes a synthetic Root node. Each call creates its own client, and no state is shared between
 * calls apart from the connector reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.DocuShare.Flex.Common;
using PriraTor.Connectors.DocuShare.Flex.Library;
using PriraTor.Connectors.DocuShare.Flex.Library.Models;
using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.DocuShare.Flex.Service.Actions;

internal class DocumentAndFolderBrowse : IBrowse
{
    /// <summary>
    /// Connector that builds and connects a client for every request; it is set once by the
    /// registration factory in Connector.RegisterActions.
    /// </summary>
    private readonly Connector _connector;

    public DocumentAndFolderBrowse(Connector connector)
    {
        _connector = connector;
    }

    #region SettingDefinitions

    /// <summary>
    /// Setting keys; SettingDefinitions and LoadSettings must use the same strings so that
    /// LoadSettings reads the values registered here.
    /// </summary>
    private const string BROWSE_FOLDERS = "BrowseFolders";
    private const string BROWSE_DOCUMENTS = "BrowseDocuments";

    /// <summary>
    /// Documents are selectable by default and folders are not, so an untouched configuration lets
    /// users pick only documents.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings browse_settings)
    {
        browse_settings.AddCheckBoxSetting(
            BROWSE_DOCUMENTS,
            "Browse Documents",
            "Browse for Documents to select",
            defaultChecked: true);

        browse_settings.AddCheckBoxSetting(
            BROWSE_FOLDERS,
            "Browse Collections",
            "Browse for Folders to select",
            defaultChecked: false);

        return true;
    }

    #endregion SettingDefinitions

    #region Settings

    /// <summary>
    /// Copies the two checkbox states into a record so the rest of the request works from one
    /// snapshot.
    /// </summary>
    private static DocumentAndFolderBrowseSettings LoadSettings(ISettings action_settings)
    {
        var setting = new DocumentAndFolderBrowseSettings
        {
            BrowseFolders = action_settings[BROWSE_FOLDERS].Checked,
            BrowseDocuments = action_settings[BROWSE_DOCUMENTS].Checked
        };
        return setting;
    }

    #endregion Settings

    /// <summary>
    /// Resolves a single node; a null node_id is treated as the root request.
    /// </summary>
    public async Task<GetNodeResult> GetNodeAsync(IContext context, ISettings connection_settings,
        ClientAuthorisation client_authorisation, ISettings browse_settings, string? node_id,
        CancellationToken cancellation_token)
    {
        IFlexClient? client = null;
        try
        {
            var browse_settings_loaded = LoadSettings(browse_settings);

            // A connection failure returns before any lookup, with "Error logging on" placed ahead
            // of the errors reported by CreateClient.
            var status = _connector.CreateClient(context, connection_settings, client_authorisation, out client);
            if (status.Status != StatusCodes.Success)
            {
                context.Logger.LogWarning("Error logging on");
                return new GetNodeResult(status.Status, new[] { "Error logging on" }.Concat(status.Errors));
            }

            BrowseNode? browse_node = null;

            var display_properties = GetDisplayProperties();

            var result = await client.GetObjectInfoAsync<FoundObject>(node_id, cancellation_token).ConfigureAwait(false);
            // The node_id == null clause lets the root request succeed whatever the lookup
            // returned; result?.Value may then be null, and MakeBrowseNode turns that into the
            // Root node.
            if (result.Success || node_id == null)
            {
                browse_node = MakeBrowseNode(result?.Value, DetermineSelect(browse_settings_loaded, result?.Value));
                return new GetNodeResult(StatusCodes.Success, display_properties, browse_node);
            }

            // A cancelled lookup is not logged, but its status and message are still returned.
            if (!result.Cancelled)
            {
                context.Logger.LogWarning($"Browse failed - {result.ErrorMessage}");
            }
            // Returns the status of the failed lookup together with the browse errors.
            return new GetNodeResult(result.ToStatusCode(), new[] { "Browse failed", result.ErrorMessage });
        }
        catch (Exception ex)
        {
            // Any exception, including one from LoadSettings or the client, becomes an Error
            // result carrying only the exception message, while the full text goes to the log.
            context.Logger.LogWarning(ex, ex.ToString());
            return new GetNodeResult(StatusCodes.Error, ex.Message);
        }
    }

    /// <summary>
    /// Lists the children of node_id; the BrowseDocuments flag is passed to the client's child
    /// query as well as to DetermineSelect, so it affects both the query and the CanSelect flags.
    /// </summary>
    public async Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings connection_settings,
        ClientAuthorisation client_authorisation, ISettings browse_settings, string? node_id,
        CancellationToken cancellation_token)
    {
        DocumentAndFolderBrowseSettings browse_settings_loaded;
        IFlexClient? client = null;
        try
        {
            browse_settings_loaded = LoadSettings(browse_settings);

            var status = _connector.CreateClient(context, connection_settings, client_authorisation, out client);
            if (status.Status != StatusCodes.Success)
            {
                context.Logger.LogWarning("Error logging on");
                return new GetChildrenResult(status.Status, new[] { "Error logging on" }.Concat(status.Errors));
            }

            List<BrowseNode>? children = null;

            var display_properties = new List<NodeProperty>();

            var result = await client.GetFolderChildrenAsync(node_id, browse_settings_loaded.BrowseDocuments, cancellation_token).ConfigureAwait(false);
            if (result.Success)
            {
                // Each child gets its own CanSelect: with the default settings (documents on,
                // folders off), a folder child gets false and a document child gets true.
                children = result.Value.Select(x => MakeBrowseNode(x, DetermineSelect(browse_settings_loaded, x))).ToList();
                display_properties = GetDisplayProperties();
                return new GetChildrenResult(StatusCodes.Success, display_properties, children);
            }
            // Failures here are returned without being logged, unlike in GetNodeAsync.
            return new GetChildrenResult(result.ToStatusCode(), result.ErrorMessage);
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return new GetChildrenResult(
                StatusCodes.Error,
                ex.Message);
        }
    }
    /// <summary>
    /// Only an exact match on the folder class string counts as a folder; every other class, and a
    /// null item, falls back to the BrowseDocuments flag.
    /// </summary>
    private bool DetermineSelect(DocumentAndFolderBrowseSettings document_and_folder_browse_settings, FoundObject? item)
    {
        if (item?.Class == "com.xerox.xcm.falcon.Folder")
        {
            return document_and_folder_browse_settings.BrowseFolders;
        }
        return document_and_folder_browse_settings.BrowseDocuments;
    }

    /// <summary>
    /// Column definitions shared by node and child results; the names must match the Properties
    /// keys written in MakeBrowseNode, and folders never fill Size, so that column stays empty for
    /// them.
    /// </summary>
    private List<NodeProperty> GetDisplayProperties()
    {
        var display_properties = new List<NodeProperty>
        {
            new NodeProperty("Id", "Id", NodePropertyTypes.String),
            new NodeProperty("Name", "Name", NodePropertyTypes.String),

            new NodeProperty("Size", "Size", NodePropertyTypes.String),

            new NodeProperty("Type", "Type", NodePropertyTypes.String)
        };

        return display_properties;
    }

    /// <summary>
    /// Tests Folder before Document by runtime type, so the Class string checked in DetermineSelect
    /// plays no part in choosing the node shape.
    /// </summary>
    private BrowseNode MakeBrowseNode(FoundObject? metadata, bool can_select = false)
    {
        if (metadata is Folder folder)
        {
            var folder_browse_node = new BrowseNode
            {
                Id = folder.Handle,
                Name = folder.Displayable.Title,
                CanSelect = can_select,
                IsContainer = true,
                HasChildren = true,
                Properties = new Dictionary<string, string>
                {
                    ["Id"] = folder.Handle,
                    ["Name"] = folder.Displayable.Title,
                    ["Type"] = "Folder"
                }
            };
            return folder_browse_node;
        }

        if (metadata is Document file)
        {
            var file_browse_node = new BrowseNode
            {
                Id = file.Handle,
                Name = file.Displayable.Title,
                CanSelect = can_select,
                IsContainer = false,
                HasChildren = false,
                Properties = new Dictionary<string, string>
                {
                    ["Id"] = file.Handle,
                    ["Name"] = file.Displayable.Title,
                    ["Type"] = "Document"
                }
            };

            // Size is added only when SizeInBytes parses as an int: "2048" gives 2048 passed to
            // ByteFormatter, while null, non-numeric text or a value above int.MaxValue leaves the
            // property out.
            if (int.TryParse(file?.ContentBearing?.SizeInBytes, out var size))
            {
                file_browse_node.Properties.Add("Size", ByteFormatter.FormatValue(size));
            }

            return file_browse_node;
        }

        // Fallback for null or unrecognised metadata: the Root node has a null Id and an empty Id
        // property, and CanSelect is false whatever can_select was passed.
        return new BrowseNode
            {
                Id = null,
                Name = "Root",
                CanSelect = false,
                IsContainer = true,
                HasChildren = true,
                Properties = new Dictionary<string, string>
                {
                    ["Id"] = "",
                    ["Name"] = "Root",
                    ["Type"] = "Folder"
                }
            };
    }
}
