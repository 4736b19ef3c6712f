/*
 * Runs a modal dialog in which the user finds records in a records manager, either by typing a
 * number or through a browse dialog, lists them, and imports one to a local file. ShowDialog first
 * stores the context, client, settings and reference collection in fields that the setup, search
 * and import paths then read. SetupForm preloads previously used record numbers, and each new
 * search inserts its match at the top of the list. A successful import fills the document
 * references, saves up to five listed numbers back into the settings, and hands the file path back
 * through the ref parameter.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.TrimNet.Common;
using PriraTor.Connectors.TrimNet.Library;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Connectors.TrimNet.Forms;

public partial class Import_Form : Form
{
    /// <summary>
    /// Fallback wildcard list sent to the browse call when the settings give no non-empty file
    /// types.
    /// </summary>
    private const string DEFAULT_IMPORT_FILE_TYPES = "*.tif,*.pdf,*.bmp,*.gif,*.jpg,*.jp2,*.png";
    /// <summary>
    /// Maximum count of listed record numbers saved back into the settings after an import, taken
    /// from the top of the list so the newest searches are kept first.
    /// </summary>
    private const int PREVIOUS_RECORD_NUMBERS_LIMIT = 5;

    private IContext? _context;
    private IRecordsManagerClient? _clientProxy;
    private IDocumentReferenceCollection? _documentReferences;
    private ImportFormSettings? _formSettings;
    /// <summary>
    /// Filled by ImportRecord through an out argument; reset to empty on each ShowDialog and copied
    /// to the caller only when the result is OK.
    /// </summary>
    private string? _importFilePath;

    public Import_Form()
    {
        InitializeComponent();
    }

    private void Clear_Button_Click(object sender, EventArgs e)
    {
        TrimRecords_ListView.Items.Clear();
        UpdateButtons();
    }

    private void Import_Button_Click(object sender, EventArgs e)
    {
        ImportSelectedRecord();
    }

    private void TrimRecords_ListView_MouseDoubleClick(object sender, MouseEventArgs e)
    {
        // Imports only when the double-click lands on an item, not on empty space in the list.
        var item = TrimRecords_ListView.GetItemAt(e.X, e.Y);
        if (item != null)
            ImportSelectedRecord();
    }

    private void Search_Button_Click(object sender, EventArgs e)
    {
        SearchForRecord();
    }

    private void TrimRecords_ListView_SelectedIndexChanged(object sender, EventArgs e)
    {
        UpdateButtons();
    }

    private void Cancel_Button_Click(object sender, EventArgs e)
    {
        // Setting DialogResult before Close makes the window manager's ShowDialog return Cancel.
        DialogResult = DialogResult.Cancel;
        Close();
    }

    /// <summary>
    /// The fields must be set before SetupForm runs, because it and the handlers use them.
    /// document_path keeps its incoming value unless the result is OK, and any exception during
    /// setup or display is logged and returned as Abort.
    /// </summary>
    internal DialogResult ShowDialog(IContext? context, IRecordsManagerClient? client_proxy, ImportFormSettings? form_settings, IDocumentReferenceCollection? document_references, nint owner_handle, ref string? document_path)
    {
        try
        {
            _context = context;
            _clientProxy = client_proxy;
            _documentReferences = document_references;
            _formSettings = form_settings;
            _importFilePath = "";

            SetupForm();

            var window_manager = context.GetService<IWindowManager>();

            // Blocks until the form closes; the result is the DialogResult set by the cancel or
            // import path.
            var result = window_manager.ShowDialog(this, form_settings.PositionSetting, owner_handle, WindowStartupLocation.CenterOwner);

            if (result == DialogResult.OK) document_path = _importFilePath;

            return result;
        }
        catch (Exception ex)
        {
            _context.Logger.LogWarning(ex, ex.ToString());
            return DialogResult.Abort;
        }
    }


    private void SetupForm()
    {
        Text = "Import Document from AlraVia Content Manager";

        TrimRecords_ListView.Columns.Clear();
        // A width of -2 sizes each column to its header text until AddRecordInfoToList resizes
        // them.
        TrimRecords_ListView.Columns.Add("Record Number", -2);
        TrimRecords_ListView.Columns.Add("Title", -2);
        TrimRecords_ListView.Items.Clear();
        // Single full-row selection that stays visible when focus moves matches UpdateButtons and
        // GetSelectedRecord, which act only when exactly one item is selected.
        TrimRecords_ListView.FullRowSelect = true;
        TrimRecords_ListView.MultiSelect = false;
        TrimRecords_ListView.HideSelection = false;

        // The ?? [] lets a null list be logged as empty.
        _context.Logger.LogDebug("Previous document references = " + string.Join(",", _formSettings.PreviousRecordNumbers ?? []));

        if (_formSettings.PreviousRecordNumbers != null)
            foreach (var record_number in _formSettings.PreviousRecordNumbers)
                try
                {
                    var record_info = _clientProxy.GetRecordInfoByNumber(record_number);

                    // Numbers that return null and records rejected by CanRecordByImported are
                    // left out of the list.
                    if (record_info != null && CanRecordByImported(record_info))
                    {
                        AddRecordInfoToList(record_info);
                        UpdateButtons();
                    }
                }
                catch (Exception ex)
                {
                    _context.Logger.LogWarning(ex, ex.ToString());
                }

        UpdateButtons();
    }

    private void AddRecordInfoToList(RecordInfo record_info, int insert_at = -1)
    {
        // The RecordInfo is kept in Tag so the import path can read its Uri and Number; with
        // MultiSelect off, marking the new item Selected moves the selection to it.
        var item = new ListViewItem([record_info.Number, record_info.Title]) { Tag = record_info, Selected = true };

        TrimRecords_ListView.SuspendLayout();
        try
        {
            // The default of -1 appends to the end; 0 puts the item at the top, as searches do.
            if (insert_at > -1)
                TrimRecords_ListView.Items.Insert(insert_at, item);
            else
                TrimRecords_ListView.Items.Add(item);

            // Column 0 fits its header, column 1 fits the longest title.
            TrimRecords_ListView.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.HeaderSize);
            TrimRecords_ListView.AutoResizeColumn(1, ColumnHeaderAutoResizeStyle.ColumnContent);
        }
        finally
        {
            TrimRecords_ListView.ResumeLayout();
            // Returning focus to the list lets Enter trigger an import through its KeyPress
            // handler.
            TrimRecords_ListView.Focus();
        }
    }

    private void UpdateButtons()
    {
        // Clear and Import are both enabled only when exactly one item is selected, so with no
        // selection the list cannot be cleared either.
        var state = TrimRecords_ListView.SelectedItems.Count == 1;
        Clear_Button.Enabled = state;
        Import_Button.Enabled = state;
    }

    private void SearchForRecord()
    {
        // The wait cursor covers the blocking client call, and the finally block restores it even
        // when the call throws.
        UseWaitCursor = true;
        Cursor.Current = Cursors.WaitCursor;

        try
        {
            RecordInfo? record_info = null;

            // An empty box opens the client's browse call; any other text is trimmed and looked up
            // as a record number.
            if (RecordNumber_TextBox.Text == string.Empty)
            {
                // For example, types "*.pdf", "", null and "*.tif" join to "*.pdf,*.tif"; if
                // nothing remains, the default list is used.
                var file_types = string.Join(",", (_formSettings.ImportFileTypes ?? []).Where(t => !string.IsNullOrEmpty(t)));

                if (string.IsNullOrEmpty(file_types)) file_types = DEFAULT_IMPORT_FILE_TYPES;

                record_info = _clientProxy.BrowseRecords(file_types, Handle);
            }
            else
            {
                var record_number = RecordNumber_TextBox.Text.Trim();

                record_info = _clientProxy.GetRecordInfoByNumber(record_number);

                // Only a typed number that matches nothing is reported to the user; a null browse
                // result simply adds nothing.
                if (record_info == null)
                {
                    MessageBox.Show("No record found that matches the record number.", "Search Records Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    _context.Logger.LogWarning("No record found that matches the record number");
                }
            }

            // Found records pass the same filter as preloaded ones and go in at index 0, so the
            // newest search is first and selected.
            if (record_info != null && CanRecordByImported(record_info))
            {
                AddRecordInfoToList(record_info, 0);
                UpdateButtons();
            }
        }
        catch (Exception ex)
        {
            _context.Logger.LogWarning(ex, ex.ToString());
        }
        finally
        {
            UseWaitCursor = false;
            Cursor.Current = Cursors.Default;
        }
    }

    /// <summary>
    /// Accepts only records that are electronic and not containers; each rejection is logged as a
    /// warning but shown to the user by nothing here.
    /// </summary>
    private bool CanRecordByImported(RecordInfo record_info)
    {
        if (!record_info.IsElectronic)
        {
            _context.Logger.LogWarning("Record must be electronic. Ignoring selection");
            return false;
        }

        if (record_info.IsContainer)
        {
            _context.Logger.LogWarning("Record must not be a container. Ignoring selection");
            return false;
        }

        return true;
    }

    private RecordInfo? GetSelectedRecord()
    {
        // Reading Tag with as gives null for an item whose tag is not a RecordInfo.
        if (TrimRecords_ListView.SelectedItems.Count == 1) return TrimRecords_ListView.SelectedItems[0].Tag as RecordInfo;

        return null;
    }

    private void ImportSelectedRecord()
    {
        UseWaitCursor = true;
        Cursor.Current = Cursors.WaitCursor;

        try
        {
            var record_info = GetSelectedRecord();

            // On success the client writes the path into _importFilePath for ShowDialog to return;
            // on failure the message is logged, shown through the context, and the form stays open
            // for another try.
            if (_clientProxy.ImportRecord(record_info.Uri, out _importFilePath, out var error_message))
            {
                _context.Logger.LogInformation("File imported successfully");

                // The reference collection is filled before the settings change and the form
                // closes.
                DocumentReferencesFactory.PopulateDocumentReferences(record_info.Number, record_info.Uri, _clientProxy, _documentReferences);

                // Add the record numbers selected so far into the settings
                _formSettings.PreviousRecordNumbers = TrimRecords_ListView.Items.Cast<ListViewItem>().Select(i => (i.Tag as RecordInfo).Number).Take(PREVIOUS_RECORD_NUMBERS_LIMIT).ToList();

                // Closing with OK makes ShowDialog copy _importFilePath into the caller's
                // document_path.
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                _context.Logger.LogWarning("Import Record failed - " + error_message);
                _context.LogUserErrorMessage("Import record failed - " + error_message);
            }
        }
        catch (Exception ex)
        {
            _context.Logger.LogWarning(ex, ex.ToString());
        }
        finally
        {
            UseWaitCursor = false;
            Cursor.Current = Cursors.Default;
        }
    }

    // If the users hits return after typing a record number,
    // then start the search (don't display the search dialog).
    private void RecordNumber_TextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        // '\r' is the Enter key; marking it handled stops further processing of that key press.
        if (e.KeyChar == '\r')
        {
            SearchForRecord();
            e.Handled = true;
        }
    }

    // Select the record and import it.
    private void TrimRecords_ListView_KeyPress(object sender, KeyPressEventArgs e)
    {
        // Enter in the list imports the selected record without using the Import button.
        if (e.KeyChar == '\r')
        {
            ImportSelectedRecord();
            e.Handled = true;
        }
    }

}
