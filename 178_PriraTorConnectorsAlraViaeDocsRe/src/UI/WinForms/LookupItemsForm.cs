/*
 * Runs a modal lookup dialog: it searches one eDocs lookup through EdocsClient, shows the results
 * in a virtual-mode grid and returns the chosen row's value for the requested property. ShowDialog
 * stores the client, lookup id and property name, then passes the form to the window manager with
 * SetupForm as its setup callback. The Shown event starts the first search. ExecuteSearchAsync
 * fetches the page that starts at 0, and CellValueNeeded serves cells from cached pages in
 * _lookupResultPages, fetching further pages on demand. OK, or Enter on a selected row, closes the
 * dialog with DialogResult.OK.
 */
using PriraTor.Connectors.AlraVia.eDocs.Rest.UI.WinForms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;
using AlraVia.eDocs.RestApi;
using AlraVia.eDocs.RestApi.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
namespace PriraTor.Connectors.AlraVia.eDocs.Rest.UI.WinForms;

internal partial class LookupItemsForm : Form
{
    private ILogger? _logger;
    private EdocsClient _client = null!;
    private string? _lookupId;
    private string? _propertyName;
    /// <summary>
    /// Holds the pages fetched for the current search. The first page's Set supplies the page size,
    /// sort and filters that later page loads reuse.
    /// </summary>
    private List<ListResponse<LookupItem>>? _lookupResultPages;
    
    // Constructor
    public LookupItemsForm()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Throws ArgumentNullException if client is null or if lookup_id or property_name is null or
    /// empty, before any window is shown. selection stays null unless the result is OK.
    /// </summary>
    public DialogResult ShowDialog(IContext context, ISetting? form_position,
        EdocsClient client, string title, string lookup_id, string property_name,
        IntPtr owner_handle, out string? selection)
    {
        _logger = context.Logger;
        _client = client ?? throw new ArgumentNullException(nameof(client));

        //initialize variables
        _lookupId = string.IsNullOrEmpty(lookup_id)
            ? throw new ArgumentNullException(nameof(lookup_id))
            : lookup_id;
        _propertyName = string.IsNullOrEmpty(property_name)
            ? throw new ArgumentNullException(nameof(property_name))
            : property_name;

        Text = title;
        selection = null;

        var result = context.GetService<IWindowManager>().ShowDialog(this,
            form_position, owner_handle, WindowStartupLocation.Owner, default, SetupForm, null);

        if (result == DialogResult.OK)
        {
            // Reads the cell in the column whose Name equals _propertyName. Those columns are
            // named from each item's PropertyName, so they exist only after a search has returned
            // items.
            selection = (List_DataGridView.SelectedRows[0].Cells[_propertyName]).Value as string;
        }
        return result;
    }

    /// <summary>
    /// Set up the form
    /// </summary>
    /// <returns>True if successful, false otherwise</returns>
    private bool SetupForm()
    {
        try
        {
            // Initialize search fields
            SearchField_ComboBox.DisplayMember = "Title";
            SearchField_ComboBox.ValueMember = "PropertyName";
            // A null DataSource marks that the filter choices and grid columns have not been built
            // yet; ExecuteSearchAsync tests it so it builds them only once.
            SearchField_ComboBox.DataSource = null;

            // Initialize the list
            List_DataGridView.AutoGenerateColumns = false;
            List_DataGridView.Columns.Clear();
            List_DataGridView.RowCount = 0;
            // In virtual mode the grid stores no values, so every displayed cell is requested
            // through CellValueNeeded.
            List_DataGridView.VirtualMode = true;

            UpdateOKButton();

            return true;
        }
        catch (Exception ex)
        {
            _logger!.LogWarning(ex, "{message}", ex);
            return false;
        }
    }

    private async void Search_Button_Click(object sender, EventArgs e)
    {
        await ExecuteSearchAsync();
    }

