/*
 * Shows a modal dialog that lists the emails in an IMAP mailbox, previews each one and returns the
 * ones the user ticks. ShowSelectEmailsForm stores its inputs, and SetupForm builds the grid
 * columns and restores the saved layout. The Shown event then starts LoadEmailListAsync, which
 * connects, fetches, disconnects and wraps each EmailItem in an EmailGridItem. _availableEmails
 * holds those wrappers, and filtering and sorting only build new lists of the same objects for the
 * grid's DataSource, so ticks made in any view stay on the shared items. On closing, a running
 * load is cancelled and the close is retried once it ends, after which layout and sort state are
 * saved to the settings object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ganss.Xss;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core.Environment;
using ImapConnector.Forms.Controls;
using ImapConnector.Imap;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Core;

namespace ImapConnector.Forms
{
    public class SelectEmails_Form : Form
    {
        /// <summary>
        /// Name of the tick-box column. The column is bound to EmailGridItem.Selected, so writing
        /// one of its cell values writes that item's flag.
        /// </summary>
        private const string SELECTION_COLUMN_KEY = "Selection";

        private IContext _context;
        private ImapSession _imapSession;
        private EmailConnectionOptions _connectionOptions;
        private EmailDownloadOptions _downloadOptions;
        private SelectEmailsFormSettings _formSettings;
        /// <summary>
        /// Grid column indexes, -1 until SetupForm adds the columns. Because the columns are added
        /// in order, these become 0 to 5, and SortEmails compares against them to pick a sort key.
        /// </summary>
        private int _selectionColumnIndex = -1;
        private int _subjectColumnIndex = -1;
        private int _fromColumnIndex = -1;
        private int _localDateColumnIndex = -1;
        private int _attachmentCountColumnIndex = -1;
        private int _totalSizeColumnIndex = -1;
        /// <summary>
        /// Set while CheckUncheckAll writes every row. It makes the CellValueChanged handler skip
        /// its scan of all rows for the OK button, and CheckUncheckAll sets OK once instead. It
        /// also stops a nested select-all call from running.
        /// </summary>
        private bool _ignoreSelectAllChange;
        /// <summary>
        /// Created anew by each LoadEmailListAsync; FormClosing cancels it while the fetch task is
        /// still running.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Latest fetch task. FormClosing checks IsCompleted on it to decide whether the form may
        /// close yet.
        /// </summary>
        private Task<IEnumerable<EmailItem>> _getAvailableEmailsTask;
        /// <summary>
        /// Every loaded email wrapper, in load order. The grid shows filtered or sorted lists of
        /// these same objects, while the status counts and the returned selection come from this
        /// list rather than from the visible rows.
        /// </summary>
        private List<EmailGridItem> _availableEmails;
        /// <summary>
        /// One flag per column, toggled on each header click; true means that column's next sort is
        /// descending.
        /// </summary>
        bool[] _columnSortDescending;
        /// <summary>
        /// Column and order last applied. PopulateDataGrid re-applies them after each load and
        /// falls back to the date column while the column is still -1.
        /// </summary>
        private int _lastSortColumn = -1;
        private SortOrder _lastSortOrder = SortOrder.Ascending;

        private IContainer components;
        private TableLayoutPanel Main_TableLayoutPanel;
        private Button Refresh_Button;
        private ToolTip Main_ToolTip;
        private Button Cancel_Button;
        private Button OK_Button;
        private CheckBox SelectAll_CheckBox;
        private GrabHandleSplitContainer Emails_SplitContainer;
        private DataGridView AvailableEmails_DataGridView;
        private TableLayoutPanel EmailBodyPane_TableLayoutPanel;
        private WebBrowser HTMLMessage_WebBrowser;
        private TextBox EmailBody_TextBox;
        private Label FilterEmails_Label;
        private System.Windows.Forms.Timer FilterEmails_Timer;
        private StatusStrip Main_StatusStrip;
        private ToolStripStatusLabel SelectedCount_ToolStripStatusLabel;
        private TextBox FilterEmails_TextBox;
        private ToolStripStatusLabel EmailCount_ToolStripStatusLabel;

        [System.Reflection.Obfuscation(Exclude = true)]
        class EmailGridItem
        {
            /// <summary>
            /// Wraps one EmailItem with the display strings bound to the grid columns. Received
            /// uses the culture's "f" pattern and Size uses ByteFormatter, so sorting those columns
            /// uses the DataSource values instead of these strings. A null subject or sender
            /// becomes an empty string, which lets FilterEmails call IndexOf on them directly.
            /// Selected starts false and is the only writable property; the bound tick-box column
            /// writes it.
            /// </summary>
            public EmailGridItem(EmailItem email)
            {
                DataSource = email;
                Subject = email.Subject ?? String.Empty;
                From = email.From ?? String.Empty;
                Received = email.Received.ToString("f");
                AttachmentCount = email.NumAttachments;
                Size = ByteFormatter.FormatValue(email.SizeInBytes, ByteFormats.Auto, "#,##0", "#,##0.0");
                Selected = false;
            }
            public EmailItem DataSource { get; }
            public String Subject { get; }
            public String From { get; }
            public String Received { get; }
            public int AttachmentCount { get; }
            public String Size { get; }
            public bool Selected { get; set; }
        }

        /// <summary>
        /// Builds the controls only. Columns, settings and data come later from
        /// ShowSelectEmailsForm and the Shown event.
        /// </summary>
        public SelectEmails_Form()
        {
            InitializeComponent();
        }

        #region -  Media Methods -

        #region -  Public Media Methods -

        /// <summary>
        /// Show the SelectEmails_Form Dialog
        /// </summary>
        /// <param name="context">The IContext</param>
        internal DialogResult ShowSelectEmailsForm(IContext context, EmailConnectionOptions connection_options, EmailDownloadOptions download_options, SelectEmailsFormSettings form_settings, ImapSession imap_session, out EmailItem[] selected_emails)
        {
            // These must be stored before SetupForm runs, because it reads _context and
            // _formSettings.
            _context = context;
            _connectionOptions = connection_options;
            _downloadOptions = download_options;
            _formSettings = form_settings;
            _imapSession = imap_session;

            // Stays null when the dialog ends any way other than OK.
            selected_emails = null;

            SetupForm();

            // Blocks until the dialog closes. The dialog is owned by the SimpleNativeWindow built
            // from context.OwnerWindowHandle, and the Shown handler starts the email load once the
            // window is visible.
            if (ShowDialog(new SimpleNativeWindow(context.OwnerWindowHandle)) == DialogResult.OK)
            {
                _context.Logger.LogDebug("Getting selected items");

                selected_emails = GetSelectedEmailItems();
            }

            // Returns the form's DialogResult as set by the OK, Cancel or Enter handlers. Closing
            // the window any other way gives Cancel.
            return DialogResult;
        }

        #endregion

        #region -  Private Media Methods -

        /// <summary>
        /// Reads ticks from the full loaded list, so emails that are hidden by the current filter
        /// but were ticked earlier are still returned. With nothing loaded, the result is an empty
        /// array rather than null.
        /// </summary>
        private EmailItem[] GetSelectedEmailItems()
        {
            return _availableEmails?.Where(email => email.Selected)
                .Select(email => email.DataSource)
                .ToArray()
                ?? [];
        }

        /// <summary>
        /// Setup form controls  
        /// </summary>
        private bool SetupForm()
        {
            // The wait cursor stays on until the first LoadEmailListAsync finishes and clears it.
            UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;

            Text = "Select Emails";

            // OK stays disabled until a tick is set, either through CellValueChanged or through
            // CheckUncheckAll.
            OK_Button.Enabled = false;

            // Columns are defined here by hand and bound to EmailGridItem properties through
            // DataPropertyName.
            AvailableEmails_DataGridView.AutoGenerateColumns = false;
            // Columns.Add returns the new index. Adding in this order gives selection 0, subject
            // 1, from 2, date 3, attachments 4 and size 5, and the saved ColumnWidths and
            // SortColumn rely on that order. Programmatic sort mode leaves ordering to the header
            // click handler and SortEmails.
            _selectionColumnIndex = AvailableEmails_DataGridView.Columns.Add(new DataGridViewCheckBoxColumn()
            {
                Name = SELECTION_COLUMN_KEY,
                DataPropertyName = "Selected",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.Programmatic
            });
            // Subject fills the leftover width, while the other text columns each start at a fifth
            // of the grid width.
            _subjectColumnIndex = AvailableEmails_DataGridView.Columns.Add(new DataGridViewTextBoxColumn()
            {
                Name = "Subject",
                DataPropertyName = "Subject",
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                SortMode = DataGridViewColumnSortMode.Programmatic
            });
            _fromColumnIndex = AvailableEmails_DataGridView.Columns.Add(new DataGridViewTextBoxColumn()
            {
                Name = "From",
                DataPropertyName = "From",
                ReadOnly = true,
                Width = (int)(AvailableEmails_DataGridView.Width * 0.2),
                SortMode = DataGridViewColumnSortMode.Programmatic
            });
            _localDateColumnIndex = AvailableEmails_DataGridView.Columns.Add(new DataGridViewTextBoxColumn()
            {
                Name = "Date",
                DataPropertyName = "Received",
                ReadOnly = true,
                Width = (int)(AvailableEmails_DataGridView.Width * 0.2),
                SortMode = DataGridViewColumnSortMode.Programmatic
            });
            _attachmentCountColumnIndex = AvailableEmails_DataGridView.Columns.Add(new DataGridViewTextBoxColumn()
            {
                Name = "Attachments",
                DataPropertyName = "AttachmentCount",
                ReadOnly = true,
                Width = (int)(AvailableEmails_DataGridView.Width * 0.2),
                SortMode = DataGridViewColumnSortMode.Programmatic
            });
            _totalSizeColumnIndex = AvailableEmails_DataGridView.Columns.Add(new DataGridViewTextBoxColumn()
            {
                Name = "Size",
                DataPropertyName = "Size",
                ReadOnly = true,
                Width = (int)(AvailableEmails_DataGridView.Width * 0.2),
                SortMode = DataGridViewColumnSortMode.Programmatic
            });
            AvailableEmails_DataGridView.CellClick += AvailableEmails_DataGridView_CellClick;
            AvailableEmails_DataGridView.CellValueChanged += AvailableEmails_DataGridView_CellValueChanged;

            // One false flag per column, so a column's first header click flips it to descending.
            _columnSortDescending = Enumerable.Repeat(false, AvailableEmails_DataGridView.Columns.Count).ToArray();
            
            // A failure in any step below is logged and skips the remaining restore steps, but the
            // form still opens.
            try
            {
                // Starts with the preview pane disabled and an empty text box showing.
                UpdateEmailPreview(false, false, String.Empty);

                _context.GetService<IWindowManager>().PositionDialog(this, _formSettings.FormPosition, _context.OwnerWindowHandle);

                // Default splitter distance
                if (_formSettings.SplitterDistance > -1) Emails_SplitContainer.SplitterDistance = _formSettings.SplitterDistance;

                // Column Layout
                int[] column_widths = _formSettings.ColumnWidths ?? [];
                // Widths are applied by position up to the shorter of the two lengths. For
                // example, 4 saved widths with 6 columns set columns 0 to 3 and leave columns 4
                // and 5 at their defaults.
                for (int i = 0, l = Math.Min(column_widths.Length, AvailableEmails_DataGridView.ColumnCount); i < l; i++)
                    AvailableEmails_DataGridView.Columns[i].Width = column_widths[i];

                // Sorting
                if (_formSettings.SortColumn > -1 && _formSettings.SortColumn < AvailableEmails_DataGridView.ColumnCount)
                {
                    // Seeds the flag from the restored order, so the next click on that column
                    // flips it. A saved ascending sort stores false, and the next click then sorts
                    // descending. The sort itself is applied after the first load, in
                    // PopulateDataGrid.
                    _columnSortDescending[_formSettings.SortColumn] = !_formSettings.SortAscending;
                    _lastSortColumn = _formSettings.SortColumn;
                    _lastSortOrder = (_formSettings.SortAscending ? SortOrder.Ascending : SortOrder.Descending);
                }
            }
            catch (Exception ex)
            {
                _context.Logger.LogWarning(ex, ex.ToString());
            }

            // Always returns true; errors are only logged.
            return true;
        }

        /// <summary>
        /// Update the Selected (main) and Enabled (status bar) controls state as Selected check box values change.
        /// </summary>
        private void AvailableEmails_DataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Update Selection related controls
            if (e.ColumnIndex == _selectionColumnIndex)
            {
                // The counts come from _availableEmails, so they refresh on every tick change,
                // including each row written by CheckUncheckAll.
                UpdateStatusBar();

                // Set the main OK button also
                if (!_ignoreSelectAllChange)
                {
                    // OK is enabled when the changed cell is ticked, or otherwise when any grid
                    // row is still ticked. Only rows currently in the grid are scanned, so
                    // unticking the last visible ticked row disables OK.
                    OK_Button.Enabled = (bool)AvailableEmails_DataGridView[e.ColumnIndex, e.RowIndex].Value ||
                                        Enumerable.Range(0, AvailableEmails_DataGridView.RowCount).Any(row => (bool)AvailableEmails_DataGridView[e.ColumnIndex, row].Value);
                }
            }
        }

        /// <summary>
        /// Enables or disables the Email Preview area with visibility of the preview textbox/html browser if enable_controls is true. Displays the text in the expected format
        /// or just clears the preview if enable_controls is false (e.g. during a call to GetAvailableEmails, or no emails are available to preview).
        /// </summary>
        /// <param name="enable_controls">true to enable the Email Preview, false to disable</param>
        /// <param name="use_html">true to display the Email Preview in the Web Browser in HTML format, false to hide the Web Browser</param>
        /// <param name="body_text">The email body text to be displayed either in the text box, or the HTML Web Browser</param>
        private void UpdateEmailPreview(bool enable_controls, bool use_html, String body_text)
        {
            // Disabling the table panel disables both preview controls together.
            EmailBodyPane_TableLayoutPanel.Enabled = enable_controls;

            // Both controls are hidden first, and exactly one of them is shown again below.
            EmailBody_TextBox.Visible = false;
            HTMLMessage_WebBrowser.Visible = false;

            if (use_html)
            {
                // The HTML body passes through HtmlSanitizer before the WebBrowser renders it.
                HTMLMessage_WebBrowser.DocumentText = new HtmlSanitizer().Sanitize(body_text);
                // The two percent columns are set to 0 and 100 so the visible control gets the
                // whole pane width. Column 0 holds the browser and column 1 holds the text box.
                EmailBodyPane_TableLayoutPanel.ColumnStyles[1].Width = 0;
                EmailBodyPane_TableLayoutPanel.ColumnStyles[0].Width = 100;
                HTMLMessage_WebBrowser.Visible = true;
            }
            else
            {
                EmailBody_TextBox.Text = body_text;
                EmailBodyPane_TableLayoutPanel.ColumnStyles[0].Width = 0;
                EmailBodyPane_TableLayoutPanel.ColumnStyles[1].Width = 100;
                EmailBody_TextBox.Visible = true;
            }
        }

        /// <summary>
        /// Copies the splitter position, the column widths in column order, the window position and
        /// the sort state into _formSettings, which SetupForm reads back the next time the dialog
        /// opens. Any exception is logged, and the fields not yet written keep their previous
        /// values.
        /// </summary>
        private bool SaveFormSettings()
        {
            _context.Logger.LogDebug("Saving SelectEmails_Form settings");
            try
            {
                _formSettings.SplitterDistance = Emails_SplitContainer.SplitterDistance;

                _formSettings.ColumnWidths = AvailableEmails_DataGridView.Columns.OfType<DataGridViewColumn>().Select(c => c.Width).ToArray();

                IWindowManager wm = _context.GetService<IWindowManager>();
                _formSettings.FormPosition = wm.GetDialogPosition(this);

                // At most one header carries a glyph, because SetColumnSortGlyphDirection clears
                // them all before setting one. The first header with a glyph is therefore the
                // sorted column.
                DataGridViewColumn sorted_column = AvailableEmails_DataGridView.Columns.OfType<DataGridViewColumn>().
                                                        FirstOrDefault(c => c.HeaderCell.SortGlyphDirection != SortOrder.None);
                if (sorted_column != null)
                {
                    _formSettings.SortColumn = sorted_column.Index;
                    _formSettings.SortAscending = sorted_column.HeaderCell.SortGlyphDirection == SortOrder.Ascending;
                }
                else
                {
                    // No glyph means there is no sort to restore. A value of -1 fails SetupForm's
                    // range check, and PopulateDataGrid then falls back to the date column.
                    _formSettings.SortColumn = -1;
                    _formSettings.SortAscending = true;
                }
            }
            catch (Exception ex)
            {
                _context.Logger.LogWarning(ex, ex.ToString());
            }

            return true;
        }

        /// <summary>
        /// Allow for toggling of the selection checkbox in the email grid by clicking it 'once' instead of 'twice'.
        /// As clicking on the checkbox causes the datagrid to enter an editing mode for that column/checkbox, the first
        /// click of the checkbox just causes the editing mode to be entered, a second click is needed to actually
        /// toggle the checkbox value. This is not normally an issue for most users, but here we want to simplify things.
        /// </summary>
        private void AvailableEmails_DataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == _selectionColumnIndex)
                {
                    // Toggles the cell the click has just made current. The new value reaches
                    // EmailGridItem.Selected through the binding and raises CellValueChanged,
                    // which updates the status bar and the OK button. Any exception is logged and
                    // leaves the value unchanged.
                    AvailableEmails_DataGridView.CurrentCell.Value = !(bool)AvailableEmails_DataGridView.CurrentCell.Value;
                }
            }
            catch (Exception ex)
            {
                _context.Logger.LogWarning(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Runs a full load and disables Refresh meanwhile, so the button cannot start a second
        /// load. It fetches with a fresh cancellation source and fills the grid, then always
        /// restores the button and cursor. A cancellation from FormClosing ends quietly; other
        /// failures, such as a connection error, are logged and leave the grid as it was.
        /// </summary>
        private async Task LoadEmailListAsync()
        {
            UseWaitCursor = true;
            Cursor.Current = Cursors.WaitCursor;
            Refresh_Button.Enabled = false;
            try
            {
                _cancellationTokenSource = new CancellationTokenSource();
                // Kept in a field so FormClosing can see whether a fetch is still running.
                _getAvailableEmailsTask = GetAvailableEmailsAsync(_cancellationTokenSource.Token);

                PopulateDataGrid(await _getAvailableEmailsTask);
            }
            catch (OperationCanceledException)
            {
                // Cancelled while closing the form
            }
            catch (Exception ex)
            {
                _context.Logger.LogWarning(ex, ex.ToString());
            }
            finally
            {
                Refresh_Button.Enabled = true;
                UseWaitCursor = false;
                Cursor.Current = Cursors.Default;

                Refresh();
            }
        }

        /// <summary>
        /// Connects, fetches and disconnects in one pass. Cancellation is checked before and after
        /// connecting, and the token is also passed to the fetch. A failed ClientResult becomes an
        /// exception carrying its message, which LoadEmailListAsync logs.
        /// </summary>
        private async Task<IEnumerable<EmailItem>> GetAvailableEmailsAsync(CancellationToken cancellation_token)
        {
            cancellation_token.ThrowIfCancellationRequested();

            // A failed connect throws before the try block, so DisconnectAsync runs only after a
            // successful connect.
            ClientResult connect_result = await _imapSession.ConnectAsync(_connectionOptions);
            if (!connect_result.Success)
            {
                throw new Exception("Connection error - " + connect_result.ErrorMessage);
            }

            try
            {
                cancellation_token.ThrowIfCancellationRequested();
                _context.Logger.LogInformation("Getting available emails");

                ClientResult<List<EmailItem>> get_emails_result = await _imapSession.GetAvailableEmailsAsync(_context, _downloadOptions, cancellation_token);
                if (!get_emails_result.Success)
                {
                    throw new Exception("Get available emails error - " + get_emails_result.ErrorMessage);
                }

                return get_emails_result.Value;
            }
            finally
            {
                // Runs after the fetch succeeds, fails or is cancelled, so the session is not left
                // connected.
                await _imapSession.DisconnectAsync();
            }
        }

        /// <summary>
        /// Replaces the grid contents with new wrappers for the fetched emails. New EmailGridItem
        /// objects start unticked, so a refresh clears earlier ticks. The current filter text and
        /// the last sort are re-applied, so the view keeps its filter and order. A null list leaves
        /// the grid empty and _availableEmails unchanged.
        /// </summary>
        private void PopulateDataGrid(IEnumerable<EmailItem> emails)
        {
            _context.Logger.LogInformation("Populating Grid with email items");
            AvailableEmails_DataGridView.SuspendLayout();
            // The old binding is dropped before the new list is built.
            AvailableEmails_DataGridView.DataSource = null;

            UpdateStatusBar();
            try
            {
                if (emails != null)
                {
                    _availableEmails = new List<EmailGridItem>(emails.Select(i => new EmailGridItem(i)));

                    AvailableEmails_DataGridView.DataSource = FilterEmails(_availableEmails, FilterEmails_TextBox.Text);

                    UpdateStatusBar();

                    // With no remembered sort, the first load is ordered by date ascending,
                    // because _lastSortOrder starts as Ascending.
                    if (_lastSortColumn < 0) _lastSortColumn = _localDateColumnIndex;
                    ApplySortColumn(_lastSortColumn, _lastSortOrder);
                }
            }
            finally
            {
                // Sits in finally so it runs even when building or sorting throws, and the grid is
                // not left with layout suspended.
                AvailableEmails_DataGridView.ResumeLayout(true);
                AvailableEmails_DataGridView.Refresh();
                AvailableEmails_DataGridView.Focus();
            }
        }

        /// <summary>
        /// Check/uncheck the selection
        /// </summary>
        private void CheckUncheckAll(bool check)
        {
            // The flag both skips a nested call and tells CellValueChanged to leave the OK button
            // alone while rows are written.
            if (!_ignoreSelectAllChange)
            {
                _ignoreSelectAllChange = true;

                for (int row = 0; row < AvailableEmails_DataGridView.RowCount; row++)
                {
                    // Only rows currently in the grid are written, so while a filter is active,
                    // hidden emails keep their ticks. Each write raises CellValueChanged.
                    AvailableEmails_DataGridView[_selectionColumnIndex, row].Value = check;
                }
                OK_Button.Enabled = check;
                AvailableEmails_DataGridView.Focus();

                _ignoreSelectAllChange = false;
            }
        }

        /// <summary>
        /// Check/Uncheck selection
        /// </summary>
        private void AvailableEmails_DataGridView_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+A ticks every visible row and Ctrl+Shift+A clears them; the Select All check
            // box is not updated.
            if (e.Control && (e.KeyCode == Keys.A))
            {
                CheckUncheckAll(!e.Shift);
            }
        }

        /// <summary>
        /// An async void event handler; LoadEmailListAsync catches its own exceptions.
        /// </summary>
        private async void Refresh_Button_Click(object sender, EventArgs e)
        {
            await LoadEmailListAsync();
        }

        /// <summary>
        /// Load the list of emails from the email server once the form is shown.
        /// </summary>
        private async void SelectEmails_Form_Shown(object sender, EventArgs e)
        {
            // Paints the form before the load starts, so it is not blank while the wait cursor
            // shows.
            Refresh();

            await LoadEmailListAsync();
        }

        /// <summary>
        /// Process selected emails
        /// </summary>
        private void OK_Button_Click(object sender, EventArgs e)
        {
            // Setting DialogResult lets ShowSelectEmailsForm collect the ticks after ShowDialog
            // returns.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Check/uncheck selection
        /// </summary>
        private void SelectAll_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Applies the check box state to all visible rows.
            CheckUncheckAll(SelectAll_CheckBox.Checked);
        }

        private void AvailableEmails_DataGridView_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter key pressed
            if (e.KeyChar == 13)
            {
                // Enter (character 13) closes with OK directly without consulting OK_Button's
                // enabled state, so the returned array may be empty.
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Update email preview when email selection changes
        /// </summary>
        private void AvailableEmails_DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // Previews the email whose row owns the current cell. A null current cell, or a row
            // not bound to an EmailGridItem, leaves the preview as it was.
            if(AvailableEmails_DataGridView.CurrentCell is DataGridViewCell dgvc)
            {
                if(dgvc.OwningRow.DataBoundItem is EmailGridItem email_item)
                {
                    EmailItem item = email_item.DataSource;
                    UpdateEmailPreview(true, item.UseHTMLFormat, item.BodyText);
                }
            }
        }

        /// <summary>
        /// Wait for GetAvailableEmails to complete
        /// </summary>
        private void SelectEmails_Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            // While the fetch is still running, the close is cancelled, the token is signalled,
            // and a continuation on the UI thread calls Close again once the task ends in any
            // state. That second FormClosing finds the task completed and saves the settings.
            try
            {
                // Request cancellation first
                if ((_getAvailableEmailsTask != null) && !_getAvailableEmailsTask.IsCompleted)
                {
                    _context.Logger.LogDebug("Cancelling GetAvailableEmails task");
                    _cancellationTokenSource.Cancel();

                    _context.Logger.LogWarning("Unable to close form, waiting for task to complete");
                    e.Cancel = true;
                    // Visible is false once the form has already closed, so the retry only runs
                    // for a form still on screen.
                    _getAvailableEmailsTask.ContinueWith(_ => { if (Visible) Close(); }, TaskScheduler.FromCurrentSynchronizationContext());
                }

                // Settings are saved only on the close that actually proceeds, not on the deferred
                // one.
                if (!e.Cancel)
                {
                    // Persist the Settings
                    SaveFormSettings();
                }
            }
            catch(Exception ex)
            {
                _context.Logger.LogDebug(ex, ex.ToString());
                // Cannot persist the Settings if the Context has been disposed
            }
        }

        /// <summary>
        /// Flips the clicked column's stored direction and sorts by it. For example, the Subject
        /// flag starts false, so the first click sorts descending and the second sorts ascending. A
        /// restored sort seeds its column's flag in SetupForm.
        /// </summary>
        private void AvailableEmails_DataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            _columnSortDescending[e.ColumnIndex] = !_columnSortDescending[e.ColumnIndex];

            _lastSortColumn = e.ColumnIndex;
            _lastSortOrder = GetColumnSortDirection(e.ColumnIndex);

            ApplySortColumn(_lastSortColumn, _lastSortOrder);
        }

        /// <summary>
        /// Apply sorting from the given sort column and order to the datagrid data.
        /// </summary>
        private void ApplySortColumn(int column_index, SortOrder sort_order)
        {
            // The glyph is set even when the grid has no data, so SaveFormSettings can still
            // record the sort.
            SetColumnSortGlyphDirection(column_index, sort_order);

            // Sorts whatever the grid currently shows, so an active filter is kept. A DataSource
            // that is not this list type becomes null here, and SortEmails treats it as empty.
            IEnumerable<EmailGridItem> items = AvailableEmails_DataGridView.DataSource as IEnumerable<EmailGridItem>;
            AvailableEmails_DataGridView.DataSource = SortEmails(items, column_index, sort_order);

            UpdateStatusBar();
        }

        /// <summary>
        /// Get the SortOrder for the given columns sort column.
        /// </summary>
        private SortOrder GetColumnSortDirection(int column_index)
        {
            return _columnSortDescending[column_index] ? SortOrder.Descending : SortOrder.Ascending;
        }

        /// <summary>
        /// Set/Clear the sorting glyphs on the datagrid columns.
        /// </summary>
        private void SetColumnSortGlyphDirection(int column_index, SortOrder sort_direction)
        {
            // Clearing first leaves at most one glyph on the headers, which SaveFormSettings
            // relies on.
            ClearSortGlyphs();

            AvailableEmails_DataGridView.Columns[column_index].HeaderCell.SortGlyphDirection = sort_direction;
        }

        private void ClearSortGlyphs()
        {
            foreach (DataGridViewColumn c in AvailableEmails_DataGridView.Columns)
            {
                c.HeaderCell.SortGlyphDirection = SortOrder.None;
            }
        }

        /// <summary>
        /// Start delay timer for processing filter text change.
        /// </summary>
        private void FilterEmails_TextBox_TextChanged(object sender, EventArgs e)
        {
            // Restarting the 400 ms timer on every keystroke means filtering runs only once typing
            // pauses. For example, three letters typed 100 ms apart trigger one filter about 400
            // ms after the last letter.
            if (FilterEmails_Timer.Enabled)
            {
                FilterEmails_Timer.Stop();
            }
            FilterEmails_Timer.Start();
        }        

        /// <summary>
        /// Timer expired, enable filter using current filter text.
        /// </summary>
        private void FilterEmails_Timer_Tick(object sender, EventArgs e)
        {
            // Disabling the timer makes each tick fire only once.
            FilterEmails_Timer.Enabled = false;

            // Filters from the full loaded list rather than the sorted view, so rows come back in
            // load order; the header glyph is not changed.
            AvailableEmails_DataGridView.DataSource = FilterEmails(_availableEmails, FilterEmails_TextBox.Text ?? String.Empty);

            UpdateStatusBar();
        }

        private void UpdateStatusBar()
        {
            // Both counts cover every loaded email, not only the rows that pass the filter.
            SelectedCount_ToolStripStatusLabel.Text = $"Selected: {_availableEmails?.Where(email => email.Selected).Count() ?? 0}";

            EmailCount_ToolStripStatusLabel.Text = $"Count: {_availableEmails?.Count ?? 0}";
        }

        /// <summary>
        /// Returns a new list in source order. Empty or null filter text returns a copy of all
        /// items, and a null source gives an empty list.
        /// </summary>
        private List<EmailGridItem> FilterEmails(IEnumerable<EmailGridItem> source, String filter_text)
        {
            if (String.IsNullOrEmpty(filter_text))
            {
                return source?.ToList() ?? [];
            }

            List<EmailGridItem> filtered = [];
            if(source == null) return filtered;

            // Match any item title or value by case insensitive comparison from start of text (but allow for match anywhere as well).
            foreach (EmailGridItem email in source)
            {
                // A match in the subject, the sender or the displayed date text is enough, and the
                // fields are checked in that order. For example, "inv" matches a subject "Invoice"
                // regardless of case. The else-if chain adds each email at most once.
                if (email.Subject.IndexOf(filter_text, StringComparison.CurrentCultureIgnoreCase) > -1)
                {
                    filtered.Add(email);
                }
                else if (email.From.IndexOf(filter_text, StringComparison.CurrentCultureIgnoreCase) > -1)
                {
                    filtered.Add(email);
                }
                else if (email.Received.IndexOf(filter_text, StringComparison.CurrentCultureIgnoreCase) > -1)
                {
                    filtered.Add(email);
                }
            }

            return filtered;
        }

        /// <summary>
        /// Returns a new list ordered by the column's underlying value: Selected, Subject, From,
        /// the Received DateTime rather than its display string, the attachment count, or the byte
        /// size rather than the formatted text. An index that matches no column keeps the input
        /// order. Descending order reverses the ascending result, so items with equal keys also
        /// appear in reverse order.
        /// </summary>
        private List<EmailGridItem> SortEmails(IEnumerable<EmailGridItem> source, int sort_column, SortOrder sort_order)
        {
            IEnumerable<EmailGridItem> items = source ?? Array.Empty<EmailGridItem>();

            // Inbuilt data sorting never re-arranges the order the 'Selected' value.
            // ie. We cannot just sort by just the toggle click action, we need to sort
            // by column data generated by that action and special handle the 'Selection' column.
            // The 'Selection' sorting order could also be ascending or descending.
            if (sort_column == _selectionColumnIndex)
            {
                // false sorts before true, so an ascending sort lists unticked emails first.
                items = items.OrderBy(email => email.Selected).ToList();
            }
            else if (sort_column == _subjectColumnIndex)
            {
                // String keys use the default comparer, which compares by the current culture.
                items = items.OrderBy(email => email.Subject).ToList();
            }
            else if (sort_column == _fromColumnIndex)
            {
                items = items.OrderBy(email => email.From).ToList();
            }
            // Other columns are mapped to cell values that can be sorted.
            if (sort_column == _localDateColumnIndex)
            {
                // Uses the DateTime value, since the culture-formatted display string does not
                // sort chronologically.
                items = items.OrderBy(email => email.DataSource.Received).ToList();
            }
            else if (sort_column == _attachmentCountColumnIndex)
            {
                items = items.OrderBy(email => email.AttachmentCount).ToList();
            }
            else if (sort_column == _totalSizeColumnIndex)
            {
                // Uses raw bytes. Values shown as 900 KB and 1.2 MB would sort the wrong way round
                // as text, because "1" sorts before "9".
                items = items.OrderBy(email => email.DataSource.SizeInBytes).ToList();
            }

            if (sort_order == SortOrder.Descending) items = items.Reverse();

            return items.ToList();
        }

        #endregion

        #endregion

        /// <summary>
        /// Disposes the components container when there is one, then lets the base form dispose its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a 4-column, 5-row table: the filter label and box in row 0, the split container
        /// (grid above the preview pane) in the stretching row 1, Select All in row 2, the Refresh,
        /// OK and Cancel buttons in row 3 and the status strip in row 4. It also wires every event
        /// handler, including Shown, which starts the first load, and FormClosing. The 400 ms timer
        /// interval sets the typing pause before filtering.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle grid_cell_style = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectEmails_Form));
            Main_TableLayoutPanel = new TableLayoutPanel();
            Refresh_Button = new Button();
            Cancel_Button = new Button();
            OK_Button = new Button();
            SelectAll_CheckBox = new CheckBox();
            Emails_SplitContainer = new GrabHandleSplitContainer();
            AvailableEmails_DataGridView = new DataGridView();
            EmailBodyPane_TableLayoutPanel = new TableLayoutPanel();
            HTMLMessage_WebBrowser = new WebBrowser();
            EmailBody_TextBox = new TextBox();
            FilterEmails_Label = new Label();
            Main_StatusStrip = new StatusStrip();
            EmailCount_ToolStripStatusLabel = new ToolStripStatusLabel();
            SelectedCount_ToolStripStatusLabel = new ToolStripStatusLabel();
            FilterEmails_TextBox = new TextBox();
            Main_ToolTip = new ToolTip();
            FilterEmails_Timer = new System.Windows.Forms.Timer();
            Main_TableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)Emails_SplitContainer).BeginInit();
            Emails_SplitContainer.Panel1.SuspendLayout();
            Emails_SplitContainer.Panel2.SuspendLayout();
            Emails_SplitContainer.SuspendLayout();
            ((ISupportInitialize)AvailableEmails_DataGridView).BeginInit();
            EmailBodyPane_TableLayoutPanel.SuspendLayout();
            Main_StatusStrip.SuspendLayout();
            SuspendLayout();
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.AutoSize = true;
            Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.ColumnCount = 4;
            Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            Main_TableLayoutPanel.Controls.Add(Refresh_Button, 0, 3);
            Main_TableLayoutPanel.Controls.Add(Cancel_Button, 3, 3);
            Main_TableLayoutPanel.Controls.Add(OK_Button, 2, 3);
            Main_TableLayoutPanel.Controls.Add(SelectAll_CheckBox, 0, 2);
            Main_TableLayoutPanel.Controls.Add(Emails_SplitContainer, 0, 1);
            Main_TableLayoutPanel.Controls.Add(FilterEmails_Label, 0, 0);
            Main_TableLayoutPanel.Controls.Add(Main_StatusStrip, 0, 4);
            Main_TableLayoutPanel.Controls.Add(FilterEmails_TextBox, 1, 0);
            Main_TableLayoutPanel.Dock = DockStyle.Fill;
            Main_TableLayoutPanel.Location = new Point(3, 3);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 5;
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.Size = new Size(797, 570);
            Main_TableLayoutPanel.TabIndex = 0;
            // 
            // Refresh_Button
            // 
            Refresh_Button.Anchor = AnchorStyles.Left;
            Refresh_Button.AutoSize = true;
            Refresh_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.SetColumnSpan(Refresh_Button, 2);
            Refresh_Button.Font = new Font("Segoe UI", 9F);
            Refresh_Button.Location = new Point(3, 517);
            Refresh_Button.MinimumSize = new Size(95, 30);
            Refresh_Button.Name = "Refresh_Button";
            Refresh_Button.Size = new Size(95, 30);
            Refresh_Button.TabIndex = 3;
            Refresh_Button.Text = "&Refresh";
            Main_ToolTip.SetToolTip(Refresh_Button, "Refresh the view of the list of emails available in the mailbox");
            Refresh_Button.UseVisualStyleBackColor = true;
            Refresh_Button.Click += Refresh_Button_Click;
            // 
            // Cancel_Button
            // 
            Cancel_Button.Anchor = AnchorStyles.Right;
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Cancel_Button.Font = new Font("Segoe UI", 9F);
            Cancel_Button.Location = new Point(699, 517);
            Cancel_Button.MinimumSize = new Size(95, 30);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new Size(95, 30);
            Cancel_Button.TabIndex = 5;
            Cancel_Button.Text = "&Cancel";
            Main_ToolTip.SetToolTip(Cancel_Button, "Cancel out of this screen");
            Cancel_Button.UseVisualStyleBackColor = true;
            Cancel_Button.Click += Cancel_Button_Click;
            // 
            // OK_Button
            // 
            OK_Button.Anchor = AnchorStyles.Right;
            OK_Button.AutoSize = true;
            OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            OK_Button.Font = new Font("Segoe UI", 9F);
            OK_Button.Location = new Point(598, 517);
            OK_Button.MinimumSize = new Size(95, 30);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new Size(95, 30);
            OK_Button.TabIndex = 4;
            OK_Button.Text = "&OK";
            Main_ToolTip.SetToolTip(OK_Button, "Start the download of the selected emails from the mailbox");
            OK_Button.UseVisualStyleBackColor = true;
            OK_Button.Click += OK_Button_Click;
            // 
            // SelectAll_CheckBox
            // 
            SelectAll_CheckBox.Anchor = AnchorStyles.Left;
            SelectAll_CheckBox.AutoSize = true;
            Main_TableLayoutPanel.SetColumnSpan(SelectAll_CheckBox, 2);
            SelectAll_CheckBox.Font = new Font("Segoe UI", 9F);
            SelectAll_CheckBox.Location = new Point(3, 492);
            SelectAll_CheckBox.Margin = new Padding(3, 3, 80, 3);
            SelectAll_CheckBox.Name = "SelectAll_CheckBox";
            SelectAll_CheckBox.Size = new Size(106, 19);
            SelectAll_CheckBox.TabIndex = 2;
            SelectAll_CheckBox.Text = "Select/Clear &All";
            Main_ToolTip.SetToolTip(SelectAll_CheckBox, "Check to select all or uncheck to clear all");
            SelectAll_CheckBox.UseVisualStyleBackColor = true;
            SelectAll_CheckBox.CheckedChanged += SelectAll_CheckBox_CheckedChanged;
            // 
            // Emails_SplitContainer
            // 
            Main_TableLayoutPanel.SetColumnSpan(Emails_SplitContainer, 4);
            Emails_SplitContainer.Dock = DockStyle.Fill;
            Emails_SplitContainer.Location = new Point(3, 32);
            Emails_SplitContainer.Name = "Emails_SplitContainer";
            Emails_SplitContainer.Orientation = Orientation.Horizontal;
            Emails_SplitContainer.Panel1.Controls.Add(AvailableEmails_DataGridView);
            Emails_SplitContainer.Panel2.Controls.Add(EmailBodyPane_TableLayoutPanel);
            Emails_SplitContainer.Size = new Size(791, 454);
            Emails_SplitContainer.SplitterDistance = 277;
            Emails_SplitContainer.SplitterStyle = GrabHandleSplitContainer.SplitterStyles.HatchedBox;
            Emails_SplitContainer.SplitterWidth = 10;
            Emails_SplitContainer.TabIndex = 6;
            Emails_SplitContainer.ThumbColour = SystemColors.ControlDark;
            Emails_SplitContainer.ThumbHatchStyle = System.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal;
            Emails_SplitContainer.ThumbSize = 36;
            // 
            // AvailableEmails_DataGridView
            // 
            AvailableEmails_DataGridView.AllowUserToAddRows = false;
            AvailableEmails_DataGridView.AllowUserToDeleteRows = false;
            AvailableEmails_DataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            grid_cell_style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            grid_cell_style.BackColor = SystemColors.Window;
            grid_cell_style.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            grid_cell_style.ForeColor = SystemColors.ControlText;
            grid_cell_style.SelectionBackColor = SystemColors.Highlight;
            grid_cell_style.SelectionForeColor = SystemColors.HighlightText;
            grid_cell_style.WrapMode = DataGridViewTriState.False;
            AvailableEmails_DataGridView.DefaultCellStyle = grid_cell_style;
            AvailableEmails_DataGridView.Dock = DockStyle.Fill;
            AvailableEmails_DataGridView.Location = new Point(0, 0);
            AvailableEmails_DataGridView.MultiSelect = false;
            AvailableEmails_DataGridView.Name = "AvailableEmails_DataGridView";
            AvailableEmails_DataGridView.RowHeadersVisible = false;
            AvailableEmails_DataGridView.Size = new Size(791, 277);
            AvailableEmails_DataGridView.TabIndex = 0;
            AvailableEmails_DataGridView.ColumnHeaderMouseClick += AvailableEmails_DataGridView_ColumnHeaderMouseClick;
            AvailableEmails_DataGridView.SelectionChanged += AvailableEmails_DataGridView_SelectionChanged;
            AvailableEmails_DataGridView.KeyDown += AvailableEmails_DataGridView_KeyDown;
            AvailableEmails_DataGridView.KeyPress += AvailableEmails_DataGridView_KeyPress;
            // 
            // EmailBodyPane_TableLayoutPanel
            // 
            EmailBodyPane_TableLayoutPanel.AutoSize = true;
            EmailBodyPane_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            EmailBodyPane_TableLayoutPanel.ColumnCount = 2;
            EmailBodyPane_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 66.66666F));
            EmailBodyPane_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            EmailBodyPane_TableLayoutPanel.Controls.Add(HTMLMessage_WebBrowser, 0, 0);
            EmailBodyPane_TableLayoutPanel.Controls.Add(EmailBody_TextBox, 1, 0);
            EmailBodyPane_TableLayoutPanel.Dock = DockStyle.Fill;
            EmailBodyPane_TableLayoutPanel.Location = new Point(0, 0);
            EmailBodyPane_TableLayoutPanel.Name = "EmailBodyPane_TableLayoutPanel";
            EmailBodyPane_TableLayoutPanel.RowCount = 1;
            EmailBodyPane_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            EmailBodyPane_TableLayoutPanel.Size = new Size(791, 167);
            EmailBodyPane_TableLayoutPanel.TabIndex = 0;
            // 
            // HTMLMessage_WebBrowser
            // 
            HTMLMessage_WebBrowser.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            HTMLMessage_WebBrowser.IsWebBrowserContextMenuEnabled = false;
            HTMLMessage_WebBrowser.Location = new Point(3, 3);
            HTMLMessage_WebBrowser.MinimumSize = new Size(20, 20);
            HTMLMessage_WebBrowser.Name = "HTMLMessage_WebBrowser";
            HTMLMessage_WebBrowser.Size = new Size(521, 161);
            HTMLMessage_WebBrowser.TabIndex = 0;
            HTMLMessage_WebBrowser.Visible = false;
            // 
            // EmailBody_TextBox
            // 
            EmailBody_TextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            EmailBody_TextBox.BackColor = SystemColors.ControlLightLight;
            EmailBody_TextBox.Font = new Font("Segoe UI", 9F);
            EmailBody_TextBox.Location = new Point(530, 3);
            EmailBody_TextBox.Multiline = true;
            EmailBody_TextBox.Name = "EmailBody_TextBox";
            EmailBody_TextBox.ReadOnly = true;
            EmailBody_TextBox.ScrollBars = ScrollBars.Vertical;
            EmailBody_TextBox.Size = new Size(258, 161);
            EmailBody_TextBox.TabIndex = 1;
            EmailBody_TextBox.Visible = false;
            // 
            // FilterEmails_Label
            // 
            FilterEmails_Label.Anchor = AnchorStyles.Left;
            FilterEmails_Label.AutoSize = true;
            FilterEmails_Label.Font = new Font("Segoe UI", 9F);
            FilterEmails_Label.Location = new Point(3, 7);
            FilterEmails_Label.Name = "FilterEmails_Label";
            FilterEmails_Label.Size = new Size(33, 15);
            FilterEmails_Label.TabIndex = 0;
            FilterEmails_Label.Text = "Filter";
            // 
            // Main_StatusStrip
            // 
            Main_TableLayoutPanel.SetColumnSpan(Main_StatusStrip, 4);
            Main_StatusStrip.Items.AddRange(new ToolStripItem[] { EmailCount_ToolStripStatusLabel, SelectedCount_ToolStripStatusLabel });
            Main_StatusStrip.LayoutStyle = ToolStripLayoutStyle.Flow;
            Main_StatusStrip.Location = new Point(0, 550);
            Main_StatusStrip.Name = "Main_StatusStrip";
            Main_StatusStrip.Size = new Size(797, 20);
            Main_StatusStrip.TabIndex = 6;
            // 
            // EmailCount_ToolStripStatusLabel
            // 
            EmailCount_ToolStripStatusLabel.Name = "EmailCount_ToolStripStatusLabel";
            EmailCount_ToolStripStatusLabel.Size = new Size(52, 15);
            EmailCount_ToolStripStatusLabel.Text = "Count: 0";
            // 
            // SelectedCount_ToolStripStatusLabel
            // 
            SelectedCount_ToolStripStatusLabel.DisplayStyle = ToolStripItemDisplayStyle.Text;
            SelectedCount_ToolStripStatusLabel.Name = "SelectedCount_ToolStripStatusLabel";
            SelectedCount_ToolStripStatusLabel.Padding = new Padding(3, 0, 20, 0);
            SelectedCount_ToolStripStatusLabel.Size = new Size(86, 15);
            SelectedCount_ToolStripStatusLabel.Text = "Selected: 0";
            // 
            // FilterEmails_TextBox
            // 
            FilterEmails_TextBox.Anchor = AnchorStyles.Left;
            Main_TableLayoutPanel.SetColumnSpan(FilterEmails_TextBox, 2);
            FilterEmails_TextBox.Font = new Font("Segoe UI", 9F);
            FilterEmails_TextBox.Location = new Point(42, 3);
            FilterEmails_TextBox.Name = "FilterEmails_TextBox";
            FilterEmails_TextBox.Size = new Size(200, 23);
            FilterEmails_TextBox.TabIndex = 1;
            FilterEmails_TextBox.TextChanged += FilterEmails_TextBox_TextChanged;
            // 
            // FilterEmails_Timer
            // 
            FilterEmails_Timer.Interval = 400;
            FilterEmails_Timer.Tick += FilterEmails_Timer_Tick;
            // 
            // SelectEmails_Form
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(803, 576);
            Controls.Add(Main_TableLayoutPanel);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MinimizeBox = false;
            MinimumSize = new Size(560, 219);
            Name = "SelectEmails_Form";
            Padding = new Padding(3);
            Text = "Select Emails";
            FormClosing += SelectEmails_Form_FormClosing;
            Shown += SelectEmails_Form_Shown;
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            Emails_SplitContainer.Panel1.ResumeLayout(false);
            Emails_SplitContainer.Panel2.ResumeLayout(false);
            Emails_SplitContainer.Panel2.PerformLayout();
            ((ISupportInitialize)Emails_SplitContainer).EndInit();
            Emails_SplitContainer.ResumeLayout(false);
            ((ISupportInitialize)AvailableEmails_DataGridView).EndInit();
            EmailBodyPane_TableLayoutPanel.ResumeLayout(false);
            EmailBodyPane_TableLayoutPanel.PerformLayout();
            Main_StatusStrip.ResumeLayout(false);
            Main_StatusStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
