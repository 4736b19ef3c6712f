// Missing from the shipped part: the LDAP search form (its designer file and resources were not shipped), written
// from its caller (KfiBrowseProvider.ShowBrowseDialog): the user types what to search for, the form replaces the
// filter's <<SF>> placeholder with it, searches, shows the display columns and hands back the rows picked.
using System.Windows.Forms;
using PriraTor.Connectors.Ldap.Library;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Ldap.Client.Forms
{
    /// <summary>
    /// Modal LDAP search dialog laid out in code. ShowForm stores the context and settings, the
    /// Search button (or Enter) runs the filtered query, and the picked rows are handed back when
    /// the dialog closes.
    /// </summary>
    internal class Search_Form : Form
    {
        /// <summary>
        /// Token in the configured filter that is replaced by the typed text before the context's
        /// placeholders are resolved.
        /// </summary>
        private const string SEARCH_FOR_PLACEHOLDER = "<<SF>>";

        private readonly TextBox _searchForTextBox = new() { Dock = DockStyle.Fill };
        private readonly Button _searchButton = new() { Text = "&Search", AutoSize = true };
        private readonly ListView _resultsListView = new() { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
        private readonly Button _okButton = new() { Text = "OK", DialogResult = DialogResult.OK, AutoSize = true };
        private readonly Button _cancelButton = new() { Text = "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true };

        private IContext? _context;
        private ConnectionSettings? _connectionSettings;
        private SearchSettings? _searchSettings;
        /// <summary>
        /// Rows of the last successful search, in the same order as the list view items, so
        /// selected indices map straight back to results.
        /// </summary>
        private List<LdapSearchResult> _results = [];

        public Search_Form()
        {
            Text = "LDAP Search";
            Width = 600;
            Height = 400;
            StartPosition = FormStartPosition.CenterParent;

            var search_panel = new TableLayoutPanel { Dock = DockStyle.Top, Height = 32, ColumnCount = 3 };
            search_panel.Controls.Add(new Label { Text = "Search For", AutoSize = true, Anchor = AnchorStyles.Left });
            search_panel.Controls.Add(_searchForTextBox);
            search_panel.Controls.Add(_searchButton);
            search_panel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            search_panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            search_panel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

            var button_panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            button_panel.Controls.Add(_cancelButton);
            button_panel.Controls.Add(_okButton);

            // The fill control is added first and the docked panels after. WinForms docks in
            // reverse order of the collection, so the panels take their edges and the list fills
            // what is left.
            Controls.Add(_resultsListView);
            Controls.Add(search_panel);
            Controls.Add(button_panel);
            // Enter runs a search instead of closing the form, and Escape cancels.
            AcceptButton = _searchButton;
            CancelButton = _cancelButton;

            _searchButton.Click += (_, _) => Search();
            // Double-clicking a row accepts the dialog, with the clicked row as the selection.
            _resultsListView.DoubleClick += (_, _) => { DialogResult = DialogResult.OK; Close(); };
        }

        /// <summary>
        /// Shows the form at the position stored in the setting (and stores where it was left); on OK the selected
        /// rows, or every row when none is selected, come back in search_results.
        /// </summary>
        public DialogResult ShowForm(IContext context, ISetting form_position, ConnectionSettings connection_settings, SearchSettings search_settings, out List<LdapSearchResult> search_results)
        {
            _context = context;
            _connectionSettings = connection_settings;
            _searchSettings = search_settings;

            // Column order follows DisplayColumns, the same order Search uses to fill each row's
            // values.
            foreach (var column in search_settings.DisplayColumns)
            {
                _resultsListView.Columns.Add(column, 150);
            }

            // A stored value of "100,50,600,400" places the form at left 100, top 50, with size
            // 600 by 400. Anything unreadable keeps the centred default.
            if (TryParseBounds(form_position.Value, out var bounds))
            {
                StartPosition = FormStartPosition.Manual;
                Bounds = bounds;
            }

            var result = ShowDialog(new Win32Window(context.OwnerWindowHandle));
            // Saved whatever the dialog result, so the next open reuses the last position even
            // after Cancel.
            form_position.Value = $"{Left},{Top},{Width},{Height}";

            // Selected rows map through their indices into _results. With no selection, every row
            // of the last search comes back, including on Cancel, so callers must check the
            // returned result.
            search_results = _resultsListView.SelectedIndices.Count > 0
                ? _resultsListView.SelectedIndices.Cast<int>().Select(index => _results[index]).ToList()
                : _results;

            return result;
        }

        private void Search()
        {
            // There is nothing to search before ShowForm has set the context and settings.
            if (_context is null || _connectionSettings is null || _searchSettings is null)
                return;

            // A copy, so the typed text never changes the stored filter. With filter
            // "(cn=<<SF>>*)" and text "smi", the query becomes "(cn=smi*)" before the context's
            // placeholders are replaced.
            var settings = new SearchSettings
            {
                Filter = _context.ReplacePlaceholders(_searchSettings.Filter.Replace(SEARCH_FOR_PLACEHOLDER, _searchForTextBox.Text)),
                Scope = _searchSettings.Scope,
                MaxRows = _searchSettings.MaxRows,
                DisplayColumns = _searchSettings.DisplayColumns,
                ReturnColumns = _searchSettings.ReturnColumns,
                ColumnDelimiter = _searchSettings.ColumnDelimiter,
            };

            // Cleared before querying, so a failed search shows an empty list along with the
            // message.
            _resultsListView.Items.Clear();
            if (!LdapFunctions.SearchLdap(_context.Logger, _connectionSettings, settings, out var results, out var error_message))
            {
                MessageBox.Show(this, error_message, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // A null result list counts as no rows.
            _results = results ?? [];
            foreach (var result in _results)
            {
                var values = settings.DisplayColumns.Select(result.GetPropertyValue).ToArray();
                // A list item needs at least one cell, so with no display columns each result
                // shows a single empty cell.
                _resultsListView.Items.Add(new ListViewItem(values.Length > 0 ? values : [string.Empty]));
            }
        }

        private static bool TryParseBounds(string? value, out System.Drawing.Rectangle bounds)
        {
            bounds = default;
            var parts = value?.Split(',');
            // The value must be exactly four comma-separated integers. A null, empty or malformed
            // value fails and leaves bounds at its default.
            if (parts is not { Length: 4 } || !parts.All(part => int.TryParse(part, out _)))
                return false;

            var numbers = parts.Select(int.Parse).ToArray();
            bounds = new System.Drawing.Rectangle(numbers[0], numbers[1], numbers[2], numbers[3]);
            return true;
        }

        /// <summary>
        /// Wraps the owner's native handle so ShowDialog can parent the form to a window that is
        /// not a WinForms control.
        /// </summary>
        private sealed class Win32Window(IntPtr handle) : IWin32Window
        {
            public IntPtr Handle { get; } = handle;
        }
    }
}
