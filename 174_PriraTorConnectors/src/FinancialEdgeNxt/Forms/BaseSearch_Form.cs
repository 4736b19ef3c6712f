/*
 * Runs a modal dialog in which the user searches for items and picks one. Subclasses supply the
 * search fields and the grid's display columns, and callers supply a search delegate plus optional
 * initial results. ShowDialog stores this state and passes the form to the window manager with
 * SetupForm as its setup callback; SetupForm fills the field combo and rebuilds the grid columns.
 * Each search wraps its results in a SortableBindingList and rebinds the grid, and the grid's
 * Sorted event reapplies the chosen column sort to that list. OK and Enter close with OK only when
 * exactly one row is selected and CanSelectItem accepts its bound item.
 */
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FinancialEdgeNxt.Forms
{
    internal abstract partial class BaseSearch_Form : Form
    {
        #region Types

        /// <summary>
        /// Called with the selected field's Name, the text box contents and the max-results value
        /// (1 to 800, default 200); when SearchFields is null, both string arguments are null.
        /// </summary>
        public delegate IEnumerable<object> SearchDelegate(string search_field, string filter_value, int max_results);

        [Obfuscation(Exclude = true)]
        protected class SearchField
        {
            #region Constructors

            /// <summary>
            /// Name is passed to the search delegate, and Caption is what the field combo shows
            /// through its DisplayMember.
            /// </summary>
            public SearchField(string name, string caption, FieldDataTypes type)
            {
                Name = name;
                Caption = caption;
                DataType = type;
            }

            #endregion

            #region Properties

            public string Caption { get; }
            public string Name { get; }
            public FieldDataTypes DataType { get; }

            #endregion
        }

        public class DisplayMember
        {
            #region Constructors

            /// <summary>
            /// Name is bound as a grid column's DataPropertyName, so it must match a property on
            /// the result objects; Caption becomes both the column's header and its Name.
            /// </summary>
            public DisplayMember(string name, string caption)
            {
                Name = name;
                Caption = caption;
            }

            #endregion

            #region Properties

            public string Caption { get; }
            public string Name { get; }

            #endregion
        }

        protected enum FieldDataTypes
        {
            String = 0,
            Integer = 1
        }

        #endregion

        #region fields        

        /// <summary>
        /// The delegate and initial results are set on each ShowDialog call and read by later event
        /// handlers, so ShowDialog must run before any search.
        /// </summary>
        private SearchDelegate _searchHandler;
        private IEnumerable<object> _initialSearchResults;
        private bool _allowRefresh;
        private bool _refreshOnNextSearch;

        /// <summary>
        /// Re-entry guard for List_DataGridView_Sorted.
        /// </summary>
        private bool _isSorting;

        #endregion

        #region Properties

        protected abstract IList<SearchField> SearchFields { get; }
        protected abstract IList<DisplayMember> DisplayMembers { get; }

        /// <summary>
        /// Set only in ShowDialog; SetupForm and the handlers use its Logger, so it is null until
        /// then.
        /// </summary>
        protected IContext Context { get; private set; }

        #endregion

        #region Constructors

        public BaseSearch_Form()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        protected bool ShowAddButton
        {
            get { return Add_Button.Visible; }
            set
            {
                Add_Button.Visible = value;
            }
        }

        /// <summary>
        /// Returns the window manager's dialog result. selection stays null unless the result is
        /// OK, in which case it is the selected row's bound item cast to DataType, so a DataType
        /// that does not match the result objects makes the cast throw.
        /// </summary>
        public DialogResult ShowDialog<DataType>(IContext context,
                                                 ISetting form_position,
                                                 nint owner_handle,
                                                 string title,
                                                 SearchDelegate search_handler,
                                                 bool allow_refresh,
                                                 IEnumerable<object> initial_search_results,
                                                 out DataType selection)
                                                 where DataType : class, new()
        {
            Text = title;

            Context = context;

            _searchHandler = search_handler;
            _allowRefresh = allow_refresh;
            _initialSearchResults = initial_search_results;

            _refreshOnNextSearch = false;

            selection = null;


            var result = Context.GetService<IWindowManager>()
                                .ShowDialog(
                                     this,
                                     form_position,
                                     owner_handle,
                                     WindowStartupLocation.CenterOwner,
                                     default, // rect
                                     SetupForm,
                                     null);

            if (result == DialogResult.OK)
            {
                // Safe to index here because OK can only be reached when exactly one row is
                // selected.
                selection = (DataType)List_DataGridView.SelectedRows[0].DataBoundItem;
            }


            return result;
        }

        /// <summary>
        /// Returns true to let the window manager show the form and false to abort it, so any
        /// exception here cancels the dialog instead of propagating.
        /// </summary>
        private bool SetupForm()
        {
            try
            {
                if (SearchFields != null)
                {
                    // The combo's Items cannot be cleared while it is data bound, so DataSource is
                    // detached first.
                    SearchField_ComboBox.DataSource = null;
                    SearchField_ComboBox.Items.Clear();
                    SearchField_ComboBox.DisplayMember = "Caption";
                    SearchField_ComboBox.DataSource = SearchFields;
                }
                else
                {
                    // Without search fields, the dialog only lists whatever the delegate returns
                    // for null field and value.
                    SearchField_Label.Visible = false;
                    SearchField_ComboBox.Visible = false;
                    SearchValue_Label.Visible = false;
                    SearchValue_TextBox.Visible = false;
                }

                Refresh_Button.Enabled = _allowRefresh;

                // some data grid settings can only be set through code, not the UI
                // when AutoGenerateColumns = false and no columns are defined programmatically, the form will not display any data.
                List_DataGridView.DataSource = null;
                List_DataGridView.AutoGenerateColumns = false;
                List_DataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
                // Replaces the designer's placeholder columns with one column per DisplayMember,
                // in list order.
                List_DataGridView.Columns.Clear();
                foreach (var display_member in DisplayMembers)
                {
                    var column = new DataGridViewTextBoxColumn();
                    column.Name = display_member.Caption;
                    column.HeaderText = display_member.Caption;
                    column.DataPropertyName = display_member.Name;
                    column.ReadOnly = true;
                    column.SortMode = DataGridViewColumnSortMode.Automatic;

                    _ = List_DataGridView.Columns.Add(column);
                }
                // Starts with ascending order on the first column; an empty DisplayMembers list
                // makes Columns[0] throw, which the catch turns into an aborted dialog.
                List_DataGridView.Sort(List_DataGridView.Columns[0], ListSortDirection.Ascending);
                // Subscribed on each SetupForm run, so a form set up twice would handle Sorted
                // twice.
                List_DataGridView.Sorted += List_DataGridView_Sorted;

                UpdateOKButton();
                return true; // continue showing form
            }
            catch (Exception ex)
            {
                Context.Logger.LogWarning(ex, ex.ToString());
                return false; // abort showing form
            }
        }

        private void List_DataGridView_Sorted(object sender, EventArgs e)
        {
            // SortResultsGrid calls ResetBindings, which can make the grid raise Sorted again; the
            // flag stops that nested call from sorting a second time.
            if(!_isSorting)
            {
                _isSorting = true;
                try
                {
                    SortResultsGrid();
                }
                finally
                {
                    _isSorting = false;
                }       
            }
        }

        private void SortResultsGrid()
        {
            // Only SortableBindingList sources are re-sorted; a null source or a plain list leaves
            // the grid as is.
            if (List_DataGridView.DataSource is SortableBindingList<object> sortable_list)
            {
                SortBindingList(sortable_list);
                sortable_list.ResetBindings();
            }
        }

        private void SortBindingList(IBindingList sortable_list)
        {
            // The sort property is looked up on the first item, ignoring case, by the sorted
            // column's DataPropertyName; an empty list is skipped because there is no item to
            // inspect.
            if (sortable_list.Count > 0)
            {
                var prop = TypeDescriptor
                        .GetProperties(sortable_list[0])
                        .Find(List_DataGridView.SortedColumn.DataPropertyName, true);

                // The grid's current sort order picks the direction, e.g. after a header click to
                // Descending the list is re-sorted descending; any other order removes the sort.
                switch (List_DataGridView.SortOrder)
                {
                    case SortOrder.Ascending:
                        sortable_list.ApplySort(prop, ListSortDirection.Ascending);
                        break;

                    case SortOrder.Descending:
                        sortable_list.ApplySort(prop, ListSortDirection.Descending);
                        break;

                    default:
                        sortable_list.RemoveSort();
                        break;
                }
            }
        }

        private void Search_Button_Click(object sender, EventArgs e)
        {
            UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;
            ExecuteSearch();
            UseWaitCursor = false;
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Unbinds first, so a search that returns null or no items leaves the grid empty and OK
        /// disabled.
        /// </summary>
        private void ExecuteSearch()
        {
            // must clear the source or the form hangs when re-assigned.
            List_DataGridView.DataSource = null;
            try
            {
                var max_results = (int)MaxResults_NumericUpDown.Value;

                IEnumerable<object> results;

                if (SearchFields != null)
                {
                    var selectedSearchField = SearchField_ComboBox.SelectedItem as SearchField;
                    // Assumes the combo has a selected SearchField; with an empty SearchFields
                    // list, selectedSearchField is null and the exception is logged by the catch
                    // below.
                    results = _searchHandler(selectedSearchField.Name, SearchValue_TextBox.Text, max_results);
                }
                else
                {
                    results = _searchHandler(null, null, max_results);
                }                

                if (results != null && results.Any())
                {
                    // The results are materialised once so the delegate's enumerable is not
                    // enumerated again by the binding list.
                    var results_list = results.ToList();
                    var sortable_bind = new SortableBindingList<object>(results_list);                    
                    List_DataGridView.DataSource = sortable_bind;
                }
                _refreshOnNextSearch = false;

                // Selecting the first row raises SelectionChanged, and focusing the grid lets
                // Enter confirm it at once.
                if (List_DataGridView.Rows.Count > 0)
                {                    
                    Context.Logger.LogDebug("Selecting first row");
                    List_DataGridView.Rows[0].Selected = true;
                    List_DataGridView.Focus();
                }
            }
            catch (Exception ex)
            {
                Context.Logger.LogWarning(ex, ex.ToString());
            }
            finally
            {
                // Runs in finally so the OK state matches the grid even after a failed search.
                UpdateOKButton();
            }
        }

        /// <summary>
        /// Subclasses override this to reject items; it gates both the OK button and Enter in the
        /// grid.
        /// </summary>
        protected virtual bool CanSelectItem(object item)
        {
            return true;
        }

        private void UpdateOKButton()
        {
            // Requires exactly one selected row; the grid is set to full-row, single selection, so
            // this means one item is highlighted.
            OK_Button.Enabled = List_DataGridView.SelectedRows.Count == 1
                                && CanSelectItem(List_DataGridView.SelectedRows[0].DataBoundItem);
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void List_DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // don't automatically select and return, feels a little clumsy.
            UpdateOKButton();
        }

        private void SearchValue_TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter in the search box runs the same search as the Search button.
            if (e.KeyChar == '\r')
            {
                UseWaitCursor = true;
                Cursor.Current = Cursors.WaitCursor;
                ExecuteSearch();
                UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
            }
        }

        private void BaseSearch_Form_Shown(object sender, EventArgs e)
        {
            // Initial results are sorted by the grid's current sort column, which SetupForm set to
            // the first column ascending, before binding.
            if (_initialSearchResults != null && _initialSearchResults.Count() > 0)
            {
                UseWaitCursor = true;
                Cursor.Current = Cursors.WaitCursor;
                var results_sortable_list = new SortableBindingList<object>(_initialSearchResults.ToList());
                SortBindingList(results_sortable_list);
                List_DataGridView.DataSource = results_sortable_list;
                UseWaitCursor = false;
                Cursor.Current = Cursors.Default;
            }
            else
            {
                // The text box is hidden when SearchFields is null, so focus then has no visible
                // target.
                SearchValue_TextBox.Focus();
            }
        }

        private void List_DataGridView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == 13) // enter
            {
                // Suppressing the key stops the grid from moving the selection down a row before
                // the dialog closes.
                e.SuppressKeyPress = true;
                if (List_DataGridView.SelectedRows.Count == 1 &&
                    CanSelectItem(List_DataGridView.SelectedRows[0].DataBoundItem))
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
        }

        private void Refresh_Button_Click(object sender, EventArgs e)
        {
            // Only sets the flag; ExecuteSearch resets it to false after each search.
            _refreshOnNextSearch = true;
        }

        private void Add_Button_Click(object sender, EventArgs e)
        {
            OnAddButtonClick();
        }

        /// <summary>
        /// Empty by default; subclasses that set ShowAddButton override this to handle Add.
        /// </summary>
        protected virtual void OnAddButtonClick()
        {

        }

        protected void AppendSearchResultAndSelect(object search_result)
        {
            try
            {
                // A null source starts an empty sequence, and a bound SortableBindingList is read
                // as an IEnumerable of object.
                var data_source = (IEnumerable<object>)List_DataGridView.DataSource ?? [];
                data_source = Enumerable.Concat(data_source, Enumerable.Repeat(search_result, 1));
                // Rebinds a plain List with the new item last, e.g. three rows become four and
                // index 3 is selected; the new source is not a SortableBindingList, so
                // SortResultsGrid no longer applies to it.
                List_DataGridView.DataSource = data_source.ToList();
                List_DataGridView.Rows[data_source.Count() - 1].Selected = true;
                List_DataGridView.Focus();
            }
            catch (Exception ex)
            {
                Context.Logger.LogWarning(ex, ex.ToString());
            }
        }
        #endregion
    }
}
