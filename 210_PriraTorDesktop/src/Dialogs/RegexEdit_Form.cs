/*
 * A modal editor for one RegexEditOptions object: ShowRegexEditor stores the options and hands
 * SetupForm to the base dialog call. SetupForm fills the controls and, based on the mode, shows
 * either the replace/with grid or the single find-regex box. The Test button runs the current
 * patterns over the input text so the user can see the result before accepting. Replace pairs move
 * between the grid, the clipboard and the options as one flat list, with each find followed by its
 * replacement. Only an OK result writes the edited values back into the same options object;
 * Cancel leaves it as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using Microsoft.Extensions.Logging;

using PriraTor.Core.Common;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using PriraTor.Primitives;
using PriraTor.Primitives.Extensions;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Collections.Extensions;

namespace PriraTor.Desktop.Dialogs
{
    internal class RegexEdit_Form : FenveTia
    {
        /// <summary>
        /// Set by ShowRegexEditor before the dialog opens. SetupForm and Test_Button_Click read it
        /// without a null check, so it must be assigned first. On OK it is updated in place, so the
        /// caller sees the changes through its own reference.
        /// </summary>
        private RegexEditOptions _regexOptions;
        /// <summary>
        /// Row index taken from the last right-click on a row header, and used by the context menu
        /// handlers. -1 means no row has been picked yet; InsertNewRow then does nothing.
        /// </summary>
        private int _currentReplaceGridRow = -1;

        public RegexEdit_Form(PriraTor.Core.Common.AppContext app_context, ILogger logger) : base(app_context, logger)
        {
            InitializeComponent();
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it, and ShowRegexEditor then reads that
            // value as the OK result. Cancel_Button gets its Cancel result from its DialogResult
            // property, set in InitializeComponent.
            DialogResult = DialogResult.OK;
        }

        private void ClearInputRegex_Button_Click(object sender, EventArgs e)
        {
            // Asks for confirmation because Clear removes every grid row, and there is no undo.
            if (MessageBox.Show("Are you sure you want to clear all entries?", "Clear Grid", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                ReplaceRegex_DataGridView.Rows.Clear();
            }
        }

        private void CopyInputRegex_Button_Click(object sender, EventArgs e)
        {
            CopyReplaceRegexes(ReplaceRegex_DataGridView);
        }

        /// <summary>
        /// Writes the non-empty grid pairs to the clipboard as one comma-joined string of quoted
        /// items, in the same flat find/replace order that PasteReplaceRegexes reads back. Any
        /// failure is logged and not shown to the user.
        /// </summary>
        private void CopyReplaceRegexes(DoubleBufferedDataGridView grid)
        {
            try
            {
                if (grid.RowCount > 0)
                {
                    // Clears the clipboard before building the text, so if the pairs come out
                    // empty the clipboard is left empty rather than holding older text.
                    Clipboard.Clear();
                    List<string> replace_pairs = GetReplacePairs(grid);
                    string clipboard_string = string.Join(",", replace_pairs.SurroundWithQuotes("\""));

                    if (!String.IsNullOrEmpty(clipboard_string))
                    {
                        Clipboard.SetText(clipboard_string);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        private void PasteInputRegex_Button_Click(object sender, EventArgs e)
        {
            PasteReplaceRegexes(ReplaceRegex_DataGridView);
        }

        /// <summary>
        /// Appends the clipboard pairs after the existing rows; nothing already in the grid is
        /// removed. Errors while reading or adding are logged and otherwise ignored.
        /// </summary>
        private void PasteReplaceRegexes(DoubleBufferedDataGridView grid)
        {
            try
            {
                var replace_pairs = ExtractPairsFromClipboard();
                AddReplacePairsToGrid(replace_pairs, grid);
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.ToString());
            }
        }

        /// <summary>
        /// Runs the active patterns once over the input box and shows the result in the read-only
        /// output box. It does nothing beyond clearing the output while "use regex" is unchecked,
        /// although Test_Button is also disabled in that state.
        /// </summary>
        private void Test_Button_Click(object sender, EventArgs e)
        {
            Output_TextBox.Text = string.Empty;
            if (!UseRegex_CheckBox.Checked)
            {
                return;
            }

            string input = string.Empty;
            string output = string.Empty;

            // Text box lines end in CRLF. In LF mode the input is converted to LF line endings
            // first, so patterns run on the same line endings they are written for. For example,
            // "a\r\nb" becomes "a\nb".
            switch (_regexOptions.LineEnding)
            {
                case LineEndings.LF:
                    input = Input_TextBox.Text.Replace("\r\n", "\n");
                    break;
                case LineEndings.CRLF:
                    input = Input_TextBox.Text;
                    break;
            }

            switch (_regexOptions.Mode)
            {
                case RegexModes.InputReplace:
                {
                    // Each empty-input check shows a message, moves focus to the control and
                    // breaks early. The output then stays empty.
                    if (GetReplacePairs(ReplaceRegex_DataGridView).Count == 0)
                    {
                        MessageBox.Show("Input Replace Regex, replace/with pairs are required");
                        ReplaceRegex_DataGridView.Focus();
                        break;
                    }
                    // Replacements are done case-insensitively using the flat pair list, so the
                    // grid rows ("x","y") and ("z","") become the list x, y, z, "".
                    output = RegexUtil.ReplacePairs(input, GetReplacePairs(ReplaceRegex_DataGridView), System.Text.RegularExpressions.RegexOptions.IgnoreCase, _logger);
                    break;
                }
                case RegexModes.Find:
                case RegexModes.FindWithReverse:
                {
                    if (string.IsNullOrWhiteSpace(FindRegex_TextBox.Text))
                    {
                        MessageBox.Show("Find Regex, a regex expression is required");
                        FindRegex_TextBox.Focus();
                        break;
                    }
                    // Reverse search applies only in FindWithReverse mode. In plain Find mode the
                    // checkbox is hidden and its state is ignored.
                    bool reverse_search = _regexOptions.Mode == RegexModes.FindWithReverse && ReverseSearch_CheckBox.Checked;
                    output = RegexUtil.FindFirstMatchingWordUsingRegex(input, FindRegex_TextBox.Text, string.Empty, reverse_search, _logger);
                    break;
                }
                case RegexModes.Skip:
                {
                    if (string.IsNullOrWhiteSpace(FindRegex_TextBox.Text))
                    {
                        MessageBox.Show("Skip Regex, a regex expression is required");
                        FindRegex_TextBox.Focus();
                        break;
                    }
                    try
                    {
                        // Regex.Match returns an empty Value when nothing matches, so a Skip test
                        // with no match shows blank output. An invalid pattern throws
                        // ArgumentException, which is reported to the user here.
                        output = Regex.Match(input, FindRegex_TextBox.Text, System.Text.RegularExpressions.RegexOptions.IgnoreCase).Value;
                    }
                    catch (ArgumentException ex)
                    {
                        _logger.LogError(ex, ex.ToString());
                        MessageBox.Show("Skip Regex, the regex expression is not valid: " + ex.Message);
                        FindRegex_TextBox.Focus();
                    }
                    break;
                }
                case RegexModes.OutputReplace:
                {
                    if (GetReplacePairs(ReplaceRegex_DataGridView).Count == 0)
                    {
                        MessageBox.Show("Output Replace Regex, replace/with pairs are required");
                        ReplaceRegex_DataGridView.Focus();
                        break;
                    }
                    output = RegexUtil.ReplacePairs(input, GetReplacePairs(ReplaceRegex_DataGridView), System.Text.RegularExpressions.RegexOptions.IgnoreCase, _logger);
                    break;
                }
            }

            // Converts LF back to CRLF so that multi-line results display on separate lines in the
            // text box. A null result from the helpers becomes an empty string.
            switch (_regexOptions.LineEnding)
            {
                case LineEndings.LF:
                    Output_TextBox.Text = output?.Replace("\n", "\r\n") ?? string.Empty;
                    break;
                case LineEndings.CRLF:
                    Output_TextBox.Text = output ?? string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Loads a sample text file into the input box, opening the picker at the previously used
        /// file when one is remembered.
        /// </summary>
        private void LoadCapturedOCRWords_Button_Click(object sender, EventArgs e)
        {
            try
            {
                using (System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog())
                {
                    if (!string.IsNullOrEmpty(_appContext.AppConfig.LastRegexEditSampleFilePath))
                    {
                        // A bad remembered path only loses the preselection. The error is logged
                        // and the file dialog still opens.
                        try
                        {
                            fileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(_appContext.AppConfig.LastRegexEditSampleFilePath);
                            fileDialog.FileName = System.IO.Path.GetFileName(_appContext.AppConfig.LastRegexEditSampleFilePath);
                        }
                        catch (Exception ex)
                        {
                            _logger.LogError(ex, ex.ToString());
                        }
                    }

                    fileDialog.Title = "Choose OCR Word List File";
                    fileDialog.Filter = "All Documents|*.txt|All files|*.*";
                    fileDialog.FilterIndex = 0;
                    if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        if (!string.IsNullOrEmpty(fileDialog.FileName))
                        {
                            // The path is saved to the app config before the file is read, so it
                            // is remembered even if reading fails afterwards.
                            _appContext.AppConfig.LastRegexEditSampleFilePath = new PathSetting(fileDialog.FileName);
                            using (System.IO.StreamReader sr = new System.IO.StreamReader(fileDialog.FileName))
                            {
                                // The whole file replaces the input text; no line endings are
                                // converted here.
                                Input_TextBox.Text = sr.ReadToEnd();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Entry point for callers. An empty caption falls back to the application name plus " -
        /// Edit Regex". The return value is whatever the base dialog call returns, and only OK
        /// copies the four edited values into regex_options.
        /// </summary>
        internal DialogResult ShowRegexEditor(IWin32Window owner, string form_caption, RegexEditOptions regex_options)
        {
            _regexOptions = regex_options;

            if (String.IsNullOrEmpty(form_caption))
            {
                form_caption = ApplicationInstance.ApplicationInfo.ApplicationName + " - Edit Regex";
            }
            this.Text = form_caption;

            DialogResult result = ShowOIDialog(owner, SetupForm);

            if (result == DialogResult.OK)
            {
                _regexOptions.UseRegexChecked = UseRegex_CheckBox.Checked;
                // Rebuilt from the grid, so rows whose cells are both empty are dropped from the
                // saved list.
                _regexOptions.ReplaceRegexPairs = GetReplacePairs(ReplaceRegex_DataGridView);
                _regexOptions.FindRegex = FindRegex_TextBox.Text;
                _regexOptions.SearchBackwards = ReverseSearch_CheckBox.Checked;
            }

            return result;
        }

        private List<string> ExtractPairsFromClipboard()
        {
            // A null clipboard text is treated as empty. The text is split on commas with '"'
            // passed as the quote character, which matches the quoted, comma-joined form that
            // CopyReplaceRegexes writes.
            List<string> replace_pairs = new List<string>((Clipboard.GetText() ?? string.Empty).SplitExtended(",", true, -1, StringComparison.CurrentCulture, '"'));
            return replace_pairs;
        }

        /// <summary>
        /// Reads the flat list two items at a time and adds one row per pair, appending after the
        /// existing rows. An odd trailing item is ignored: 5 items give 2 rows, and the fifth is
        /// dropped. A null list adds nothing and returns 0.
        /// </summary>
        private int AddReplacePairsToGrid(List<string> replace_regexes, DoubleBufferedDataGridView grid)
        {
            if (replace_regexes == null)
            {
                return 0;
            }

            int num_pairs = replace_regexes.Count / 2;

            for (int i = 0; i < num_pairs; i++)
            {
                grid.Rows.Add(replace_regexes[i * 2], replace_regexes[i * 2 + 1]);
            }
            return num_pairs;
        }

        /// <summary>
        /// Flattens the grid into find, replace, find, replace… Rows where both cells are empty,
        /// such as the blank entry row, are skipped. A row with just one cell filled is kept, with
        /// the other side as an empty string.
        /// </summary>
        private List<string> GetReplacePairs(DoubleBufferedDataGridView grid)
        {
            // The capacity is the upper bound of two strings per row; rows that get skipped only
            // leave it partly used.
            List<string> replace_pairs = new List<string>(grid.RowCount * 2);
            for (int i = 0; i < grid.RowCount; i++)
            {
                string find = grid.Rows[i].Cells[0].Value.ToNonNullString();
                string replace = grid.Rows[i].Cells[1].Value.ToNonNullString();
                if (!string.IsNullOrEmpty(find) || !string.IsNullOrEmpty(replace))
                {
                    replace_pairs.Add(find);
                    replace_pairs.Add(replace);
                }
            }
            return replace_pairs;
        }

        /// <summary>
        /// Fills the controls from _regexOptions and sets the layout for the mode. It returns false
        /// after logging any exception, and that result is passed back to the base dialog call.
        /// </summary>
        private bool SetupForm()
        {
            try
            {
                switch (_regexOptions.LineEnding)
                {
                    case LineEndings.LF:
                        // The stored sample uses LF in LF mode, so it is converted to CRLF for
                        // display. Test_Button_Click converts it back before matching.
                        Input_TextBox.Text = _regexOptions.SampleInput?.Replace("\n", "\r\n") ?? string.Empty;
                        break;
                    case LineEndings.CRLF:
                        Input_TextBox.Text = _regexOptions.SampleInput;
                        break;
                }
                Output_TextBox.Text = string.Empty;
                // Setting Checked only raises CheckedChanged when the value actually changes. That
                // is why the control states are applied explicitly again at the end of this
                // method.
                UseRegex_CheckBox.Checked = _regexOptions.UseRegexChecked;
                // Appends to the grid rather than replacing its rows.
                AddReplacePairsToGrid(_regexOptions.ReplaceRegexPairs, ReplaceRegex_DataGridView);
                FindRegex_TextBox.Text = _regexOptions.FindRegex;
                ReverseSearch_CheckBox.Checked = _regexOptions.SearchBackwards;

                bool find_row = false;
                bool reverse_find = false;
                switch (_regexOptions.Mode)
                {
                    case RegexModes.InputReplace:
                    {
                        UseRegex_CheckBox.Text = "Use input replace regexes";
                        find_row = false;
                        break;
                    }
                    case RegexModes.Find:
                    {
                        UseRegex_CheckBox.Text = "Use find regex";
                        find_row = true;
                        break;
                    }
                    case RegexModes.FindWithReverse:
                    {
                        UseRegex_CheckBox.Text = "Use find regex";
                        find_row = true;
                        reverse_find = true;
                        break;
                    }
                    case RegexModes.OutputReplace:
                    {
                        UseRegex_CheckBox.Text = "Use output replace regexes";
                        find_row = false;
                        break;
                    }
                    case RegexModes.Skip:
                    {
                        UseRegex_CheckBox.Text = "Use skip regex";
                        find_row = true;
                        break;
                    }
                }

                // tableLayoutPanel1 holds the grid in row 0 and the find box in row 1. One row is
                // collapsed to 0 height and the other given 100%, so only one editor is visible at
                // a time.
                if (find_row)
                {
                    tableLayoutPanel1.RowStyles[0].SizeType = SizeType.Absolute;
                    tableLayoutPanel1.RowStyles[0].Height = 0;
                    tableLayoutPanel1.RowStyles[1].SizeType = SizeType.Percent;
                    tableLayoutPanel1.RowStyles[1].Height = 100;

                    ReplaceRegex_DataGridView.Visible = false;
                    CopyInputRegex_Button.Visible = false;
                    PasteInputRegex_Button.Visible = false;
                    ClearInputRegex_Button.Visible = false;

                    FindRegex_TextBox.Visible = true;
                    // Only FindWithReverse shows the reverse-search checkbox; Find and Skip keep
                    // it hidden.
                    ReverseSearch_CheckBox.Visible = reverse_find;
                }
                else
                {
                    tableLayoutPanel1.RowStyles[0].SizeType = SizeType.Percent;
                    tableLayoutPanel1.RowStyles[0].Height = 100;
                    tableLayoutPanel1.RowStyles[1].SizeType = SizeType.Absolute;
                    tableLayoutPanel1.RowStyles[1].Height = 0;

                    ReplaceRegex_DataGridView.Visible = true;
                    CopyInputRegex_Button.Visible = true;
                    PasteInputRegex_Button.Visible = true;
                    ClearInputRegex_Button.Visible = true;

                    FindRegex_TextBox.Visible = false;
                    ReverseSearch_CheckBox.Visible = false;
                }

                EnableRegexControls(UseRegex_CheckBox.Checked);
                EnableDisableTestButton();

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Enables or disables every pattern-editing control together, including the ones hidden by
        /// the current mode, so toggling is the same in every mode.
        /// </summary>
        private void EnableRegexControls(bool enable)
        {
            ReplaceRegex_DataGridView.Enabled = enable;
            ClearInputRegex_Button.Enabled = enable;
            CopyInputRegex_Button.Enabled = enable;
            PasteInputRegex_Button.Enabled = enable;
            FindRegex_TextBox.Enabled = enable;
            ReverseSearch_CheckBox.Enabled = enable;
        }

        private void EnableDisableTestButton()
        {
            Test_Button.Enabled = UseRegex_CheckBox.Checked;
        }

        /// <summary>
        /// Right-clicking a row header records that row for the context menu commands and opens the
        /// menu at the mouse position. Clicks with an index outside the row count are ignored.
        /// </summary>
        private void InputReplaceRegex_DataGridView_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && e.RowIndex < ReplaceRegex_DataGridView.RowCount)
            {
                _currentReplaceGridRow = e.RowIndex;
                RegexReplaceGrid_ContextMenuStrip.Show(Cursor.Position);
            }
        }

        private void InputReplaceGrid_InsertRow_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            InsertNewRow(ReplaceRegex_DataGridView, _currentReplaceGridRow);
        }

        private void InputReplaceGrid_DeleteRow_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteRows(ReplaceRegex_DataGridView, _currentReplaceGridRow);
        }

        private void InputReplaceGrid_MoveUp_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MoveRowsUp(ReplaceRegex_DataGridView, _currentReplaceGridRow);
        }

        private void InputReplaceGrid_MoveDown_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MoveRowsDown(ReplaceRegex_DataGridView, _currentReplaceGridRow);
        }

        private void InputReplaceGrid_MoveTo_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MoveRowsTo(ReplaceRegex_DataGridView, _currentReplaceGridRow);
        }

        /// <summary>
        /// Inserts an empty row above the clicked row. It does nothing when no row was picked or
        /// when the clicked row is the blank entry row at the bottom.
        /// </summary>
        private void InsertNewRow(DoubleBufferedDataGridView data_grid_view, int current_row_index)
        {
            if (current_row_index > -1 && !data_grid_view.Rows[current_row_index].IsNewRow)
            {
                data_grid_view.Rows.Insert(current_row_index, new DataGridViewRow());
            }
        }

        /// <summary>
        /// Removes every row returned by GetSelectedRowsOrCurrent for the clicked row.
        /// </summary>
        private void DeleteRows(DoubleBufferedDataGridView data_grid_view, int current_row_index)
        {
            var selected_rows = data_grid_view.GetSelectedRowsOrCurrent(current_row_index, true);
            foreach (DataGridViewRow row in selected_rows)
            {
                data_grid_view.Rows.Remove(row);
            }
        }

        private void MoveRowsUp(DoubleBufferedDataGridView data_grid_view, int current_row_index)
        {
            // Sorting by index makes First() the topmost row. The move target is one above it:
            // with rows 2 and 3 selected, the target index is 1.
            var selected_rows = data_grid_view.GetSelectedRowsOrCurrent(current_row_index, true).OrderBy(row => row.Index).ToList();
            if (selected_rows.Any())
            {
                data_grid_view.MoveRows(selected_rows, selected_rows.First().Index - 1);
            }
        }

        private void MoveRowsDown(DoubleBufferedDataGridView data_grid_view, int current_row_index)
        {
            var selected_rows = data_grid_view.GetSelectedRowsOrCurrent(current_row_index, true).OrderBy(row => row.Index).ToList();
            if (selected_rows.Any())
            {
                // Targets one below the topmost selected row: with rows 2 and 3 selected, the
                // target index is 3.
                data_grid_view.MoveRows(selected_rows, selected_rows.First().Index + 1);
            }
        }

        /// <summary>
        /// Asks for a 1-based row number and moves the selected rows there. Cancel or empty input
        /// does nothing, and any other invalid entry shows a warning.
        /// </summary>
        private void MoveRowsTo(DoubleBufferedDataGridView data_grid_view, int current_row_index)
        {
            var selected_rows = data_grid_view.GetSelectedRowsOrCurrent(current_row_index, true).OrderBy(row => row.Index).ToList();
            if (!selected_rows.Any())
            {
                return;
            }

            // Converts to a 1-based number for the prompt. max_index is RowCount - 1, so with
            // RowCount 5 the accepted range is 1 to 4.
            int current_index = selected_rows.First().Index + 1;
            int max_index = data_grid_view.RowCount - 1;
            string input = string.Empty;

            if (InputBox_Dialog.InputBox($"Enter a row number between 1 and {max_index} (excluding row {current_index})", ApplicationInstance.ApplicationInfo.ApplicationName, ref input, null) == DialogResult.OK)
            {
                if (!string.IsNullOrEmpty(input))
                {
                    int move_to_index = -1;
                    if (int.TryParse(input, out move_to_index) && move_to_index >= 1 && move_to_index <= max_index && move_to_index != current_index)
                    {
                        // Converts back to 0-based: entering 2 moves the rows to index 1.
                        data_grid_view.MoveRows(selected_rows, move_to_index - 1);
                        return;
                    }
                    LoggingNotification.LogWarningAndShowUser($"Invalid number entered, must be a row number between 1 and {max_index} (excluding row {current_index})", ApplicationInstance.ApplicationInfo.ApplicationName);
                }
            }
        }

        /// <summary>
        /// Keeps the pattern controls and the Test button in step with the checkbox while the
        /// dialog is open.
        /// </summary>
        private void UseRegex_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            EnableRegexControls(UseRegex_CheckBox.Checked);
            EnableDisableTestButton();
        }

        private void Input_TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            HandleTextBoxKeyDown(sender, e);
        }

        private void Output_TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            HandleTextBoxKeyDown(sender, e);
        }

        private void HandleTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Check if the sender object is of type TextBox and cast it to TextBox
            if (sender is TextBox textbox)
            {
                // Check if 'Ctrl + A' key combination is pressed than select all text in multiline text box
                if (textbox.Multiline && e.Control && e.KeyCode == Keys.A)
                {
                    textbox.SelectAll();
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Disposes the container that owns the tooltip and the context menu, then lets the base
        /// form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Main_TableLayoutPanel has 8 rows and 3 columns: a 20-pixel indent,
        /// the stretching editors, and a column for the side buttons. The input box, the grid/find
        /// area and the output box each take a third of the spare height. The grid is
        /// double-buffered and enters edit mode on focus, and its two columns are not sortable, so
        /// row order, which sets the order of the pairs, only changes through the move commands.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegexEdit_Form));
            this.LoadCapturedOCRWords_Button = new System.Windows.Forms.Button();
            this.InputText_Label = new System.Windows.Forms.Label();
            this.Input_TextBox = new System.Windows.Forms.TextBox();
            this.ReplaceRegex_DataGridView = new PriraTor.Windows.WinForms.Controls.DataGridViews.DoubleBufferedDataGridView();
            this.Replace_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.With_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PasteInputRegex_Button = new System.Windows.Forms.Button();
            this.CopyInputRegex_Button = new System.Windows.Forms.Button();
            this.ClearInputRegex_Button = new System.Windows.Forms.Button();
            this.ReverseSearch_CheckBox = new System.Windows.Forms.CheckBox();
            this.FindRegex_TextBox = new System.Windows.Forms.TextBox();
            this.OutputText_Label = new System.Windows.Forms.Label();
            this.Output_TextBox = new System.Windows.Forms.TextBox();
            this.Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.Cancel_Button = new System.Windows.Forms.Button();
            this.OK_Button = new System.Windows.Forms.Button();
            this.Test_Button = new System.Windows.Forms.Button();
            this.RegexEdit_ToolTips = new System.Windows.Forms.ToolTip(this.components);
            this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.UseRegex_CheckBox = new System.Windows.Forms.CheckBox();
            this.GridButtons_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RegexReplaceGrid_ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.InputReplaceGrid_InsertRow_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.InputReplaceGrid_DeleteRow_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.InputReplaceGrid_MoveUp_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.InputReplaceGrid_MoveDown_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.InputReplaceGrid_MoveTo_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OutputReplaceGrid_InsertRow_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OutputReplaceGrid_DeleteRow_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.OutputReplaceGrid_MoveUp_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OutputReplaceGrid_MoveDown_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OutputReplaceGrid_MoveTo_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.ReplaceRegex_DataGridView)).BeginInit();
            this.Buttons_FlowLayoutPanel.SuspendLayout();
            this.Main_TableLayoutPanel.SuspendLayout();
            this.GridButtons_TableLayoutPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.RegexReplaceGrid_ContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // LoadCapturedOCRWords_Button
            // 
            this.LoadCapturedOCRWords_Button.Location = new System.Drawing.Point(351, 18);
            this.LoadCapturedOCRWords_Button.Name = "LoadCapturedOCRWords_Button";
            this.LoadCapturedOCRWords_Button.Size = new System.Drawing.Size(30, 28);
            this.LoadCapturedOCRWords_Button.TabIndex = 1;
            this.LoadCapturedOCRWords_Button.Text = "...";
            this.RegexEdit_ToolTips.SetToolTip(this.LoadCapturedOCRWords_Button, "Load captured OCR text");
            this.LoadCapturedOCRWords_Button.UseVisualStyleBackColor = true;
            this.LoadCapturedOCRWords_Button.Click += new System.EventHandler(this.LoadCapturedOCRWords_Button_Click);
            // 
            // InputText_Label
            // 
            this.InputText_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.InputText_Label.AutoSize = true;
            this.Main_TableLayoutPanel.SetColumnSpan(this.InputText_Label, 2);
            this.InputText_Label.Location = new System.Drawing.Point(3, 0);
            this.InputText_Label.Name = "InputText_Label";
            this.InputText_Label.Size = new System.Drawing.Size(56, 15);
            this.InputText_Label.TabIndex = 23;
            this.InputText_Label.Text = "Input text";
            // 
            // Input_TextBox
            // 
            this.Input_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Input_TextBox.Location = new System.Drawing.Point(23, 18);
            this.Input_TextBox.MinimumSize = new System.Drawing.Size(250, 80);
            this.Input_TextBox.Multiline = true;
            this.Input_TextBox.Name = "Input_TextBox";
            this.Input_TextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.Input_TextBox.Size = new System.Drawing.Size(322, 175);
            this.Input_TextBox.TabIndex = 2;
            this.RegexEdit_ToolTips.SetToolTip(this.Input_TextBox, "Enter your input text string here");
            this.Input_TextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Input_TextBox_KeyDown);
            // 
            // ReplaceRegex_DataGridView
            // 
            this.ReplaceRegex_DataGridView.AllowDrop = true;
            this.ReplaceRegex_DataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.ReplaceRegex_DataGridView.ClearCurrentCellOnDisable = true;
            this.ReplaceRegex_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ReplaceRegex_DataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Replace_Column,
            this.With_Column});
            this.ReplaceRegex_DataGridView.DisabledStyle = null;
            this.ReplaceRegex_DataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ReplaceRegex_DataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.ReplaceRegex_DataGridView.EnabledStyle = null;
            this.ReplaceRegex_DataGridView.Location = new System.Drawing.Point(3, 3);
            this.ReplaceRegex_DataGridView.MinimumSize = new System.Drawing.Size(250, 90);
            this.ReplaceRegex_DataGridView.Name = "ReplaceRegex_DataGridView";
            this.ReplaceRegex_DataGridView.RowTemplate.Height = 24;
            this.ReplaceRegex_DataGridView.Size = new System.Drawing.Size(322, 97);
            this.ReplaceRegex_DataGridView.TabIndex = 3;
            this.ReplaceRegex_DataGridView.RowHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.InputReplaceRegex_DataGridView_RowHeaderMouseClick);
            // 
            // Replace_Column
            // 
            this.Replace_Column.HeaderText = "Replace";
            this.Replace_Column.Name = "Replace_Column";
            this.Replace_Column.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // With_Column
            // 
            this.With_Column.HeaderText = "With";
            this.With_Column.Name = "With_Column";
            this.With_Column.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // PasteInputRegex_Button
            // 
            this.PasteInputRegex_Button.AutoSize = true;
            this.PasteInputRegex_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.PasteInputRegex_Button.Location = new System.Drawing.Point(3, 65);
            this.PasteInputRegex_Button.MinimumSize = new System.Drawing.Size(80, 25);
            this.PasteInputRegex_Button.Name = "PasteInputRegex_Button";
            this.PasteInputRegex_Button.Size = new System.Drawing.Size(80, 25);
            this.PasteInputRegex_Button.TabIndex = 6;
            this.PasteInputRegex_Button.Text = "Paste";
            this.RegexEdit_ToolTips.SetToolTip(this.PasteInputRegex_Button, "Paste Clipboard Into Grid");
            this.PasteInputRegex_Button.UseVisualStyleBackColor = true;
            this.PasteInputRegex_Button.Click += new System.EventHandler(this.PasteInputRegex_Button_Click);
            // 
            // CopyInputRegex_Button
            // 
            this.CopyInputRegex_Button.AutoSize = true;
            this.CopyInputRegex_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CopyInputRegex_Button.Location = new System.Drawing.Point(3, 34);
            this.CopyInputRegex_Button.MinimumSize = new System.Drawing.Size(80, 25);
            this.CopyInputRegex_Button.Name = "CopyInputRegex_Button";
            this.CopyInputRegex_Button.Size = new System.Drawing.Size(80, 25);
            this.CopyInputRegex_Button.TabIndex = 5;
            this.CopyInputRegex_Button.Text = "Copy";
            this.RegexEdit_ToolTips.SetToolTip(this.CopyInputRegex_Button, "Copy Grid To Clipboard");
            this.CopyInputRegex_Button.UseVisualStyleBackColor = true;
            this.CopyInputRegex_Button.Click += new System.EventHandler(this.CopyInputRegex_Button_Click);
            // 
            // ClearInputRegex_Button
            // 
            this.ClearInputRegex_Button.AutoSize = true;
            this.ClearInputRegex_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClearInputRegex_Button.Location = new System.Drawing.Point(3, 3);
            this.ClearInputRegex_Button.MinimumSize = new System.Drawing.Size(80, 25);
            this.ClearInputRegex_Button.Name = "ClearInputRegex_Button";
            this.ClearInputRegex_Button.Size = new System.Drawing.Size(80, 25);
            this.ClearInputRegex_Button.TabIndex = 4;
            this.ClearInputRegex_Button.Text = "Clear";
            this.RegexEdit_ToolTips.SetToolTip(this.ClearInputRegex_Button, "Clear Grid");
            this.ClearInputRegex_Button.UseVisualStyleBackColor = true;
            this.ClearInputRegex_Button.Click += new System.EventHandler(this.ClearInputRegex_Button_Click);
            // 
            // ReverseSearch_CheckBox
            // 
            this.ReverseSearch_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ReverseSearch_CheckBox.AutoSize = true;
            this.ReverseSearch_CheckBox.Location = new System.Drawing.Point(23, 405);
            this.ReverseSearch_CheckBox.Name = "ReverseSearch_CheckBox";
            this.ReverseSearch_CheckBox.Size = new System.Drawing.Size(131, 19);
            this.ReverseSearch_CheckBox.TabIndex = 10;
            this.ReverseSearch_CheckBox.Text = "Use reverse search";
            this.RegexEdit_ToolTips.SetToolTip(this.ReverseSearch_CheckBox, "Run search in reverse (eg: bottom to top)");
            this.ReverseSearch_CheckBox.UseVisualStyleBackColor = true;
            // 
            // FindRegex_TextBox
            // 
            this.FindRegex_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FindRegex_TextBox.Location = new System.Drawing.Point(3, 106);
            this.FindRegex_TextBox.MinimumSize = new System.Drawing.Size(250, 70);
            this.FindRegex_TextBox.Multiline = true;
            this.FindRegex_TextBox.Name = "FindRegex_TextBox";
            this.FindRegex_TextBox.Size = new System.Drawing.Size(322, 72);
            this.FindRegex_TextBox.TabIndex = 8;
            this.RegexEdit_ToolTips.SetToolTip(this.FindRegex_TextBox, "Enter your find regex string here");
            // 
            // OutputText_Label
            // 
            this.OutputText_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.OutputText_Label.AutoSize = true;
            this.Main_TableLayoutPanel.SetColumnSpan(this.OutputText_Label, 2);
            this.OutputText_Label.Location = new System.Drawing.Point(3, 427);
            this.OutputText_Label.Name = "OutputText_Label";
            this.OutputText_Label.Size = new System.Drawing.Size(65, 15);
            this.OutputText_Label.TabIndex = 23;
            this.OutputText_Label.Text = "Output text";
            // 
            // Output_TextBox
            // 
            this.Output_TextBox.BackColor = System.Drawing.SystemColors.Info;
            this.Output_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Output_TextBox.Location = new System.Drawing.Point(23, 445);
            this.Output_TextBox.MinimumSize = new System.Drawing.Size(250, 80);
            this.Output_TextBox.Multiline = true;
            this.Output_TextBox.Name = "Output_TextBox";
            this.Output_TextBox.ReadOnly = true;
            this.Output_TextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.Output_TextBox.Size = new System.Drawing.Size(322, 175);
            this.Output_TextBox.TabIndex = 18;
            this.Output_TextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Output_TextBox_KeyDown);
            // 
            // Buttons_FlowLayoutPanel
            // 
            this.Buttons_FlowLayoutPanel.AutoSize = true;
            this.Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.SetColumnSpan(this.Buttons_FlowLayoutPanel, 3);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Cancel_Button);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.OK_Button);
            this.Buttons_FlowLayoutPanel.Controls.Add(this.Test_Button);
            this.Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 626);
            this.Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            this.Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(428, 36);
            this.Buttons_FlowLayoutPanel.TabIndex = 24;
            this.Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // Cancel_Button
            // 
            this.Cancel_Button.AutoSize = true;
            this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_Button.Location = new System.Drawing.Point(330, 3);
            this.Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new System.Drawing.Size(95, 30);
            this.Cancel_Button.TabIndex = 0;
            this.Cancel_Button.Text = "&Cancel";
            this.RegexEdit_ToolTips.SetToolTip(this.Cancel_Button, "Ignore changes, close this window");
            this.Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            this.OK_Button.AutoSize = true;
            this.OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.OK_Button.Location = new System.Drawing.Point(229, 3);
            this.OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.OK_Button.Name = "OK_Button";
            this.OK_Button.Size = new System.Drawing.Size(95, 30);
            this.OK_Button.TabIndex = 23;
            this.OK_Button.Text = "&OK";
            this.RegexEdit_ToolTips.SetToolTip(this.OK_Button, "Retain changes and clode this window");
            this.OK_Button.UseVisualStyleBackColor = true;
            this.OK_Button.Click += new System.EventHandler(this.OK_Button_Click);
            // 
            // Test_Button
            // 
            this.Test_Button.AutoSize = true;
            this.Test_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Test_Button.Enabled = false;
            this.Test_Button.Location = new System.Drawing.Point(128, 3);
            this.Test_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Test_Button.Name = "Test_Button";
            this.Test_Button.Size = new System.Drawing.Size(95, 30);
            this.Test_Button.TabIndex = 22;
            this.Test_Button.Text = "&Test";
            this.RegexEdit_ToolTips.SetToolTip(this.Test_Button, "Test the regex(s)");
            this.Test_Button.UseVisualStyleBackColor = true;
            this.Test_Button.Click += new System.EventHandler(this.Test_Button_Click);
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.AutoSize = true;
            this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.ColumnCount = 3;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Main_TableLayoutPanel.Controls.Add(this.Buttons_FlowLayoutPanel, 0, 7);
            this.Main_TableLayoutPanel.Controls.Add(this.InputText_Label, 0, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.Input_TextBox, 1, 1);
            this.Main_TableLayoutPanel.Controls.Add(this.LoadCapturedOCRWords_Button, 2, 1);
            this.Main_TableLayoutPanel.Controls.Add(this.UseRegex_CheckBox, 0, 2);
            this.Main_TableLayoutPanel.Controls.Add(this.GridButtons_TableLayoutPanel, 2, 3);
            this.Main_TableLayoutPanel.Controls.Add(this.OutputText_Label, 0, 5);
            this.Main_TableLayoutPanel.Controls.Add(this.Output_TextBox, 1, 6);
            this.Main_TableLayoutPanel.Controls.Add(this.ReverseSearch_CheckBox, 1, 4);
            this.Main_TableLayoutPanel.Controls.Add(this.tableLayoutPanel1, 1, 3);
            this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.RowCount = 8;
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.Size = new System.Drawing.Size(434, 665);
            this.Main_TableLayoutPanel.TabIndex = 39;
            // 
            // UseRegex_CheckBox
            // 
            this.UseRegex_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.UseRegex_CheckBox.AutoSize = true;
            this.Main_TableLayoutPanel.SetColumnSpan(this.UseRegex_CheckBox, 2);
            this.UseRegex_CheckBox.Location = new System.Drawing.Point(3, 199);
            this.UseRegex_CheckBox.Name = "UseRegex_CheckBox";
            this.UseRegex_CheckBox.Size = new System.Drawing.Size(82, 19);
            this.UseRegex_CheckBox.TabIndex = 42;
            this.UseRegex_CheckBox.Text = "Use regex";
            this.UseRegex_CheckBox.UseVisualStyleBackColor = true;
            this.UseRegex_CheckBox.CheckedChanged += new System.EventHandler(this.UseRegex_CheckBox_CheckedChanged);
            // 
            // GridButtons_TableLayoutPanel
            // 
            this.GridButtons_TableLayoutPanel.AutoSize = true;
            this.GridButtons_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.GridButtons_TableLayoutPanel.ColumnCount = 1;
            this.GridButtons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.GridButtons_TableLayoutPanel.Controls.Add(this.ClearInputRegex_Button, 0, 0);
            this.GridButtons_TableLayoutPanel.Controls.Add(this.CopyInputRegex_Button, 0, 1);
            this.GridButtons_TableLayoutPanel.Controls.Add(this.PasteInputRegex_Button, 0, 2);
            this.GridButtons_TableLayoutPanel.Location = new System.Drawing.Point(348, 221);
            this.GridButtons_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.GridButtons_TableLayoutPanel.Name = "GridButtons_TableLayoutPanel";
            this.GridButtons_TableLayoutPanel.RowCount = 3;
            this.GridButtons_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.GridButtons_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.GridButtons_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.GridButtons_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.GridButtons_TableLayoutPanel.Size = new System.Drawing.Size(86, 93);
            this.GridButtons_TableLayoutPanel.TabIndex = 41;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.ReplaceRegex_DataGridView, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.FindRegex_TextBox, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(20, 221);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(328, 181);
            this.tableLayoutPanel1.TabIndex = 43;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn1.Width = 272;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn2.Width = 272;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.HeaderText = "Replace";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn3.Width = 272;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.HeaderText = "With";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn4.Width = 272;
            // 
            // RegexReplaceGrid_ContextMenuStrip
            // 
            this.RegexReplaceGrid_ContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.InputReplaceGrid_InsertRow_ToolStripMenuItem,
            this.InputReplaceGrid_DeleteRow_ToolStripMenuItem,
            this.toolStripSeparator1,
            this.InputReplaceGrid_MoveUp_ToolStripMenuItem,
            this.InputReplaceGrid_MoveDown_ToolStripMenuItem,
            this.InputReplaceGrid_MoveTo_ToolStripMenuItem});
            this.RegexReplaceGrid_ContextMenuStrip.Name = "InputReplaceGrid_ContextMenuStrip";
            this.RegexReplaceGrid_ContextMenuStrip.Size = new System.Drawing.Size(139, 120);
            // 
            // InputReplaceGrid_InsertRow_ToolStripMenuItem
            // 
            this.InputReplaceGrid_InsertRow_ToolStripMenuItem.Name = "InputReplaceGrid_InsertRow_ToolStripMenuItem";
            this.InputReplaceGrid_InsertRow_ToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
            this.InputReplaceGrid_InsertRow_ToolStripMenuItem.Text = "Insert";
            this.InputReplaceGrid_InsertRow_ToolStripMenuItem.Click += new System.EventHandler(this.InputReplaceGrid_InsertRow_ToolStripMenuItem_Click);
            // 
            // InputReplaceGrid_DeleteRow_ToolStripMenuItem
            // 
            this.InputReplaceGrid_DeleteRow_ToolStripMenuItem.Name = "InputReplaceGrid_DeleteRow_ToolStripMenuItem";
            this.InputReplaceGrid_DeleteRow_ToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
            this.InputReplaceGrid_DeleteRow_ToolStripMenuItem.Text = "Delete";
            this.InputReplaceGrid_DeleteRow_ToolStripMenuItem.Click += new System.EventHandler(this.InputReplaceGrid_DeleteRow_ToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(135, 6);
            // 
            // InputReplaceGrid_MoveUp_ToolStripMenuItem
            // 
            this.InputReplaceGrid_MoveUp_ToolStripMenuItem.Name = "InputReplaceGrid_MoveUp_ToolStripMenuItem";
            this.InputReplaceGrid_MoveUp_ToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
            this.InputReplaceGrid_MoveUp_ToolStripMenuItem.Text = "Move Up";
            this.InputReplaceGrid_MoveUp_ToolStripMenuItem.Click += new System.EventHandler(this.InputReplaceGrid_MoveUp_ToolStripMenuItem_Click);
            // 
            // InputReplaceGrid_MoveDown_ToolStripMenuItem
            // 
            this.InputReplaceGrid_MoveDown_ToolStripMenuItem.Name = "InputReplaceGrid_MoveDown_ToolStripMenuItem";
            this.InputReplaceGrid_MoveDown_ToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
            this.InputReplaceGrid_MoveDown_ToolStripMenuItem.Text = "Move Down";
            this.InputReplaceGrid_MoveDown_ToolStripMenuItem.Click += new System.EventHandler(this.InputReplaceGrid_MoveDown_ToolStripMenuItem_Click);
            // 
            // InputReplaceGrid_MoveTo_ToolStripMenuItem
            // 
            this.InputReplaceGrid_MoveTo_ToolStripMenuItem.Name = "InputReplaceGrid_MoveTo_ToolStripMenuItem";
            this.InputReplaceGrid_MoveTo_ToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
            this.InputReplaceGrid_MoveTo_ToolStripMenuItem.Text = "Move To";
            this.InputReplaceGrid_MoveTo_ToolStripMenuItem.Click += new System.EventHandler(this.InputReplaceGrid_MoveTo_ToolStripMenuItem_Click);
            // 
            // OutputReplaceGrid_InsertRow_ToolStripMenuItem
            // 
            this.OutputReplaceGrid_InsertRow_ToolStripMenuItem.Name = "OutputReplaceGrid_InsertRow_ToolStripMenuItem";
            this.OutputReplaceGrid_InsertRow_ToolStripMenuItem.Size = new System.Drawing.Size(32, 19);
            // 
            // OutputReplaceGrid_DeleteRow_ToolStripMenuItem
            // 
            this.OutputReplaceGrid_DeleteRow_ToolStripMenuItem.Name = "OutputReplaceGrid_DeleteRow_ToolStripMenuItem";
            this.OutputReplaceGrid_DeleteRow_ToolStripMenuItem.Size = new System.Drawing.Size(32, 19);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 6);
            // 
            // OutputReplaceGrid_MoveUp_ToolStripMenuItem
            // 
            this.OutputReplaceGrid_MoveUp_ToolStripMenuItem.Name = "OutputReplaceGrid_MoveUp_ToolStripMenuItem";
            this.OutputReplaceGrid_MoveUp_ToolStripMenuItem.Size = new System.Drawing.Size(32, 19);
            // 
            // OutputReplaceGrid_MoveDown_ToolStripMenuItem
            // 
            this.OutputReplaceGrid_MoveDown_ToolStripMenuItem.Name = "OutputReplaceGrid_MoveDown_ToolStripMenuItem";
            this.OutputReplaceGrid_MoveDown_ToolStripMenuItem.Size = new System.Drawing.Size(32, 19);
            // 
            // OutputReplaceGrid_MoveTo_ToolStripMenuItem
            // 
            this.OutputReplaceGrid_MoveTo_ToolStripMenuItem.Name = "OutputReplaceGrid_MoveTo_ToolStripMenuItem";
            this.OutputReplaceGrid_MoveTo_ToolStripMenuItem.Size = new System.Drawing.Size(32, 19);
            // 
            // RegexEdit_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(434, 665);
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.MinimumSize = new System.Drawing.Size(450, 500);
            this.Name = "RegexEdit_Form";
            this.Text = "Regex Edit";
            ((System.ComponentModel.ISupportInitialize)(this.ReplaceRegex_DataGridView)).EndInit();
            this.Buttons_FlowLayoutPanel.ResumeLayout(false);
            this.Buttons_FlowLayoutPanel.PerformLayout();
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            this.GridButtons_TableLayoutPanel.ResumeLayout(false);
            this.GridButtons_TableLayoutPanel.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.RegexReplaceGrid_ContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Owns the tooltip and context menu created with it. Dispose frees them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.Button LoadCapturedOCRWords_Button;
        private System.Windows.Forms.Label InputText_Label;
        private System.Windows.Forms.TextBox Input_TextBox;
        /// <summary>
        /// Column 0 holds the text to replace and column 1 its replacement; GetReplacePairs reads
        /// them by position.
        /// </summary>
        private PriraTor.Windows.WinForms.Controls.DataGridViews.DoubleBufferedDataGridView ReplaceRegex_DataGridView;
        private System.Windows.Forms.Button PasteInputRegex_Button;
        private System.Windows.Forms.Button CopyInputRegex_Button;
        private System.Windows.Forms.Button ClearInputRegex_Button;
        private System.Windows.Forms.CheckBox ReverseSearch_CheckBox;
        private System.Windows.Forms.TextBox FindRegex_TextBox;
        private System.Windows.Forms.Label OutputText_Label;
        private System.Windows.Forms.TextBox Output_TextBox;
        private System.Windows.Forms.Button Test_Button;
        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.ToolTip RegexEdit_ToolTips;
        private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
        private System.Windows.Forms.DataGridViewTextBoxColumn Replace_Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn With_Column;
        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.ContextMenuStrip RegexReplaceGrid_ContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem InputReplaceGrid_InsertRow_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem InputReplaceGrid_DeleteRow_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem OutputReplaceGrid_InsertRow_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem OutputReplaceGrid_DeleteRow_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem InputReplaceGrid_MoveUp_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem InputReplaceGrid_MoveDown_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem OutputReplaceGrid_MoveUp_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem OutputReplaceGrid_MoveDown_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem InputReplaceGrid_MoveTo_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem OutputReplaceGrid_MoveTo_ToolStripMenuItem;
        private System.Windows.Forms.CheckBox UseRegex_CheckBox;
        private System.Windows.Forms.TableLayoutPanel GridButtons_TableLayoutPanel;
        /// <summary>
        /// Two-row container for the grid and the find box. SetupForm resizes its rows to show one
        /// of them.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
