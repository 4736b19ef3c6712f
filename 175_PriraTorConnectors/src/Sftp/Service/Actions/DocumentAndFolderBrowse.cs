/*
 * Implements the SFTP browse action, where the host asks either for one node or for a node's
 * children. Each call opens its own connection through the connector, does its work, and disposes
 * the connection in a finally block. GetNodeAsync describes the requested path as a non-selectable
 * folder. GetChildrenAsync checks that the path is a directory, lists its entries and maps each
 * one to a BrowseNode with a fixed set of display columns. The two checkbox settings defined here
 * are read back by LoadSettings and decide, per entry, whether files or folders are selectable;
 * exceptions inside the try blocks come back as Failed results.
 */
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.Connectors.Sftp.Library;
using PriraTor.Connectors.Sftp.Library.Models;

namespace PriraTor.Connectors.Sftp.Service.Actions;

internal class DocumentAndFolderBrowse : IBrowse
{
    /// <summary>
    /// Setting keys shared by SettingDefinitions and LoadSettings, so a key renamed in one place
    /// must match the lookup in the other.
    /// </summary>
    public const string BROWSE_FOLDERS = "BrowseFolders";
    public const string BROWSE_DOCUMENTS = "BrowseDocuments";

    private readonly Connector _connector;

    public DocumentAndFolderBrowse(Connector connector)
    {
        this._connector = connector;
    }

    public bool SettingDefinitions(IContext context, ISettings browse_settings)
    {
        // Both checkboxes store "true"/"false" as their values, which LoadSettings reads back
        // through Checked.
        browse_settings.AddCheckBoxSetting(BROWSE_DOCUMENTS, "Browse Documents", "Browse for Documents to select", "true", "false", true);
        browse_settings.AddCheckBoxSetting(BROWSE_FOLDERS, "Browse Collections", "Browse for Folders to select", "true", "false", false);
        return true;
    }

    private static DocumentAndFolderBrowseSettings LoadSettings(ISettings action_settings)
    {
        return new DocumentAndFolderBrowseSettings
        {
            BrowseFolders = action_settings[BROWSE_FOLDERS].Checked,
            BrowseDocuments = action_settings[BROWSE_DOCUMENTS].Checked
        };
    }

    private static string GetFolderName(string node_id)
    {
        // Null, empty and "/" all name the root; otherwise the trailing slash is trimmed and the
        // last segment is kept, e.g. "/home/user/docs/" becomes "/home/user/docs", then "docs".
        return string.IsNullOrEmpty(node_id) || node_id == "/" ? "Root" : node_id.TrimEnd('/').Split('/').Last();
    }

