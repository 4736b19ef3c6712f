/*
 * Supplies the browse window with the folders and files of one Azure Blob Storage container,
 * starting at a fixed root folder. GotoRootFolderAsync returns that root as a single folder item.
 * Each time the window asks for a folder's contents, GetDataAsync lists one level beneath it
 * through GetBlobsByHierarchyAsync. Folders come back as non-selectable BlobFolderViewerItem
 * entries whose Id is the service prefix, so expanding one feeds that prefix back into the same
 * listing. Blobs come back as selectable BlobFileViewerItem entries that carry the BlobItem.
 * Context menus are empty, and back and forward updates are ignored.
 */
using PriraTor.Connectors.AzureBlobStorage.Actions;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

using Azure;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;

using Microsoft.Extensions.Logging;
using System.Threading;

namespace PriraTor.Connectors.AzureBlobStorage.UI.Wpf.BrowseWindow;

internal class BrowseWindowPresenter : IBrowseWindowBaseMediator
{
    private readonly ILogger _logger;

    private readonly BlobContainerClient _containerClient;

    private readonly BlobName _rootFolder;

    /// <summary>
    /// Shared tags that tell file entries from folder entries; they are static because they never
    /// vary per presenter.
    /// </summary>
    private static readonly BrowseObjectDefinition FileDefinition = new(0, "File");

    private static readonly BrowseObjectDefinition FolderDefinition = new(1, "Folder");

    public BrowseWindowPresenter(ILogger logger, BlobContainerClient container_client, BlobName root_folder)
    {
        _logger = logger;
        _containerClient = container_client;
        _rootFolder = root_folder;
    }

    /// <summary>
    /// Set by AttachParent after construction, and null until then.
    /// </summary>
    public IBrowseWindowPresenter Parent { get; private set; }

    public string WindowTitle => "Select File to Import";

    public void AttachParent(IBrowseWindowPresenter parent)
    {
        Parent = parent;
    }

    public Task<List<IViewerItem>> GotoRootFolderAsync(string root_folder_id, CancellationToken cancellation_token = default)
    {
        // root_folder_id is unused, but is passed in as the BrowseFolder property table could potentially
        // have multiple root folders. In this case we only have 1 root folder.
        List<IViewerItem> items = [
            new BlobFolderViewerItem
            {
                // The root's Id is the root folder text, which GetDataAsync casts back to BlobName
                // when the window expands the root.
                Id = (string)_rootFolder,
                BaseObject = null,
                CanSelect = false,
                ContainerType = ContainerTypes.Folder,
                Icon = null,
                Name = _rootFolder.LastDirectoryPart(),
                Properties = null,
                Tag = FolderDefinition
            }
        ];

        return Task.FromResult(items);
    }

    public async Task<List<IViewerItem>> GetDataAsync(IViewerItem browse_item, CancellationToken cancellation_token = default)
    {
        // Only folder items can be expanded; a file item or any other item type yields an empty
        // list.
        if (browse_item is BlobFolderViewerItem blob_folder_viewer_item)
        {
            BlobName directory = (BlobName)blob_folder_viewer_item.Id;
            List<IViewerItem> items = await GetDirectoryChildrenAsync(directory, cancellation_token);
            return items;
        }
        return [];
    }

    private async Task<List<IViewerItem>> GetDirectoryChildrenAsync(BlobName directory, CancellationToken cancellation_token = default)
    {
        // A prefix with a leading separator would not match blob names, and one without a trailing
        // separator would also match sibling names. So "/invoices" becomes "invoices/", which
        // excludes "invoices2/a.pdf". An empty prefix stays empty so that the container's top
        // level is listed.
        BlobName prefix = directory.TrimLeadingDirectorySeparator();
        if (!prefix.IsEmpty)
        {
            prefix = prefix.EnsureTerminatingDirectorySeparator();
        }

        // With '/' as the delimiter, the service returns blobs directly under the prefix and
        // collapses deeper ones into one prefix entry per subfolder, so each call lists a single
        // level. No traits or states are requested.
        AsyncPageable<BlobHierarchyItem> hierarchy_items = _containerClient.GetBlobsByHierarchyAsync(BlobTraits.None, BlobStates.None, '/'.ToString(), (string)prefix, cancellation_token);

        List<IViewerItem> children = [];

        await foreach (BlobHierarchyItem hierarchy_item in hierarchy_items)
        {
            // The item should always be a prefix (i.e. folder) or a blob (i.e. file).
            // The other condition should never happen since we are not selecting any properties.

            if (hierarchy_item.IsPrefix)
            {
                BlobName blob_name = new(hierarchy_item.Prefix);
                string name = blob_name.LastDirectoryPart();

                children.Add(
                    new BlobFolderViewerItem
                    {
                        Id = hierarchy_item.Prefix,
                        BaseObject = null,
                        CanSelect = false,
                        ContainerType = ContainerTypes.Folder,
                        Icon = null,
                        Name = name,
                        Properties = null,
                        Tag = FolderDefinition
                    }
                );
            }
            else if (hierarchy_item.IsBlob)
            {
                // Files keep the full blob name as Id and the BlobItem as BaseObject. Only file
                // entries are marked selectable here.
                BlobItem blob_item = hierarchy_item.Blob;

                BlobName blob_name = new(blob_item.Name);
                string name = blob_name.LastPart();

                children.Add(
                    new BlobFileViewerItem
                    {
                        Id = blob_item.Name,
                        BaseObject = blob_item,
                        CanSelect = true,
                        ContainerType = ContainerTypes.None,
                        Icon = null,
                        Name = name,
                        Properties = null,
                        Tag = FileDefinition
                    }
                );
            }
        }

        return children;
    }

    /// <summary>
    /// Logs the given exception at error level with its full text.
    /// </summary>
    public void LogException(Exception ex)
    {
        _logger.LogError(ex, "{ExceptionString}", ex);
    }

    /// <summary>
    /// No context menus are offered for the viewer or for its items.
    /// </summary>
    public List<IViewerContextMenuViewModel> GetViewerContextMenu(IViewerItem browse_item)
    {
        return [];
    }

    public List<IViewerContextMenuViewModel> GetViewerItemContextMenu(IViewerItem browse_item)
    {
        return [];
    }

    /// <summary>
    /// Changes in back and forward availability are accepted and ignored.
    /// </summary>
    public void UpdateBackPermitted(bool permitted)
    {
        return;
    }

    public void UpdateForwardPermitted(bool permitted)
    {
        return;
    }
}
