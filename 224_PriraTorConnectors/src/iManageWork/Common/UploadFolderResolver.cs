/*
 * Works out the container a document will be uploaded into, and returns it or an error message.
 * ResolveAsync first picks one starting container from the options: a folder id, a private or
 * public folder name, or a workspace found by id, custom properties, description or name. It can
 * then step into a named workspace tab and walk down a sub folder path. When
 * CreateMissingFoldersAndTabs is set, missing tabs and folders are created if the server reports
 * the AddFolders permission. Helpers return a (value, error) tuple and never both. Any exception
 * becomes an error message, and a bare workspace is refused as the final target.
 */
using Microsoft.Extensions.Logging;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.iManageWork.RestApi.QueryParams;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Connectors.iManageWork.Library;

namespace PriraTor.Connectors.iManageWork.Common
{
    /// <summary>
    /// Responsible for resolving a folder, workspace, or tab to upload a document to
    /// </summary>
    internal class UploadFolderResolver
    {
        /// <summary>
        /// Used for the progress messages at each lookup step and for the warnings that go with
        /// each error message returned.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Every lookup, permission check and create call goes through this client. The class keeps
        /// no other state, so the same instance can resolve several option sets one after another.
        /// </summary>
        private readonly IRestClient _client;

        /// <summary>
        /// UploadFolderResolver constructor
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="client"></param>
        public UploadFolderResolver(ILogger logger, IRestClient client)
        {
            _logger = logger;
            _client = client;
        }

