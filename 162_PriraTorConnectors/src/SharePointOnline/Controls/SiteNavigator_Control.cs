using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.SharePointOnline.Client;

namespace PriraTor.Connectors.SharePointOnline.Controls
{
	// SiteNavigator shows the SharePoint folder tree starting from a Site root node

	// This control has 2 areas:
	// 1. a ListView of the nodes in the current folder
	// 2. a read-only textbox at the top which shows the current location, and a button to go 'Up'
	// to the parent folder

	// Note that the nodes are rendered by the ListView.

	// SiteNavigator has several important behaviours it needs to display efficiently:
	// 1. The virtual mode on the ListView is enabled. This allows us to stream results and display them as they are returned,
	//    as well as efficiently handle a very large number of results without putting them all into the ListView. It uses events
	//    for keyboard search, data retrieval and notification of the data size.
	// 2. The request for data from SharePoint runs on a Task. This allows us to cancel it and it also pulls data as fast as possible
	//    and updates the UI whenever new data is available. That means we don't wait for all the data to be got before displaying it.
	internal partial class SiteNavigator_Control : UserControl
	{
		private string _currentFolderUrl = null;
		private ILogger _logger = null;
		private SharePointClient _connection = null;

		// these are the image list indexes to the icons relevant to the different file types we show in the ListView
		private readonly int _documentImageIndex;
		private readonly int _folderImageIndex;
		private readonly int _siteImageIndex;

		// we use this as a sentinel for fetching new results and cancelling the current fetch.
		private CancellationTokenSource _fetchCts = null;

		// we need to hold onto a reference to our data structure so when the task updates it we can send an update to the ListView.
		private SPObservableCollection<SPNode> _nodeCollection = null;

		// the current 'fetch' task. Used for cancelling once we no longer need results.
		private Task _fetchTask = null;

		// User can select row in SharePoint list.
		[Category("Action")]
		public event EventHandler SelectionChanged;

		// Navigation to a new location is about to start.
		[Category("Action")]
		public event EventHandler BeforeNavigate;

		// Navigation has completed.
		[Category("Action")]
		public event EventHandler AfterNavigate;

		public SiteNavigator_Control()
		{
			InitializeComponent();

			// default to all node types
			this.DisplayNodeTypes = (SPNodeType[])Enum.GetValues(typeof(SPNodeType));

			// cache the image indexes to make retrieving virtual items quicker
			_documentImageIndex = imageList1.Images.IndexOfKey("file");
			_folderImageIndex = imageList1.Images.IndexOfKey("folder");
			_siteImageIndex = imageList1.Images.IndexOfKey("site");
		}

		public string CurrentFolderUrl
		{
			get { return _currentFolderUrl; }
		}

		public SPNode SelectedNode
		{
			get
			{
				if (SP_ListView.SelectedIndices.Count > 0)
				{
					return _nodeCollection[SP_ListView.SelectedIndices[0]];
				}

				return null;
			}
		}

		public void Initialise(SharePointClient connection, ILogger logger)
		{
			_connection = connection;
			_logger = logger;
			Clear();
			Cancel(-1);
		}

		// Cancel the fetch task if there is one running.
		// timeout_milliseconds: <0 = wait forever; 0 = return immediately; >0 wait this number of milliseconds.
		public void Cancel(int timeout_milliseconds)
		{
			if (_fetchTask != null)
			{
				try
				{
					if (!_fetchTask.IsCompleted)
					{
						_logger.LogInformation("Cancelling fetch task");

						// cancel the task. Its individual awaited calls will see this and stop asap.
						_fetchCts.Cancel();

						// Wait for the task to finish.
						_logger.LogInformation("Waiting for fetch task to abort");
						_fetchTask.Wait(timeout_milliseconds);
					}
				}
				catch (OperationCanceledException okEx)
				{
				}
				catch (AggregateException ex)
				{
					_logger.LogWarning(ex.Flatten().InnerException, ex.Flatten().InnerException.ToString());
				}
				catch (Exception ex)
				{
					_logger.LogWarning(ex, ex.ToString());
				}
				finally
				{
					if (_fetchTask.IsCompleted)
					{
						_fetchTask.Dispose();
						_fetchCts.Dispose();
					}
					_fetchTask = null;
					_fetchCts = null;
				}
			}
		}

