/*
 * Exposes repository entries to a browse UI as a tree of nodes, with settings that choose which
 * kinds of entry can be selected and where browsing starts. SettingDefinitions registers the
 * browse type and start path settings, and GetNodeAsync and GetChildrenAsync read them back on
 * every call. Each browse call opens a pooled connection, turns a blank node id into the start
 * path or the root, and fetches either one entry or a folder's contents. ConvertToBrowseNode uses
 * an entry's full path as the node id, so ids handed out by one call can be passed back as node_id
 * in the next. Failures are returned as results with status codes and are not thrown.
 */
using PriraTor.Connectors.Laserfiche.Library;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.Connections;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Laserfiche.Service.Actions
{
    /// <summary>
    /// Holds only the connector and no per-browse state, so both browse methods depend solely on
    /// their arguments.
    /// </summary>
    internal class DocumentAndFolderBrowseProvider : IBrowse
    {
        // Setting Keys
        private const string BROWSE_TYPE = "BrowseType";
        /// <summary>
        /// These keys are registered in SettingDefinitions and read through the settings indexer in
        /// both browse methods, so each key must match in both places.
        /// </summary>
        private const string ROOT_PATH = "RootPath";

        // Values
        private const string DOCUMENTS = "Documents";
        private const string FOLDERS = "Folders";
        private const string DOCUMENTS_AND_FOLDERS = "Documents and Folders";
        /// <summary>
        /// The switch cases compare the setting value against these same constants, so any value
        /// not in this array falls into the default branch.
        /// </summary>
        private readonly string[] BROWSE_TYPES = { DOCUMENTS, DOCUMENTS_AND_FOLDERS, FOLDERS };

        /// <summary>
        /// Source of pooled connections; each browse call gets and disposes its own connection.
        /// </summary>
        private readonly Connector _connector;

        public DocumentAndFolderBrowseProvider(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings browse_settings)
        {
            // Folders is the default, so an untouched setting browses folders only.
            browse_settings.AddListSetting(BROWSE_TYPE, "Browse Type", "Select the type of objects to browse", FOLDERS, BROWSE_TYPES);
            // No default is given, so an empty start path makes browsing begin at the repository
            // root.
            browse_settings.AddTextSetting(ROOT_PATH, "Start At Path", "Enter the folder path to start browsing at");

            return true;
        }

        /// <summary>
        /// A non-empty node_id passes through unchanged, so the start path only affects the
        /// top-level request. For example, a null node_id with RootPath "\\Invoices" gives
        /// "\\Invoices", and with RootPath empty it gives "\\".
        /// </summary>
        private static string GetRootNodeIdIfBlank(IContext context, ISettings browse_settings, string node_id)
        {
            if (string.IsNullOrEmpty(node_id))
            {
                if (!string.IsNullOrEmpty(browse_settings[ROOT_PATH].Value))
                {
                    context.Logger.LogInformation("Using browse Start At Path value as parent id");
                    node_id = browse_settings[ROOT_PATH].Value;
                }
                else
                {
                    context.Logger.LogInformation("Using root node as parent id");
                    node_id = "\\";
                }
            }

            return node_id;
        }

        public async Task<GetNodeResult> GetNodeAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id, CancellationToken cancellation_token)
        {
            try
            {
                // The connection is opened before the browse type is checked, so connection or
                // authentication errors come back through the catch blocks even when the browse
                // type is invalid.
                using (var pooled_connection = _connector.GetOrCreateConnection(context.Logger, connection_settings))
                {
                    node_id = GetRootNodeIdIfBlank(context, browse_settings, node_id);

                    var browse_type = browse_settings[BROWSE_TYPE].Value;

                    switch (browse_type)
                    {
                        case DOCUMENTS:
                            {
                                // Return single document node
                                var document = pooled_connection.Instance.GetEntryByPath(node_id);
                                // In Documents mode a non-document entry is still returned, but it
                                // is marked as not selectable.
                                var node = ConvertToBrowseNode(document, document.EntryType == EntryTypes.Document);
                                return new GetNodeResult(StatusCodes.OK, node);
                            }
                        case FOLDERS:
                            {
                                // Return single folder node
                                var folder = pooled_connection.Instance.GetEntryByPath(node_id);
                                // Both Folder and Series entries count as folders here, the same
                                // rule that ConvertToBrowseNode uses for containers.
                                var node = ConvertToBrowseNode(folder, folder.EntryType == EntryTypes.Folder || folder.EntryType == EntryTypes.Series);
                                return new GetNodeResult(StatusCodes.OK, node);
                            }
                        case DOCUMENTS_AND_FOLDERS:
                            {
                                // Return any node
                                var node = ConvertToBrowseNode(pooled_connection.Instance.GetEntryByPath(node_id), true);
                                return new GetNodeResult(StatusCodes.OK, node);
                            }
                        default:
                            // A blank value and an unrecognised value get separate messages, but
                            // both return InvalidConfigurationError.
                            if (string.IsNullOrEmpty(browse_type))
                            {
                                context.Logger.LogWarning("Browse type must not be blank");
                                return new GetNodeResult(StatusCodes.InvalidConfigurationError, "Browse type must not be blank");
                            }
                            else
                            {
                                context.Logger.LogWarning($"Browse type '{browse_type}' is not supported");
                                return new GetNodeResult(StatusCodes.InvalidConfigurationError, $"Browse type '{browse_type}' is not supported");
                            }
                    }
                }
            }
            catch (RuntimeNotFoundException not_found)
            {
                // A missing entry or path is reported as a configuration problem, usually caused
                // by a bad start path or node id.
                return new GetNodeResult(StatusCodes.InvalidConfigurationError, not_found.Message);
            }
            catch (AuthenticationException auth)
            {
                // Only authentication failures map to AuthorisationError. This catch has to come
                // before the general Exception catch, or C# rejects it as unreachable.
                return new GetNodeResult(StatusCodes.AuthorisationError, auth.Message);
            }
            catch (Exception ex)
            {
                // Any other exception is turned into InvalidConfigurationError carrying its
                // message.
                return new GetNodeResult(StatusCodes.InvalidConfigurationError, ex.Message);
            }
        }

        /// <summary>
        /// Follows GetNodeAsync for settings, connection handling and error mapping, but lists the
        /// entries inside the resolved folder path.
        /// </summary>
        public async Task<GetChildrenResult> GetChildrenAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings browse_settings, string node_id, CancellationToken cancellation_token)
        {
            try
            {
                using (var pooled_connection = _connector.GetOrCreateConnection(context.Logger, connection_settings))
                {
                    node_id = GetRootNodeIdIfBlank(context, browse_settings, node_id);

                    var browse_type = browse_settings[BROWSE_TYPE].Value;

                    switch (browse_type)
                    {
                        // Folders are not filtered out in this mode; they stay visible but
                        // unselectable, so the user can still open them to reach documents.
                        case DOCUMENTS:
                            {
                                // Includes only documents

                                var documents = pooled_connection.Instance.GetFolderContents(node_id)
                                    .Select(i =>
                                    {
                                        // Documents only - cannot select folders
                                        return ConvertToBrowseNode(i, i.EntryType == EntryTypes.Document);
                                    });

                                // The Select is deferred, so ConvertToBrowseNode runs when the
                                // caller enumerates the result.
                                return new GetChildrenResult(StatusCodes.OK, documents);
                            }
                        case FOLDERS:
                            {
                                // Includes only folders/series

                                var folders = pooled_connection.Instance.GetFolderContents(node_id)
                                    .Where(i =>
                                    {
                                        // Unlike Documents mode, entries that are neither folders
                                        // nor series are removed here, so documents never appear.
                                        return i.EntryType == EntryTypes.Folder || i.EntryType == EntryTypes.Series;
                                    })
                                    .Select(i =>
                                    {
                                        // Folders only - can always select folders
                                        return ConvertToBrowseNode(i, true);
                                    });

                                return new GetChildrenResult(StatusCodes.OK, folders);
                            }
                        case DOCUMENTS_AND_FOLDERS:
                            {
                                // Every child is returned and marked selectable, whatever its
                                // type.
                                var documents_and_folders = pooled_connection.Instance.GetFolderContents(node_id)
                                    .Select(i =>
                                    {
                                        // Documents and folders so can always select
                                        return ConvertToBrowseNode(i, true);
                                    });

                                return new GetChildrenResult(StatusCodes.OK, documents_and_folders);
                            }
                        default:
                            if (string.IsNullOrEmpty(browse_type))
                            {
                                context.Logger.LogWarning("Browse type must not be blank");
                                return new GetChildrenResult(StatusCodes.InvalidConfigurationError, "Browse type must not be blank");
                            }
                            else
                            {
                                context.Logger.LogWarning($"Browse type '{browse_type}' is not supported");
                                return new GetChildrenResult(StatusCodes.InvalidConfigurationError, $"Browse type '{browse_type}' is not supported");
                            }
                    }
                }
            }
            catch (RuntimeNotFoundException not_found)
            {
                return new GetChildrenResult(StatusCodes.InvalidConfigurationError, not_found.Message);
            }
            catch (AuthenticationException auth)
            {
                return new GetChildrenResult(StatusCodes.AuthorisationError, auth.Message);
            }
            catch (Exception ex)
            {
                return new GetChildrenResult(StatusCodes.InvalidConfigurationError, ex.Message);
            }
        }

        /// <summary>
        /// A Folder or Series entry gets IsContainer and HasChildren both true, even when the
        /// folder is empty. A document gets both false, and only CanSelect depends on the caller's
        /// mode.
        /// </summary>
        private static BrowseNode ConvertToBrowseNode(EntryInfo node_info, bool can_select)
        {
            return new BrowseNode
            {
                Id = node_info.FullPath,
                Name = node_info.Title,
                IsContainer = node_info.EntryType == EntryTypes.Folder || node_info.EntryType == EntryTypes.Series,
                HasChildren = node_info.EntryType == EntryTypes.Folder || node_info.EntryType == EntryTypes.Series,
                CanSelect = can_select
            };
        }
    }
}
