/*
 * Adapts an Outlook mailbox client to a browse window: the presenter attaches itself, then asks
 * this class for the starting path, child folders, search results, search scope and context menus,
 * and each client result is turned into viewer items. Client calls pass through
 * ThrowIfFailedOrCancelled, so failures and cancellations become exceptions; the fetch methods
 * catch them, report them through LogException and return an empty or root-only list instead of
 * rethrowing. The Back/Forward/Refresh menu is cached and rebuilt whenever the presenter reports a
 * change in navigation permission, and creating a folder from the menu refreshes the presenter
 * afterwards.
 */
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Graph = Microsoft.Graph;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI
{
    public class OutlookFolderWindowMediator : IBrowseWindowBaseMediator, IBrowseWindowSearchMediator
    {
        private readonly IContext _context;
        private OutlookMailboxClient Client { get; }

        /// <summary>
        /// One icon dictionary is shared by every instance, and the OutlookIcons constructor
        /// freezes its images.
        /// </summary>
        public static readonly OutlookIcons OUTLOOK_ICONS = new OutlookIcons();
        public static ImageSource OutlookUserIcon => (ImageSource)OUTLOOK_ICONS["OutlookUser"];

        public string WindowTitle { get; } = "Microsoft Office365 Outlook Folder Browse Window";

        public IBrowseWindowPresenter Parent { get; private set; }

        /// <summary>
        /// Built from the constructor arguments; ViewerItemFromOutlookEntity checks it for FOLDER
        /// to decide whether folder items can be selected.
        /// </summary>
        public IBrowseObjectDefinitions PermittedSelection { get; }

        /// <summary>
        /// These flags are set by UpdateBackPermitted and UpdateForwardPermitted and decide whether
        /// Back and Forward appear in the cached menu; both start false.
        /// </summary>
        private bool _backPermitted;
        private bool _forwardPermitted;

        /// <summary>
        /// Stays null until the ViewerContextItems getter first reads it or an Update method
        /// rebuilds it.
        /// </summary>
        private List<IViewerContextMenuViewModel> _viewerContextItems;

        public OutlookFolderWindowMediator(IContext context, OutlookMailboxClient client, params BrowseObjectDefinition[] args)
        {
            _context = context;
            Client = client;

            PermittedSelection = new BrowseTypes(args);
        }

        /// <summary>
        /// Menu commands bind to the parent's navigation methods when they are built, so the parent
        /// must be attached before any menu is built or navigation permission changes.
        /// </summary>
        public void AttachParent(IBrowseWindowPresenter parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Builds the breadcrumb path, which always starts with a non-selectable mailbox root. When
        /// a folder id is supplied, the folder's ancestors and the folder itself follow in the
        /// order the client returns them. If the lookup fails, the error is logged and only the
        /// root is returned.
        /// </summary>
        public async Task<List<IViewerItem>> GotoRootFolderAsync(string root_folder_id = null, CancellationToken cancellation_token = default)
        {
            var viewer_items = new List<IViewerItem>() { new OutlookViewerItemRoot(BrowseTypes.MAILBOX) { CanSelect = false } };

            try
            {
                if (root_folder_id != null)
                {
                    // root_folder_id is a serialised folder setting rather than a bare id; only
                    // the Id of the deserialised folder is sent to the client.
                    var serialiser = new MailFolderIdentitySettingSerialiser();
                    var folder = serialiser.Deserialise(root_folder_id);

                    var client_result = await Client.GetMailboxFolderAncestorsAndSelfAsync(folder.Id, cancellation_token).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(client_result);

                    foreach (var item in client_result.Value)
                    {
                        viewer_items.Add(ViewerItemFromOutlookEntity(item));
                    }
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }

            return viewer_items;
        }

        public async Task<List<IViewerItem>> GetDataAsync(IViewerItem browse_item, CancellationToken cancellation_token = default)
        {
            // Stays null for item types other than root and folder, and when the client returns a
            // null Value; the return statement turns null into an empty list.
            List<IViewerItem> viewer_items = null;
            try
            {
                switch (browse_item)
                {
                    case OutlookViewerItemRoot _:
                        {
                            // The root has no folder id, so no parent is passed and the client's
                            // default applies.
                            var client_result = await Client.GetMailboxFoldersAsync(cancellation_token: cancellation_token).ConfigureAwait(false);
                            ThrowIfFailedOrCancelled(client_result);
                            viewer_items = client_result.Value?.Select(ViewerItemFromOutlookEntity).ToList();
                            break;
                        }
                    case OutlookViewerItemFolder folder:
                        {
                            var client_result = await Client.GetMailboxFoldersAsync(folder.Id, cancellation_token).ConfigureAwait(false);
                            ThrowIfFailedOrCancelled(client_result);
                            viewer_items = client_result.Value?.Select(ViewerItemFromOutlookEntity).ToList();
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }

            return viewer_items ?? new List<IViewerItem>();
        }
        /// <summary>
        /// Cancellation is checked first, so a cancelled result becomes OperationCanceledException
        /// even if it also reports failure. Any other failure becomes a plain Exception carrying
        /// the client's message.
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
        /// Cancellations are logged only at debug level and return quietly. Every other exception
        /// is logged as a warning and then shown in a modal error box.
        /// </summary>
        public void LogException(Exception ex)
        {
            if (ex is OperationCanceledException)
            {
                _context.Logger.LogDebug(ex, ex.ToString());
                return;
            }

            // Will attempt to unwrap traditional exceptions, but still present Task/Async/AggregateExceptions.
            if (ex is AggregateException aex)
            {
                // Flatten collapses nested aggregates, and InnerException is the first inner
                // exception, so only that one is logged and shown when several are present.
                ex = aex.Flatten().InnerException;
            }

            _context.Logger.LogWarning(ex, ex.ToString());
            MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public IViewerItem ViewerItemFromOutlookEntity(Graph.MailFolder folder)
        {
            // CanSelect is true only when FOLDER is one of the permitted selection types.
            return new OutlookViewerItemFolder(folder) { CanSelect = PermittedSelection.Contains(BrowseTypes.FOLDER) };
        }

        /// <summary>
        /// The parameterless overload uses the current navigation flags, while the other overload
        /// defaults to including both entries. Entries are always added in the order Back, Forward,
        /// Refresh.
        /// </summary>
        private List<IViewerContextMenuViewModel> MakeViewerContextMenu() { return MakeViewerContextMenu(_backPermitted, _forwardPermitted); }
        private List<IViewerContextMenuViewModel> MakeViewerContextMenu(bool with_back = true, bool with_forward = true)
        {
            var viewer_items = new List<IViewerContextMenuViewModel>();
            if (with_back)
            {
                viewer_items.Add(new OutlookViewerContextMenuViewModel
                {
                    Name = "Back",
                    ItemCommand = new DelegateCommand(Parent.NavigateBack),
                });
            }

            if (with_forward)
            {
                viewer_items.Add(new OutlookViewerContextMenuViewModel
                {
                    Name = "Forward",
                    ItemCommand = new DelegateCommand(Parent.NavigateForward),
                });
            }

            viewer_items.Add(new OutlookViewerContextMenuViewModel
            {
                Name = "Refresh",
                ItemCommand = new DelegateCommand(Parent.NavigateRefresh),
            });

            return viewer_items;
        }

        /// <summary>
        /// The menu is built lazily on first read, using whatever flags are set at that moment; the
        /// Update methods replace it afterwards.
        /// </summary>
        private List<IViewerContextMenuViewModel> ViewerContextItems => _viewerContextItems ?? (_viewerContextItems = MakeViewerContextMenu());

        public List<IViewerContextMenuViewModel> GetViewerContextMenu(IViewerItem browse_item)
        {
            // Copying the cached list keeps the per-item "Create new folder" entry out of the
            // cache shared by later calls.
            var viewer_items = new List<IViewerContextMenuViewModel>(ViewerContextItems);

            // Folder creation is offered only on folder and root containers.
            if (browse_item.ContainerType == ContainerTypes.Folder || browse_item.ContainerType == ContainerTypes.Root)
            {
                viewer_items.Add(new OutlookViewerContextMenuViewModel
                {
                    Name = "Create new folder",
                    ItemCommand = new AsyncDelegateCommand(async () => await CreateFolderAsync(browse_item).ConfigureAwait(false)),
                });
            }

            return viewer_items;
        }

        public List<IViewerContextMenuViewModel> GetViewerItemContextMenu(IViewerItem browse_item)
        {
            // Individual items get no context menu entries.
            return new List<IViewerContextMenuViewModel>();
        }

        public void UpdateBackPermitted(bool permitted)
        {
            _backPermitted = permitted;
            // The menu is rebuilt eagerly here, which reads Parent.
            _viewerContextItems = MakeViewerContextMenu();
        }
        public void UpdateForwardPermitted(bool permitted)
        {
            _forwardPermitted = permitted;
            _viewerContextItems = MakeViewerContextMenu();
        }

        /// <summary>
        /// Returns true only when the user confirms the name dialog and the client creates the
        /// folder. A dismissed dialog returns false quietly, and a failure is logged and also
        /// returns false.
        /// </summary>
        private async Task<bool> CreateFolderAsync(IViewerItem parent_item)
        {
            try
            {
                var form_tools = _context.GetService<IFormTools>();
                var result = form_tools.ShowInputBoxDialog("New folder name", "", out var folder_name, "Enter a folder name", _context.OwnerWindowHandle);

                if (result == ActionResult.OK)
                {
                    string parent_id = null;
                    // A folder item supplies its Graph folder id; the root supplies its own Id,
                    // which is the mailbox definition's id as text.
                    if (parent_item is OutlookViewerItemFolder f)
                    {
                        parent_id = f.Id;
                    }
                    else
                    {
                        parent_id = parent_item.Id;
                    }

                    // No cancellation token is passed, so creation cannot be cancelled from here.
                    var client_result = await Client.CreateMailboxFolderAsync(folder_name, parent_id).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(client_result);

                    // Refreshing the presenter reloads the view so that the new folder appears.
                    Parent.NavigateRefresh();

                    return true;
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }

            return false;
        }

        public async Task<List<IViewerItem>> SearchAsync(IViewerItem browse_item, CancellationToken cancellation_token = default)
        {
            List<IViewerItem> viewer_items = null;

            try
            {
                // Only items whose BaseObject is an ISearch are searched; any other item yields an
                // empty list.
                if (browse_item.BaseObject is ISearch search_params)
                {
                    // If there is no FOLDER entry, search_context stays null and the search runs
                    // with a null context id.
                    search_params.SearchContexts.TryGetValue(BrowseTypes.FOLDER, out var search_context);

                    var context_id = search_context?.ContextId;

                    var client_result = await Client.SearchMailboxFoldersAsync(search_params.SearchTerm, context_id, cancellation_token).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(client_result);
                    viewer_items = client_result.Value?.Select(x => ViewerItemFromOutlookEntity(x)).ToList();
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }

            return viewer_items ?? Enumerable.Empty<IViewerItem>().ToList();
        }

        /// <summary>
        /// Maps a search context to a scope. A MAILBOX or FOLDER context with a non-empty id
        /// becomes FOLDER; for example, MAILBOX with an id gives FOLDER, while MAILBOX with an
        /// empty id stays MAILBOX. The result is completed synchronously.
        /// </summary>
        public Task<IBrowseObjectDefinitions> GetSearchScopeAsync(ISearchContext browse_item, CancellationToken cancellation_token = default)
        {
            var context = browse_item.Context;
            if (!string.IsNullOrEmpty(browse_item.ContextId))
            {
                if (browse_item.Context == BrowseTypes.MAILBOX)
                {
                    context = BrowseTypes.FOLDER;
                }
                else if (browse_item.Context == BrowseTypes.FOLDER)
                {
                    context = BrowseTypes.FOLDER;
                }
            }
            return Task.FromResult<IBrowseObjectDefinitions>(new BrowseTypes(context));
        }
    }
}