    /// <summary>
    /// The connection is opened only to prove the settings can log on; the node itself is built
    /// from the id alone, without asking the server whether the path exists.
    /// </summary>
    public Task<GetNodeResult> GetNodeAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation,
      ISettings browse_settings, string node_id, CancellationToken cancellation_token)
    {
        IConnectionInstance? connection_instance = null;

        try
        {
            var create_result = _connector.CreateConnection(context, connection_settings);
            if(create_result.IsFailed)
            {
                context.Logger.LogWarning("Error logging on. Error = {Error}", create_result.ErrorMessage);
                return Task.FromResult(new GetNodeResult(StatusCodes.Failed, "Error logging on - " + create_result.ErrorMessage));
            }

            // the connection has to be assigned to our variable, so that it gets cleaned up correctly
            connection_instance = create_result.Client;

            // A null id means the root folder, so it is normalised to "/" before naming the node.
            node_id = node_id ?? "/";

            BrowseNode? node;
            List<NodeProperty> display_properties = new List<NodeProperty>();

            // at the moment, we only have browse folders and documents
            node = new BrowseNode()
            {
                Id = node_id,
                Name = GetFolderName(node_id),
                CanSelect = false,
                IsContainer = true,
                HasChildren = true
            };

            // No display columns are returned for a single node, only the node itself.
            return Task.FromResult(new GetNodeResult(StatusCodes.Ok, display_properties, node));
        }
        catch(Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return Task.FromResult(new GetNodeResult(StatusCodes.Failed, ex.Message));
        }
        finally
        {
            // Runs on every exit, including the early return after a failed logon, where the
            // instance is still null and nothing is disposed.
            connection_instance?.Dispose();
        }
    }

    public Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation,
      ISettings browse_settings, string node_id, CancellationToken cancellation_token)
    {
        IConnectionInstance? connection_instance = null;

        try
        {
            var create_result = _connector.CreateConnection(context, connection_settings);
            if(create_result.IsFailed)
            {
                context.Logger.LogWarning("Error logging on. Error = {Error}", create_result.ErrorMessage);
                return Task.FromResult(new GetChildrenResult(StatusCodes.Failed, "Error logging on - " + create_result.ErrorMessage));
            }

            // the connection has to be assigned to our variable, so that it gets cleaned up correctly
            connection_instance = create_result.Client;

            var client = connection_instance.Instance;

            // get the settings, including filter and list view state
            var settings = LoadSettings(browse_settings);

            // if node is null, then the root folder was requested
            node_id = node_id ?? "/";

            List<BrowseNode>? nodes = null;
            List<NodeProperty> nodeProperties = new();

            // Stays null unless the path is confirmed to be an existing directory; the checks
            // below use this to tell "not a folder" apart from a listing failure.
            SftpClientResult<List<FtpNode>>? result = null;

            // check whether we have selected a folder
            var exists_result = client.DirectoryExists(node_id);
            // Three outcomes: the existence check itself fails (its error is returned), the path
            // is a directory (it is listed), or it is not a directory (result stays null).
            if (exists_result.IsSuccess)
            {
                if (exists_result.Value)
                {
                    // yes, we can enumerate the children of the folder
                    result = client.GetFolderChildren(node_id);
                    if(result.IsSuccess)
                    {
                        // Each entry's selectability comes from DetermineSelect, so a folder is
                        // selectable only when folder browsing is on, and a file only when
                        // document browsing is on.
                        nodes = result.Value.Select(x => MakeBrowseNode(x, DetermineSelect(settings, x))).ToList();
                        nodeProperties = GetDisplayProperties();
                    }
                }
            }
            else
            {
                return Task.FromResult(new GetChildrenResult(StatusCodes.Failed, exists_result.ErrorMessage));
            }

            // Reached when the existence check succeeded but the path is not a directory, for
            // example a file path.
            if (result is null)
            {
                return Task.FromResult(new GetChildrenResult(StatusCodes.Failed, "Path was not a folder"));
            }
            else if (result.IsSuccess)
            {
                return Task.FromResult(new GetChildrenResult(StatusCodes.Ok, nodeProperties, nodes ?? new List<BrowseNode>()));
            }
            else
            {
                return Task.FromResult(new GetChildrenResult(StatusCodes.Failed, result.ErrorMessage));
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return Task.FromResult(new GetChildrenResult(StatusCodes.Failed, ex.Message));
        }
        finally
        {
            connection_instance?.Dispose();
        }
    }

    /// <summary>
    /// Picks the setting by entry kind: a directory with BrowseFolders false and BrowseDocuments
    /// true gives false, a file gives true.
    /// </summary>
    private static bool DetermineSelect(DocumentAndFolderBrowseSettings settings, FtpNode node)
    {
        return node.IsDirectory ? settings.BrowseFolders : settings.BrowseDocuments;
    }

    /// <summary>
    /// The first argument of each property must match a key in the Properties dictionary built by
    /// MakeBrowseNode, or that column shows no value.
    /// </summary>
    private List<NodeProperty> GetDisplayProperties()
    {
        return new List<NodeProperty>()
        {
            new NodeProperty("Id"    , "Id"           , NodePropertyTypes.Text),
            new NodeProperty("Name"  , "Name"         , NodePropertyTypes.Text),
            new NodeProperty("Size"  , "Size"         , NodePropertyTypes.Text),
            new NodeProperty("DateModified" , "Date Modified" , NodePropertyTypes.Date),
            new NodeProperty("Type"  , "Type"         , NodePropertyTypes.Text)
        };
    }

    /// <summary>
    /// The path serves as both the node id and the "Id" property, so a later GetChildrenAsync call
    /// on a folder node lists that same path.
    /// </summary>
    private BrowseNode MakeBrowseNode(FtpNode node, bool can_select = false)
    {
        return new BrowseNode()
        {
            Id = node.Path,
            Name = node.Name,
            CanSelect = can_select,
            IsContainer = node.IsDirectory,
            HasChildren = node.IsDirectory,
            Properties = new Dictionary<string, string>
            {
                { "Id", node.Path },
                { "Name", node.Name },
                { "Size", ByteFormatter.FormatValue(node.Size, ByteFormats.Auto, "#,##0", "#,##0.0") },
                { "DateModified", node.DateModified.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'sszzz") },
                { "Type", node.IsDirectory ? "Folder" : "Document" }
            }
        };
    }
}

/// <summary>
/// Snapshot of the two browse checkboxes, built by LoadSettings once per GetChildrenAsync call.
/// </summary>
internal record DocumentAndFolderBrowseSettings
{
    public bool BrowseFolders { get; init; }
    public bool BrowseDocuments { get; init; }
}