		public void Clear()
		{
			try
			{
				SP_ListView.VirtualListSize = 0;

				if (_nodeCollection != null)
				{
					_nodeCollection.CollectionChanged -= NodeCollection_CollectionChanged;
					_nodeCollection = null;
				}
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, ex.ToString());
			}
		}

		public IEnumerable<SPNodeType> DisplayNodeTypes { get; set; }

		// the main entry to generating a navigation action on this control
		public async void NavigateTo(string folder_url)
		{
			// cancel any existing navigation
			Cancel(-1);

			// remove the cached results
			Clear();

			try
			{
				OnBeforeNavigate();

				try
				{
					SP_ListView.UseWaitCursor = true;
					Cursor.Current = Cursors.WaitCursor;
					Refresh();

					// remove any trailing delimiter on the string
					_currentFolderUrl = TrimUrl(folder_url);

					// only enable the back button when we are below the site root
					var file_path = SPHelper.FileRefFromURL(_currentFolderUrl);
					Back_Button.Enabled = string.IsNullOrEmpty(file_path) == false;

					// show how we got here
					Location_TextBox.Text = new Uri(_currentFolderUrl).ToString();
					Invalidate();

					// attach to the data we will stream from
					_nodeCollection = new SPObservableCollection<SPNode>();
					_nodeCollection.CollectionChanged += NodeCollection_CollectionChanged;

					// try to get the children as quickly as possible
					_fetchCts = new System.Threading.CancellationTokenSource();
					_fetchTask = _connection.GetSubNodesAsync(_currentFolderUrl, DisplayNodeTypes, _nodeCollection, _fetchCts.Token);

					// size the list view to fit our text
					AutoSizeListViewColumn();

					_logger.LogInformation("Waiting for fetch task to complete");

					await _fetchTask;

					_logger.LogInformation("Fetch task completed");
				}
				catch (OperationCanceledException okEx)
				{
				}
				catch (AggregateException ex)
				{
					_logger.LogWarning(ex.Flatten().InnerException, ex.Flatten().InnerException.ToString());
				}
				catch (Exception ex)
				{
					_logger.LogWarning(ex, ex.ToString());
				}
				finally
				{
					SP_ListView.UseWaitCursor = false;
					Cursor.Current = Cursors.Default;
					Refresh();
				}
			}
			finally
			{
				OnAfterNavigate();
			}
		}

		// Select a child folder only. Returns false if it cannot find it.
		public bool SelectFolderByName(string folder_name)
		{
			try
			{
				SP_ListView.SelectedIndices.Clear();

				// wait for the fetch to finish so that the collection is complete
				if (_fetchTask != null && !_fetchTask.IsCompleted)
				{
					_logger.LogInformation($"Waiting for task completion before selecting node '{folder_name}'");
					_fetchTask.Wait();
				}

				// queued size updates cannot run while this thread waits, so bring the list size up to date here
				SP_ListView.VirtualListSize = _nodeCollection.Count;

				foreach (var node in _nodeCollection)
				{
					if (node.Type == SPNodeType.Folder && string.Equals(node.Name, folder_name, StringComparison.CurrentCultureIgnoreCase))
					{
						int index = _nodeCollection.IndexOf(node);
						_logger.LogDebug($"Found child node at index {index}");

						// select and make visible this node.
						SP_ListView.SelectedIndices.Add(index);
						SP_ListView.EnsureVisible(index);
						SP_ListView.Focus();
						return true;
					}
				}
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, ex.ToString());
			}

