/*
 * Connects a NetDocuments client to a browse window. It supplies three fixed root nodes, loads the
 * children of whichever node the user opens, and rebuilds the chain of ancestors above a starting
 * folder. Each API model becomes a viewer item whose CanSelect depends on the permitted selection
 * types. The loading methods pass every client result through ThrowIfFailedOrCancelled, so a
 * failed or cancelled call becomes an exception that the same method catches and hands to
 * LogException; the caller then receives whatever list had been built up to that point. The
 * context menu binds to Parent, so AttachParent must run before the menu is built.
 */
using System.Runtime.ExceptionServices;
using System.Threading;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.NetDocuments.ApiClients;
using PriraTor.Connectors.NetDocuments.ApiClients.Models;
using PriraTor.Connectors.NetDocuments.Common;
using PriraTor.Integrations;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;
using CommonFunctions = PriraTor.Connectors.NetDocuments.Common.CommonFunctions;

namespace PriraTor.Connectors.NetDocuments.UI;

public class NetDocumentsBrowseWindowMediator : IBrowseWindowMultiRootMediator, IBrowseWindowBaseMediator
{
	/// <summary>
	/// Shared by every instance; the icon properties below look entries up by name and cast them to
	/// ImageSource.
	/// </summary>
	public static readonly NetDocumentsIcons NETDOCUMENTS_ICONS = new();

	private readonly ILogger _logger;
	/// <summary>
	/// Both flags start false, so until an Update method is called the cached menu holds only
	/// Refresh.
	/// </summary>
	private bool _backPermitted;
	private bool _forwardPermitted;

	/// <summary>
	/// Null until first read through ViewerContextItems; the Update methods replace it eagerly.
	/// </summary>
	private List<IViewerContextMenuViewModel>? _viewerContextItems;

	public NetDocumentsBrowseWindowMediator(
		ILogger logger,
		NetDocumentsClient client,
		params IBrowseObjectDefinition[] args)
	{
		_logger = logger;
		Client = client;
		// The allowed types set CanSelect on every item built by FromObject and also filter folder
		// contents in GetDataAsync.
		PermittedSelection = new BrowseTypes(args);
	}

	public string WindowTitle { get; } = "NetDocuments Browse Window";

	public static System.Windows.Media.ImageSource CabinetIcon =>
		(System.Windows.Media.ImageSource)NETDOCUMENTS_ICONS["Cabinet"];

	public static System.Windows.Media.ImageSource RepositoryIcon =>
		(System.Windows.Media.ImageSource)NETDOCUMENTS_ICONS["Repository"];

	public static System.Windows.Media.ImageSource WorkspaceIcon =>
		(System.Windows.Media.ImageSource)NETDOCUMENTS_ICONS["Workspace"];

	internal NetDocumentsClient Client { get; }

	public IBrowseWindowPresenter? Parent { get; private set; }

	public BrowseObjectDefinitions PermittedSelection { get; }

	public void AttachParent(IBrowseWindowPresenter parent)
		=> Parent = parent;

