using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.iManageWork.RestApi.QueryParams;

namespace PriraTor.Connectors.iManageWork.UI
{
    /// <summary>
    /// Base class for all search windows.
    /// </summary>
    public abstract partial class SearchWindowBase : Window, IDisposable
    {
        private CancellationTokenSource _searchCts;
        private Task<IEnumerable<object>> _searchTask;
        private object _selectedItem;

        /// <summary>
        /// Sets up column header and bindings for abstract class to call.
        /// </summary>
        /// <param name="columns">The list of columns to setup</param>
        protected abstract void SetupColumnBindings(ObservableCollection<DataGridColumn> columns);

        /// <summary>
        /// Called when the search button is clicked and fuction implemented in derived class.
        /// </summary>
        /// <param name="search_text">The search text to filter with</param>
        /// <param name="cancellation_token">The token for cancelling the search</param>
        protected abstract Task<IEnumerable<object>> OnSearchAsync(string search_text, CancellationToken cancellation_token);

        internal SearchWindowBase(IContext context, IRestClient client, bool auto_search = false,
            int max_results = 0)
        {
            InitializeComponent();
            Context = context;
            Client = client;
            AutoSearch = auto_search;
            MaxSearchResults = max_results;
            SynchronizationContext = SynchronizationContext.Current;
        }

        /// <summary>
        /// The connector context for accessing global connector functionality.
        /// </summary>
        public IContext Context { get; }

        /// <summary>
        /// The client for accessing the iManage rest api.
        /// </summary>
        internal IRestClient Client { get; }

        /// <summary>
        /// Indicates whether to automatically search at start up. 
        /// </summary>
        public bool AutoSearch { get; set; }

        /// <summary>
        /// The maximum number of results to return from search.
        /// The default value is zero, meaning automatically determine the limit to use.
        /// </summary>
        public int MaxSearchResults { get; set; }

        /// <summary>
        /// Gets the selected item for the search results.
        /// </summary>
        public object SelectedItem
        {
            get { return SearchResults_DataGrid.SelectedItem; }
        }

        /// <summary>
        /// The synchronization context for the UI thread.
        /// We need to marshal all UI calls to the UI thread as they are not thread-safe.
        /// </summary>
        protected SynchronizationContext SynchronizationContext { get; }

        /// <summary>
        /// Called when a key is pressed in the search text box.
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">Event arguments</param>
        private void Search_TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Return in the text box runs a search; Return in the grid submits the selection
            // instead.
            if (e.Key == Key.Return)
            {
                Search();
            }
        }

        /// <summary>
        /// Called when the search button is clicked.
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">Event arguments</param>
        private void Search_Button_Click(object sender, RoutedEventArgs e)
        {
            Search();
        }