        /// <summary>
        /// Resolver iManage parent folders for the upload
        /// </summary>
        /// <param name="options"></param>
        /// <returns>
        /// On Success -> <see cref="UploadDocumentParents"/>
        /// On Error -> error_message
        /// </returns>
        public async Task<(UploadDocumentParents parents, string error_message)> ResolveAsync(UploadFolderOptions options)
        {
            // The whole resolution runs inside this try, so any exception from the client or a
            // helper becomes a (null, message) result instead of reaching the caller.
            try
            {
                // Holds the current container. Each stage below replaces it with a narrower one:
                // starting container, then workspace tab, then the last sub folder.
                IShortcut parent_folder = null;
                // Only the folder id branch sets this. Every other branch leaves it null, and it
                // is passed through to the result unchanged.
                string[] additional_folders = null;
                
                // find the parent folder
                if (options.FolderByIds != null)
                {
                    // The first id is the upload folder. An empty array makes First throw, and the
                    // catch at the end turns that into an error message.
                    var folder_id = options.FolderByIds.First();

                    // The remaining ids are passed on as-is, not looked up. For example, ids
                    // ["A","B","C"] fetch folder A and give AdditionalFolders ["B","C"].
                    additional_folders = options.FolderByIds.Skip(1).ToArray();

                    var parent_folder_response = await _client.GetFolderAsync(folder_id).ConfigureAwait(false);

                    // A null Data is taken to mean the folder does not exist. The lookup stops
                    // here with an error.
                    if (parent_folder_response.Data != null)
                    {
                        parent_folder = parent_folder_response.Data;
                    }
                    else
                    {
                        _logger.LogWarning("Could not find folder by id '{Id}'", folder_id);
                        return (null, $"Could not find folder by id '{folder_id}'");
                    }
                }
                else if (!string.IsNullOrEmpty(options.PrivateSearchFolderByName))
                {
                    // The branches are checked in a fixed order of precedence and only the first
                    // filled option is used. A private folder name therefore wins over a public
                    // name or any workspace option set alongside it.
                    var (private_folder, error) = await FindPrivateFolderByName(options.PrivateSearchFolderByName)
                        .ConfigureAwait(false);

                    if (private_folder != null)
                    {
                        parent_folder = private_folder;
                    }
                    else
                    {
                        return (null, error);
                    }
                }
                else if (!string.IsNullOrEmpty(options.PublicSearchFolderByName))
                {
                    var (public_folder, error) = await FindPublicFolderByName(options.PublicSearchFolderByName)
                        .ConfigureAwait(false);

                    if (public_folder != null)
                    {
                        parent_folder = public_folder;
                    }
                    else
                    {
                        return (null, error);
                    }
                }
                else if (!string.IsNullOrEmpty(options.WorkspaceById))
                {
                    // Lookup by id has no search limit. Any result that is not a Workspace is
                    // reported as not found.
                    var (workspace, error) = await FindWorkspaceById(options.WorkspaceById)
                        .ConfigureAwait(false);

                    if (workspace != null)
                    {
                        parent_folder = workspace;
                    }
                    else
                    {
                        return (null, error);
                    }
                }
                else if (options.WorkspaceByCustomProperties != null)
                {
                    // Any non-null dictionary takes this branch, even an empty one. A key that is
                    // not supported throws inside the helper and ends up in the catch below.
                    var (workspace, error) = await FindWorkspaceByCustomPropertyAsync(options.WorkspaceByCustomProperties)
                        .ConfigureAwait(false);

                    if (workspace != null)
                    {
                        parent_folder = workspace;
                    }
                    else
                    {
                        return (null, error);
                    }
                }
                else if (!string.IsNullOrEmpty(options.WorkspaceByDescription))
                {
                    // Used only when no id or custom property selector is given. Like the name
                    // lookup, it takes the first match the server returns.
                    var (workspace, error) = await FindWorkspaceByDecription(options.WorkspaceByDescription)
                        .ConfigureAwait(false);

                    if (workspace != null)
                    {
                        parent_folder = workspace;
                    }
                    else
                    {
                        return (null, error);
                    }
                }
                else if (!string.IsNullOrEmpty(options.WorkspaceByName))
                {
                    var (workspace, error) = await FindWorkspaceByName(options.WorkspaceByName)
                        .ConfigureAwait(false);

                    if (workspace != null)
                    {
                        parent_folder = workspace;
                    }
                    else
                    {
                        return (null, error);
                    }
                }
                else
                {
                    // None of the seven selectors was given, so there is nothing to resolve.
                    _logger.LogWarning("No parent folder specified");
                    return (null, $"No parent folder specified");
                }

                // find or create the workspace tab
                if (!string.IsNullOrEmpty(options.WorkspaceTab) && parent_folder is Workspace workspace_folder)
                {
                    // The tab step only runs when the starting container is a Workspace. If a
                    // folder was found instead, WorkspaceTab is ignored without any message.
                    var (workspace_tab, error) = await GetOrCreateWorkspaceTabByNameAsync(
                        workspace_folder,
                        options.WorkspaceTab,
                        options.CreateMissingFoldersAndTabs).ConfigureAwait(false);

                    if (workspace_tab != null)
                    {
                        parent_folder = workspace_tab;
                    }
                    else
                    {
                        return (null, error);
                    }
                }

                // find or create the sub folder path
                if (options.SubFolderPath?.Any() == true)
                {
                    // The path is walked from the current container, which may be a folder, a
                    // workspace or the tab just resolved. The last segment becomes the upload
                    // target.
                    var (sub_folder, error) = await GetOrCreateSubFolderByNameAsync(
                        parent_folder,
                        options.SubFolderPath,
                        options.CreateMissingFoldersAndTabs).ConfigureAwait(false);

                    if (sub_folder != null)
                    {
                        parent_folder = sub_folder;
                    }
                    else
                    {
                        return (null, error);
                    }
                }

                // upload targets must not be a workspace
                if (parent_folder is Workspace)
                {
                    // A workspace left here means neither a tab nor a sub folder path moved the
                    // target below it. For example, WorkspaceByName with no tab and no path ends
                    // in this branch.
                    _logger.LogWarning("Cannot use workspace as parent folder");
                    return (null, $"Cannot upload document directly to a workspace, please ensure a subfolder is configured");
                }
                else
                {
                    // On success the error part of the tuple is null. AdditionalFolders is null
                    // unless the folder id branch ran.
                    var upload_parents = new UploadDocumentParents()
                    {
                        Folder = parent_folder,
                        AdditionalFolders = additional_folders
                    };
                    
                    return (upload_parents, null);
                }
            }
            catch (Exception ex)
            {
                // GetBaseException gives the message of the innermost exception, so the caller
                // sees the root cause rather than a wrapper message.
                _logger.LogError(ex, "An unexpected error occurred when attempting to resolve the upload folder.");
                return (null, ex.GetBaseException().Message);
            }
        }