	/// <summary>
	/// Builds the navigation path to root_folder_id by inserting each item at index 0, giving root
	/// node, repository, cabinet, then containers down to the target. An empty id yields only the
	/// root node. On an exception the partial list is returned without the root node.
	/// </summary>
	public async Task<List<IViewerItem>> GotoRootFolderAsync(
		string root_folder_id,
		CancellationToken cancellation_token = default)
	{
		var items = new List<IViewerItem>();

		try
		{
			if (!string.IsNullOrEmpty(root_folder_id))
			{
				// Membership is fetched once here and later used to resolve the cabinet and
				// repository objects by id.
				var membership_result = await Client.UserMembershipAsync(cancellationToken: cancellation_token)
					.ConfigureAwait(false);
				ThrowIfFailedOrCancelled(membership_result);

				if (CommonFunctions.IsFolderIdOrEnvId(root_folder_id))
				{
					var cabinet_location = default(Principal?);
					var repository_location = default(Principal?);

					// Each pass fetches the current container, prepends it, and moves to its first
					// listed ancestor if that ancestor is a folder or workspace. Example: folder F
					// in workspace W in cabinet C. Pass one prepends F and moves to W. Pass two
					// prepends W, finds C as the first ancestor, and stops. The cabinet and
					// repository are then prepended, giving [R, C, W, F].
					while (true)
					{
						var document_result = await Client.ContainerGetInfoAsync(root_folder_id,
							null,
							cancellationToken: cancellation_token).ConfigureAwait(false);
						ThrowIfFailedOrCancelled(document_result);

						var document_item = FromObject(document_result.Value!);
						items.Insert(0, document_item);

						var document_ancestors_container = document_result?.Value?.Ancestors?.FirstOrDefault();

						switch (document_ancestors_container?.Type)
						{
							case BasicContainerInformation.TypeEnum.Folder:
							case BasicContainerInformation.TypeEnum.Workspace:
								root_folder_id = document_ancestors_container?.Id!;
								break;
							default:
								root_folder_id = null!;
								break;
						}

						// The walk continues only when an ancestor id was taken and the ancestor
						// list is non-empty; otherwise the locations of the last fetched container
						// identify its cabinet and repository.
						if (root_folder_id is not null &&
							document_result?.Value?.Ancestors?.Any() == true)
							continue;

						cabinet_location = document_result?.Value?.Locations?.Cabinets?.FirstOrDefault();
						// Membership cabinets are grouped, so they are flattened before matching
						// on the location Guid.
						var cabinet_item = (NetDocumentsViewerItemCabinet)FromObject(
							membership_result.Value?.Cabinets?.SelectMany(x => x.Value).FirstOrDefault(x =>
								x.Id == cabinet_location!.Guid)!)!;
						items.Insert(0, cabinet_item);

						repository_location = document_result?.Value?.Locations?.Repositories?.FirstOrDefault();
						var repository_item = (NetDocumentsViewerItemRepository)FromObject(
							membership_result.Value?.Repositories?.FirstOrDefault(x =>
								x.Id == repository_location!.Guid)!)!;
						items.Insert(0, repository_item);

						break;
					}
				}
				else
				{
					// The result is not passed to ThrowIfFailedOrCancelled, because a failure here
					// selects the repository branch below rather than aborting.
					var repository_result = await Client.CabinetInfoGetAsync(root_folder_id,
							cancellationToken: cancellation_token)
						.ConfigureAwait(false);

					// If root_folder_id is not the id of a Cabinet, then it is presumed to be a Repository.
					if (repository_result.Success)
					{
						var cabinet_item = (NetDocumentsViewerItemCabinet)FromObject(repository_result.Value!)!;
						items.Insert(0, cabinet_item);

						// The cabinet's RepositoryId picks its repository out of the membership,
						// so the path reads repository, then cabinet.
						var institution_item =
							(NetDocumentsViewerItemRepository)FromObject(
								membership_result.Value?.Repositories?
									.Where(x => x.Id == repository_result.Value?.RepositoryId)
									.FirstOrDefault()!)!;
						items.Insert(0, institution_item);
					}
					else
					{
						var repository_item =
							(NetDocumentsViewerItemRepository)FromObject(membership_result.Value?.Repositories?
								.Where(x => x.Id == root_folder_id)
								.FirstOrDefault()!)!;
						items.Insert(0, repository_item);
					}
				}
			}

			// Prepended last so it ends up first; its ROOT_REPOSITORIES tag makes the path start
			// from the repositories root.
			var empty_item = new NetDocumentsViewerItemRoot(BrowseTypes.ROOT_REPOSITORIES);
			items.Insert(0, empty_item);
		}
		catch (Exception ex)
		{
			LogException(ex);
		}

		return items;
	}

