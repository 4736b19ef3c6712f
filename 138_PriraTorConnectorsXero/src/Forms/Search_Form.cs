/*
 * A WinForms search dialog built in code. Before calling the ShowDialog overload, the caller fills
 * SearchColumns and DisplayColumns and attaches SearchHandler, plus AddItemHandler when items can
 * be created. A search turns the typed text into a dynamic LINQ clause, awaits the handler and
 * refills the grid, tagging each row with its item. Add passes the stored context, client and
 * owner handle to the add handler. On OK the current row's item becomes the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Xero.Library;

namespace PriraTor.Connectors.Xero.Forms
{
    /// <summary>The kind of value a search form column shows.</summary>
    internal enum SearchFormColumnTypes
    {
        String,
        Boolean,
        Decimal,
    }

    /// <summary>One column of a search form: the item property path it shows, its caption and kind.</summary>
    internal sealed record SearchFormColumn(string PropertyPath, string Caption, SearchFormColumnTypes ColumnType);

    internal sealed class SearchFormColumnCollection : List<SearchFormColumn>
    {
        public void Add(string property_path, string caption, SearchFormColumnTypes column_type) =>
            Add(new SearchFormColumn(property_path, caption, column_type));

        public SearchFormColumnCollection Clone()
        {
            var copy = new SearchFormColumnCollection();
            copy.AddRange(this);
            return copy;
        }
    }

    /// <summary>
    /// The lookups' search dialog: a search box over the search columns (each search asks the handler for the items
    /// whose text columns contain the text, as a LINQ "where" clause), a grid of the display columns, and an Add
    /// button where the caller can create an item (a contact).
    /// </summary>
    internal sealed class Search_Form : Form
    {
        public delegate Task<List<object>> SearchDelegate(string linq_where_clause, int max_results);

        public delegate bool AddItemDelegate(AddItemEventArgs e);

        public sealed class AddItemEventArgs : EventArgs
        {
            public IContext Context { get; init; }
            public IntPtr OwnerHandle { get; init; }
            public XeroClient Client { get; init; }
            public object NewItem { get; set; }
        }

        private readonly TextBox _searchText = new() { Dock = DockStyle.Fill };
        private readonly Button _searchButton = new() { Text = "Search", Dock = DockStyle.Right };
        private readonly Button _addButton = new() { Text = "Add...", Dock = DockStyle.Right };
        private readonly DataGridView _grid = new()
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, MultiSelect = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
        };
        private readonly Button _okButton = new() { Text = "OK", DialogResult = DialogResult.OK };
        private readonly Button _cancelButton = new() { Text = "Cancel", DialogResult = DialogResult.Cancel };
        private IContext _context;
        private XeroClient _client;
        private IntPtr _ownerHandle;

        public Search_Form()
        {
            var top = new Panel { Dock = DockStyle.Top, Height = 28 };
            top.Controls.Add(_searchText);
            top.Controls.Add(_searchButton);
            top.Controls.Add(_addButton);
            var bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            bottom.Controls.Add(_cancelButton);
            bottom.Controls.Add(_okButton);
            // WinForms docks controls in reverse order of addition, so the grid, added first, is
            // laid out last and fills what the two panels leave. Likewise, in the top panel Add
            // ends up rightmost with Search to its left.
            Controls.Add(_grid);
            Controls.Add(top);
            Controls.Add(bottom);
            // Enter in the search box runs a search instead of closing the dialog.
            AcceptButton = _searchButton;
            CancelButton = _cancelButton;
            Width = 720;
            Height = 480;
            _searchButton.Click += async (_, _) => await RunSearchAsync();
            _addButton.Click += (_, _) => AddItem();
            // Row index -1 is the header, so only a double click on a data row accepts the dialog.
            _grid.CellDoubleClick += (_, e) => { if (e.RowIndex >= 0) { DialogResult = DialogResult.OK; } };
        }

        public SearchFormColumnCollection SearchColumns { get; } = new();

        public SearchFormColumnCollection DisplayColumns { get; } = new();

        public event SearchDelegate SearchHandler;

        public event AddItemDelegate AddItemHandler;

        public DialogResult ShowDialog(IContext context, ISetting position, XeroClient client, string title, bool allow_add_item, bool multi_select,
            IntPtr owner_handle, out object selection)
        {
            _context = context;
            _client = client;
            _ownerHandle = owner_handle;
            Text = title;
            _addButton.Visible = allow_add_item && AddItemHandler != null;
            _grid.MultiSelect = multi_select;
            foreach (var column in DisplayColumns)
            {
                _grid.Columns.Add(column.PropertyPath, column.Caption);
            }
            // When the context offers a window manager service, it shows the form at the saved
            // position over the owner; otherwise the form opens as a plain modal dialog.
            var result = context.GetService<IWindowManager>() is { } window_manager
                ? window_manager.ShowDialog(this, position, owner_handle)
                : ShowDialog();
            // OK with no current row gives a null selection, which is reported as Cancel, so OK
            // always comes with an item.
            selection = result == DialogResult.OK ? _grid.CurrentRow?.Tag : null;
            return selection == null ? DialogResult.Cancel : result;
        }

        /// <summary>The clause for the search text: any string search column containing it ("Name.Contains(\"ab\") OR ...").</summary>
        private string WhereClause()
        {
            // Backslashes are doubled before quotes are escaped, so the backslash added for a
            // quote isn't doubled again: typing a"b gives a\"b inside the quoted literal.
            var text = _searchText.Text.Trim().Replace("\\", "\\\\").Replace("\"", "\\\"");
            if (text.Length == 0)
            {
                return string.Empty;
            }
            // With search columns Name and EmailAddress and text ab, this gives (Name != null AND
            // Name.Contains("ab")) OR (EmailAddress != null AND EmailAddress.Contains("ab")). The
            // null test stops Contains from being called on a missing value. Non-string columns
            // are skipped.
            return string.Join(" OR ", SearchColumns.Where(c => c.ColumnType == SearchFormColumnTypes.String)
                .Select(c => $"({c.PropertyPath} != null AND {c.PropertyPath}.Contains(\"{text}\"))"));
        }

        private async Task RunSearchAsync()
        {
            if (SearchHandler == null)
            {
                return;
            }
            // 0 asks for every match, and an empty clause asks for every item.
            Fill(await SearchHandler(WhereClause(), 0));
        }

        private void AddItem()
        {
            var args = new AddItemEventArgs { Context = _context, OwnerHandle = _ownerHandle, Client = _client };
            if (AddItemHandler?.Invoke(args) == true && args.NewItem != null)
            {
                // Only the new item is shown, so it is the row the user can pick.
                Fill(new List<object> { args.NewItem });
            }
        }

        private void Fill(List<object> items)
        {
            _grid.Rows.Clear();
            foreach (var item in items)
            {
                // Each cell is the item's value at the column's property path, read with a logger
                // that discards messages. The row's Tag keeps the item itself for ShowDialog to
                // return.
                var index = _grid.Rows.Add(DisplayColumns.Select(c => (object)XeroUtility.GetObjectPropertyValueString(Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance, item, c.PropertyPath)).ToArray());
                _grid.Rows[index].Tag = item;
            }
        }
    }
}