			return false;
		}

		// returns either the selected node URL or the current folder URL if nothing is selected
		public string GetSelectedNodeUrl()
		{
			if (SelectedNode != null)
			{
				return SelectedNode.URL;
			}

			return _currentFolderUrl;
		}

		private static string TrimUrl(string url)
		{
			return url.TrimEnd('/');
		}

		private void OnSelectionChanged()
		{
			if (SelectionChanged != null)
			{
				SelectionChanged(this, new EventArgs());
			}
		}

		private void OnBeforeNavigate()
		{
			if (BeforeNavigate != null)
			{
				BeforeNavigate(this, new EventArgs());
			}
		}

		private void OnAfterNavigate()
		{
			if (AfterNavigate != null)
			{
				AfterNavigate(this, new EventArgs());
			}
		}

		// Go up to the parent folder.
		private void Back_Button_Click(object sender, EventArgs e)
		{
			var url = _currentFolderUrl.Substring(0, _currentFolderUrl.LastIndexOf('/'));
			NavigateTo(url);
		}

		// User has double clicked an item in the List.
		private void SP_ListView_DoubleClick(object sender, EventArgs e)
		{
			if (SelectedNode != null && SelectedNode.Type != SPNodeType.File)
			{
				NavigateTo(SelectedNode.URL);
			}
		}

		private void SP_ListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			OnSelectionChanged();
		}

		private void AutoSizeListViewColumn()
		{
			try
			{
				SP_ListView.Columns[0].Width = -2;
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, ex.ToString());
			}
		}

		private void NodeCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Ignore changes once the fetch task is cancelled.
			// Do the update on the GUI thread because the event is raised on the update task.
			if (!_fetchCts.IsCancellationRequested)
			{
				this.BeginInvoke(new Action(() =>
				{
					// the entire set of nodes in SharePoint may change from request to request as permissions do.
					// We need to update the ListView's size to reflect the new cardinality.
					var collection = this._nodeCollection;
					if (collection == null)
					{
						return;
					}
					_logger.LogInformation($"Setting virtual list size = {collection.Count}");
					this.SP_ListView.VirtualListSize = collection.Count;
				}));
			}
		}

		private void SP_ListView_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
		{
			try
			{
				// Retrieve the specified item from data storage.
				// ItemIndex is a 0-based index in visual order, i.e. takes into account any view sorting we may do.
				if (e.ItemIndex > -1 && e.ItemIndex < _nodeCollection.Count)
				{
					var node = _nodeCollection[e.ItemIndex];
					e.Item = new ListViewItem(node.Name);
					e.Item.Tag = node;   // cache a reference to the node so we don't have to look it up from the list.
	
					switch (node.Type)
					{
						case SPNodeType.Library:
						case SPNodeType.Child_Folder:
							e.Item.ImageIndex = _folderImageIndex;
							break;
	
						case SPNodeType.File:
							e.Item.ImageIndex = _documentImageIndex;
							break;
	
						case SPNodeType.Folder:
							e.Item.ImageIndex = _folderImageIndex;
							break;
	
						case SPNodeType.Site:
							e.Item.ImageIndex = _siteImageIndex;
							break;
					}
				}
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, ex.ToString());
			}
		}

		private void SP_ListView_SearchForVirtualItem(object sender, SearchForVirtualItemEventArgs e)
		{
			// Find the item with the text of the search.
			// We need to override the default ListView search behaviour as we match against the Name of the node, not the content of the list item.
			try
			{
				if (e.Direction == SearchDirectionHint.Down)
				{
					for (var index = e.StartIndex; index < _nodeCollection.Count; index++)
					{
						if (NodeMatchesSearchParameters(_nodeCollection[index], e))
						{
							e.Index = index;
							return;
						}
					}
				}
				else if (e.Direction == SearchDirectionHint.Up)
				{
					for (int index = e.StartIndex; index >= 0; index--)
					{
						if (NodeMatchesSearchParameters(_nodeCollection[index], e))
						{
							e.Index = index;
							return;
						}
					}
				}
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, ex.ToString());
			}
		}

		private static bool NodeMatchesSearchParameters(SPNode node, SearchForVirtualItemEventArgs e)
		{
			if (e.IsPrefixSearch)
			{
				return node.Name.StartsWith(e.Text, StringComparison.CurrentCultureIgnoreCase);
			}

			return e.IsTextSearch && (node.Name.IndexOf(e.Text, StringComparison.CurrentCultureIgnoreCase) > -1);
		}
	}
}