	/// <summary>
	/// Dispatches on the runtime type of the opened node. A null node, an unmatched type, or an
	/// unmatched root tag leaves items null, which becomes an empty list on return.
	/// </summary>
	public async Task<List<IViewerItem>> GetDataAsync(
		IViewerItem? browse_item,
		CancellationToken cancellation_token = default)
	{
		var items = default(List<IViewerItem>);

		try
		{
			switch (browse_item)
			{
				case NetDocumentsViewerItemRoot root:
					if (root.Tag == BrowseTypes.ROOT_CABINETS || root.Tag == BrowseTypes.ROOT_REPOSITORIES)
					{
						// The cabinets root and the repositories root share this single membership
						// call.
						var membership_result = await Client.UserMembershipAsync(cancellationToken: cancellation_token)
							.ConfigureAwait(false);
						ThrowIfFailedOrCancelled(membership_result);

						if (root.Tag == BrowseTypes.ROOT_CABINETS)
						{
							items = membership_result.Value!.Cabinets!
								.SelectMany(x => x.Value)
								.Select(FromObject)
								.ToList();
						}
						else if (root.Tag == BrowseTypes.ROOT_REPOSITORIES)
						{
							items = membership_result.Value!.Repositories!.Select(FromObject).ToList();
						}
					}
					else if (root.Tag == BrowseTypes.ROOT_RECENT_WORKSPACES)
					{
						// Recent workspaces are requested for the user's primary cabinet, so that
						// cabinet is fetched first.
						var cabinet_result =
							await Client.UserGetPrimaryCabinetAsync(cancellation_token).ConfigureAwait(false);
						ThrowIfFailedOrCancelled(cabinet_result);

						var content_conf = Client
							.UserRecentWorkspacesGetAsync(cabinet_result.Value!.CabinetGuid!,
								pageSize: default,
								all: default,
								archiving: default,
								mode: default,
								choices: default,
								cancellationToken: cancellation_token)
							.ConfigureAwait(false);

						// Results arrive as a stream of pages; each page is checked and appended
						// in arrival order.
						await foreach (var result in content_conf)
						{
							ThrowIfFailedOrCancelled(result);

							// The list is created only when a page arrives, so zero pages still
							// ends as an empty list.
							items ??= [];
							items.AddRange(result.Value!.Select(FromObject));
						}
					}

					break;

				case NetDocumentsViewerItemRepository repository_item:
					// Only a RepositoryInformation model carries its cabinets. A repository backed
					// by BasicContainerInformation yields no children here.
					switch (repository_item.BaseObject)
					{
						case BasicContainerInformation:
							break;
						case RepositoryInformation:
							{
								var repository_information = (RepositoryInformation)repository_item.BaseObject;

								items = repository_information
									.Cabinets
									.Select(FromObject)
									.ToList();
								break;
							}
					}

					break;

				case NetDocumentsViewerItemCabinet cabinet_item:
					{
						var cabinet_id = default(string?);

						// The id comes from whichever model backs the cabinet item; both models
						// expose it as Id.
						switch (cabinet_item.BaseObject)
						{
							case BasicContainerInformation:
								cabinet_id = ((BasicContainerInformation)cabinet_item.BaseObject).Id!;
								break;
							case CabinetInformation:
								cabinet_id = ((CabinetInformation)cabinet_item.BaseObject).Id!;
								break;
						}

						// Workspaces are listed first, and top-level folders are appended after
						// them.
						var cabinet_workspaces_result = await Client.CabinetWorkspacesGetAsync(cabinet_id!,
							cancellationToken: cancellation_token).ConfigureAwait(false);
						ThrowIfFailedOrCancelled(cabinet_workspaces_result);

						// Left null when there are no workspaces, so the page loop below creates
						// the list.
						if (cabinet_workspaces_result.Value!.Any())
						{
							items = cabinet_workspaces_result.Value!.Select(FromObject).ToList();
						}

						var content_conf = Client.CabinetTopLevelFolderGetAsync(
							cabinet_id!,
							pageSize: default,
							unknownArchiving: default,
							unknown: default,
							archiving: default,
							all: default,
							sortFavoritesFirst: default,
							mode: default,
							choices: default,
							favoritesOnly: default,
							cancellationToken: cancellation_token).ConfigureAwait(false);

						await foreach (var result in content_conf)
						{
							ThrowIfFailedOrCancelled(result);

							items ??= [];
							items.AddRange(result.Value!.Select(FromObject));
						}

						break;
					}

				case NetDocumentsViewerItemWorkspace workspace_item:
					{
						var folder_id = default(string?);

						// The id source varies by model: Id for a basic container, and EnvId for
						// document versions, document models and sections.
						switch (workspace_item.BaseObject)
						{
							case BasicContainerInformation:
								folder_id = ((BasicContainerInformation)workspace_item.BaseObject).Id!;
								break;
							case DocumentVersion:
								folder_id = ((DocumentVersion)workspace_item.BaseObject).EnvId!;
								break;
							case DocumentModel:
								folder_id = ((DocumentModel)workspace_item.BaseObject).EnvId!;
								break;
							case Section:
								folder_id = ((Section)workspace_item.BaseObject).EnvId!;
								break;
						}

						var summary_result = await Client
							.ContainerGetSummaryAsync(folder_id!, cancellationToken: cancellation_token);
						ThrowIfFailedOrCancelled(summary_result);

						// The summary is a nested collection and is flattened. Sections of an
						// unhandled item type map to null and are dropped.
						items = summary_result.Value!
							.SelectMany(x => x)
							.Select(FromObject)
							.Where(x => x is not null)
							.ToList();
						break;
					}

				case NetDocumentsViewerItemFolder folder_item:
					{
						var folder_id = default(string?);

						// Unlike the workspace case, a DocumentVersion supplies Id and a
						// DocumentModel supplies DocId here.
						switch (folder_item.BaseObject)
						{
							case BasicContainerInformation:
								folder_id = ((BasicContainerInformation)folder_item.BaseObject).Id!;
								break;
							case DocumentVersion:
								folder_id = ((DocumentVersion)folder_item.BaseObject).Id!;
								break;
							case DocumentModel:
								folder_id = ((DocumentModel)folder_item.BaseObject).DocId!;
								break;
							case Section:
								folder_id = ((Section)folder_item.BaseObject).EnvId!;
								break;
						}

						// The server filter limits results to folder-extension items. Each page is
						// then filtered again against the permitted types through the item Tag.
						var extension = "extension eq ndfld";
						var content_conf = Client.ContainerContentsGetAsync(id: folder_id!,
							filter: extension,
							cancellationToken: cancellation_token).ConfigureAwait(false);

						await foreach (var result in content_conf)
						{
							ThrowIfFailedOrCancelled(result);

							items ??= [];
							items.AddRange(result.Value!
								.Select(FromObject)
								.Where(x => PermittedSelection.Contains(x.Tag)));
						}

						break;
					}
			}
		}
		catch (Exception ex)
		{
			LogException(ex);
		}

		return items ?? [];
	}

