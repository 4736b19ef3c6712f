/*
 * Serves a Google Drive tree to the SDK's browse interface, either one node or the list of a
 * folder's children. Both public calls take the same path: read the two checkbox settings, open a
 * DriveClient through the shared Connector, use DEFAULT_ID when no node id is given, query Drive,
 * then turn each Drive File into a BrowseNode. Each node's CanSelect depends on whether it is a
 * folder and on which setting is on. Failures come back as result objects rather than exceptions:
 * login and Drive errors keep their own status, a 401 from Drive becomes Unauthorised, and
 * anything else is logged and reported as CriticalError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Google.Drive.Library;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Shared.Core.Environment;
using Microsoft.Extensions.Logging;
using File = Google.Apis.Drive.v3.Data.File;
using static PriraTor.Connectors.Google.Drive.Library.Constants;

namespace PriraTor.Connectors.Google.Drive.Service.Actions
{
    /// <summary>
    /// Parsed form of the browse checkboxes; each flag only decides whether nodes of that kind can
    /// be selected, not whether they are listed.
    /// </summary>
    internal record class DocumentAndFolderBrowseSettings
    {
        public bool BrowseFolders { get; init; }
        public bool BrowseDocuments { get; init; }
    }

    internal class DocumentAndFolderBrowse : IBrowse
    {
        /// <summary>
        /// Keys shared by SettingDefinitions and LoadSettings, so both sides must keep using the
        /// same constant.
        /// </summary>
        private const string BROWSE_FOLDERS = "BrowseFolders";
        private const string BROWSE_DOCUMENTS = "BrowseDocuments";

        private readonly Connector _connector;

        public DocumentAndFolderBrowse(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Always returns true; the final argument is true for the documents box and false for the
        /// folders box.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings browse_settings)
        {
            browse_settings.AddCheckBoxSetting(BROWSE_DOCUMENTS, "Browse Documents", "Browse for Documents to select", "true", "false", true);
            browse_settings.AddCheckBoxSetting(BROWSE_FOLDERS, "Browse Folders", "Browse for Folders to select", "true", "false", false);
            return true;
        }

        private static DocumentAndFolderBrowseSettings LoadSettings(ISettings action_settings)
        {
            var browse_settings = new DocumentAndFolderBrowseSettings
            {
                BrowseFolders = action_settings[BROWSE_FOLDERS].Checked,
                BrowseDocuments = action_settings[BROWSE_DOCUMENTS].Checked
            };

            return browse_settings;
        }

        private string GetFolderName(string node_id)
        {
            if (string.IsNullOrEmpty(node_id) || node_id == DEFAULT_ID) { return DEFAULT_ID; }

            return node_id.TrimEnd('/').Split('/').Last() ?? DEFAULT_ID;
        }

        /// <summary>
        /// Builds a single node for node_id, with selectability decided by the current settings;
        /// the display property list is created before the Drive call but is returned only on
        /// success.
        /// </summary>
        public async Task<GetNodeResult> GetNodeAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id, CancellationToken cancellation_token)
        {
            DriveClient client = null;
            try
            {
                var settings = LoadSettings(browse_settings);

                // CreateClient reports login problems through its status rather than by throwing,
                // so a non-success is passed back with "Error logging on" placed before the
                // client's own errors.
                var result = _connector.CreateClient(context, connection_settings, client_authorisation, out client);
                if (result.Status != StatusCodes.Success)
                {
                    context.Logger.LogWarning("Error logging on");
                    return new GetNodeResult(result.Status, result.Errors.Prepend("Error logging on"));
                }

                node_id = node_id ?? DEFAULT_ID;

                BrowseNode browse_node = null;
                var display_properties = GetDisplayProperties();

                var get_file_result = await client.GetFileAsync(node_id).ConfigureAwait(false);
                if (get_file_result.Success)
                {
                    browse_node = MakeBrowseNode(get_file_result.Value, DetermineSelect(settings, get_file_result.Value));
                }
                else
                {
                    // A cancelled request is not logged as a warning, but its status is still
                    // mapped through ToStatusCode and returned.
                    if(!get_file_result.Cancelled)
                    {
                        context.Logger.LogWarning("Browse failed - " + get_file_result.ErrorMessage);
                    }

                    return new GetNodeResult(get_file_result.ToStatusCode(), get_file_result.ErrorMessage);
                }

                return new GetNodeResult(StatusCodes.Success, display_properties, browse_node);
            }
            catch (DriveClientException drve_ex) when (drve_ex.StatusCode == HttpStatusCode.Unauthorized)
            {
                // Only a DriveClientException carrying HTTP 401 maps to Unauthorised; every other
                // exception falls to the general handler, which logs the full exception text.
                return new GetNodeResult(StatusCodes.Unauthorised, drve_ex.Message);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new GetNodeResult(StatusCodes.CriticalError, ex.Message);
            }
        }

        /// <summary>
        /// Lists the direct children of node_id in two Drive calls: DirectoryExistsAsync first,
        /// then GetFolderChildrenAsync only when the node is a folder. Every child is returned,
        /// documents and folders alike, and the settings change only each child's CanSelect.
        /// </summary>
        public async Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id, CancellationToken cancellation_token)
        {
            DriveClient client = null;
            try
            {
                var settings = LoadSettings(browse_settings);

                var result = _connector.CreateClient(context, connection_settings, client_authorisation, out client);
                if (result.Status != StatusCodes.Success)
                {
                    context.Logger.LogWarning("Error logging on");
                    return new GetChildrenResult(result.Status, result.Errors.Prepend("Error logging on"));
                }

                node_id = node_id ?? DEFAULT_ID;

                List<BrowseNode> browse_nodes = null;
                List<NodeProperty> display_properties = new List<NodeProperty>();

                var directory_exists_result = await client.DirectoryExistsAsync(node_id).ConfigureAwait(false);
                ClientResult<IList<File>> browse_result = null;

                if (directory_exists_result.Success)
                {
                    if (directory_exists_result.Value)
                    {
                        browse_result = await client.GetFolderChildrenAsync(node_id).ConfigureAwait(false);

                        if (browse_result.Success)
                        {
                            browse_nodes = browse_result.Value.Select(x => MakeBrowseNode(x, DetermineSelect(settings, x))).ToList();
                            display_properties = GetDisplayProperties();
                        }
                    }
                }
                else
                {
                    // The existence check itself failed, so its status and message are returned
                    // and no listing is attempted.
                    return new GetChildrenResult(directory_exists_result.ToStatusCode(), directory_exists_result.ErrorMessage);
                }

                // browse_result stays null only when the check succeeded but reported false, so a
                // document id or an unknown id ends here as CriticalError.
                if(browse_result == null)
                {
                    return new GetChildrenResult(StatusCodes.CriticalError, "Path was not a folder");
                }
                if(browse_result.Success)
                {
                    return new GetChildrenResult(StatusCodes.Success, display_properties, browse_nodes);
                }
                else
                {
                    return new GetChildrenResult(browse_result.ToStatusCode(), browse_result.ErrorMessage);
                }
            }
            catch (DriveClientException drve_ex) when (drve_ex.StatusCode == HttpStatusCode.Unauthorized)
            {
                return new GetChildrenResult(StatusCodes.Unauthorised, drve_ex.Message);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new GetChildrenResult(StatusCodes.CriticalError, ex.Message);
            }
        }

        /// <summary>
        /// Folders follow BrowseFolders and everything else follows BrowseDocuments. For example,
        /// with BrowseDocuments on and BrowseFolders off, a document gets true and a folder gets
        /// false.
        /// </summary>
        private static bool DetermineSelect(DocumentAndFolderBrowseSettings document_and_folder_browse_settings, File file)
        {
            if (DriveClient.IsDirectory(file))
            {
                return document_and_folder_browse_settings.BrowseFolders;
            }
            return document_and_folder_browse_settings.BrowseDocuments;
        }

        /// <summary>
        /// Column definitions for the browse view, named after the keys MakeBrowseNode puts in each
        /// node's Properties; folders get no Size entry, so that column has no value for them.
        /// </summary>
        private List<NodeProperty> GetDisplayProperties()
        {
            return new List<NodeProperty>
            {
                new NodeProperty("Id", "Id", NodePropertyTypes.Dictionary),
                new NodeProperty("Name", "Name", NodePropertyTypes.Dictionary),
                new NodeProperty("Size", "Size", NodePropertyTypes.Dictionary),
                new NodeProperty("Type", "Type", NodePropertyTypes.Dictionary)
            };
        }

        /// <summary>
        /// HasChildren comes from the folder flag alone, without asking Drive, so an empty folder
        /// is still shown as expandable.
        /// </summary>
        private BrowseNode MakeBrowseNode(File file, bool can_select = false)
        {
            var is_folder = DriveClient.IsDirectory(file);

            var result = new BrowseNode
            {
                Id = file.Id,
                Name = file.Name,
                CanSelect = can_select,
                IsContainer = is_folder,
                HasChildren = is_folder,
                Properties = new Dictionary<string, string>
                {
                    { "Id", file.Id },
                    { "Name", file.Name },
                    { "Type", is_folder ? "Folder" : "Document" },
                }
            };

            if(!is_folder)
            {
                // A missing Size becomes 0 before formatting, so every document still gets a Size
                // entry.
                result.Properties.Add("Size", ByteFormatter.FormatValue((int?)file?.Size ?? 0));
            }

            return result;
        }
    }
}
