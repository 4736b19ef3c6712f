/*
 * Connects the shared browse window to an Altus ECM client. It fetches folders, records and
 * attachments, wraps each one in a viewer item, and answers the window's navigation, search and
 * context-menu requests. Every client call goes through ThrowIfFailedOrCancelled, so a failed or
 * cancelled result becomes an exception. The calling method catches that exception and passes it
 * to LogException, which logs it and shows a message box unless it is a cancellation. FromObject
 * is the one place where model objects become viewer items, and it marks each item selectable
 * according to PermittedSelection. The parent presenter must be attached before any context menu
 * is built, because the menu commands bind to its navigation methods.
 */
using PriraTor.Connectors.FentaRen.AltusEcm.Library;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.Presenters;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace PriraTor.Connectors.FentaRen.AltusEcm.UI
{
    public class AltusEcmBrowseWindowMediator : IBrowseWindowBaseMediator, IBrowseWindowSearchMediator
    {
        public string WindowTitle { get; } = "Altus ECM Browse Window";

        /// <summary>
        /// Set through UpdateBackPermitted and UpdateForwardPermitted; they decide whether the Back
        /// and Forward entries appear when the menu is rebuilt.
        /// </summary>
        private bool _backPermitted;
        private bool _forwardPermitted;

        private ILogger _logger { get; }
        internal IAltusEcmClient Client { get; }

        public IBrowseWindowPresenter Parent { get; private set; }

        /// <summary>
        /// Holds the object kinds the user may pick; FromObject reads it for CanSelect, and
        /// GetSearchScopeAsync returns it as the search scope.
        /// </summary>
        public IBrowseObjectDefinitions PermittedSelection { get; }

        public AltusEcmBrowseWindowMediator(ILogger logger, IAltusEcmClient client, params BrowseObjectDefinition[] args)
        {
            Client = client;
            _logger = logger;
            PermittedSelection = new BrowseTypes(args);
        }

        public void AttachParent(IBrowseWindowPresenter parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Builds the breadcrumb path by walking ParentRecId upward and inserting each folder at
        /// the front. Example: A's parent is B, B's parent is C, and C has an empty parent; the
        /// loop adds A, then B, stops at C, and the result is [Root, B, A], so the top-level folder
        /// appears only as the synthetic root. On error, the partly built list is returned.
        /// </summary>
        public async Task<List<IViewerItem>> GotoRootFolderAsync(string root_folder_id, CancellationToken cancellation_token = default)
        {
            List<IViewerItem> viewer_items = new List<IViewerItem>();
            try
            {
                var folder_result = (await Client.GetFolderAsync(root_folder_id, cancellation_token).ConfigureAwait(false)).Value;
                while (!string.IsNullOrEmpty(folder_result?.ParentRecId))
                {

                    AltusEcmViewerItemFolder folder_item = new AltusEcmViewerItemFolder(folder_result);
                    viewer_items.Insert(0, folder_item);
                    folder_result = (await Client.GetFolderAsync(folder_result?.ParentRecId, cancellation_token).ConfigureAwait(false)).Value;
                }
                AltusEcmViewerItemRoot root_item = new AltusEcmViewerItemRoot();
                viewer_items.Insert(0, root_item);
            }
            catch (Exception ex)
            {
                LogException(ex);
            }

            return viewer_items;
        }

        /// <summary>
        /// Lists the children of the opened item: folders under the root or a folder, and
        /// attachments under a record. The root is queried with an empty id. Any other item type,
        /// or any error, gives an empty list rather than null.
        /// </summary>
        public async Task<List<IViewerItem>> GetDataAsync(IViewerItem browse_item, CancellationToken cancellation_token = default)
        {
            List<IViewerItem> result = null;

            try
            {
                switch (browse_item)
                {
                    case AltusEcmViewerItemRoot _:
                        {
                            var folders_result = await Client.GetFoldersAsync("", cancellation_token).ConfigureAwait(false);
                            ThrowIfFailedOrCancelled(folders_result);
                            // Objects that FromObject cannot map come back as null and are dropped
                            // here.
                            result = folders_result.Value.Select(x => FromObject(x)).Where(x => x != null)
                                .ToList();
                        }
                        break;
                    case AltusEcmViewerItemFolder folder_item:
                        {
                            var folders_result = await Client.GetFoldersAsync(folder_item.Id, cancellation_token).ConfigureAwait(false);
                            ThrowIfFailedOrCancelled(folders_result);
                            result = folders_result.Value.Select(x => FromObject(x)).Where(x => x != null)
                                .ToList();
                        }
                        break;
                    case AltusEcmViewerItemRecord record_item:
                        {
                            var attachments_result = await Client.GetAttachmentsAsync(record_item.Id, cancellation_token).ConfigureAwait(false);
                            ThrowIfFailedOrCancelled(attachments_result);
                            result = attachments_result.Value.Select(x => FromObject(x)).Where(x => x != null)
                                .ToList();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }

            return result ?? new List<IViewerItem>();
        }

        /// <summary>
        /// Turns a ClientResult into exceptions so each caller handles failures in its single catch
        /// block. Cancellation is checked first so it surfaces as OperationCanceledException, which
        /// LogException only logs at debug level.
        /// </summary>
        private void ThrowIfFailedOrCancelled<T>(ClientResult<T> result)
        {
            if (result.Cancelled)
                throw new OperationCanceledException(result.ErrorMessage);
            if (!result.Success)
                throw new Exception(result.ErrorMessage);
        }

        /// <summary>
        /// Cancellations are logged quietly and never shown. An AggregateException is flattened and
        /// replaced by its first inner exception, so the message box shows the underlying error
        /// rather than the wrapper's text.
        /// </summary>
        public void LogException(Exception ex)
        {
            if (ex is OperationCanceledException)
            {
                _logger.LogDebug(ex, ex.ToString());
                return;
            }
            else if (ex is AggregateException a)
                ex = a.Flatten().InnerException;

            _logger.LogWarning(ex, ex.ToString());
            MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Maps Attachment, Record and Folder models to their viewer items, with CanSelect true
        /// only if that kind is in PermittedSelection; any other object gives null.
        /// </summary>
        public IViewerItem FromObject(object obj)
        {
            switch (obj)
            {
                case Attachment a:
                    return new AltusEcmViewerItemAttachment(a)
                    {
                        CanSelect = PermittedSelection.Contains(BrowseTypes.ATTACHMENT)
                    };
                case Record r:
                    return new AltusEcmViewerItemRecord(r)
                    {
                        CanSelect = PermittedSelection.Contains(BrowseTypes.RECORD)
                    };
                case Folder f:
                    return new AltusEcmViewerItemFolder(f)
                    {
                        CanSelect = PermittedSelection.Contains(BrowseTypes.FOLDER)
                    };
                default:
                    return null;
            }
        }

        #region IBrowseWindowBaseMediator

        /// <summary>
        /// Cached menu, built lazily by ViewerContextItems and rebuilt whenever back or forward
        /// permission changes.
        /// </summary>
        List<IViewerContextMenuViewModel> _viewerContextItems;
        List<IViewerContextMenuViewModel> MakeViewerContextMenu()
        {
            return MakeViewerContextMenu(_backPermitted, _forwardPermitted);
        }
        /// <summary>
        /// Back and Forward are included only when flagged, and Refresh is always last. The
        /// commands capture Parent's methods, so AttachParent must have run first.
        /// </summary>
        List<IViewerContextMenuViewModel> MakeViewerContextMenu(bool with_back = true, bool with_forward = true)
        {
            var result = new List<IViewerContextMenuViewModel>();

            if (with_back)
                result.Add(new AltusEcmViewerContextMenuViewModel
                {
                    Name = "Back",
                    ItemCommand = new PriraTor.UI.Wpf.Framework.DelegateCommand(Parent.NavigateBack, null)
                });

            if (with_forward)
                result.Add(new AltusEcmViewerContextMenuViewModel
                {
                    Name = "Forward",
                    ItemCommand = new PriraTor.UI.Wpf.Framework.DelegateCommand(Parent.NavigateForward, null),
                });

            result.Add(new AltusEcmViewerContextMenuViewModel
            {
                Name = "Refresh",
                ItemCommand = new PriraTor.UI.Wpf.Framework.DelegateCommand(Parent.NavigateRefresh, null),
            });

            return result;
        }
        List<IViewerContextMenuViewModel> ViewerContextItems
        {
            get
            {
                if (_viewerContextItems == null)
                    _viewerContextItems = MakeViewerContextMenu();

                return _viewerContextItems;
            }
        }

        /// <summary>
        /// Returns a copy so the window can change its list without touching the cached one; every
        /// item gets the same menu.
        /// </summary>
        public List<IViewerContextMenuViewModel> GetViewerContextMenu(IViewerItem browse_item)
        {
            return new List<IViewerContextMenuViewModel>(ViewerContextItems);
        }

        /// <summary>
        /// Individual items have no context-menu entries.
        /// </summary>
        public List<IViewerContextMenuViewModel> GetViewerItemContextMenu(IViewerItem browse_item)
        {
            return new List<IViewerContextMenuViewModel>();
        }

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

        #endregion IBrowseWindowBaseMediator

        #region IBrowseWindowSearchMediator

        /// <summary>
        /// Runs the search held in the item's BaseObject, chosen by scope. With both Folder and
        /// Record in scope it runs the combined record-or-document search; otherwise it runs a
        /// folder search if Folder is in scope, else a record search if Record is. Returns null if
        /// the item carries no ISearch, if the scope has neither kind, or if the search fails.
        /// </summary>
        public async Task<List<IViewerItem>> SearchAsync(IViewerItem browse_item, CancellationToken cancellation_token = default)
        {
            List<IViewerItem> result = null;
            try
            {
                if (!(browse_item.BaseObject is ISearch search)) return result;

                if (search.Scope.IsSupersetOf(new BrowseObjectDefinitions(BrowseTypes.FOLDER, BrowseTypes.RECORD)))
                {
                    var result_children = await Client.SearchRecordsOrDocumentsAsync(
                        search.SearchTerm,
                        0,
                        cancellation_token).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(result_children);
                    result = result_children.Value.Select(x => FromObject(x)).ToList();
                }

                else if (search.Scope.Contains(BrowseTypes.FOLDER))
                {
                    var result_folders = await Client.SearchFoldersAsync(
                        search.SearchTerm,
                        true,
                        0,
                        cancellation_token).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(result_folders);
                    result = result_folders.Value.Select(x => FromObject(x)).ToList();
                }

                else if (search.Scope.Contains(BrowseTypes.RECORD))
                {
                    var result_records = await Client.SearchRecordsAsync(
                        search.SearchTerm,
                        0,
                        cancellation_token).ConfigureAwait(false);
                    ThrowIfFailedOrCancelled(result_records);
                    result = result_records.Value.Select(x => FromObject(x)).ToList();
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// The search scope offered is always the permitted selection, whatever the context.
        /// </summary>
        public Task<IBrowseObjectDefinitions> GetSearchScopeAsync(ISearchContext context_item, CancellationToken cancellation_token = default)
        {
            return Task.FromResult<IBrowseObjectDefinitions>(PermittedSelection);
        }

        #endregion IBrowseWindowSearchMediator
    }
}