	/// <summary>
	/// Cancellation is checked before Success, so a cancelled result surfaces as
	/// OperationCanceledException, which LogException records at debug level without a dialog.
	/// </summary>
	private void ThrowIfFailedOrCancelled<T>(ClientResult<T> result)
	{
		if (result.Cancelled)
		{
			throw new OperationCanceledException(result.ErrorMessage);
		}

		if (!result.Success)
		{
			throw new Exception(result.ErrorMessage);
		}
	}

	/// <summary>
	/// Cancellation is logged at debug level only. Any other exception is logged as a warning and
	/// shown in a modal error box with an empty caption. An AggregateException is first flattened
	/// and replaced by its inner exception.
	/// </summary>
	public void LogException(Exception ex)
	{
		if (ex is OperationCanceledException)
		{
			_logger.LogDebug(ex, ex.ToString());
		}
		else
		{
			if (ex is AggregateException aggregateException)
			{
				ex = aggregateException.Flatten().InnerException!;
			}

			_logger.LogWarning(ex, ex.ToString());
			System.Windows.MessageBox.Show(ex.Message, "", System.Windows.MessageBoxButton.OK,
				System.Windows.MessageBoxImage.Error);
		}
	}

	/// <summary>
	/// Each FromObject overload wraps a model in the matching viewer item and sets CanSelect from
	/// PermittedSelection.
	/// </summary>
	public IViewerItem FromObject(RepositoryInformation repository_information)
	{
		return new NetDocumentsViewerItemRepository(repository_information)
		{
			CanSelect = PermittedSelection.Contains(BrowseTypes.REPOSITORY),
		};
	}

