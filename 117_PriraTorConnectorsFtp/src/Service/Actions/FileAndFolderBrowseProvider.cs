namespace PriraTor.Connectors.Ftp.Service.Actions;

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Ftp.Library;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;
using BrowseItem = PriraTor.Connectors.Sdk.Service.Actions.Browse.BrowseNode;

/// <summary>
/// Provides the file and folder browse functionality of the connector
/// Is responsible for defining connector specific user settings,
/// performs the listing of folders and files from the external source starting from the root folder
/// </summary>
/// <remarks>
/// Konstruct a new file and folder browse handler
/// </remarks>
/// <param name="connector">The connector the file browse is running in</param>
internal class FileAndFolderBrowseProvider(Connector connector) : IBrowse
{
    #region constants
    private const string BROWSE_TYPE = "BrowseType";
    private const string ROOT_PATH = "RootPath";
    
    private const string FILES = "Files";
    private const string FOLDERS = "Folders";
    private const string FILES_AND_FOLDERS = "Files and Folders";
    #endregion

    /// <summary>
    /// Reference to the connector instance this class communicates with the external system with
    /// </summary>
    private readonly Connector _connector = connector;

    /// <summary>
    /// The browse types this connector supports
    /// </summary>
    private readonly string[] BROWSE_TYPES = [FILES, FILES_AND_FOLDERS, FOLDERS];

    #region IBrowse methods
    /// <summary>
    /// Define any connector specific settings for the file browse process
    /// </summary>
    /// <param name="context">The context this connector is running in</param>
    /// <param name="browse_settings">The settings defined for this connector </param>
    /// <returns></returns>
    public bool SettingDefinitions(IContext context, ISettings browse_settings)
    {
        // The values in BROWSE_TYPES are the exact strings the switch statements below compare
        // against, so renaming one here without changing the cases makes every browse fail as
        // unsupported; Folders is the default choice.
        browse_settings.AddListSetting(BROWSE_TYPE, "Browse Type", "Select the type of objects to browse", FOLDERS, BROWSE_TYPES);
        browse_settings.AddTextSetting(ROOT_PATH, "Start At Path", "Enter the folder path to start browsing at");
        return true;
    }

    /// <summary>
    /// Browse an external system to get metadata about a Node, in this case a file or folder
    /// </summary>
    /// <param name="context">The context the connector is running in</param>
    /// <param name="connection_settings">The settings defined the user providing the configuration to connect to the external system</param>
    /// <param name="client_authorisation">The authorisation object returned from authentication when the user tests the connection</param>
    /// <param name="browse_settings">The settings defined by the user to configure the browse action ie document library and start folder</param>
    /// <param name="node_id">This is the unique identifier of the child folder in this case a path</param>
    /// <param name="cancellation_token">A token that can cancel the operation if the user or service asks for it</param>
    /// <returns></returns>
    public async Task<GetNodeResult> GetNodeAsync(
        IContext context,
        ISettings connection_settings,
        ClientAuthorisation client_authorisation,
        ISettings browse_settings,
        string node_id,
        CancellationToken cancellation_token)
    {
        try
        {
            // Each call opens its own session and closes it in the finally block, so no connection
            // is kept between browse requests.
            if (!_connector.CreateAndConnectSession(context, connection_settings, out var session, out string result_msg))
            {
                return new GetNodeResult(StatusCodes.Forbidden, result_msg);
            }

            try
            {
                string root_path = GetRootPath(context, browse_settings, node_id);
                string browse_type = browse_settings[BROWSE_TYPE].Value;
                // The switch compares exact, case sensitive strings; only a null or empty value
                // gets its own message, and every other unknown value falls through to the
                // unsupported result after the switch.
                switch (browse_type) 
                {
                    case FILES:
                        var node = session.GetFolderOrFile(root_path);
                        // In Files mode a folder is still returned but cannot be selected, so the
                        // user can open it and move down the tree while only files are picked.
                        var file = ConvertToBrowseNode(node, !node.IsDirectory);
                        return new GetNodeResult(StatusCodes.Success, file);
                    
                    case FOLDERS:
                        var node1 = session.GetFolderOrFile(root_path);
                        var folder = ConvertToBrowseNode(node1, node1.IsDirectory);
                        return new GetNodeResult(StatusCodes.Success, folder);
                    
                    case FILES_AND_FOLDERS:
                        // In Files and Folders mode every node can be selected, files and folders
                        // alike.
                        var item = ConvertToBrowseNode(session.GetFolderOrFile(root_path), true);
                        return new GetNodeResult(StatusCodes.Success, item);
                
                    default:
                        if (string.IsNullOrEmpty(browse_type))
                        {
                            context.Logger.LogWarning("Browse type must not be blank");
                            return new GetNodeResult(StatusCodes.Failed, "Browse type must not be blank");
                        }
                        break;
                }
                
                context.Logger.LogWarning($"Browse type '{browse_type}' is not supported");
                return new GetNodeResult(StatusCodes.Failed, $"Browse type '{browse_type}' is not supported");
            }
            finally
            {
                session.Dispose();
            }
        }
        catch (Exception ex)
        {
            // Exceptions, including those thrown while connecting, are logged and returned as
            // Failed instead of being passed on to the host.
            context.Logger.LogWarning(ex, ex.ToString());
            return new GetNodeResult(StatusCodes.Failed, ex.Message);
        }
    }

