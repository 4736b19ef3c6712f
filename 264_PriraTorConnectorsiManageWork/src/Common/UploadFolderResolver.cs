/*
 * Works out the folder a document should be uploaded into and returns it with any extra folder
 * ids. ResolveAsync is the only entry point. It picks one starting container from the options, may
 * narrow it to a workspace tab, then walks a chain of subfolder names, creating missing tabs and
 * folders when allowed. Each helper returns a (result, error message) pair, and ResolveAsync stops
 * at the first null result and passes that message up. The injected logger and REST client are the
 * only shared state, and nothing is cached between calls.
 */
using System.ComponentModel.Design;
using System.Linq;
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.iManageWork.RestApi.QueryParams;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.iManageWork.Common
{
	internal class UploadFolderResolver
	{
		private readonly ILogger _logger;
		private readonly IRestClient _client;
		public UploadFolderResolver(ILogger logger, IRestClient client)
		{
			_logger = logger;
			_client = client;
		}

		/// <summary>
		/// Returns either a filled UploadDocumentParents with a null message, or default with the
		/// message of the first step that failed. The starting container comes from the first
		/// option set, in this order: folder ids, private folder name, public folder name,
		/// workspace custom properties, workspace description, workspace name. For example,
		/// WorkspaceByName "Matter A" with WorkspaceTab "Docs" and SubFolderPath ["Mail"] searches
		/// for the workspace, then its tab "Docs", then a "Mail" folder under that tab.
		/// </summary>
		public async Task<(UploadDocumentParents? folder, string err_msg)> ResolveAsync(UploadFolderOptions options)
        {
            IShortcut? parent_folder = null;
			string[]? additional_folders = null;

            // FolderByIds takes precedence over every name and property option. Only the first id
            // is fetched and becomes the target; the rest are passed through unchecked. For
            // ["A","B","C"], folder A is fetched and AdditionalFolders is ["B","C"]. A non-null
            // but empty array makes First throw InvalidOperationException.
            if (options.FolderByIds != null)
            {
				var id = options.FolderByIds.First();
                additional_folders = options.FolderByIds.Skip(1).ToArray();

                var folder_result = await _client.GetFolderAsync(id).ConfigureAwait(false);
                // A response with null Data is treated as "not found".
                if (folder_result.Data is not null)
					parent_folder = folder_result.Data;
				else
                {
                    _logger.LogWarning("Could not find folder by id '{Id}'", id);
                    return (default, "Could not find folder by id '" + id);
                }
            }
            else if (!string.IsNullOrEmpty(options.PrivateSearchFolderByName))
            {
                var (parent, err_msg) = await FindPrivateFolderByName(options.PrivateSearchFolderByName).ConfigureAwait(false);
                if (parent is not null)
					parent_folder = parent;
                else
                    return (default, err_msg);
            }
            else if (!string.IsNullOrEmpty(options.PublicSearchFolderByName))
            {
                var (parent, err_msg) = await FindPublicFolderByName(options.PublicSearchFolderByName).ConfigureAwait(false);
                if (parent is not null)
					parent_folder = parent;
                else
                    return (default, err_msg);
            }
            else if (options.WorkspaceByCustomProperties is not null)
            {
                var (workspace, err_msg) = await FindWorkspaceByCustomPropertyAsync(options.WorkspaceByCustomProperties).ConfigureAwait(false);
                if (workspace is not null)
					parent_folder = workspace;
                else
                    return (default, err_msg);
            }
            else if (!string.IsNullOrEmpty(options.WorkspaceByDescription))
            {
                var (workspace, err_msg) = await FindWorkspaceByDecription(options.WorkspaceByDescription).ConfigureAwait(false);
                if (workspace is not null)
					parent_folder = workspace;
                else
                    return (default, err_msg);
            }
            else if (!string.IsNullOrEmpty(options.WorkspaceByName))
            {
                var (workspace, err_msg) = await FindWorkspaceByName(options.WorkspaceByName).ConfigureAwait(false);
                if (workspace is not null)
					parent_folder = workspace;
                else
                    return (default, err_msg);
            }
            else
            {
                _logger.LogWarning("No parent folder specified");
                return (default, "No parent folder specified");
            }

            // The tab step only runs when the starting container is a Workspace. When it starts
            // from a folder, WorkspaceTab is ignored without any message.
            if (!string.IsNullOrEmpty(options.WorkspaceTab) && parent_folder is Workspace workspace_folder)
            {
                var (target, err_msg) = await GetOrCreateWorkspaceTabByNameAsync(workspace_folder, options.WorkspaceTab, options.CreateMissingFoldersAndTabs).ConfigureAwait(false);
                if (target is not null)
					parent_folder = target;
				else
					return (default, err_msg);
            }

            // A null or empty path skips the walk and keeps the current container. Because this
            // runs after the tab step, the subfolder names are searched under the tab when one was
            // resolved.
            if (options.SubFolderPath is not null && options.SubFolderPath.Any())
            {
                var (target, err_msg) = await GetOrCreateSubFolderByNameAsync(parent_folder, options.SubFolderPath, options.CreateMissingFoldersAndTabs).ConfigureAwait(false);
                if (target is not null)
					parent_folder = target;
                else
                    return (default, err_msg);
            }

            // A workspace reaches this point when neither a tab nor a subfolder path moved the
            // target below it. It is refused here, since uploads need a folder or tab as their
            // parent.
            if (parent_folder is Workspace)
            {
				_logger.LogWarning("Cannot use workspace as parent folder");
				return (default, "Cannot upload document directly to a workspace, please ensure a subfolder is configured");
            }

            var result = new UploadDocumentParents
            {
                Folder = parent_folder,
                AdditionalFolders = additional_folders
            };

            return (result, null);
        }

		/// <summary>
		/// With Limit = 1, only the first match the server returns is used. If several private
		/// folders share the name, the server's ordering decides which one is picked.
		/// </summary>
		private async Task<(Folder? folder, string err_msg)> FindPrivateFolderByName(string name)
		{
			var search_params = new FoldersQueryParams{ Name = name, Limit = 1 };

			_logger.LogInformation("Searching for private folder by name '{Name}'", name);
			var folders_result = await _client.SearchPrivateFoldersAsync(search_params).ConfigureAwait(false);
			if (folders_result.Data.Any())
			{
				var folder = folders_result.Data[0];
				_logger.LogInformation("Found match. FolderId={Id}", folder.Id);
				return (folder, null);
			}
			else
			{
				_logger.LogWarning("Could not find private folder by name '{Name}'", name);
				return (null, "Could not find private folder by name '" + name + "'");
			}
		}

		/// <summary>
		/// Same as the private lookup, but it searches public folders.
		/// </summary>
		private async Task<(Folder? folder, string err_msg)> FindPublicFolderByName(string name)
		{
			var search_params = new FoldersQueryParams { Name = name, Limit = 1 };

			_logger.LogInformation("Searching for public folder by name '{Name}'", name);
			var folders_result = await _client.SearchPublicFoldersAsync(search_params).ConfigureAwait(false);
			if (folders_result.Data.Any())
			{
				var folder = folders_result.Data[0];
				_logger.LogInformation("Found match. FolderId={Id}", folder.Id);
				return (folder, null);
			}
			else
			{
				_logger.LogWarning("Could not find public folder by name '{Name}'", name);
				return (null, "Could not find public folder by name '" + name + "'");
			}
		}

		/// <summary>
		/// Searches by workspace name and takes the first of at most one result.
		/// </summary>
		private async Task<(Workspace? workspace, string err_msg)> FindWorkspaceByName(string name)
		{
			var search_params = new WorkspacesQueryParams { Name = name, Limit = 1 };

			_logger.LogInformation("Searching for workspace by name '{Name}'", name);
			var workspaces_result = await _client.SearchWorkspacesAsync(search_params).ConfigureAwait(false);
			if (workspaces_result.Data.Any())
			{
				var workspace = workspaces_result.Data[0];
				_logger.LogInformation("Found match. WorkspaceId={Id}", workspace.Id);
				return (workspace, null);
			}
			else
			{
				_logger.LogWarning("Could not find workspace by name '{Name}'", name);
				return (null, "Could not find workspace by name '" + name + "'");
			}
		}

		/// <summary>
		/// Searches by workspace description. Like the other workspace searches, it uses only the
		/// first result.
		/// </summary>
		private async Task<(Workspace? workspace, string err_msg)> FindWorkspaceByDecription(string description)
		{
			var search_params = new WorkspacesQueryParams { Description = description, Limit = 1 };

			_logger.LogInformation("Searching for workspace by description '{Description}'", description);
			var workspaces_result = await _client.SearchWorkspacesAsync(search_params).ConfigureAwait(false);
			if (workspaces_result.Data.Any())
			{
				var workspace = workspaces_result.Data[0];
				_logger.LogInformation("Found match. WorkspaceId={Id}", workspace.Id);
				return (workspace, null);
			}
			else
			{
				_logger.LogWarning("Could not find workspace by description '{Description}'", description);
				return (null, "Could not find workspace by description '" + description + "'");
			}
		}

		/// <summary>
		/// The custom properties are copied into the query before any request is made. An
		/// unsupported key therefore throws from SetWorkspaceCustomProperties instead of producing
		/// a (null, message) pair.
		/// </summary>
		private async Task<(Workspace? workspace, string err_msg)> FindWorkspaceByCustomPropertyAsync(IReadOnlyDictionary<int, string> custom_properties)
		{
			WorkspacesQueryParams search_params = new WorkspacesQueryParams { Limit = 1 };

			SetWorkspaceCustomProperties(search_params, custom_properties);

			// Used only for the log lines and the error text. For example, {1:"ACME", 25:"true"}
			// formats as "1='ACME', 25='true'".
			var formatted_properties = string.Join(", ", custom_properties.Select(kvp => $"{kvp.Key}='{kvp.Value}'"));

			_logger.LogInformation("Searching for workspace by custom properties [{Properties}]", formatted_properties);
			var workspaces_result = await _client.SearchWorkspacesAsync(search_params).ConfigureAwait(false);
			if (workspaces_result.Data.Any())
			{
				var workspace = workspaces_result.Data[0];
				_logger.LogInformation("Found match. WorkspaceId={Id}", workspace.Id);
				return (workspace, null);
			}
			else
			{
				_logger.LogWarning("Could not find workspace by custom properties [{Properties}]", formatted_properties);
				return (null, $"Could not find workspace by custom properties [{formatted_properties}]");
			}
		}

		/// <summary>
		/// Walks the path one name at a time, and each folder found or created becomes the
		/// container searched for the next name. For ["Correspondence","Inbound"], if
		/// "Correspondence" exists but "Inbound" does not and creation is allowed, "Inbound" is
		/// created inside "Correspondence". If the walk fails partway, folders already created in
		/// earlier steps stay in place.
		/// </summary>
		private async Task<(IShortcut? subfolder, string err_msg)> GetOrCreateSubFolderByNameAsync(IShortcut parent, IReadOnlyList<string> sub_folder_path, bool create_missing_folders)
		{
			var container_folder = parent;
			foreach (var name in sub_folder_path)
			{
				_logger.LogInformation("Looking for sub folder '{Name}' in container {ContainerId}", name, container_folder.Id);
				// A same-named child of a type not allowed for uploads counts as missing here.
				// With creation enabled, a new folder of that name is then created beside it.
				var container_folder_child = await FindSubFolderOfAllowedTypeInContainerAsync(container_folder, name).ConfigureAwait(false);

				IShortcut target;
				if (container_folder_child is not null)
				{
					target = container_folder_child;
				}
				else if (create_missing_folders)
				{
					// Folder and Tab containers are both created through the folder-id endpoint,
					// while a Workspace uses its own endpoint. Any other container type yields an
					// error message instead of a call.
					var create_folder_result = container_folder switch
					{
						Folder target_folder => await CreateSubFolderInFolder(target_folder, name).ConfigureAwait(false),
						Tab target_tab => await CreateSubFolderInFolder(target_tab, name).ConfigureAwait(false),
						Workspace target_workspace => await CreateFolderInWorkspace(target_workspace, name).ConfigureAwait(false),
						_ => (null, $"Unable to create folder in container of type '{container_folder.WsType}'")
					};

					if (create_folder_result.folder is not null)
						target = create_folder_result.folder;
					else
						return (null, create_folder_result.err_msg);
				}
				else
				{
					_logger.LogWarning("Failed to find sub folder: {0}", name);
					return (null, "Failed to find sub folder: " + name);
				}

				container_folder = target;
			}

			return (container_folder, null);
		}

		/// <summary>
		/// Matches the tab name case-insensitively. It creates the tab only when
		/// create_missing_folders is set, and otherwise returns a not-found message.
		/// </summary>
		private async Task<(IShortcut? workspace_tab, string err_msg)> GetOrCreateWorkspaceTabByNameAsync(Workspace parent, string tab_name, bool create_missing_folders)
		{
			_logger.LogInformation("Looking for Workspace Tab '{Name}' in Workspace {ContainerId}", tab_name, parent.Id);
			var target = await FindTabByNameInWorkspaceAsync(parent, tab_name).ConfigureAwait(false);
			if (target is null)
			{
				if (create_missing_folders)
				{
					var create_tab_result = await CreateTabInWorkspace(parent, tab_name).ConfigureAwait(false);
					if (create_tab_result.tab is null)
					{
						// The tab is null on this path, so the caller sees it as a failure and
						// gets the creation error message.
						return (create_tab_result.tab, create_tab_result.err_msg);
					}

					target = create_tab_result.tab;
				}
				else
				{
					_logger.LogWarning("Failed to find Workspace Tab: {Name}", tab_name);
					return (null, $"Failed to find Workspace Tab: {tab_name}");
				}
			}

			return (target, null);
		}

		/// <summary>
		/// Compares names case-insensitively using the current culture. A name match whose folder
		/// type is neither Mail nor WorkProduct is skipped and the scan continues, so a later
		/// sibling of an allowed type with the same name can still be returned. Containers of other
		/// WsType values throw ArgumentException instead of returning null.
		/// </summary>
		private async Task<IShortcut?> FindSubFolderOfAllowedTypeInContainerAsync(IShortcut container, string sub_folder_name)
		{
			PaginationOptions pagination_options = new PaginationOptions
			{
				Limit = 100,
				Offset = 0,
				IncludeTotal = true
			};

			// Folders and public folders list their children through the folder endpoint;
			// workspaces and workspace shortcuts use the workspace endpoint.
			var children = container.WsType switch
			{
				WsType.Folder or WsType.PublicFolder => _client.GetFolderSubfoldersAsync(container.Id, pagination_options).ToAsyncEnumerable(),
				WsType.Workspace or WsType.WorkspaceShortcut => _client.GetWorkspaceSubfoldersAsync(container.Id, pagination_options).ToAsyncEnumerable(),
				_ => throw new ArgumentException($"WsType '{container.WsType}' does not support subfolders"),
			};

			await foreach (var sub_folder in children.ConfigureAwait(false))
			{
				if (string.Equals(sub_folder.Name, sub_folder_name, StringComparison.CurrentCultureIgnoreCase))
				{
					// Only Folder and Tab children carry a FolderType. Any other child maps to
					// null, falls through the switch and is skipped.
					FolderType? folder_type = sub_folder switch
					{
						Folder folder => FolderTypeParser.Parse(folder.FolderType),
						Tab tab => FolderTypeParser.Parse(tab.FolderType),
						_ => null
					};

					switch (folder_type)
					{
						case FolderType.Mail:
						case FolderType.WorkProduct:
							_logger.LogInformation("Found target folder: Id='{Id}', Type='{FolderType}'", sub_folder.Id, folder_type);
							return sub_folder;
					}

					_logger.LogInformation("Skipping folder {Id}, the folder type cannot be used for document uploads", sub_folder.Id);
					continue;
				}
			}

			return null;
		}

		/// <summary>
		/// Loads every child of the workspace into a list before filtering it down to Tab
		/// instances. The first tab whose name matches wins. Folders with the matching name are
		/// ignored.
		/// </summary>
		private async Task<IShortcut?> FindTabByNameInWorkspaceAsync(Workspace workspace, string tab_name)
		{
			PaginationOptions pagination_options = new PaginationOptions
			{
				Limit = 100,
				Offset = 0,
				IncludeTotal = true
			};

			var paginated_collection = _client.GetWorkspaceSubfoldersAsync(workspace.Id, pagination_options);
			var children = await paginated_collection.ToListAsync().ConfigureAwait(false);
			var tabs = children.OfType<Tab>().ToArray();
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
		/// Asks the server which operations are allowed on the workspace before creating anything.
		/// If AddFolders is false, no create call is made and a permission message is returned. The
		/// created folder's Data is returned as-is.
		/// </summary>
		private async Task<(IShortcut? folder, string err_msg)> CreateFolderInWorkspace(Workspace workspace, string folder_name)
		{
			var operations_result = await _client.GetWorkspaceOperationsAsync(workspace.Id).ConfigureAwait(false);
			var operations = operations_result.Data;

			if (operations.AddFolders)
			{
				_logger.LogInformation("Adding missing sub folder {Name} to workspace id '{WorkspaceId}'", folder_name, workspace.Id);
				var create_folder_result = await _client.CreateFolderAsync(workspace, new UploadFolder { Name = folder_name }).ConfigureAwait(false);
				return (create_folder_result.Data, null);
			}
			else
			{
				_logger.LogWarning("Unable to add sub folder '{Name}', user does not have sufficient permissions", folder_name);
				return (null, $"Unable to add sub folder '{folder_name}', user does not have sufficient permissions");
			}
		}

		/// <summary>
		/// Tab creation is controlled by the same AddFolders flag as folder creation.
		/// </summary>
		private async Task<(Tab? tab, string err_msg)> CreateTabInWorkspace(Workspace workspace, string tab_name)
		{
			var operations_result = await _client.GetWorkspaceOperationsAsync(workspace.Id).ConfigureAwait(false);
			var operations = operations_result.Data;

			if (operations.AddFolders)
			{
				_logger.LogInformation("Adding missing tab {Name} to workspace id '{WorkspaceId}'", tab_name, workspace.Id);
				var create_folder_result = await _client.CreateTabAsync(workspace, new TabCreateRequest { Name = tab_name }).ConfigureAwait(false);
				return (create_folder_result.Data, null);
			}
			else
			{
				_logger.LogWarning("Unable to add tab '{Name}', user does not have sufficient permissions", tab_name);
				return (null, $"Unable to add tab '{tab_name}', user does not have sufficient permissions");
			}
		}

		/// <summary>
		/// Serves both Folder and Tab containers. It checks the operations allowed on that id and
		/// creates the new folder under it.
		/// </summary>
		private async Task<(IShortcut? folder, string err_msg)> CreateSubFolderInFolder(IShortcut folder, string folder_name)
		{
			var operations_result = await _client.GetFolderOperationsAsync(folder.Id).ConfigureAwait(false);
			var operations = operations_result.Data;

			if (operations.AddFolders)
			{
				_logger.LogInformation("Adding missing sub folder '{Name}' to folder id '{FolderId}'", folder_name, folder.Id);
				var create_folder_result = await _client.CreateFolderAsync(folder.Id, new UploadFolder { Name = folder_name }).ConfigureAwait(false);
				return (create_folder_result.Data, null);
			}
			else
			{
				_logger.LogWarning("Unable to add sub folder '{Name}', user does not have sufficient permissions", folder_name);
				return (null, "Unable to add sub folder '" + folder_name + "', user does not have sufficient permissions");
			}
		}

		/// <summary>
		/// Keys 1–20, 29 and 30 are set as strings, and keys 25–28 are converted to nullable
		/// booleans. Any other key, including 21–24, throws. Dictionary keys are unique, so each
		/// field is set at most once.
		/// </summary>
		private static void SetWorkspaceCustomProperties(WorkspacesQueryParams search_params, IReadOnlyDictionary<int, string> custom_properties)
		{
			foreach (var kvp in custom_properties)
			{
				switch (kvp.Key)
				{
					case 1:
						search_params.Custom1 = kvp.Value;
						break;
					case 2:
						search_params.Custom2 = kvp.Value;
						break;
					case 3:
						search_params.Custom3 = kvp.Value;
						break;
					case 4:
						search_params.Custom4 = kvp.Value;
						break;
					case 5:
						search_params.Custom5 = kvp.Value;
						break;
					case 6:
						search_params.Custom6 = kvp.Value;
						break;
					case 7:
						search_params.Custom7 = kvp.Value;
						break;
					case 8:
						search_params.Custom8 = kvp.Value;
						break;
					case 9:
						search_params.Custom9 = kvp.Value;
						break;
					case 10:
						search_params.Custom10 = kvp.Value;
						break;
					case 11:
						search_params.Custom11 = kvp.Value;
						break;
					case 12:
						search_params.Custom12 = kvp.Value;
						break;
					case 13:
						search_params.Custom13 = kvp.Value;
						break;
					case 14:
						search_params.Custom14 = kvp.Value;
						break;
					case 15:
						search_params.Custom15 = kvp.Value;
						break;
					case 16:
						search_params.Custom16 = kvp.Value;
						break;
					case 17:
						search_params.Custom17 = kvp.Value;
						break;
					case 18:
						search_params.Custom18 = kvp.Value;
						break;
					case 19:
						search_params.Custom19 = kvp.Value;
						break;
					case 20:
						search_params.Custom20 = kvp.Value;
						break;
					case 25:
						search_params.Custom25 = ToNullableBoolean(kvp.Value);
						break;
					case 26:
						search_params.Custom26 = ToNullableBoolean(kvp.Value);
						break;
					case 27:
						search_params.Custom27 = ToNullableBoolean(kvp.Value);
						break;
					case 28:
						search_params.Custom28 = ToNullableBoolean(kvp.Value);
						break;
					case 29:
						search_params.Custom29 = kvp.Value;
						break;
					case 30:
						search_params.Custom30 = kvp.Value;
						break;
					default:
						throw new Exception($"Custom property {kvp.Key} is not supported");
				}
			}
		}

		/// <summary>
		/// Only the exact lowercase strings are recognised: "true" gives true and "false" gives
		/// false. Anything else, such as "True", "yes" or a null input, falls to the discard and
		/// gives null.
		/// </summary>
		internal static bool? ToNullableBoolean(string input)
		{
			return input switch
			{
				"true" => true,
				"false" => false,
				_ => null
			};
		}
	}
}