	public IViewerItem FromObject(CabinetInfo cabinet_info)
	{
		return new NetDocumentsViewerItemCabinet(cabinet_info)
		{
			CanSelect = PermittedSelection.Contains(BrowseTypes.CABINET),
		};
	}

	public IViewerItem FromObject(CabinetInformation cabinet_information)
	{
		return new NetDocumentsViewerItemCabinet(cabinet_information)
		{
			CanSelect = PermittedSelection.Contains(BrowseTypes.CABINET),
		};
	}

	/// <summary>
	/// Only folder and workspace sections become items; any other item type gives null.
	/// </summary>
	public IViewerItem? FromObject(Section section) => section.ItemType switch
	{
		Section.ItemTypeEnum.Folder => new NetDocumentsViewerItemFolder(section)
		{
			CanSelect = PermittedSelection.Contains(BrowseTypes.FOLDER),
		},
		Section.ItemTypeEnum.Workspace => new NetDocumentsViewerItemWorkspace(section)
		{
			CanSelect = PermittedSelection.Contains(BrowseTypes.WORKSPACE),
		},
		_ => null
	};

	/// <summary>
	/// The extension picks the item kind: "ndws" gives a workspace, "ndfld" a folder, and anything
	/// else, including a null extension, a document.
	/// </summary>
	public IViewerItem? FromObject(DocumentModel document_item) => document_item.Attributes!.Ext switch
	{
		"ndws" => new NetDocumentsViewerItemWorkspace(document_item)
		{
			CanSelect = PermittedSelection.Contains(BrowseTypes.WORKSPACE),
		},
		"ndfld" => new NetDocumentsViewerItemFolder(document_item)
		{
			CanSelect = PermittedSelection.Contains(BrowseTypes.FOLDER),
		},
		_ => new NetDocumentsViewerItemDocument(document_item)
		{
			CanSelect = PermittedSelection.Contains(BrowseTypes.DOCUMENT),
		},
	};

	public IViewerItem? FromObject(DocumentVersion document_item) => document_item.Extension switch
	{
		"ndws" => new NetDocumentsViewerItemWorkspace(document_item)
		{
			CanSelect = PermittedSelection.Contains(BrowseTypes.WORKSPACE),
		},
		"ndfld" => new NetDocumentsViewerItemFolder(document_item)
		{
			CanSelect = PermittedSelection.Contains(BrowseTypes.FOLDER),
		},
		_ => new NetDocumentsViewerItemDocument(document_item)
		{
			CanSelect = PermittedSelection.Contains(BrowseTypes.DOCUMENT),
		},
	};

