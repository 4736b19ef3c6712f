/*
 * Shows a modal dialog that lists the emails in a POP3 mailbox and returns the ones the user
 * ticks. When the form is shown, the mailbox is read on a background task that connects, fetches
 * and disconnects; a continuation on the UI thread then fills the grid row by row. The rows have
 * hidden columns holding the message id, body text and HTML flag, which drive the preview pane and
 * the returned EmailItem array. Selection, sorting and layout are kept in private fields and in a
 * settings object owned by the caller, which is read in SetupForm and written back when the form
 * closes.
 */
#region Usings

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ganss.Xss;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.Connectors.Shared.Core;

using Pop3Connector.Pop3;

#endregion

namespace Pop3Connector.Forms
{
    /// <summary>
    /// Displays a form with a listing of emails in a mailbox from which the user can 
    /// select emails to download
    /// </summary>
    public partial class SelectEmails_Form : Form
    {
        #region Private Fields

        /// <summary>
        /// Column name for the checkbox column; SetupForm gives the column this name.
        /// </summary>
        private const string SELECTION_COLUMN_KEY = "Selection";

        // The ConnectorContext Object that contains references to objects required by the Connector
        private IContext _context;
        // The Pop3Session instance we'll be using
        private Pop3Session _pop3Session;
        // The email connection options
        private EmailConnectionOptions _connectionOptions;
        // The email download options
        private EmailDownloadOptions _downloadOptions;
        // The form settings for this form - this instance is owned by the parent form
        private SelectEmailsFormSettings _formSettings;

        // Indicates whether we need to ignore select all events
        private bool _ignoreSelectAllChange = false;

        // The cancellation token source required by the GetAvailableEmails task
        private CancellationTokenSource _cancellationTokenSource;
        // The task that's used to load the list of available emails into the grid
        private Task<IEnumerable<EmailItem>> _getAvailableEmailsTask;

        // Store EmailListItem column header click direction per column
        private bool[] _columnSortDescending;

        /// <summary>
        /// Grid column positions returned by Columns.Add in SetupForm; they stay -1 until SetupForm
        /// runs, so nothing may index cells before that.
        /// </summary>
        private int _selectionColumnIndex = -1;
        private int _subjectColumnIndex = -1;
        private int _fromColumnIndex = -1;
        private int _localDateColumnIndex = -1;
        private int _attachmentCountColumnIndex = -1;
        private int _totalSizeColumnIndex = -1;
        private int _messageColumnIndex = -1;
        private int _bodyTextColumnIndex = -1;
        private int _useHtmlColumnIndex = -1;