    /// <summary>
    /// Browse an external system to pull back a list of the children defined by the browse settings
    /// </summary>
    /// <param name="context">The context the connector is running in</param>
    /// <param name="connection_settings">The settings defined the user providing the configuration to connect to the external system</param>
    /// <param name="client_authorisation">The authorisation object returned from authentication when the user tests the connection </param>
    /// <param name="browse_settings">The settings defined by the user to configure the browse action ie document library and start folder</param>
    /// <param name="node_id">The unique identifier of the node to browse. For example this would be a folder path</param>
    /// <param name="cancellation_token">A token that can cancel the operation if the user or service asks for it</param>
    /// <returns>A list of child objects</returns>
    public async Task<GetChildrenResult> GetChildrenAsync(
        IContext context,
        ISettings connection_settings,
        ClientAuthorisation client_authorisation,
        ISettings browse_settings,
        string node_id,
        CancellationToken cancellation_token)
    {
        try
        {
            if (!_connector.CreateAndConnectSession(context, connection_settings, out var session, out string result_msg))
            {
                return new GetChildrenResult(StatusCodes.Forbidden, result_msg);
            }

            try
            {
                // A node id given by the browser always wins over the Start At Path setting; the
                // setting applies only to the first, id-less request.
                string root_path = GetRootPath(context, browse_settings, node_id);

                string browse_type = browse_settings[BROWSE_TYPE].Value;
                switch (browse_type)
                {
                    case FILES:
                        // Folders are not filtered out in Files mode, because they are still
                        // needed for navigation; only their CanSelect flag is false.
                        var files = from node in session.GetFolderChildren(root_path)
                            select ConvertToBrowseNode(node, !node.IsDirectory);
                        return new GetChildrenResult(StatusCodes.Success, files);
                    case FOLDERS:
                        // Folders mode leaves out files completely, so the user can only navigate
                        // among folders and pick one.
                        var folders = from node in session.GetFolderChildren(root_path)
                            where node.IsDirectory
                            select ConvertToBrowseNode(node, true);
                        return new GetChildrenResult(StatusCodes.Success, folders);
                    case FILES_AND_FOLDERS:
                        var items = from node in session.GetFolderChildren(root_path)
                            select ConvertToBrowseNode(node, true);
                        return new GetChildrenResult(StatusCodes.Success, items);
                    default:
                        if (string.IsNullOrEmpty(browse_type))
                        {
                            context.Logger.LogWarning("Browse type must not be blank");
                            return new GetChildrenResult(StatusCodes.Failed, "Browse type must not be blank");
                        }
                        break;
                }
                
                context.Logger.LogWarning($"Browse type '{browse_type}' is not supported");
                return new GetChildrenResult(StatusCodes.Failed, $"Browse type '{browse_type}' is not supported");
            }
            finally
            {
                session.Dispose();
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return new GetChildrenResult(StatusCodes.Failed, ex.Message);
        }
    }
    #endregion

    /// <summary>
    /// Determines the path to browse, falling back to the Start At Path setting and then to the users root path
    /// </summary>
    /// <param name="context">The context the connector is running in</param>
    /// <param name="browse_settings">The settings defined by the user to configure the browse action</param>
    /// <param name="root_path">The path requested, may be blank</param>
    /// <returns>The path to browse</returns>
    private static string GetRootPath(IContext context, ISettings browse_settings, string root_path)
    {
        // An empty node id means the top of the browse tree, so the configured start path is used,
        // or an empty path when that setting is blank too.
        if (string.IsNullOrEmpty(root_path))
        {
            if (!string.IsNullOrEmpty(browse_settings[ROOT_PATH].Value))
            {
                context.Logger.LogInformation("Using browse Start At Path value as root path");
                root_path = browse_settings[ROOT_PATH].Value;
            }
            else
            {
                context.Logger.LogInformation("Using users root path");
                // An empty string is passed on as the path, so where browsing starts is left to
                // the session.
                root_path = "";
            }
        }
        return root_path;
    }

    /// <summary>
    /// Converts an FtpNode to a BrowseNode used when browsing the external system
    /// </summary>
    /// <param name="node_info">the node to convert</param>
    /// <param name="can_select">specifies whether or not this object can be selected within the file explorer, this is useful in browsing external systems to define the valid objects you can perform and actions against</param>
    /// <returns>The converted BrowseNode</returns>
    private static BrowseItem ConvertToBrowseNode(FtpNode node_info, bool can_select)
    {
        // The full path is used as the id, so the same value comes back as node_id in later browse
        // and download calls.
        var browse_item = new BrowseItem
        {
            Id = node_info.Path,
            Name = node_info.Name,
            IsContainer = node_info.IsDirectory,
        };
        // Every folder is marked as having children without listing it, which avoids an extra
        // server round trip even though the folder may turn out empty.
        browse_item.HasChildren = browse_item.IsContainer;
        browse_item.CanSelect = can_select;
        return browse_item;
    }
}