        /// <summary>
        /// Limit 1 means only the first match is fetched. If several private folders share the
        /// name, the server's ordering decides which one is used.
        /// </summary>
        private async Task<(Folder folder, string error_message)> FindPrivateFolderByName(string name)
        {
            var search_params = new FoldersQueryParams()
            {
                Name = name,
                Limit = 1
            };

            _logger.LogInformation("Searching for private folder by name '{Name}'", name);
            var response = await _client.SearchPrivateFoldersAsync(search_params).ConfigureAwait(false);

            // An empty result is the not-found case, and the caller returns this method's error
            // message directly.
            if (response.Data.Any())
            {
                var found_folder = response.Data[0];

                _logger.LogInformation("Found match. FolderId={Id}", found_folder.Id);

                return (found_folder, null);
            }

            _logger.LogWarning("Could not find private folder by name '{Name}'", name);
            return (null, "Could not find private folder by name '" + name + "'");
        }

        /// <summary>
        /// Same as the private search but against the public folder endpoint. It also takes only
        /// the first match.
        /// </summary>
        private async Task<(Folder folder, string error_message)> FindPublicFolderByName(string name)
        {
            var search_params = new FoldersQueryParams()
            {
                Name = name,
                Limit = 1
            };

            _logger.LogInformation("Searching for public folder by name '{Name}'", name);
            var response = await _client.SearchPublicFoldersAsync(search_params).ConfigureAwait(false);

            if (response.Data.Any())
            {
                var found_folder = response.Data[0];

                _logger.LogInformation("Found match. FolderId={Id}", found_folder.Id);

                return (found_folder, null);
            }

            _logger.LogWarning("Could not find public folder by name '{Name}'", name);
            return (null, "Could not find public folder by name '" + name + "'");
        }

        private async Task<(Workspace workspace, string error_message)> FindWorkspaceById(string workspace_id)
        {
            _logger.LogInformation("Getting workspace by id '{Id}'", workspace_id);
            var response = await _client.GetWorkspaceAsync(workspace_id).ConfigureAwait(false);

            // The type pattern catches both a null Data and a result of a different type, and
            // treats either as not found.
            if (response.Data is Workspace workspace)
            {
                return (workspace, null);
            }

            _logger.LogWarning("Could not find workspace by id '{Id}'", workspace_id);
            return (null, "Could not find workspace by id '" + workspace_id + "'");
        }

        /// <summary>
        /// Searches by name with Limit 1. The first workspace returned is used even if other
        /// workspaces have the same name.
        /// </summary>
        private async Task<(Workspace workspace, string error_message)> FindWorkspaceByName(string name)
        {
            var search_params = new WorkspacesQueryParams()
            {
                Name = name,
                Limit = 1
            };

            _logger.LogInformation("Searching for workspace by name '{Name}'", name);
            var response = await _client.SearchWorkspacesAsync(search_params).ConfigureAwait(false);

            if (response.Data.Any())
            {
                var found_workspace = response.Data[0];

                _logger.LogInformation("Found match. WorkspaceId={Id}", found_workspace.Id);

                return (found_workspace, null);
            }

            _logger.LogWarning("Could not find workspace by name '{Name}'", name);
            return (null, "Could not find workspace by name '" + name + "'");
        }