    private async Task ExecuteSearchAsync()
    {
        UseWaitCursor = true;
        Cursor.Current = Cursors.WaitCursor;
        try
        {
            // Clear the grid first
            List_DataGridView.RowCount = 0;
            // Discards the cached pages so CellValueNeeded cannot serve rows from the previous
            // search.
            _lookupResultPages = null!;

            // Get query parameters
            string? ascending = null;
            string? descending = null;
            // Sorting takes the name of the grid's sorted column, which is an item PropertyName.
            // At most one of ascending and descending is set.
            if (List_DataGridView.SortedColumn != null)
            {
                switch (List_DataGridView.SortOrder)
                {
                    case SortOrder.Ascending:
                        ascending = List_DataGridView.SortedColumn.Name;
                        break;
                    case SortOrder.Descending:
                        descending = List_DataGridView.SortedColumn.Name;
                        break;
                }
            }
            string? filter = null;
            if (SearchField_ComboBox.SelectedIndex > -1 &&
                !String.IsNullOrEmpty(SearchValue_TextBox.Text))
            {
                // For example, field NAME with text AB gives the filter "NAME=AB*", the text with
                // a * appended.
                filter = $"{SearchField_ComboBox.SelectedValue}={SearchValue_TextBox.Text}*";
            }
            // This value also becomes the page size for later fetches, through the first page's
            // Set.Max.
            int max = Convert.ToInt32(MaxResults_NumericUpDown.Value);

            // Run the search
            var result_page = await SearchLookupItemsAsync(0, max, ascending, descending, filter);

            // Add the first page
            _lookupResultPages = [result_page];

            // Update list with results
            if (result_page.List.Any())
            {
                // Setup the columns for the specific set
                if (SearchField_ComboBox.DataSource == null)
                {
                    // This only needs to run once
                    var lookup_values =  result_page.List.First().Items;
                    // The filter choices list only visible properties, while the loop below adds a
                    // grid column for every property and uses Visible to hide some.
                    SearchField_ComboBox.DataSource = lookup_values.Where(p => p.Visible == true).ToList();
                    SearchField_ComboBox.SelectedValue = _propertyName;
                    foreach (LookupItemValue p in lookup_values)
                    {
                        var column = new DataGridViewTextBoxColumn()
                        {
                            Name = p.PropertyName,
                            HeaderText = p.Title,
                            ReadOnly = true,
                            Visible = p.Visible
                        };
                        List_DataGridView.Columns.Add(column);
                    }
                }
                // RowCount is the server's total, not the page length. With a total of 450 and a
                // max of 200, the grid shows 450 rows but only 200 are cached; the rest are
                // fetched as they are displayed. A null total gives no rows.
                List_DataGridView.RowCount = result_page.Set.Total ?? 0;
                _logger!.LogDebug("Selecting first row");
                // Selecting row 0 raises SelectionChanged, which enables OK.
                List_DataGridView.Rows[0].Selected = true;
                List_DataGridView.Focus();
            }

            UpdateOKButton();
        }
        catch (Exception ex)
        {
            _logger!.LogWarning(ex, "{message}", ex);
        }
        // The cursor reset sits after the catch, so it runs even when the search failed.
        UseWaitCursor = false;
        Cursor.Current = Cursors.Default;
    }

    private Task<ListResponse<LookupItem>> SearchLookupItemsAsync(int start, int max,
        string? ascending, string? descending, string? filter)
    {
        // Task.Run moves the client call off the UI thread.
        return Task.Run(() => _client.LookupsByIdGetAsync(_lookupId!, _client.ConnectionInfo.Library,
            _propertyName, null, start, max, ascending, descending, filter));
    }

    private void List_DataGridView_CellValueNeeded(
        object sender, DataGridViewCellValueEventArgs e)
    {
        try
        {
            // See if the data is loaded in a previous page
            foreach (var page in _lookupResultPages!)
            {
                if (ReadData(page, ref e))
                {
                    return;
                }
            }

            // Load a new page of data
            var original_set = _lookupResultPages.First().Set;
            // Rounds the requested row down to a page boundary of the first page's Max. With Max
            // 200, row 437 gives start 400. A null Max throws here; the catch below logs it.
            var row_index = e.RowIndex - (e.RowIndex % original_set.Max!.Value);
            _logger!.LogInformation("Fetching next lookup items page: Start={start} Max={stop}",
                row_index, original_set.Max!.Value);

            // Waits synchronously because the handler must set e.Value before it returns, which
            // blocks the UI thread while the page loads.
            var result_page = SearchLookupItemsAsync(row_index,
                original_set.Max!.Value,
                original_set.Ascending,
                original_set.Descending,
                original_set.Filters).GetAwaiter().GetResult();
            // Pages are appended in fetch order, and each cell request scans them linearly.
            _lookupResultPages.Add(result_page);

            ReadData(result_page, ref e);
            return;


            bool ReadData(ListResponse<LookupItem> page, ref DataGridViewCellValueEventArgs e)
            {
                var start = page.Set.Start ?? 0;
                // For example, a page with start 400 and 50 items covers rows 400 to 449.
                var stop = Math.Max(start + page.List.Count - 1, 0);
                if (e.RowIndex >= start && e.RowIndex <= stop)
                {
                    var item = page.List[e.RowIndex - start];
                    string property_name = List_DataGridView.Columns[e.ColumnIndex].Name;
                    // Matches the column's Name to an item PropertyName, ignoring case. The value
                    // is null if no item matches.
                    e.Value = item.Items.FirstOrDefault(item =>
                        string.Equals(item.PropertyName, property_name, StringComparison.OrdinalIgnoreCase))?.Data;
                    return true;
                }
                return false;
            }
        }
        catch (Exception ex)
        {
            _logger!.LogWarning(ex, "{message}", ex);
        }
    }

    private void UpdateOKButton()
    {
        // MultiSelect is off, so the count is 0 or 1 and OK is enabled only while a row is
        // selected.
        OK_Button.Enabled = List_DataGridView.SelectedRows.Count == 1;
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
        UpdateOKButton();
    }

    private async void SearchValue_TextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        // Enter in the search box runs the same search as the Search button.
        if (e.KeyChar == '\r')
        {
            await ExecuteSearchAsync();
        }
    }

    private void List_DataGridView_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyValue == 13 /* Enter */)
        {
            // Stops the grid from also handling Enter, which would otherwise move the selection to
            // the next row.
            e.SuppressKeyPress = true;
            if (List_DataGridView.SelectedRows.Count == 1)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }

    private async void LookupItemsForm_Shown(object sender, EventArgs e)
    {
        await ExecuteSearchAsync();
    }
}