	/// <summary>
	/// A null container makes Type null, which falls to the discard arm and returns null, as does
	/// any type not listed.
	/// </summary>
	public IViewerItem? FromObject(BasicContainerInformation? container) => container?.Type switch
	{
		BasicContainerInformation.TypeEnum.Repository => new NetDocumentsViewerItemRepository(container)
		{
			CanSelect = PermittedSelection.Contains(BrowseTypes.REPOSITORY),
		},
		BasicContainerInformation.TypeEnum.Cabinet => new NetDocumentsViewerItemCabinet(container)
		{
			CanSelect = PermittedSelection.Contains(BrowseTypes.CABINET),
		},
		BasicContainerInformation.TypeEnum.Workspace => new NetDocumentsViewerItemWorkspace(container)
		{
			CanSelect = PermittedSelection.Contains(BrowseTypes.WORKSPACE),
		},
		BasicContainerInformation.TypeEnum.Folder => new NetDocumentsViewerItemFolder(container)
		{
			CanSelect = PermittedSelection.Contains(BrowseTypes.FOLDER),
		},
		_ => null
	};

	private List<IViewerContextMenuViewModel> MakeViewerContextMenu() =>
		MakeViewerContextMenu(_backPermitted, _forwardPermitted);

	/// <summary>
	/// Back and Forward are optional; Refresh is always added last. Each command binds to Parent,
	/// so AttachParent must have been called first.
	/// </summary>
	private List<IViewerContextMenuViewModel> MakeViewerContextMenu(bool with_back = true, bool with_forward = true)
	{
		var items = new List<IViewerContextMenuViewModel>();

		if (with_back)
		{
			items.Add(new NetDocumentsViewerContextMenuViewModel
			{
				Name = "Back",
				ItemCommand = new DelegateCommand(Parent!.NavigateBack),
			});
		}

		if (with_forward)
		{
			items.Add(new NetDocumentsViewerContextMenuViewModel
			{
				Name = "Forward",
				ItemCommand = new DelegateCommand(Parent!.NavigateForward),
			});
		}

		items.Add(new NetDocumentsViewerContextMenuViewModel
		{
			Name = "Refresh",
			ItemCommand = new DelegateCommand(Parent!.NavigateRefresh),
		});

		return items;
	}

	/// <summary>
	/// Built lazily on first read from the current back and forward flags.
	/// </summary>
	private List<IViewerContextMenuViewModel> ViewerContextItems
		=> _viewerContextItems ??= MakeViewerContextMenu();

	public List<IViewerContextMenuViewModel> GetViewerContextMenu(IViewerItem browse_item)
	{
		// Returns a copy so callers cannot change the cached list. The item argument does not
		// affect the result.
		return [.. ViewerContextItems];
	}

	public List<IViewerContextMenuViewModel> GetViewerItemContextMenu(IViewerItem browse_item)
	{
		// Individual items get no context menu entries.
		return [];
	}

	/// <summary>
	/// Rebuilds the menu immediately, which dereferences Parent.
	/// </summary>
	public void UpdateBackPermitted(bool permitted)
	{
		_backPermitted = permitted;
		_viewerContextItems = MakeViewerContextMenu();
	}

	public void UpdateForwardPermitted(bool permitted)
	{
		_forwardPermitted = permitted;
		_viewerContextItems = MakeViewerContextMenu();
	}

	/// <summary>
	/// Deleting is not supported, so the result is always false; renaming below is the same.
	/// </summary>
	public Task<bool> DeleteObjectAsync(IViewerItem item)
	{
		return Task.FromResult(false);
	}

	public Task<bool> RenameObjectAsync(IViewerItem item)
	{
		return Task.FromResult(false);
	}

	/// <summary>
	/// Returns three fixed root nodes in this order without calling the client. Their contents load
	/// later when GetDataAsync is given each root tag.
	/// </summary>
	public Task<List<IViewerItem>> GetRootsAsync(CancellationToken cancellation_token = default)
	{
		var roots = new List<IViewerItem>
		{
			new NetDocumentsViewerItemRoot(BrowseTypes.ROOT_CABINETS),
			new NetDocumentsViewerItemRoot(BrowseTypes.ROOT_RECENT_WORKSPACES),
			new NetDocumentsViewerItemRoot(BrowseTypes.ROOT_REPOSITORIES),
		};

		return Task.FromResult(roots);
	}
}