        /// <summary>
        /// Same shape as the name search, but only the Description filter is set on the query.
        /// </summary>
        private async Task<(Workspace workspace, string error_message)> FindWorkspaceByDecription(string description)
        {
            var search_params = new WorkspacesQueryParams()
            {
                Description = description,
                Limit = 1
            };

            _logger.LogInformation("Searching for workspace by description '{Description}'", description);
            var response = await _client.SearchWorkspacesAsync(search_params).ConfigureAwait(false);
            
            if (response.Data.Any())
            {
                var found_workspace = response.Data[0];

                _logger.LogInformation("Found match. WorkspaceId={Id}", found_workspace.Id);

                return (found_workspace, null);
            }

            _logger.LogWarning("Could not find workspace by description '{Description}'", description);
            return (null, "Could not find workspace by description '" + description + "'");
        }

        private async Task<(Workspace workspace, string error_message)> FindWorkspaceByCustomPropertyAsync(IReadOnlyDictionary<int, string> custom_properties)
        {
            var search_params = new WorkspacesQueryParams()
            {
                Limit = 1
            };

            // The properties are applied before anything is logged or sent. An unsupported key
            // throws here, so no search request is made.
            SetWorkspaceCustomProperties(search_params, custom_properties);

            // Builds the text used in both the log lines and the error, for example {1: "X", 25:
            // "true"} becomes 1='X', 25='true'.
            var formatted_properties = string.Join(", ", custom_properties.Select(kvp => $"{kvp.Key}='{kvp.Value}'"));

            _logger.LogInformation(
                "Searching for workspace by custom properties [{Properties}]",
                formatted_properties);

            var response = await _client.SearchWorkspacesAsync(search_params).ConfigureAwait(false);

            if (response.Data.Any())
            {
                var found_workspace = response.Data[0];

                _logger.LogInformation("Found match. WorkspaceId={Id}", found_workspace.Id);

                return (found_workspace, null);
            }

            _logger.LogWarning("Could not find workspace by custom properties [{Properties}]", formatted_properties);
            return (null, "Could not find workspace by custom properties [" + formatted_properties + "]");
        }

        /// <summary>
        /// Walks the path one segment at a time, and each folder found or created becomes the
        /// parent of the next. For example, ["Matters","Drafts"] where Matters exists but Drafts
        /// does not gives the existing Matters, then a new Drafts inside it if creation is allowed.
        /// Otherwise it fails at Drafts.
        /// </summary>
        private async Task<(IShortcut folder, string error_message)> GetOrCreateSubFolderByNameAsync(
            IShortcut parent,
            IReadOnlyList<string> sub_folder_path,
            bool create_missing_folders)
        {
            try
            {
                // An empty path would return the parent unchanged, but the caller only calls this
                // when the path has at least one entry.
                foreach (var sub_folder_name in sub_folder_path)
                {
                    _logger.LogInformation(
                        "Looking for sub folder '{Name}' in container {ContainerId}",
                        sub_folder_name,
                        parent.Id);

                    // does the sub folder already exist in the parent folder
                    var existing_folder = await FindSubFolderOfAllowedTypeInContainerAsync(parent, sub_folder_name)
                        .ConfigureAwait(false);
          
                    // An existing folder is always reused ahead of creating one, so running again
                    // with the same path does not add duplicates.
                    if (existing_folder != null)
                    {
                        parent = existing_folder;
                        continue;
                    }

                    // Lookup-only mode stops at the first missing segment and names it in the
                    // error.
                    if (!create_missing_folders)
                    {
                        _logger.LogWarning("Failed to find sub folder: {0}", sub_folder_name);
                        return (null, "Failed to find sub folder: " + sub_folder_name);
                    }

                    // try to create the missing sub folder
                    (IShortcut new_subfolder, string error) add_subfolder = parent switch
                    {
                        Folder folder => await CreateSubFolderInFolder(folder, sub_folder_name).ConfigureAwait(false),
                        Tab tab => await CreateSubFolderInFolder(tab, sub_folder_name).ConfigureAwait(false),
                        Workspace ws => await CreateFolderInWorkspace(ws, sub_folder_name).ConfigureAwait(false),
                        _ => (null, $"Unable to create folder in container of type '{parent.WsType}'")
                    };

                    // A created folder becomes the parent for the next segment. This is how new
                    // folders nest when several segments in a row are missing.
                    if (add_subfolder.new_subfolder != null)
                    {
                        parent = add_subfolder.new_subfolder;
                        continue;
                    }

                    // Creation failed, for example on missing permission or a container type with
                    // no create path. That tuple, with its error text, is returned as the result.
                    return add_subfolder;
                }

                // Every segment was resolved, so the deepest folder is the result.
                return (parent, null);
            }
            catch (Exception ex)
            {
                // This catch also covers the ArgumentException thrown for container types without
                // subfolders. Its message becomes the returned error.
                _logger.LogError(ex, "An unexpected error occurred when attempting to resolve the upload folder.");
                return (null, ex.GetBaseException().Message);
            }
        }

