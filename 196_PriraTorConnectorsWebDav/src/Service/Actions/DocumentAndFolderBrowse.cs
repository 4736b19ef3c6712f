/*
 * Lets a user browse a WebDAV server and pick documents, folders or both. It registers two
 * checkbox settings that decide which kinds of item are selectable. GetNodeAsync describes a
 * single node and GetChildrenAsync lists a node's contents. Each one reads those settings, creates
 * a client from the connection settings, treats an empty node id as the configured server, queries
 * the client and turns each item it gets back into a browse node. Both share the same
 * display-property list and node builder, so the "Id" and "Name" columns they declare match the
 * keys each node fills. Login failures, unsuccessful client results and exceptions all come back
 * as Failed results rather than being thrown.
 */
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.WebDav.Library;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.WebDav.Service.Actions;

internal class DocumentAndFolderBrowse : IBrowse
{
    /// <summary>
    /// SettingDefinitions registers these keys and LoadSettings reads them through the indexer, so
    /// the two must stay the same string.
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
        // The final argument differs between the two settings: true for documents and false for
        // folders.
        browse_settings.AddCheckBoxSetting(BROWSE_DOCUMENTS, "Browse Documents",    
            "Browse for Documents to select", "true", "false", true);
        browse_settings.AddCheckBoxSetting(BROWSE_FOLDERS, "Browse Folders",    
            "Browse for Folders to select", "true", "false", false);
        
        return true;
    }

    private static DocumentAndFolderBrowseSettings LoadSettings(ISettings action_settings)
    {
        return new DocumentAndFolderBrowseSettings {  BrowseFolders = action_settings[BROWSE_FOLDERS].Checked,
            BrowseDocuments = action_settings[BROWSE_DOCUMENTS].Checked
        };
    }

    public Task<GetNodeResult> GetNodeAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation,
        ISettings browse_settings, string? node_id, CancellationToken cancellation_token)
    {
        try
        {   
            var settings = LoadSettings(browse_settings);
            var client_settings = Connector.LoadConnectionSettings(connection_settings);

            var create_client_result = _connector.CreateClient(context.Logger, connection_settings, out var client);

            if (!create_client_result.Success)
            {
                context.Logger.LogWarning("Error logging on");
                return Task.FromResult(new GetNodeResult(StatusCodes.Failed, "Error logging on"));
            }

            // A null or empty id stands for the root, so a first browse with node_id null starts
            // from client_settings.Server.
            node_id = string.IsNullOrEmpty(node_id) ? client_settings.Server : node_id;
            
            var get_path_result = client.GetPath(node_id);

            // Comparing with true covers both a null result and an unsuccessful one. Both fall
            // through to the Failed return, whose message may then be null.
            if (get_path_result?.Success == true)
            {
                // This applies the same rule as DetermineSelect: a collection follows
                // BrowseFolders and any other item follows BrowseDocuments.
                var can_select = get_path_result.Value.IsCollection ? settings.BrowseFolders : settings.BrowseDocuments;
                
                var node = MakeBrowseNode(get_path_result.Value, can_select);
                var properties = GetCommonDisplayProperties();
                
                return Task.FromResult(new GetNodeResult(StatusCodes.OK, properties, node));
            }

            return Task.FromResult(new GetNodeResult(StatusCodes.Failed, get_path_result?.ErrorMessage));
        }
        catch (Exception ex)
        {
            // The full exception text goes to the log, while the caller receives only ex.Message.
            context.Logger.LogWarning(ex, "{ExString}", ex.ToString());
            return Task.FromResult(new GetNodeResult(StatusCodes.Failed, ex.Message));
        }
    }

    public Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings connection_settings, 
        ClientAuthorisation client_authorisation, ISettings browse_settings, string? node_id,
        CancellationToken cancellation_token)
    {
        DocumentAndFolderBrowseSettings settings;
        try
        {
            settings = LoadSettings(browse_settings);
            var client_settings = Connector.LoadConnectionSettings(connection_settings);

            var create_client_result = _connector.CreateClient(context.Logger, connection_settings, out var client);

            if (!create_client_result.Success)
            {
                context.Logger.LogWarning("Error logging on");
                return Task.FromResult(new GetChildrenResult(StatusCodes.Failed, "Error logging on"));
            }
            
            node_id = string.IsNullOrEmpty(node_id) ? client_settings.Server : node_id;
            
            var get_path_contents_result = client.GetPathContents(node_id);
            
            if (get_path_contents_result?.Success == true)
            {
                // Selectability is decided per item. With the default settings, a listing of one
                // collection and one file marks only the file with CanSelect.
                var children = get_path_contents_result.Value.Select(x =>
                    MakeBrowseNode(x, DetermineSelect(settings, x.IsCollection))).ToList();
                
                var properties = GetCommonDisplayProperties();
                
                return Task.FromResult(new GetChildrenResult(StatusCodes.OK, properties, children));
            }
            
            return Task.FromResult(new GetChildrenResult(StatusCodes.Failed, get_path_contents_result?.ErrorMessage));
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, "{ExString}", ex.ToString());
            return Task.FromResult(new GetChildrenResult(StatusCodes.Failed, ex.Message));
        }
    }
    
    /// <summary>
    /// Maps an item kind to its setting; for example, is_collection true with BrowseFolders false
    /// gives false.
    /// </summary>
    private static bool DetermineSelect(DocumentAndFolderBrowseSettings settings, bool is_collection)
    {
        return is_collection ? settings.BrowseFolders : settings.BrowseDocuments;
    }

    /// <summary>
    /// These property ids must match the dictionary keys filled in MakeBrowseNode, or the display
    /// columns would find no values.
    /// </summary>
    private List<NodeProperty> GetCommonDisplayProperties()
    {   
        return
        [
            new NodeProperty("Id", "Id", NodePropertyTypes.IdSearchable),
            new NodeProperty("Name", "Name", NodePropertyTypes.IdSearchable)
        ];
    }

    private BrowseNode MakeBrowseNode(Library.Models.NodeInfo item, bool can_select = false)
    {
        // The full path is used as the node id, so an expanded or selected node can be passed
        // straight back as node_id to GetPath or GetPathContents.
        var unique_id = item.FullPath;
  
        // HasChildren is set from IsCollection without listing the folder, so an empty collection
        // is still shown as expandable.
        var node = new BrowseNode
        {
            Id = unique_id, 
            Name = item.DisplayName,
            CanSelect = can_select,
            IsContainer = item.IsCollection,
            HasChildren = item.IsCollection,
            Properties = new Dictionary<string, string>
            {
                {
                    "Id", item.FullPath
                },
                {
                    "Name", item.DisplayName
                },
            }
        };

        return node;
    }
}
