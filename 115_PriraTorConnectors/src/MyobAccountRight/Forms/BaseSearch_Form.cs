/*
 * Each ShowDialog call stores the search delegate and the lower-case flag, rebuilds the grid
 * columns from DisplayMembers, optionally shows initial results, and opens the form modally.
 * Search and Refresh both call RunSearch, which builds the filter, invokes the delegate and
 * refills the grid. Each row's Tag holds the item it shows, so the selection is read back from the
 * current row. OK and double-click only close the form when CanSelectItem accepts that item.
 * Subclasses change only the columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Connectors.MyobAccountRight.OData;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.MyobAccountRight.Forms
{
    /// <summary>
    /// The search dialog the lookups share: a search box, a grid with the DisplayMembers columns of the found items
    /// and OK/Cancel. Each search builds an OData filter (substringof on each text column, lower-cased where the
    /// server allows tolower) and hands it to the caller's search delegate; the chosen item is returned when the
    /// subclass lets it be selected.
    /// </summary>
    internal class BaseSearch_Form : Form
    {
        public delegate IEnumerable<object> SearchDelegate(ODataQueryBuilder query_builder, bool force_refresh);

        private readonly TextBox _searchText = new() { Dock = DockStyle.Fill };
        private readonly Button _searchButton = new() { Text = "Search", Dock = DockStyle.Right };
        private readonly Button _refreshButton = new() { Text = "Refresh", Dock = DockStyle.Right };
        private readonly DataGridView _grid = new()
        {
            Dock = DockStyle.Fill,
            ReadOnly = true,
            AllowUserToAddRows = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            MultiSelect = false,
        };
        private readonly Button _okButton = new() { Text = "OK", DialogResult = DialogResult.OK };
        private readonly Button _cancelButton = new() { Text = "Cancel", DialogResult = DialogResult.Cancel };
        /// <summary>
        /// ShowDialog sets these two fields and RunSearch reads them, so a search only works after
        /// ShowDialog has been called.
        /// </summary>
        private SearchDelegate _search;
        private bool _useToLower;

        public BaseSearch_Form()
        {
            var top = new Panel { Dock = DockStyle.Top, Height = 28 };
            top.Controls.Add(_searchText);
            top.Controls.Add(_searchButton);
            top.Controls.Add(_refreshButton);
            var bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            bottom.Controls.Add(_cancelButton);
            bottom.Controls.Add(_okButton);
            Controls.Add(_grid);
            Controls.Add(top);
            Controls.Add(bottom);
            // Enter in the search box runs a search instead of closing the dialog.
            AcceptButton = _searchButton;
            CancelButton = _cancelButton;
            Width = 720;
            Height = 480;
            StartPosition = FormStartPosition.CenterParent;
            _searchButton.Click += (_, _) => RunSearch(false);
            _refreshButton.Click += (_, _) => RunSearch(true);
            // A double-click on the header row has RowIndex -1 and is ignored. Setting
            // DialogResult closes the modal form.
            _grid.CellDoubleClick += (_, e) => { if (e.RowIndex >= 0 && CanSelectItem(SelectedItem)) { DialogResult = DialogResult.OK; } };
            // The OK button's own DialogResult would close the form. Resetting the result to None
            // here keeps the form open when the current item can't be selected.
            _okButton.Click += (_, _) => { if (!CanSelectItem(SelectedItem)) { DialogResult = DialogResult.None; } };
        }

        /// <summary>The item property paths shown as columns (e.g. "TaxCode.Code").</summary>
        public virtual string[] DisplayMembers => new[] { "Name" };

        /// <summary>
        /// Tag is set by Fill, so a row always maps back to its item object.
        /// </summary>
        private object SelectedItem => _grid.CurrentRow?.Tag;

        /// <summary>
        /// Called after the row's cells and Tag are set, so an override can style the row by its
        /// item.
        /// </summary>
        protected virtual void ItemAddedToGrid(object item, DataGridViewRow row)
        {
        }

        protected virtual bool CanSelectItem(object item) => item != null;

        /// <summary>
        /// Same as the generic form with T as object.
        /// </summary>
        public DialogResult ShowDialog(IContext context, ISetting position, IntPtr owner_handle, string heading, SearchDelegate search,
            bool use_cache, bool use_to_lower, IEnumerable<object> initial_results, out object selection)
        {
            var result = ShowDialog<object>(context, position, owner_handle, heading, search, use_cache, use_to_lower, initial_results, out var item);
            selection = item;
            return result;
        }

        public DialogResult ShowDialog<T>(IContext context, ISetting position, IntPtr owner_handle, string heading, SearchDelegate search,
            bool use_cache, bool use_to_lower, IEnumerable<object> initial_results, out T selection) where T : class
        {
            Text = heading;
            _search = search;
            _useToLower = use_to_lower;
            // Refresh is shown only when a cache is in use. It passes force_refresh as true to the
            // delegate.
            _refreshButton.Visible = use_cache;
            // Columns are rebuilt on each show so that they line up with the cell order Fill
            // writes.
            BuildColumns();
            if (initial_results != null)
            {
                Fill(initial_results);
            }

            // A zero handle shows the form without an owner. Otherwise the native window is
            // wrapped as the owner.
            var result = owner_handle == IntPtr.Zero ? ShowDialog() : ShowDialog(new OwnerWindow(owner_handle));
            selection = result == DialogResult.OK ? SelectedItem as T : null;
            // An OK result with no item of type T is reported as Cancel, so callers only see OK
            // together with a non-null selection.
            return selection == null ? DialogResult.Cancel : result;
        }

        /// <summary>The form SpendMoneyUploadProvider calls (its connection argument is not used: the search delegate holds it); one pick only.</summary>
        public DialogResult ShowDialog<T>(IContext context, object connection, IntPtr owner_window_handle, string title, SearchDelegate search,
            bool selectMulti, bool lowerSupported, IEnumerable<object> selectedItems, out T selection) where T : class =>
            ShowDialog(context, (ISetting)null, owner_window_handle, title, search, false, lowerSupported, selectedItems, out selection);

        private void BuildColumns()
        {
            _grid.Columns.Clear();
            foreach (var member in DisplayMembers)
            {
                // The column name is the full path and the header is its last segment, so
                // "Supplier.Name" gets the header "Name".
                _grid.Columns.Add(member, member.Split('.').Last());
            }
        }

        private void RunSearch(bool force_refresh)
        {
            var query = new ODataQueryBuilder();
            var text = _searchText.Text.Trim();
            // With empty text no filter is written, and the delegate decides what an unfiltered
            // search returns.
            if (text.Length > 0)
            {
                var first = true;
                foreach (var member in DisplayMembers)
                {
                    if (!first)
                    {
                        // The clauses for the members are joined by Or, so a match in any column
                        // finds the item.
                        query.Filter.WriteLogicalOperator(LogicalOperators.Or);
                    }
                    first = false;
                    // OData paths use '/', so "Supplier.Name" becomes "Supplier/Name".
                    var property = member.Replace('.', '/');
                    if (_useToLower)
                    {
                        // The text is lower-cased to match the lower-cased property, and single
                        // quotes are doubled for the OData literal, so it's becomes 'it''s'.
                        query.Filter.Write($"substringof('{text.ToLowerInvariant().Replace("'", "''")}', {ODataFilterBuilder.WritePropertyToLower(property)})");
                    }
                    else
                    {
                        query.Filter.WriteSubstringOf(property, text);
                    }
                }
            }
            // With no delegate, or a null result, the grid is simply cleared.
            Fill(_search?.Invoke(query, force_refresh) ?? Enumerable.Empty<object>());
        }

        private void Fill(IEnumerable<object> items)
        {
            _grid.Rows.Clear();
            foreach (var item in items)
            {
                // Gives one cell per DisplayMembers entry, in column order.
                var index = _grid.Rows.Add(DisplayMembers.Select(member => ReadPath(item, member)).ToArray());
                var row = _grid.Rows[index];
                row.Tag = item;
                ItemAddedToGrid(item, row);
            }
        }

        /// <summary>
        /// Walks the path one property at a time. A null value along the way, or a name the type
        /// doesn't have, gives null, so "Supplier.Name" with no Supplier shows an empty cell.
        /// </summary>
        private static object ReadPath(object item, string path)
        {
            foreach (var name in path.Split('.'))
            {
                if (item == null)
                {
                    return null;
                }
                item = item.GetType().GetProperty(name)?.GetValue(item);
            }
            return item;
        }

        /// <summary>
        /// Wraps a raw window handle so it can be passed to Form.ShowDialog as the owner.
        /// </summary>
        private sealed class OwnerWindow : IWin32Window
        {
            public OwnerWindow(IntPtr handle) => Handle = handle;

            public IntPtr Handle { get; }
        }
    }

    /// <summary>The lookups' search forms: the columns each shows.</summary>
    internal class ActivitySearch_Form : BaseSearch_Form
    {
        public override string[] DisplayMembers => new[] { "DisplayID", "Name", "Description" };
    }

    internal class CategorySearch_Form : BaseSearch_Form
    {
        public override string[] DisplayMembers => new[] { "DisplayID", "Name", "Description" };
    }

    internal class CurrencySearch_Form : BaseSearch_Form
    {
        public override string[] DisplayMembers => new[] { "Code", "CurrencyName" };
    }

    internal class ContactSearch_Form : BaseSearch_Form
    {
        public override string[] DisplayMembers => new[] { "DisplayID", "CompanyName", "FirstName", "LastName" };
    }

    /// <summary>
    /// Shows the same columns as the contact search.
    /// </summary>
    internal class SupplierSearch_Form : ContactSearch_Form
    {
    }

    internal class ItemSearch_Form : BaseSearch_Form
    {
        public override string[] DisplayMembers => new[] { "Number", "Name", "Description" };
    }

    internal class PurchaseBillSearch_Form : BaseSearch_Form
    {
        public override string[] DisplayMembers => new[] { "Number", "SupplierInvoiceNumber", "Supplier.Name", "TotalAmount" };
    }

    internal class PurchaseOrderSearch_Form : BaseSearch_Form
    {
        public override string[] DisplayMembers => new[] { "Number", "Supplier.Name", "TotalAmount" };
    }

    internal class SaleInvoiceSearch_Form : BaseSearch_Form
    {
        public override string[] DisplayMembers => new[] { "Number", "Customer.Name", "TotalAmount" };
    }

    internal class SaleOrderSearch_Form : BaseSearch_Form
    {
        public override string[] DisplayMembers => new[] { "Number", "Customer.Name", "TotalAmount" };
    }

    internal class TaxCodeSearch_Form : BaseSearch_Form
    {
        public override string[] DisplayMembers => new[] { "Code", "Description", "Rate" };
    }
}