        /// <summary>
        /// Unlike the sub folder walk, this resolves a single level: an existing tab is reused,
        /// otherwise one is created only if creation is allowed.
        /// </summary>
        private async Task<(IShortcut tab, string error_message)> GetOrCreateWorkspaceTabByNameAsync(Workspace parent, string tab_name, bool create_missing_folders)
        {
            _logger.LogInformation(
                "Looking for Workspace Tab '{Name}' in Workspace {ContainerId}",
                tab_name,
                parent.Id);

            var existing_tab = await FindTabByNameInWorkspaceAsync(parent, tab_name).ConfigureAwait(false);

            if (existing_tab != null)
            {
                return (existing_tab, null);
            }

            if (!create_missing_folders)
            {
                _logger.LogWarning("Failed to find Workspace Tab: {Name}", tab_name);
                return (null, "Failed to find Workspace Tab: " + tab_name);
            }

            // The created tab and any permission error are passed back as they are, so the caller
            // sees the creation outcome directly.
            var created_tab = await CreateTabInWorkspace(parent, tab_name).ConfigureAwait(false);

            return (created_tab.tab, created_tab.error_message);
        }

        /// <summary>
        /// Returns the first child of the container whose name matches and whose type allows
        /// uploads. It returns null when there is no such child.
        /// </summary>
        private async Task<IShortcut> FindSubFolderOfAllowedTypeInContainerAsync(IShortcut container, string sub_folder_name)
        {
            var search_params = new PaginationOptions()
            {
                Limit = 100,
                Offset = 0,
                IncludeTotal = true,
            };

            // The WsType of the container chooses the listing endpoint. Types other than folder,
            // personal, workspace and desktop throw, which the caller's catch turns into an error.
            var folder_paginator = container.WsType switch
            {
                WsType.Folder or WsType.Personal =>
                    _client.GetFolderSubfoldersAsync(container.Id, search_params).ToAsyncEnumerable(),

                WsType.Workspace or WsType.DeskTop =>
                    _client.GetWorkspaceSubfoldersAsync(container.Id, search_params).ToAsyncEnumerable(),

                    _ => throw new ArgumentException($"WsType '{container.WsType}' does not support subfolders")
            };

            // Items are consumed as the sequence yields them, and the loop stops at the first
            // accepted match.
            await foreach (var folder in folder_paginator.ConfigureAwait(false))
            {
                // Names match ignoring case under the current culture, so "drafts" finds "Drafts".
                if (string.Equals(folder.Name, sub_folder_name, StringComparison.CurrentCultureIgnoreCase))
                {
                    var folder_type = folder switch
                    {
                        Folder f => f.FolderType,
                        Tab t => t.FolderType,
                        _ => null
                    };

                    // Only Folder and Tab carry a FolderType. Other items give null and are
                    // skipped below.
                    var folder_type_lower = folder_type?.ToLowerInvariant();

                    // Only "regular" and "tab" folders, in any casing, are accepted as upload
                    // targets.
                    if (folder_type_lower is "regular" or "tab")
                    {
                        _logger.LogInformation("Found target folder: Id='{Id}', Type='{FolderType}'", folder.Id, folder_type);
                        return folder;
                    }

                    _logger.LogInformation("Skipping folder {Id}, the folder type cannot be used for document uploads", folder.Id);
                    // A same-named folder of another type is skipped rather than accepted. The
                    // search goes on, so a later child with the same name and an allowed type can
                    // still match.
                    continue;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds a tab by name directly under the workspace, ignoring case. It returns the first
        /// match in listing order, or null.
        /// </summary>
        private async Task<IShortcut> FindTabByNameInWorkspaceAsync(Workspace workspace, string tab_name)
        {
            var search_params = new PaginationOptions()
            {
                Limit = 100,
                Offset = 0,
                IncludeTotal = true,
            };

            // The whole listing is collected into a list before it is filtered, unlike the
            // streaming loop in the sub folder search.
            var folders = await _client.GetWorkspaceSubfoldersAsync(workspace.Id, search_params)
                .ToListAsync()
                .ConfigureAwait(false);

            // Non-tab children are dropped, so a plain folder with the tab's name is never
            // returned as the tab.
            var tabs = folders.OfType<Tab>().ToArray();

            foreach (var tab in tabs)
            {
                if (string.Equals(tab.Name, tab_name, StringComparison.CurrentCultureIgnoreCase))
                {
                    _logger.LogInformation("Found target tab: Id='{Id}'", tab.Id);
                    return tab;
                }
            }

            return null;
        }

        /// <summary>
        /// Permission is checked first through the workspace operations call. The folder is only
        /// created when AddFolders is true.
        /// </summary>
        private async Task<(IShortcut folder, string error_message)> CreateFolderInWorkspace(Workspace workspace, string folder_name)
        {
            var ws_permissions = await _client.GetWorkspaceOperationsAsync(workspace.Id).ConfigureAwait(false);

            if (ws_permissions.Data.AddFolders)
            {
                _logger.LogInformation(
                    "Adding missing sub folder {Name} to workspace id '{WorkspaceId}'",
                    folder_name,
                    workspace.Id);

                var create_request = new UploadFolder()
                {
                    Name = folder_name,
                };

                // The workspace overload of CreateFolderAsync is used here, whereas
                // CreateSubFolderInFolder passes a folder id.
                var creation_result = await _client.CreateFolderAsync(workspace, create_request).ConfigureAwait(false);

                // The created folder is returned as the new parent for the next path segment.
                return (new_subfolder: creation_result.Data, null);
            }
            else
            {
                _logger.LogWarning(
                    "Unable to add sub folder '{Name}', user does not have sufficient permissions",
                    folder_name);

                return
                (
                    new_subfolder: (IShortcut)null,
                    error_message: "Unable to add sub folder '" + folder_name + "', user does not have sufficient permissions"
                );
            }
        }

        /// <summary>
        /// Creating a tab is gated by the same AddFolders flag that controls creating folders in a
        /// workspace.
        /// </summary>
        private async Task<(Tab tab, string error_message)> CreateTabInWorkspace(Workspace workspace, string tab_name)
        {
            var ws_permissions = await _client.GetWorkspaceOperationsAsync(workspace.Id).ConfigureAwait(false);

            if (ws_permissions.Data.AddFolders)
            {
                _logger.LogInformation(
                    "Adding missing tab {Name} to workspace id '{WorkspaceId}'",
                    tab_name,
                    workspace.Id);

                var create_request = new TabCreateRequest()
                {
                    Name = tab_name
                };

                // The tab returned by the server becomes the container for any sub folder path
                // that follows.
                var creation_result = await _client.CreateTabAsync(workspace, create_request).ConfigureAwait(false);

                return (tab: creation_result.Data, null);
            }
            else
            {
                _logger.LogWarning(
                    "Unable to add tab '{Name}', user does not have sufficient permissions",
                    tab_name);

                return
                (
                    tab: null,
                    error_message: "Unable to add tab '" + tab_name + "', user does not have sufficient permissions"
                );
            }
        }

        /// <summary>
        /// Serves both folders and tabs, because both are passed in as IShortcut. The permission
        /// check and the create call use the container's id.
        /// </summary>
        private async Task<(IShortcut folder, string error_message)> CreateSubFolderInFolder(IShortcut folder, string folder_name)
        {
            // Uses the folder operations endpoint even when the container is a tab.
            var fld_permissions = await _client.GetFolderOperationsAsync(folder.Id).ConfigureAwait(false);

            if (fld_permissions.Data.AddFolders)
            {
                _logger.LogInformation(
                    "Adding missing sub folder '{Name}' to folder id '{FolderId}'",
                    folder_name,
                    folder.Id);

                var create_request = new UploadFolder()
                {
                    Name = folder_name,
                };

                var creation_result = await _client.CreateFolderAsync(folder.Id, create_request).ConfigureAwait(false);

                return (new_subfolder: creation_result.Data, null);
            }
            else
            {
                _logger.LogWarning(
                    "Unable to add sub folder '{Name}', user does not have sufficient permissions",
                    folder_name);

                return
                (
                    new_subfolder: (IShortcut)null,
                    error_message: "Unable to add sub folder '" + folder_name + "', user does not have sufficient permissions"
                );
            }
        }

        /// <summary> Apply the configured custom properties to the search params </summary>
        private static void SetWorkspaceCustomProperties(WorkspacesQueryParams search_params, IReadOnlyDictionary<int, string> custom_properties)
        {
            // Only the exact lowercase strings "true" and "false" convert. "True", "1" or an empty
            // string give null, which leaves that boolean filter unset.
            static bool? ConvertBoolean(string input) => input switch { "true" => true, "false" => false, _ => null };

            // Each dictionary entry sets one query field, and because the keys are distinct no
            // field is set twice.
            foreach (var custom_property in custom_properties)
            {
                switch (custom_property.Key)
                {
                    // Keys 1 to 20 are copied as plain strings.
                    case 1: search_params.Custom1 = custom_property.Value; break;
                    case 2: search_params.Custom2 = custom_property.Value; break;
                    case 3: search_params.Custom3 = custom_property.Value; break;
                    case 4: search_params.Custom4 = custom_property.Value; break;
                    case 5: search_params.Custom5 = custom_property.Value; break;
                    case 6: search_params.Custom6 = custom_property.Value; break;
                    case 7: search_params.Custom7 = custom_property.Value; break;
                    case 8: search_params.Custom8 = custom_property.Value; break;
                    case 9: search_params.Custom9 = custom_property.Value; break;
                    case 10: search_params.Custom10 = custom_property.Value; break;
                    case 11: search_params.Custom11 = custom_property.Value; break;
                    case 12: search_params.Custom12 = custom_property.Value; break;
                    case 13: search_params.Custom13 = custom_property.Value; break;
                    case 14: search_params.Custom14 = custom_property.Value; break;
                    case 15: search_params.Custom15 = custom_property.Value; break;
                    case 16: search_params.Custom16 = custom_property.Value; break;
                    case 17: search_params.Custom17 = custom_property.Value; break;
                    case 18: search_params.Custom18 = custom_property.Value; break;
                    case 19: search_params.Custom19 = custom_property.Value; break;
                    case 20: search_params.Custom20 = custom_property.Value; break;

                    // Keys 25 to 28 are the boolean fields and go through ConvertBoolean.
                    case 25: search_params.Custom25 = ConvertBoolean(custom_property.Value); break;
                    case 26: search_params.Custom26 = ConvertBoolean(custom_property.Value); break;
                    case 27: search_params.Custom27 = ConvertBoolean(custom_property.Value); break;
                    case 28: search_params.Custom28 = ConvertBoolean(custom_property.Value); break;

                    // Keys 29 and 30 are strings again, like 1 to 20.
                    case 29: search_params.Custom29 = custom_property.Value; break;
                    case 30: search_params.Custom30 = custom_property.Value; break;

                    // Keys 21 to 24, and any key outside 1 to 30, throw. For example, key 22 gives
                    // "Custom property 22 is not supported" as the resolver's error.
                    default:
                        throw new Exception($"Custom property {custom_property.Key} is not supported");
                }
            }
        }
    }
}
