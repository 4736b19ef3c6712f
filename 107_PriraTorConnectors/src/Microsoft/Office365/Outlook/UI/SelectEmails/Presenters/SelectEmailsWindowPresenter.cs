/*
 * Runs the email selection dialog. It loads the configured source folder through the mailbox
 * client, pages that folder's messages into an incremental list, and shows them through a sorted,
 * filtered collection view while tracking which rows are checked. OK and Cancel write column
 * widths and splitter height back to the settings, then set DialogResult. Fetching runs on a pool
 * thread under a cancellation source that Stop cancels and waits on, and UI state is changed
 * through the view's dispatcher. The current sort description and the view model's
 * SortDescriptions collection mirror each other, and a flag stops each update from echoing back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary;
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Pagination;
using PriraTor.Connectors.Microsoft.Office365.Outlook.Common;
using PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Common;
using PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.ViewModels;
using PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Views;
using PriraTor.UI.Wpf.Framework;
using Attachment = Microsoft.Graph.Attachment;
using Message = Microsoft.Graph.Message;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Presenters
{
	public class SelectEmailsWindowPresenter : PresenterBaseDeprecated<SelectEmailsWindowViewModel,SelectEmailsWindow>
	{
		private readonly ILogger _logger;

		/// <summary>
		/// Filled and emptied by each row's select and unselect commands; cleared whenever a new
		/// folder fetch begins.
		/// </summary>
		public IEnumerable<MessageGridItemViewModel> SelectedItems => _selectedItems;

		public OutlookMailboxClient Client { get; }

		public EmailDownloadOptions DownloadOptions { get; }

		public SelectEmailsSettings WindowSettings { get; }

		public SelectEmailsWindowViewModel VM { get; }

		/// <summary>
		/// Creates its own window and passes it to the constructor below.
		/// </summary>
		public SelectEmailsWindowPresenter(ILogger logger, OutlookMailboxClient client, EmailDownloadOptions download_options, SelectEmailsSettings window_settings = null)
			: this(logger, new SelectEmailsWindow(), client, download_options, window_settings)
		{
		}

		public SelectEmailsWindowPresenter(ILogger logger, SelectEmailsWindow parent, OutlookMailboxClient client, EmailDownloadOptions download_options, SelectEmailsSettings window_settings = null)
			: this(logger, parent)
		{
			Client = client;
			DownloadOptions = download_options;
			WindowSettings = window_settings;

			if (WindowSettings != null)
			{
				var direction = (ListSortDirection)(WindowSettings.SortAscending ? ListSortDirection.Ascending : ListSortDirection.Descending);
				// With no saved sort option, the view model's default sort stays, and only the
				// menu's active flags are brought in line with it.
				if (WindowSettings.SortOption != SortTypes.None)
				{
					VM.CurrentSortDescription = new SortDescription(WindowSettings.SortOption.SortTypetoHeader(), direction);
				}
				else
				{
					UpdateSortOption();
				}

				// Null or empty saved widths keep the view model's defaults.
				if (WindowSettings.ColumnWidths?.Any() ?? false)
				{
					var index = 0;
					foreach (var width in WindowSettings.ColumnWidths)
					{
						// Extra saved widths are ignored and missing ones keep their defaults; for
						// example, 5 saved widths against 4 columns fill all 4 and drop the fifth.
						if (index >= VM.ColumnWidths.Count)
						{
							break;
						}
						VM.ColumnWidths[index] = new DataGridLength(width, DataGridLengthUnitType.Pixel);
						index++;
					}
				}

				VM.SelectorHeight = new GridLength(WindowSettings.SplitterDistance, GridUnitType.Pixel);
			}

			// Start asynchronous load of the initial folder
			View.Dispatcher.InvokeAsync(PresenterCall(GotoRootFolder));
		}

		private readonly List<MessageGridItemViewModel> _selectedItems = new List<MessageGridItemViewModel>();

		/// <summary>
		/// Every command is wrapped by PresenterCall, so a handler that throws is reported through
		/// ExceptionHandler instead of escaping to WPF.
		/// </summary>
		public SelectEmailsWindowPresenter(ILogger logger, SelectEmailsWindow parent)
		{
			_logger = logger;
			AttachView(parent);

			// SortDescription is a struct, so each option command copies it, changes one field and
			// assigns it back; the assignment raises the CurrentSortDescription change.
			VM = new SelectEmailsWindowViewModel
			{
				WindowTitle = "Select Emails Window",
				CancelCommand = new DelegateCommand(PresenterCall(CancelCommandDelegate)),
				FilterCommand = new DelegateCommand(PresenterCall(FilterCommandDelegate)),
				OkCommand = new DelegateCommand(PresenterCall(OkCommandDelegate), OkPermittedDelegate),
				RefreshCommand = new AsyncDelegateCommand(PresenterCall(RefreshCommandDelegate)),
				SelectAllCommand = new DelegateCommand(PresenterCall(SelectAllCommandDelegate)),
				SelectCommand = new DelegateCommand<MessageGridItemViewModel>(PresenterCall(SelectCommandDelegate)),
				SortSelectCommand = new DelegateCommand(PresenterCall(SortSelectCommandDelegate)),
				SortDirectionSelectCommand = new DelegateCommand(PresenterCall(SortDirectionSelectCommandDelegate)),
				StopCommand = new DelegateCommand(PresenterCall(StopCommandDelegate)),
				SortDirections = Enum.GetValues(typeof(ListSortDirection)).Cast<ListSortDirection>().Select(x => new ViewerOptionSortDirectionViewModel(x) { SetOptionCommand = new DelegateCommand(() => { var s = VM.CurrentSortDescription; s.Direction = x; VM.CurrentSortDescription = s; }) }).ToList(),
				SortOptions = Enum.GetValues(typeof(SortTypes)).Cast<SortTypes>().Select(x => new ViewerOptionSortViewModel(x) { SetOptionCommand = new DelegateCommand(() => { var s = VM.CurrentSortDescription; s.PropertyName = x.SortTypetoHeader(); VM.CurrentSortDescription = s; }) }).ToList(),
			};

			VM.PropertyChanged += VM_PropertyChanged;
			VM.SortDescriptions.CollectionChanged += VM_SortDescriptions_Changed;
		}

		/// <summary>
		/// Runs on the fetch thread, which is why the swap of CurrentItems and SortedItems goes
		/// through the dispatcher; the shared token lets Stop abort both the swap and the loading.
		/// </summary>
		private async Task GenerateCurrentItems(IApiCollection<MessageGridItemViewModel> source)
		{
			// The download count limit caps how many messages the incremental list will load.
			var source_list = new IncrementalLoadingList<MessageGridItemViewModel>(source, DownloadOptions.MessageFilterOptions.DownloadCountLimit);
			source_list.NewBatchLoaded += CurrentItemsNewBatchLoaded;

			await View.Dispatcher.InvokeAsync(() =>
			{
				VM.CurrentItems = source_list;
				VM.SortedItems = (ListCollectionView)CollectionViewSource.GetDefaultView(VM.CurrentItems);
				VM.SortedItems.CustomSort = VM.ItemSorter;
			}, DispatcherPriority.Normal, _fetchMessagesCts.Token);

			await VM.CurrentItems.InitialiseAsync(_fetchMessagesCts.Token);

			// Only when settings exist and ask for non-incremental loading does it keep pulling
			// batches until the source or the limit is exhausted; otherwise further batches load
			// on demand.
			if (WindowSettings != null && !WindowSettings.IncrementalLoad)
			{
				while (source_list.HasMoreItems && !source_list.DownloadLimitReached)
				{
					await source_list.LoadMoreItemsAsync(_fetchMessagesCts.Token);
				}
			}
		}

		/// <summary>
		/// Can fire off the UI thread; setting LoadedCount drives the IsLoading check in
		/// VM_PropertyChanged, and the refresh re-sorts and re-filters the new rows before
		/// AllSelected is recomputed.
		/// </summary>
		private void CurrentItemsNewBatchLoaded(IList<MessageGridItemViewModel> sender)
		{
			VM.LoadedCount = sender?.Count ?? 0;
			View.Dispatcher.InvokeAsync(new Action(() =>
			{
				VM.SortedItems.Refresh();
				UpdateAllSelected();
			}));
		}

		/// <summary>
		/// Also subscribed to every message row, so it dispatches on property name alone.
		/// </summary>
		private void VM_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "CurrentFolder":
					{
						var download_limit = DownloadOptions?.MessageFilterOptions?.DownloadCountLimit ?? 0;
						var total_items = VM.CurrentFolder?.TotalItemCount ?? 0;
						// For example, a limit of 100 with 250 messages in the folder gives 100,
						// while a limit of 0 gives 250.
						VM.TotalCount = download_limit > 0 ? Math.Min(download_limit, total_items) : total_items;
					}
					break;
				case "LoadedCount":
					// Only ever clears IsLoading, and only once the loaded count reaches the
					// total.
					VM.IsLoading = VM.IsLoading && VM.LoadedCount < VM.TotalCount;
					break;
				case "IsLoading":
					if (VM.IsLoading)
					{
						// Marshalled because LoadedCount, and therefore IsLoading, can change on
						// the fetch thread.
						View.Dispatcher.InvokeAsync(SetBusy);
					}
					else
					{
						View.Dispatcher.InvokeAsync(SetNormal);
					}
					break;
				case "SelectedCount":
					VM.SubmitPermitted = VM.SelectedCount > 0;
					break;

				// Updates the menu flags, persists the sort to settings, and mirrors it into
				// SortDescriptions unless the change came from there.
				case "CurrentSortDescription":
					UpdateSortOption();

					if (WindowSettings != null)
					{
						WindowSettings.SortOption = VM.CurrentSortDescription.PropertyName.ParseHeaderSort();
						WindowSettings.SortAscending = VM.CurrentSortDescription.Direction == ListSortDirection.Ascending;
					}

					try
					{
						if (!_sortDirectionSyncFlag)
						{
							VM.SortDescriptions.Clear();
							VM.SortDescriptions.Add(VM.CurrentSortDescription);
						}

					}
					catch
					{

					}
					break;
				case "SelectedItem":
					// A null anywhere in the chain leaves the preview empty.
					VM.PreviewContent = VM.SelectedItem?.DataSource?.Body?.Content;
					break;
				// Makes the OK button query OkPermittedDelegate again.
				case "SubmitPermitted":
					(VM.OkCommand as DelegateCommand)?.RaiseCanExecuteChanged();
					break;
			}

		}

		/// <summary>
		/// True only while an entry added to SortDescriptions is copied back into
		/// CurrentSortDescription. Without it, the property handler would clear and re-add that
		/// same entry from inside the collection's own change notification.
		/// </summary>
		private bool _sortDirectionSyncFlag;
		private void VM_SortDescriptions_Changed(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Only additions are mirrored, and only the first new entry; clears and removals leave
			// CurrentSortDescription as it is.
			if(e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add && e.NewItems.Count > 0)
			{
				_sortDirectionSyncFlag = true;
				VM.CurrentSortDescription = e.NewItems.Cast<SortDescription>().First();
				_sortDirectionSyncFlag = false;
			}
		}

		#region COMMAND CALL WRAPPERS

		/// <summary>
		/// AggregateExceptions are flattened, and the first inner exception is reported.
		/// </summary>
		private Action PresenterCall(Action func)
		{
			return delegate {
				try
				{
					func();
				}
				catch (AggregateException e)
				{
					ExceptionHandler(e.Flatten().InnerException);
				}
				catch (Exception e)
				{
					ExceptionHandler(e);
				}
			};
		}

		// The form the select command's delegate (a method group, whose parameter type the generic form cannot infer) takes.
		private Action<MessageGridItemViewModel> PresenterCall(Action<MessageGridItemViewModel> func) => PresenterCall<MessageGridItemViewModel>(func);

		private Action<T> PresenterCall<T>(Action<T> func)
		{
			return delegate (T arg) {
				try
				{
					func(arg);
				}
				catch (AggregateException e)
				{
					ExceptionHandler(e.Flatten().InnerException);
				}
				catch (Exception e)
				{
					ExceptionHandler(e);
				}
			};
		}

		/// <summary>
		/// The await inside the try means faults raised after the first suspension are still caught
		/// here.
		/// </summary>
		private Func<Task> PresenterCall(Func<Task> func)
		{
			return async delegate {
				try
				{
					await func();
				}
				catch (AggregateException e)
				{
					ExceptionHandler(e.Flatten().InnerException);
				}
				catch (Exception e)
				{
					ExceptionHandler(e);
				}
			};
		}

		#endregion

		#region Command Delegates

		/// <summary>
		/// While loading, Cancel only stops the fetch; a second press closes the dialog.
		/// </summary>
		public void CancelCommandDelegate()
		{
			if (VM.IsLoading)
			{
				StopCommandDelegate();
				return;
			}

			UpdateWindowSettings();
			// Setting DialogResult closes the window opened as a dialog.
			View.DialogResult = false;
		}

		public void OkCommandDelegate()
		{
			UpdateWindowSettings();
			View.DialogResult = true;
		}

		public bool OkPermittedDelegate()
		{
			return VM.SubmitPermitted;
		}

		public async Task RefreshCommandDelegate()
		{
			// With no current folder, a null Id is passed; a cancelled result is ignored silently.
			var result = await Client.GetMailboxFolderAsync(VM.CurrentFolder?.Id);
			if (result.Success)
			{
				VM.CurrentFolder = new MailFolderViewModel(result.Value, DownloadOptions.MailboxId);
				BeginFetchMessages(VM.CurrentFolder);
			}
			else if (!result.Cancelled)
			{
				throw new Exception(result.ErrorMessage);
			}
		}

		/// <summary>
		/// Cancels the fetch, blocks until it ends, and then disposes both the task and its source.
		/// Errors are swallowed, and IsLoading is always cleared.
		/// </summary>
		public void StopCommandDelegate()
		{
			try
			{
				if (_fetchMessagesCts != null)
				{
					if (!_fetchMessagesCts.IsCancellationRequested)
					{
						try
						{
							_fetchMessagesCts.Cancel();
						}
						catch (ObjectDisposedException)
						{
						}
					}
				}

				if (_fetchMessagesTask != null)
				{
					if (!_fetchMessagesTask.IsCompleted)
					{
						try
						{
							// A faulted or cancelled task rethrows here, and the outer catch
							// swallows it.
							_fetchMessagesTask.Wait();
						}
						catch (ObjectDisposedException)
						{
						}
					}
				}

				_fetchMessagesCts?.Dispose();
				_fetchMessagesTask?.Dispose();
			}
			catch
			{
			}

			finally
			{
				VM.IsLoading = false;
			}
		}

		/// <summary>
		/// AllSelected is recomputed because it only considers rows the filter leaves visible.
		/// </summary>
		public void FilterCommandDelegate()
		{
			VM.Filter.FilterTerm = VM.FilterTerm;
			FilterRequest(VM.Filter);
			UpdateAllSelected();
		}

		public void SortSelectCommandDelegate()
		{
			VM.SortContextMenuOpen = true;
		}

		public void SortDirectionSelectCommandDelegate()
		{
			VM.SortDirectionContextMenuOpen = true;
		}

		public void SelectAllCommandDelegate()
		{
			// Acts as a toggle: if every visible row is already checked, they are all unchecked;
			// otherwise they are all checked.
			var check_all = !VM.AllSelected;
			if (VM.SortedItems != null)
			{
				foreach (var item in VM.SortedItems.Cast<MessageGridItemViewModel>())
				{
					item.Selected = check_all;
				}
			}
			UpdateSelectedCount();
			UpdateAllSelected();
		}

		public void SelectCommandDelegate(MessageGridItemViewModel item)
		{
			item.SelectCommand.Execute(null);
		}

		#endregion

		/// <summary>
		/// Loads the folder named by DownloadOptions.SourceFolderId; a failure that was not
		/// cancelled throws to the PresenterCall wrapper.
		/// </summary>
		public async Task GotoRootFolder()
		{
			var result = await Client.GetMailboxFolderAsync(DownloadOptions.SourceFolderId);
			if (result.Success)
			{
				VM.CurrentFolder = new MailFolderViewModel(result.Value, DownloadOptions.MailboxId);
				BeginFetchMessages(VM.CurrentFolder);
			}
			else if (!result.Cancelled)
			{
				throw new Exception(result.ErrorMessage);
			}
		}

		/// <summary>
		/// The cancellation source and task of the current fetch, shared by BeginFetchMessages and
		/// StopCommandDelegate.
		/// </summary>
		private CancellationTokenSource _fetchMessagesCts;
		private Task _fetchMessagesTask;

		private void BeginFetchMessages(MailFolderViewModel folder)
		{
			// The reset happens before the folder check, so a folder without an Id still clears
			// the counts and selection.
			_selectedItems.Clear();
			VM.LoadedCount = 0;
			VM.SelectedCount = 0;
			VM.AllSelected = false;

			if (folder?.Id == null)
			{
				return;
			}

			_fetchMessagesCts?.Dispose();
			_fetchMessagesCts = new CancellationTokenSource();
			_fetchMessagesTask = Task.Run(() => FetchMessagesAsync(folder, _fetchMessagesCts.Token));
			// Only a faulted fetch is reported, and it is reported on the UI thread.
			_fetchMessagesTask.ContinueWith(t => View.Dispatcher.InvokeAsync(() => ExceptionHandler(t.Exception)), TaskContinuationOptions.OnlyOnFaulted);
		}

		private async Task FetchMessagesAsync(MailFolderViewModel folder, CancellationToken cancellation_token)
		{
			View.Dispatcher.InvokeAsync(() => VM.IsLoading = true);
			try
			{
				var result = Client.GetMessagesAsync(folder.Id, DownloadOptions.MessageFilterOptions, 0, cancellation_token);
				if (!result.Success)
				{
					if (!result.Cancelled)
					{
						throw new Exception(result.ErrorMessage);
					}
					return;
				}
				// Each Graph message is mapped to a row view model and kept only if
				// FilterIncludeMessageAsync returns true.
				var current_items = new MessageViewModelCollection(result.Value, MapMessageToViemModel, FilterIncludeMessageAsync);
				await GenerateCurrentItems(current_items);
			}
			finally
			{
				// Marshalled like the set above, so the busy state ends on the UI thread even
				// after a throw or an early return.
				View.Dispatcher.InvokeAsync(() => VM.IsLoading = false);
			}
		}

		/// <summary>
		/// Links the row to the shared selected list and counters; SelectCommand just flips
		/// Selected.
		/// </summary>
		private MessageGridItemViewModel MapMessageToViemModel(Message message)
		{
			var message_view_model = new MessageGridItemViewModel(message);
			message_view_model.OnSelectedCommand = new DelegateCommand(() => { _selectedItems.Add(message_view_model); UpdateAllSelected(); UpdateSelectedCount(); });
			message_view_model.OnUnselectedCommand = new DelegateCommand(() => { _selectedItems.Remove(message_view_model); UpdateAllSelected(); UpdateSelectedCount(); });
			message_view_model.SelectCommand = new DelegateCommand(() => { message_view_model.Selected = !message_view_model.Selected; });
			message_view_model.PropertyChanged += VM_PropertyChanged;
			return message_view_model;
		}

		/// <summary>
		/// An empty term removes the filter and shows every row; SortedItems must already exist.
		/// </summary>
		public void FilterRequest(Filter filter)
		{
			if (!string.IsNullOrEmpty(filter.FilterTerm))
			{
				VM.SortedItems.Filter = new ItemContainsFilterText(filter).IsMatch;
			}
			else
			{
				VM.SortedItems.Filter = null;
			}
		}

		public void SetBusy()
		{
			VM.IsBusy = true;
		}

		public void SetNormal()
		{
			VM.IsBusy = false;
		}

		/// <summary>
		/// Fetch faults arrive as AggregateException, so they are unwrapped to the first inner
		/// exception before logging and display.
		/// </summary>
		public void ExceptionHandler(Exception ex)
		{
			if (ex is AggregateException aggregate)
			{
				ex = aggregate.Flatten().InnerException;
			}

			_logger.LogWarning(ex, ex.ToString());
			MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error);
			SetNormal();
		}

		/// <summary>
		/// Marks as active just the sort option and the direction that match the current
		/// description.
		/// </summary>
		private void UpdateSortOption()
		{
			var sort_type = VM.CurrentSortDescription.PropertyName.ParseHeaderSort();
			var sort_direction = VM.CurrentSortDescription.Direction;

			foreach (var sort in VM.SortOptions)
			{
				sort.Active = sort_type == sort.Type;
			}

			foreach (var direction in VM.SortDirections)
			{
				direction.Active = sort_direction == direction.Type;
			}
		}

		/// <summary>
		/// Cancellation excludes the message. AnyAttachments keeps a message only if a resolved
		/// attachment passes AttachmentFilter; NoAttachments keeps one only if none resolved; any
		/// other setting keeps every message.
		/// </summary>
		private async Task<bool> FilterIncludeMessageAsync(Message message, CancellationToken cancellation_token)
		{
			// Check/add signed attachments...
			var resolve_result = await Client.ResolveSignedAttachmentsAsync(message, DownloadOptions.LoadSignedAttachments, message.Attachments, cancellation_token).ConfigureAwait(false);
			if (!resolve_result.Success)
			{
				if (!resolve_result.Cancelled)
				{
					throw new Exception(resolve_result.ErrorMessage);
				}
				return false;
			}
			var conditional = DownloadOptions?.MessageFilterOptions?.SearchResultFilter;
			switch (conditional)
			{
				case EmailSearchFilter.AnyAttachments:
					return resolve_result.Value?.Any(DownloadOptions.AttachmentFilter.IsMatch) ?? false;
				case EmailSearchFilter.NoAttachments:
					return !(resolve_result.Value?.Any() ?? false);
			}
			return true;
		}

		private void UpdateWindowSettings()
		{
			if (WindowSettings != null)
			{
				// Widths are truncated to whole pixels; for example, 120.7 is stored as 120.
				WindowSettings.ColumnWidths = VM.ColumnWidths.Select(x => (int)x.Value).ToArray();
				WindowSettings.SplitterDistance = (int)VM.SelectorHeight.Value;
			}
		}

		private void UpdateSelectedCount()
		{
			VM.SelectedCount = SelectedItems?.Count() ?? 0;
		}

		private void UpdateAllSelected()
		{
			// False when there is no view yet, but true for an empty view, since All over no items
			// is true.
			VM.AllSelected = VM.SortedItems?.Cast<MessageGridItemViewModel>().All(item => item.Selected) ?? false;
		}
	}
}