        /// <summary>
        /// Called when the selection changes in the search results data grid.
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">Event arguments</param>
        private void SearchResults_DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateSelectButton();
        }

        /// <summary>
        /// Called when the select button is clicked.
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">Event arguments</param>
        private void Select_Button_Click(object sender, RoutedEventArgs e)
        {
            if (SearchResults_DataGrid.SelectedItem != null) {
                e.Handled = true;
                Window_Submit_Selection();
            }
        }

        /// <summary>
        /// Submit the search form.
        /// </summary>
        private void Window_Submit_Selection() {
            // The selection is captured before closing; DialogResult = true closes a modal dialog
            // and reports success to the caller of ShowDialog.
            _selectedItem = SearchResults_DataGrid.SelectedItem;
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Called when the cancel button is clicked.
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">Event arguments</param>
        private void Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            // The running search is asked to stop before closing so its result is not applied to a
            // window the user has dismissed.
            CancelSearch();
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Called when the window is loaded so we can update the UI.
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">Event arguments</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Columns are rebuilt on each load, so a derived class's SetupColumnBindings must only
            // add columns and never assume existing ones.
            SearchResults_DataGrid.Columns.Clear();
            SetupColumnBindings(SearchResults_DataGrid.Columns);

            // AutoSearch runs with whatever text the box holds at load, usually empty, so it lists
            // results for an empty query.
            if (AutoSearch)
            {
                Search();
            }
        }

        /// <summary>
        /// Search the document management system for results.
        /// </summary>
        private async void Search()
        {
            Cursor = Cursors.Wait;
            Search_Button.IsEnabled = false;
            Select_Button.IsEnabled = false;
            SearchResults_DataGrid.IsEnabled = false;
            // Clearing the binding first means a failed or cancelled search leaves the grid empty
            // rather than showing stale results from the previous search.
            DataContext = null;
            try
            {
                string search_text = Search_TextBox.Text;

                // Create a new cancellation token for the search task.
                _searchCts = new CancellationTokenSource();
               
                // The search text is logged as typed, so anything entered in the box reaches the
                // log.
                Context.Logger.LogInformation($"Starting search async: Text='{search_text}'");
                // A fresh source is made per search; the previous one is replaced, not cancelled,
                // so an earlier search still running is only stopped by Cancel while it is the
                // latest.
                _searchTask = OnSearchAsync(search_text, _searchCts.Token);

                Context.Logger.LogInformation($"Awaiting search task");
                // After the await, execution resumes on the UI thread because Search is started
                // from UI events, so the grid and buttons can be touched directly below.
                var data = await _searchTask;

                // An empty result gives Count=0 and leaves the grid bound with no selection, so
                // Select stays disabled.
                Context.Logger.LogInformation($"Filling grid with results: Count={data.Count()}");
                DataContext = data;

                // UpdateLayout must run before SelectRowByIndex so the rows are generated and the
                // first row's cell can be found and focused.
                if (!data.Equals(null) && data.Count() > 0) {
                    SearchResults_DataGrid.IsEnabled = true;
                    SearchResults_DataGrid.UpdateLayout();
                    SelectRowByIndex(SearchResults_DataGrid, 0);
                }
            }
            catch (OperationCanceledException)
            {
                Context.Logger.LogInformation("Task cancelled");
            }
            catch (Exception e)
            {
                Context.Logger.LogWarning(e, e.ToString());
                MessageBox.Show(this, $"Search Failed. Error = {e.Message}", "Search Failed",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // These run on every outcome, including cancellation and errors, so the window
                // never stays stuck with the wait cursor and disabled controls.
                Cursor = Cursors.Arrow;
                Search_Button.IsEnabled = true;
                SearchResults_DataGrid.IsEnabled = true;
                // Select is re-enabled only if a row ended up selected, which after a non-empty
                // search is the first row.
                UpdateSelectButton();
            }
        }

        /// <summary>
        /// Cancels the search task if it is running.
        /// </summary>
        private void CancelSearch()
        {
            // Cancellation is requested only for a search still in progress and not already
            // cancelled; with no search started yet this does nothing.
            if (_searchTask != null && !_searchTask.IsCompleted && !_searchCts.IsCancellationRequested)
            {
                Context.Logger.LogInformation("Cancelling search task");
                _searchCts.Cancel();
            }
        }

        /// <summary>
        /// Updates the state of the select button depending on the search results selection.
        /// </summary>
        private void UpdateSelectButton()
        {
            Select_Button.IsEnabled = SearchResults_DataGrid.SelectedItem != null;
        }

        public void Dispose()
        {
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape is handled at the window level in the preview phase, so it closes the dialog
            // whichever control has focus, without setting DialogResult.
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                Close();
            }
        }

        private void SearchResults_DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handling Return here in the preview phase stops the DataGrid from moving the
            // selection down a row before the current row is submitted.
            if (e.Key == Key.Return && SearchResults_DataGrid.SelectedItem != null)
            {
                e.Handled = true;
                Window_Submit_Selection();
            }
        }

        /// <summary>
        /// Select data grid row given a 0-based index
        /// </summary>
        /// <param name="data_grid">The data grid to select the row in</param>
        /// <param name="row_index">the index (0-based) of the grid row</param>
        private static void SelectRowByIndex(DataGrid data_grid, int row_index)
        {
            var item = data_grid.Items[row_index];
            data_grid.SelectedItem = item;

            var column = data_grid.Columns[0];
            // GetCellContent returns null while the row is virtualized off screen, so the row is
            // scrolled into view and laid out before asking again.
            var cell = column.GetCellContent(item);
            if (cell == null)
            {
                data_grid.ScrollIntoView(item, column);
                data_grid.UpdateLayout();
                cell = column.GetCellContent(item);
            }
            // Focusing the cell rather than the grid puts keyboard focus on the row, so Enter
            // straight after a search submits it through the grid's PreviewKeyDown.
            if (cell != null)
            {
                ((DataGridCell)cell.Parent).Focus();
            }
        }

        private void SearchResults_DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (SearchResults_DataGrid.SelectedItem != null)
            {
                e.Handled = true;
                Window_Submit_Selection();
            }
        }

        private class ColumnBindings
        {
            private readonly DataGrid _dataGrid;

            public ColumnBindings(DataGrid data_grid)
            {
                _dataGrid = data_grid;
            }

            public void Clear()
            {
                _dataGrid.Columns.Clear();
            }
        }
    }

    /// <summary>
    /// Shows the Users search window based on given criteria.
    /// </summary>
    internal class UsersSearchWindow : SearchWindowBase
    {
        // The form the upload action calls (autoSearch:).
        public UsersSearchWindow(IContext context, IRestClient client, bool autoSearch) : this(context, client, auto_search: autoSearch)
        {
        }

        public UsersSearchWindow(IContext context, IRestClient client, bool auto_search = false,
            int max_results = 0) : base(context, client, auto_search, max_results)
        {
            Title = "PriraTor - iManage Work User Lookup";
        }

        /// <summary>
        /// Search the document management system asynchronously for results.
        /// </summary>
        /// <param name="search_text">The search text to filter by</param>
        /// <param name="cancellation_token">The token for cancelling the search</param>
        /// <returns>The task with the search results</returns>
        protected override async Task<IEnumerable<object>> OnSearchAsync(string search_text, CancellationToken cancellation_token)
        {
            // The cancellation token is not passed to the client call, so cancelling only takes
            // effect when Search's await observes it.
            var users = await SearchUsersAsync(search_text).ConfigureAwait(false);
            return users.Data;
        }

        /// <summary>
        /// Search the users asynchronously.
        /// </summary>
        /// <param name="search_text">The search text to filter by</param>
        /// <returns>The task with the users found</returns>
        protected virtual Task<ApiResponse<IList<PriraTor.iManageWork.RestApi.Models.User>>> SearchUsersAsync(string search_text)
        {
            var parameters = new UsersQueryParams()
            {
                Query = search_text,
                Limit = MaxSearchResults,
            };
            return Client.SearchUsersAsync(parameters);
        }

        /// <summary>
        /// Set up the columns for the search results.
        /// </summary>
        /// <param name="columns">The columns to bind with properties</param>
        protected override void SetupColumnBindings(ObservableCollection<DataGridColumn> columns)
        {
            // Binding paths must match property names on the User model; a mismatch shows empty
            // cells rather than raising an error.
            columns.Add(new DataGridTextColumn() { Header = "Name", Binding = new Binding("FullName"), Width = new DataGridLength(1, DataGridLengthUnitType.Star), MinWidth = 100 });
            columns.Add(new DataGridTextColumn() { Header = "Id", Binding = new Binding("Id"), Width = new DataGridLength(1, DataGridLengthUnitType.Star), MinWidth = 60 });
        }
    }
}