        /// <summary>
        /// Column and direction reapplied each time the list is reloaded; -1 means none chosen yet,
        /// and the load then falls back to the Date column.
        /// </summary>
        private int _lastSortColumn = -1;
        /// <summary>
        /// Starts as Ascending, so a first load with no saved sort lists dates oldest first.
        /// </summary>
        private SortOrder _lastSortOrder = SortOrder.Ascending;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectEmails_Form"/> class. 
        /// </summary>
        public SelectEmails_Form()
        {
            // Builds the designer controls; the grid columns themselves are created later by
            // SetupForm, not here.
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Entry point for callers: stores the context, options, settings and session, builds the
        /// grid, shows the dialog modally and, only on OK, fills selected_emails from the ticked
        /// rows.
        /// </summary>
        internal DialogResult ShowSelectEmailsForm(IContext context, EmailConnectionOptions connection_options,
                EmailDownloadOptions download_options, SelectEmailsFormSettings form_settings,
                Pop3Session pop3_session, ref EmailItem[] selected_emails)
        {
            _context = context;
            _connectionOptions = connection_options;
            _downloadOptions = download_options;
            _formSettings = form_settings;
            _pop3Session = pop3_session;
            // Cleared first so that a Cancel or any other close result leaves the caller with null
            // rather than a stale array.
            selected_emails = null;

            SetupForm();
            // Wraps the owner handle from the context so the dialog is modal to that window; the
            // email list is loaded from the Shown event, not here.
            DialogResult result = ShowDialog(new SimpleNativeWindow(context.OwnerWindowHandle));

            if (result == DialogResult.OK)
            {
                _context.Logger.LogDebug("Getting selected items");
                // Read after ShowDialog returns, while the grid rows are still reachable through
                // the form instance.
                selected_emails = GetSelectedEmailItems();
            }

            return result;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Walks every row and builds an EmailItem from the formatted text of each ticked row; the
        /// result is in the grid's current sort order.
        /// </summary>
        private EmailItem[] GetSelectedEmailItems()
        {
            List<EmailItem> emails = new List<EmailItem>();
            // Each checkbox cell is created with Value false when the row is built, so the bool
            // cast meets a bool for every row built there.
            for (int row_num = 0; row_num < AvailableEmails_DataGridView.RowCount; row_num++)
            {
                if ((bool)AvailableEmails_DataGridView.Rows[row_num].Cells[_selectionColumnIndex].Value)
                {
                    // Numbers come back through ForceConvertToInteger with a default of 0, so text
                    // that does not parse as an integer gives 0.
                    emails.Add(new EmailItem
                    {
                        Subject = AvailableEmails_DataGridView.Rows[row_num].Cells[_subjectColumnIndex].FormattedValue.ToString(),
                        From = AvailableEmails_DataGridView.Rows[row_num].Cells[_fromColumnIndex].FormattedValue.ToString(),
                        Received = AvailableEmails_DataGridView.Rows[row_num].Cells[_localDateColumnIndex].FormattedValue.ToString(),
                        NumAttachments = StringConverter.ForceConvertToInteger(AvailableEmails_DataGridView.Rows[row_num].Cells[_attachmentCountColumnIndex].FormattedValue.ToString(), 0),
                        SizeInBytes = StringConverter.ForceConvertToInteger(AvailableEmails_DataGridView.Rows[row_num].Cells[_totalSizeColumnIndex].FormattedValue.ToString(), 0),
                        Uidl = AvailableEmails_DataGridView.Rows[row_num].Cells[_messageColumnIndex].FormattedValue.ToString(),
                    });
                }
            }

            // An empty array, not null, when the dialog was accepted with nothing ticked.
            return emails.ToArray();
        }

        /// <summary>
        /// Sets up this form
        /// </summary>
        /// <returns>True if successful; otherwise, false</returns>
        private bool SetupForm()
        {
            // The wait cursor stays on until GetAvailableEmailsCallback turns it off after the
            // first load.
            UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;

            Text = "Select Emails";

            // OK stays disabled until at least one row is ticked; CellValueChanged and
            // CheckUncheckAll turn it on and off.
            OK_Button.Enabled = false;

            // Columns are rebuilt in code. The order of the Add calls below must match the order
            // in which GetAvailableEmailsCallback adds cells to each row, because rows are filled
            // by position.
            AvailableEmails_DataGridView.Columns.Clear();
            // Read-only so the grid does not toggle the box itself; CellClick toggles it instead.
            // Programmatic sort mode stops the grid's built-in header sort, so sorting goes
            // through ColumnHeaderMouseClick and RowComparer.
            _selectionColumnIndex = AvailableEmails_DataGridView.Columns.Add(new DataGridViewCheckBoxColumn
            {
                Name = SELECTION_COLUMN_KEY,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.Programmatic
            });
            // Subject, From, Date and Attachments each start at a fifth of the grid width; Size
            // fills what is left. Saved widths may override these further down.
            _subjectColumnIndex = AvailableEmails_DataGridView.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = "Subject",
                ReadOnly = true,
                Width = (int)(AvailableEmails_DataGridView.Width * 0.2),
                SortMode = DataGridViewColumnSortMode.Programmatic
            });
            _fromColumnIndex = AvailableEmails_DataGridView.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = "From",
                ReadOnly = true,
                Width = (int)(AvailableEmails_DataGridView.Width * 0.2),
                SortMode = DataGridViewColumnSortMode.Programmatic
            });
            _localDateColumnIndex = AvailableEmails_DataGridView.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = "Date",
                ReadOnly = true,
                Width = (int)(AvailableEmails_DataGridView.Width * 0.2),
                SortMode = DataGridViewColumnSortMode.Programmatic
            });
            // Sets the "R" format string on the Date column's default cell style.
            AvailableEmails_DataGridView.Columns[_localDateColumnIndex].DefaultCellStyle.Format = "R";
            _attachmentCountColumnIndex = AvailableEmails_DataGridView.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = "Attachments",
                ReadOnly = true,
                Width = (int)(AvailableEmails_DataGridView.Width * 0.2),
                SortMode = DataGridViewColumnSortMode.Programmatic
            });
            _totalSizeColumnIndex = AvailableEmails_DataGridView.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = "Size",
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                SortMode = DataGridViewColumnSortMode.Programmatic
            });
            // Hidden column holding the message Uidl, which GetSelectedEmailItems hands back to
            // the caller.
            _messageColumnIndex = AvailableEmails_DataGridView.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = "Message",
                ReadOnly = true,
                Visible = false,
                SortMode = DataGridViewColumnSortMode.Programmatic
            });
            // Hidden columns with the body text and the HTML flag, read by SelectionChanged to
            // fill the preview pane.
            _bodyTextColumnIndex = AvailableEmails_DataGridView.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = "Body Text",
                ReadOnly = true,
                Visible = false,
                SortMode = DataGridViewColumnSortMode.Programmatic
            });
            _useHtmlColumnIndex = AvailableEmails_DataGridView.Columns.Add(new DataGridViewTextBoxColumn
            {
                Name = "Use HTML Format",
                ReadOnly = true,
                Visible = false,
                SortMode = DataGridViewColumnSortMode.Programmatic
            });

            // Handlers are added here in code, not in the designer, so they exist only after
            // SetupForm has run.
            AvailableEmails_DataGridView.CellClick += AvailableEmails_DataGridView_CellClick;
            AvailableEmails_DataGridView.CellValueChanged += AvailableEmails_DataGridView_CellValueChanged;

            // One "sort descending" flag per column, all false, so the first header click on any
            // column flips it to descending.
            _columnSortDescending = Enumerable.Repeat(false, AvailableEmails_DataGridView.Columns.Count).ToArray();

            // Restoring layout is best effort: any exception is logged as a warning and the form
            // still opens with the defaults set above.
            try
            {
                // Update the webbrowser to clear the display
                UpdateEmailPreview(false, false, "");

                // Set the form position
                _context.GetService<IWindowManager>().PositionDialog(this, _formSettings.FormPosition, _context.OwnerWindowHandle, WindowStartupLocation.CenterOwner, new System.Drawing.Rectangle());

                // Set the splitter position
                if (_formSettings.SplitterDistance > -1)
                {
                    // A saved value of -1 means nothing was saved, so the designer's splitter
                    // position is kept.
                    Emails_SplitContainer.SplitterDistance = _formSettings.SplitterDistance;
                }

                // Set the column widths
                int[] column_widths = _formSettings.ColumnWidths ?? Array.Empty<int>();
                // Applies only as many widths as both sides have; for example, 5 saved widths and
                // 9 columns set columns 0 to 4 and leave the rest at their defaults.
                int count = Math.Min(column_widths.Length, AvailableEmails_DataGridView.ColumnCount);
                for (int i = 0; i < count; ++i)
                {
                    AvailableEmails_DataGridView.Columns[i].Width = column_widths[i];
                }

                // Set the sort column and order
                if (_formSettings.SortColumn > -1 && _formSettings.SortColumn < AvailableEmails_DataGridView.ColumnCount)
                {
                    // The flag is stored as the opposite of SortAscending, so the next header
                    // click on that column turns the saved direction around.
                    _columnSortDescending[_formSettings.SortColumn] = !_formSettings.SortAscending;
                    _lastSortColumn = _formSettings.SortColumn;
                    _lastSortOrder = _formSettings.SortAscending ? SortOrder.Ascending : SortOrder.Descending;
                }
            }
            catch (Exception e)
            {
                _context.Logger.LogWarning(e, e.ToString());
            }

            // Returns true on every path shown here; a failure to restore settings only writes a
            // log entry.
            return true;
        }

        /// <summary>
        /// Invoked when the values of a cell have been changed
        /// </summary>
        private void AvailableEmails_DataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Skipped while CheckUncheckAll is setting every row, which sets the OK button itself
            // once at the end.
            if (!_ignoreSelectAllChange && e.ColumnIndex == _selectionColumnIndex)
            {
                // Short-circuits when the changed cell is ticked; otherwise scans all rows, so
                // unticking the last ticked row disables OK.
                OK_Button.Enabled = (bool)AvailableEmails_DataGridView[e.ColumnIndex, e.RowIndex].Value ||
                    Enumerable.Range(0, AvailableEmails_DataGridView.RowCount).Any(row => (bool)AvailableEmails_DataGridView[e.ColumnIndex, row].Value);
            }
        }

        /// <summary>
        /// Updates the email body display depending on whether an email's body is HTML or not
        /// </summary>
        private void UpdateEmailPreview(bool enable_controls, bool use_html, string body_text)
        {
            // Hides both viewers first, then shows only the one that matches the format, so the
            // previous email's viewer never stays visible.
            EmailBodyPane_TableLayoutPanel.Enabled = enable_controls;
            EmailBody_TextBox.Visible = false;
            HTMLMessage_WebBrowser.Visible = false;

            if (use_html)
            {
                // HTML bodies go through HtmlSanitizer before they are handed to the WebBrowser.
                HTMLMessage_WebBrowser.DocumentText = new HtmlSanitizer().Sanitize(body_text);
                // Column 0 holds the browser and column 1 the text box; their widths are swapped
                // between 0 and 100 so that only the visible viewer takes up space.
                EmailBodyPane_TableLayoutPanel.ColumnStyles[1].Width = 0;
                EmailBodyPane_TableLayoutPanel.ColumnStyles[0].Width = 100;
                HTMLMessage_WebBrowser.Visible = true;
            }
            else
            {
                // Plain text goes straight into the text box; the empty string used to clear the
                // pane lands here too, because use_html is then false.
                EmailBody_TextBox.Text = body_text;
                EmailBodyPane_TableLayoutPanel.ColumnStyles[0].Width = 0;
                EmailBodyPane_TableLayoutPanel.ColumnStyles[1].Width = 100;
                EmailBody_TextBox.Visible = true;
            }
        }

        /// <summary>
        /// Saves this form's settings
        /// </summary>
        /// <returns>True if successful; otherwise, false</returns>
        private bool SaveFormSettings()
        {
            // Copies splitter, column widths, window position and sort state into the caller-owned
            // settings object; errors are logged and the method still returns true.
            _context.Logger.LogDebug("Saving SelectEmails_Form settings");
            try
            {
                _formSettings.SplitterDistance = Emails_SplitContainer.SplitterDistance;
                // Stores one width per column, hidden ones included, in column index order, which
                // is the order SetupForm reads them back.
                _formSettings.ColumnWidths = AvailableEmails_DataGridView.Columns.OfType<DataGridViewColumn>().Select(c => c.Width).ToArray();
                var iWindowManager = _context.GetService<IWindowManager>();
                _formSettings.FormPosition = iWindowManager.GetDialogPosition(this);

                // The sort column is the first one showing a glyph. ClearSortGlyphs leaves at most
                // one, so when no sort was applied the saved values reset to -1 and ascending.
                DataGridViewColumn sort_column = AvailableEmails_DataGridView.Columns.OfType<DataGridViewColumn>().FirstOrDefault(c => c.HeaderCell.SortGlyphDirection != SortOrder.None);
                if (sort_column != null)
                {
                    _formSettings.SortColumn = sort_column.Index;
                    _formSettings.SortAscending = (sort_column.HeaderCell.SortGlyphDirection == SortOrder.Ascending);
                }
                else
                {
                    _formSettings.SortColumn = -1;
                    _formSettings.SortAscending = true;
                }
            }
            catch (Exception e)
            {
                _context.Logger.LogWarning(e, e.ToString());
            }

            return true;
        }

        /// <summary>
        /// Custom CellClick handler to trigger when a user clicks on the Selected column.  The Selected column is marked as SortMode=Programmatic, above
        /// otherwise the default sorting will kick in.  This custom version inverts the Checked value of the clicked cell
        /// </summary>
        private void AvailableEmails_DataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Exceptions from the toggle are logged as warnings, not thrown, so a bad click cannot
            // bring down the dialog.
            try
            {
                // RowIndex -1 is the header row, which is left to the header click handler for
                // sorting.
                if (e.ColumnIndex == _selectionColumnIndex && e.RowIndex >= 0)
                {
                    // Toggles the grid's CurrentCell, relying on the clicked cell having become
                    // current. The change raises CellValueChanged, which updates the OK button.
                    AvailableEmails_DataGridView.CurrentCell.Value = !((bool)AvailableEmails_DataGridView.CurrentCell.Value);
                }
            }
            catch (Exception e1)
            {
                _context.Logger.LogWarning(e1, e1.ToString());
            }
        }

        #endregion

        #region Private Loading Methods

        /// <summary>
        /// This method executes a separate thread which obtains a list of the emails available in the mailbox
        /// </summary>
        private void LoadEmailList()
        {
            // Can be called again by Refresh; each call makes a new token source and task, and the
            // Refresh button stays disabled until the callback turns it back on.
            UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;

            Refresh_Button.Enabled = false;

            _cancellationTokenSource = new CancellationTokenSource();
            // The fetch runs on a thread pool thread. The same token is passed to StartNew, so a
            // cancel before the task starts marks the task as canceled without running it.
            _getAvailableEmailsTask = Task.Factory.StartNew(() => GetAvailableEmailsAsync(_cancellationTokenSource.Token), _cancellationTokenSource.Token);
            // The scheduler is taken from the UI thread that calls this method, so the callback
            // can touch controls directly.
            _getAvailableEmailsTask.ContinueWith(GetAvailableEmailsCallback, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Runs off the UI thread and blocks: it connects, fetches the list and disconnects. A
        /// failed connect throws, which faults the task with the session's message.
        /// </summary>
        private IEnumerable<EmailItem> GetAvailableEmailsAsync(CancellationToken token)
        {
            // Checks for a cancel both before and after the connect, since the connect may take a
            // while.
            token.ThrowIfCancellationRequested();

            if (!_pop3Session.Connect(_connectionOptions, out string message))
            {
                throw new Exception($"Connection error - {message}");
            }

            try
            {
                token.ThrowIfCancellationRequested();

                _context.Logger.LogInformation("Getting available emails");
                // The session is disconnected in the finally block whether the fetch returns or
                // throws; if the connect failed, the method threw before reaching this block.
                return _pop3Session.GetAvailableEmails(_context, _downloadOptions);
            }
            finally
            {
                _pop3Session.Disconnect();
            }
        }

        /// <summary>
        /// Runs on the UI thread when the fetch task ends, whether it ended normally, faulted or
        /// canceled. It rebuilds the grid rows and always restores the Refresh button and the
        /// cursor.
        /// </summary>
        private void GetAvailableEmailsCallback(Task<IEnumerable<EmailItem>> task)
        {
            // Check that the window is still open
            if (Disposing || IsDisposed)
            {
                // The form may have been closed while the task ran, and its controls must not be
                // touched after disposal.
                return;
            }

            try
            {
                if (task.IsCanceled)
                {
                    _context.Logger.LogDebug("GetAvailableEmails task cancelled");
                    // A canceled task leaves the grid as it was; the outer finally still turns the
                    // Refresh button and cursor back on.
                    return;
                }

                if (task.Exception != null)
                {
                    // A fault is only logged here; the code then goes on to read task.Result.
                    _context.Logger.LogWarning(task.Exception.Message);
                }

                _context.Logger.LogInformation("Populating Grid with email items");
                AvailableEmails_DataGridView.SuspendLayout();
                // Old rows are removed before the new list is added, so a refresh replaces the
                // list rather than adding to it.
                AvailableEmails_DataGridView.Rows.Clear();

                try
                {
                    if (task.Result != null)
                    {
                        //List the available emails
                        foreach (EmailItem item in task.Result)
                        {
                            var datagrid_row = new DataGridViewRow();

                            // Cells are added by position and must follow the column order in
                            // SetupForm: selection, subject, from, date, attachments, size, uidl,
                            // body, HTML flag. Null strings become empty so
                            // FormattedValue.ToString never meets null.
                            datagrid_row.Cells.Add(new DataGridViewCheckBoxCell { Value = false });
                            datagrid_row.Cells.Add(new DataGridViewTextBoxCell { Value = item.Subject ?? string.Empty });
                            datagrid_row.Cells.Add(new DataGridViewTextBoxCell { Value = item.From ?? string.Empty });
                            datagrid_row.Cells.Add(new DataGridViewTextBoxCell { Value = item.Received ?? string.Empty });
                            datagrid_row.Cells.Add(new DataGridViewTextBoxCell { Value = item.NumAttachments.ToString() });
                            // Size is stored as formatted text from ByteFormatter, which
                            // CompareSizes later splits at the space into number and unit.
                            datagrid_row.Cells.Add(new DataGridViewTextBoxCell { Value = ByteFormatter.FormatValue(item.SizeInBytes, ByteFormats.Auto, "#,##0", "#,##0.0") });
                            datagrid_row.Cells.Add(new DataGridViewTextBoxCell { Value = item.Uidl ?? string.Empty });
                            datagrid_row.Cells.Add(new DataGridViewTextBoxCell { Value = item.BodyText ?? string.Empty });
                            // The HTML flag is stored as the text "True" or "False", which
                            // SelectionChanged turns back into a bool with Convert.ToBoolean.
                            datagrid_row.Cells.Add(new DataGridViewTextBoxCell { Value = item.UseHTMLFormat.ToString() });

                            AvailableEmails_DataGridView.Rows.Add(datagrid_row);
                        }

                        if (_lastSortColumn < 0)
                        {
                            // With no earlier sort and no saved sort, the list is sorted by Date
                            // using the default ascending order.
                            _lastSortColumn = _localDateColumnIndex;
                        }
                        // Sorting is applied again after every load, because clearing and adding
                        // rows does not keep the order shown before.
                        ApplySortColumn(_lastSortColumn, _lastSortOrder);
                    }
                }
                finally
                {
                    // Layout and redraw resume in a finally block, so the grid is not left
                    // suspended if adding rows throws.
                    AvailableEmails_DataGridView.ResumeLayout(true);
                    AvailableEmails_DataGridView.Refresh();
                    AvailableEmails_DataGridView.Focus();
                }
            }
            finally
            {
                // Runs on every path, including cancel and dispose-free early returns inside the
                // try, so the form never stays with a wait cursor and a disabled Refresh button.
                Refresh_Button.Enabled = true;

                UseWaitCursor = false;
                Cursor.Current = Cursors.Default;

                Refresh();
            }
        }

        #endregion

        #region Private Form Events

        /// <summary>
        /// Invoked when the SelectAll checkbox is checked or unchecked - either the ctrl + A key-combination has been pressed
        /// or the Select All checkbox has been clicked.  If the latter, use <see cref="SelectAll_CheckBox_CheckedChanged"/> instead.
        /// Use this method when combining the select all change logic across multiple entities, can include extra parameters
        /// </summary>
        /// <param name="check">Whether to check or uncheck all items</param>
        private void CheckUncheckAll(bool check)
        {
            // The flag guards against re-entry and stops CellValueChanged from rescanning every
            // row once for each row set.
            if (!_ignoreSelectAllChange)
            {
                _ignoreSelectAllChange = true;
                for (int row = 0; row < AvailableEmails_DataGridView.RowCount; ++row)
                {
                    AvailableEmails_DataGridView[_selectionColumnIndex, row].Value = check;
                }

                // OK follows the requested state: ticking every row enables it, unticking every
                // row disables it.
                OK_Button.Enabled = check; //Will enable or disable the OK button depending on whether the list was being checked or not
                AvailableEmails_DataGridView.Focus();
                _ignoreSelectAllChange = false;
            }
        }

        /// <summary>
        /// Invoked when any kind of keydown has occurred in the email list - in this case it reacts to ctrl + A which is 'select all'
        /// </summary>
        private void AvailableEmails_DataGridView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
            {
                // Ctrl+A ticks every row and Ctrl+Shift+A unticks every row.
                CheckUncheckAll(!e.Shift);
            }
        }

        /// <summary>
        /// Invoked when you click on the Refresh button
        /// </summary>
        private void Refresh_Button_Click(object sender, EventArgs e)
        {
            // Reloads the list from the server; ticks are lost because every row is rebuilt.
            LoadEmailList();
        }

        /// <summary>
        /// Invoked when the form is displayed
        /// </summary>
        private void SelectEmails_Form_Shown(object sender, EventArgs e)
        {
            // Paints the form before the load starts, so the empty dialog and wait cursor show
            // while the mailbox is read.
            Refresh();
            LoadEmailList();
        }

        /// <summary>
        /// Invoked when the user clicks on the OK button
        /// </summary>
        private void OK_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Invoked when the user clicks on the Cancel button
        /// </summary>
        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Invoked when the Select All checkbox is clicked
        /// </summary>
        private void SelectAll_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckUncheckAll(SelectAll_CheckBox.Checked);
        }

        /// <summary>
        /// Invoked when a key is pressed in the email list - the Enter key accepts the selection
        /// </summary>
        private void AvailableEmails_DataGridView_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter in the grid accepts the dialog as OK, whatever rows are ticked, even while
            // OK_Button is disabled.
            if (e.KeyChar == '\r')
            {
                //Simulate a selection of the okay button
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Fills the preview from the hidden body and HTML columns of the current row, or clears
        /// and disables the preview when no cell is current.
        /// </summary>
        private void AvailableEmails_DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (AvailableEmails_DataGridView.CurrentCell == null)
            {
                UpdateEmailPreview(false, false, "");
                return;
            }
            // Value is "True" or "False" text; a null Value is treated as false.
            bool use_html = Convert.ToBoolean(AvailableEmails_DataGridView.Rows[AvailableEmails_DataGridView.CurrentCell.RowIndex].Cells[_useHtmlColumnIndex].Value ?? false);
            string email_body = AvailableEmails_DataGridView.Rows[AvailableEmails_DataGridView.CurrentCell.RowIndex].Cells[_bodyTextColumnIndex].FormattedValue.ToString();
            UpdateEmailPreview(true, use_html, email_body);
        }

        /// <summary>
        /// Before the form closes, stops a fetch that is still running, then saves the layout and
        /// sort settings for the caller.
        /// </summary>
        private void SelectEmails_Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Save form options
            try
            {
                // Check whether we need to cancel the GetAvailableEmails task
                if (_getAvailableEmailsTask != null && _getAvailableEmailsTask.Status == TaskStatus.Running)
                {
                    _context.Logger.LogDebug("Cancelling GetAvailableEmails task");
                    _cancellationTokenSource.Cancel();
                    // Waits up to 500 ms. If the task has not finished by then, the close is
                    // canceled and the user has to close the form again.
                    if (!_getAvailableEmailsTask.Wait(500))
                    {
                        _context.Logger.LogWarning("Unable to close form, waiting for task to complete");
                        e.Cancel = true;
                    }
                }

                // Continue with the form-closing
                if (!e.Cancel)
                {
                    // Settings are saved only when the close goes ahead, so a close that was held
                    // back does not write them.
                    SaveFormSettings();
                }
            }
            catch (Exception e1)
            {
                // Any exception here is logged at debug level and the close continues.
                _context.Logger.LogDebug(e1, e1.ToString());
            }
        }

        /// <summary>
        /// Each click on a header flips that column's own direction flag. For example, a column not
        /// yet clicked goes from false to true, so it sorts descending; the next click sorts it
        /// ascending.
        /// </summary>
        private void AvailableEmails_DataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            _columnSortDescending[e.ColumnIndex] = !_columnSortDescending[e.ColumnIndex];
            _lastSortColumn = e.ColumnIndex;
            _lastSortOrder = GetColumnSortDirection(e.ColumnIndex);
            ApplySortColumn(_lastSortColumn, _lastSortOrder);
        }

        #endregion

        #region Sorting

        /// <summary>
        /// Picks how the column is compared from its name: Date compares parsed dates, Size
        /// compares numbers with units, and every other column compares text.
        /// </summary>
        private void ApplySortColumn(int column_index, SortOrder sort_order)
        {
            RowComparer.CompareType compare_type = RowComparer.CompareType.Default;
            if (AvailableEmails_DataGridView.Columns[column_index].Name == "Date")
            {
                compare_type = RowComparer.CompareType.Date;
            }
            else if (AvailableEmails_DataGridView.Columns[column_index].Name == "Size")
            {
                compare_type = RowComparer.CompareType.FileSize;
            }

            // The glyph is set before sorting; SaveFormSettings later reads the sort state back
            // from this glyph.
            SetColumnSortGlyphDirection(column_index, sort_order);
            // Sort with an IComparer works on the rows as objects, which is why every column uses
            // Programmatic sort mode.
            AvailableEmails_DataGridView.Sort(new RowComparer(sort_order, compare_type, column_index));
        }

        /// <summary>
        /// Gets the sort direction for the given column
        /// </summary>
        /// <returns>SortOrder.Ascending or SortOrder.Descending</returns>
        private SortOrder GetColumnSortDirection(int column_index)
        {
            // False gives Ascending and true gives Descending, matching the inverted flag set from
            // the saved settings in SetupForm.
            return _columnSortDescending[column_index] == false ? SortOrder.Ascending : SortOrder.Descending;
        }

        /// <summary>
        /// Sets the sort direction for the given column and clears any glyphs on any other columns
        /// </summary>
        private void SetColumnSortGlyphDirection(int column_index, SortOrder sort_direction)
        {
            // Clearing every glyph first leaves at most one column marked as sorted.
            ClearSortGlyphs();
            AvailableEmails_DataGridView.Columns[column_index].HeaderCell.SortGlyphDirection = sort_direction;
        }

        /// <summary>
        /// Clears all sort glyphs from all columns
        /// </summary>
        private void ClearSortGlyphs()
        {
            foreach (DataGridViewColumn column in AvailableEmails_DataGridView.Columns)
            {
                column.HeaderCell.SortGlyphDirection = SortOrder.None;
            }
        }

        /// <summary>
        /// Compares two grid rows by one column. Typed comparisons fall back to plain string
        /// comparison when a value does not parse, and the result is negated for a descending sort.
        /// </summary>
        private class RowComparer : IComparer
        {
            private SortOrder _sortOrder;
            private CompareType _compareType;
            private int _sortColumn;

            public RowComparer(SortOrder sort_order, CompareType compare_type, int sort_column)
            {
                _sortOrder = sort_order;
                _compareType = compare_type;
                _sortColumn = sort_column;
            }

            public int Compare(object x, object y)
            {
                // The grid passes DataGridViewRow objects, so both casts hold when the comparer is
                // used through DataGridView.Sort.
                DataGridViewRow data_grid_row_1 = (DataGridViewRow)x, data_grid_row_2 = (DataGridViewRow)y;

                int retval = 0;
                switch (_compareType)
                {
                    case CompareType.Date: retval = CompareDates(data_grid_row_1, data_grid_row_2); break;
                    case CompareType.FileSize: retval = CompareSizes(data_grid_row_1, data_grid_row_2); break;
                    case CompareType.Integer: retval = CompareIntegers(data_grid_row_1, data_grid_row_2); break;
                    default: retval = CompareDefault(data_grid_row_1, data_grid_row_2); break;
                }

                // For example, a raw result of 1 becomes -1 when sorting descending, which places
                // the larger value first.
                int sort_order_modifier = _sortOrder == SortOrder.Descending ? -1 : 1;
                return retval * sort_order_modifier;
            }

            private int CompareDates(DataGridViewRow data_grid_row_1, DataGridViewRow data_grid_row_2)
            {
                int retval;
                // Both values must parse as dates for a date comparison; if either fails, the two
                // rows are compared as strings.
                if (DateTime.TryParse(data_grid_row_1.Cells[_sortColumn].FormattedValue.ToString(), out DateTime date_time_1) && DateTime.TryParse(data_grid_row_2.Cells[_sortColumn].FormattedValue.ToString(), out DateTime date_time_2))
                {
                    retval = DateTime.Compare(date_time_1, date_time_2);
                }
                else
                {
                    retval = CompareDefault(data_grid_row_1, data_grid_row_2);
                }

                return retval;
            }

            private int CompareIntegers(DataGridViewRow data_grid_row_1, DataGridViewRow data_grid_row_2)
            {
                int retval;
                // Both values must parse as integers; otherwise the rows are compared as strings.
                if (int.TryParse(data_grid_row_1.Cells[_sortColumn].FormattedValue.ToString(), out int int_1) && int.TryParse(data_grid_row_2.Cells[_sortColumn].FormattedValue.ToString(), out int int_2))
                {
                    retval = int_1.CompareTo(int_2);
                }
                else
                {
                    retval = CompareDefault(data_grid_row_1, data_grid_row_2);
                }

                return retval;
            }

            private int CompareSizes(DataGridViewRow data_grid_row_1, DataGridViewRow data_grid_row_2)
            {
                int retval;
                // Expects text of the form "number unit", split at the space; text without a space
                // fails the Length > 1 test and falls back to string comparison.
                string[] value_string_1 = data_grid_row_1.Cells[_sortColumn].FormattedValue.ToString().Split(new char[] { ' ' });
                string[] value_string_2 = data_grid_row_2.Cells[_sortColumn].FormattedValue.ToString().Split(new char[] { ' ' });
                decimal value_1, value_2;

                if ((value_string_1.Length > 1) && (value_string_2.Length > 1) && decimal.TryParse(value_string_1[0], out value_1) && decimal.TryParse(value_string_2[0], out value_2))
                {
                    // Example: "1.5 MB" gives 1.5 * 1000 = 1500 and "900 KB" gives 900, so the MB
                    // row sorts after the KB row.
                    value_1 = ApplySizeMultipliers(value_1, value_string_1[1]);
                    value_2 = ApplySizeMultipliers(value_2, value_string_2[1]);
                    retval = decimal.Compare(value_1, value_2);
                }
                else
                {
                    retval = CompareDefault(data_grid_row_1, data_grid_row_2);
                }

                return retval;
            }

            private int CompareDefault(DataGridViewRow data_grid_row_1, DataGridViewRow data_grid_row_2)
            {
                // As a fallback, sort alphabetically
                return string.Compare(data_grid_row_1.Cells[_sortColumn].FormattedValue.ToString(), data_grid_row_2.Cells[_sortColumn].FormattedValue.ToString());
            }

            private decimal ApplySizeMultipliers(decimal number_part, string size_type)
            {
                // The unit is upper-cased first, so "mb" and "MB" match alike. Any unit other than
                // MB or GB keeps its number unchanged.
                switch (size_type.ToUpper())
                {
                    case "MB":
                        number_part *= 1000;
                        break;
                    case "GB":
                        number_part *= 1000000;
                        break;
                    default:
                        break;
                }
                return number_part;
            }

            /// <summary>
            /// The supported comparison types
            /// </summary>
            public enum CompareType
            {
                /// <summary>
                /// Default compares text and is used for every column that ApplySortColumn does not
                /// map to Date or FileSize.
                /// </summary>
                Default,
                Date,
                FileSize,
                Integer
            }
        }

        #endregion

        #region Private Controls

        //*******************************************************************
        /// <summary>
        /// A wrapper class for the ListViewItem because we need the extra functionality 
        /// </summary>
        //*******************************************************************
        private class EmailListItem : ListViewItem
        {
            #region Private Fields

            //The email item this ListViewItem is wrapping
            private EmailItem _emailItem = new EmailItem();

            #endregion

            #region Constructors

            /// <summary>
            /// Creates an item that wraps an empty EmailItem until the EmailItem property is set.
            /// </summary>
            public EmailListItem()
            {

            }

            #endregion

            #region Private Functions

            /// <summary>
            /// Turns a parsable date into the current culture's "g" general short date-and-time
            /// pattern; text that does not parse is returned unchanged.
            /// </summary>
            private static string FormatDate(string date_string)
            {
                //If the string can be parsed as a date
                if (DateTime.TryParse(date_string, out DateTime output_date_time))
                {
                    return output_date_time.ToString("g");
                }

                //Else return the default string
                return date_string;
            }

            #endregion

            #region Public Fields

            /// <summary>
            /// Gets or sets the wrapped item without copying it, so changes made through the
            /// property affect the same EmailItem instance.
            /// </summary>
            internal EmailItem EmailItem
            {
                get { return _emailItem; }
                set { _emailItem = value; }
            }
            #endregion
        }

        #endregion Controls

        #region Overrides

        /// <summary>
        /// Any required clean up tasks during disposal should go in this method.
        /// </summary>
        /// <param name="disposing">Indicates whether the form can dispose of managed objects or not.</param>
        /// <remarks>Overridden from the Form.Dispose() method.</remarks>
        protected override void Dispose(bool disposing)
        {
            // components holds designer-created components and may be null when the designer added
            // none.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Called on both the disposing and finalizer paths, so the base Form always releases
            // its window resources.
            base.Dispose(disposing);
        }

        #endregion
    }
}
