/*
 * Lets the user edit the regex settings held in a RegexEditOptions object and try them against
 * sample text. ShowRegexEditor sets the caption and passes SetupForm to ShowOIDialog. SetupForm
 * fills the controls from the options and, based on Mode, shows either the replace/with grid or
 * the single find text box. The grid, find text and checkboxes are copied back into the same
 * options object only when the dialog returns OK. Test_Button_Click adjusts the input text's line
 * endings to match LineEnding, runs the operation for the current mode and shows the result.
 * Replace pairs travel everywhere as one flat string list, with the replace text at even indexes
 * and the with text at odd ones; grid loading and reading, clipboard copy and paste, and the
 * options all share this layout.
 */
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Primitives;
using PriraTor.Primitives.Extensions;
using PriraTor.Windows.WinForms.Controls.DataGridViews;
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class RegexEdit_Form : FenveTia
    {
        /// <summary>
        /// Holds both the starting values and the place edits are written to. ShowRegexEditor
        /// changes this object in place on OK, so the caller sees the edits through its own
        /// reference.
        /// </summary>
        private readonly RegexEditOptions _regexOptions;
        /// <summary>
        /// Row index taken from the last right click on a row header, which the context menu
        /// handlers act on. It is -1 until a row is chosen, and InsertNewRow does nothing for -1.
        /// </summary>
        private int _currentReplaceGridRow = -1;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="app_context"></param>
        /// <param name="regex_options"></param>
        /// <param name="logger"></param>
        public RegexEdit_Form(PriraTor.Core.Common.AppContext app_context, RegexEditOptions regex_options, ILogger logger) : base(app_context, logger)
        {
            _regexOptions = regex_options;
            InitializeComponent();
        }

        #region Button Event and UI Methods

        private void OK_Button_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it with OK. Cancel_Button has
            // DialogResult.Cancel set in the designer, so cancelling needs no handler.
            this.DialogResult = DialogResult.OK;
        }

        private void ClearInputRegex_Button_Click(object sender, EventArgs e)
        {
            // The grid is cleared only when the user answers Yes; No leaves every row in place.
            if (System.Windows.Forms.MessageBox.Show("Are you sure you want to clear all entries?",
                                                       "Clear Grid",
                                                       System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                ReplaceRegex_DataGridView.Rows.Clear();
            }
        }

        private void CopyInputRegex_Button_Click(object sender, EventArgs e)
        {
            CopyReplaceRegexes(ReplaceRegex_DataGridView);
        }

        private void CopyReplaceRegexes(DoubleBufferedDataGridView grid)
        {
            try
            {
                // When the grid has no rows, the clipboard is neither cleared nor set.
                if (grid.RowCount > 0)
                {
                    Clipboard.Clear();

                    // Each entry from GetReplacePairs goes through SurroundWithQuotes with a
                    // double quote and is then joined with commas. This gives the flat replace,
                    // with, replace, with order that ExtractPairsFromClipboard splits on the same
                    // comma and quote characters.
                    string combinedRegex = string.Join(",", GetReplacePairs(grid).SurroundWithQuotes("\""));
                    // When every row is blank, GetReplacePairs returns an empty list and the join
                    // gives an empty string, so the clipboard is left cleared and empty.
                    if (!string.IsNullOrEmpty(combinedRegex))
                    {
                        Clipboard.SetText(combinedRegex);
                    }
                }
            }
            catch (Exception ex)
            {
                // Clipboard failures are only logged; the user gets no message.
                _logger.LogError("{ex}", ex);
            }
        }

        private void PasteInputRegex_Button_Click(object sender, EventArgs e)
        {
            PasteReplaceRegexes(ReplaceRegex_DataGridView);
        }

        private void PasteReplaceRegexes(DoubleBufferedDataGridView grid)
        {
            try
            {
                List<string> pastedRegex = ExtractPairsFromClipboard();
                // Pasted pairs are added after the existing rows rather than replacing them.
                AddReplacePairsToGrid(pastedRegex, grid);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        private void Test_Button_Click(object sender, EventArgs e)
        {
            // Clear the output text
            Output_TextBox.Text = string.Empty;

            // Only test if the user has the 'use regex' checkbox checked
            if (!this.UseRegex_CheckBox.Checked)
            {
                // The output box has already been emptied, so an unchecked box shows nothing
                // rather than an old result.
                return;
            }

            // Get the user input and convert to use unix line endings if required
            string userInput = string.Empty;
            string output = string.Empty;

            // For LF, each CRLF typed into the TextBox becomes LF before matching, so patterns see
            // the line ending the setting names. The switch after the operation turns LF back into
            // CRLF for display. A LineEnding value other than these two leaves userInput empty.
            switch (_regexOptions.LineEnding)
            {
                case LineEndings.LF:
                    userInput = this.Input_TextBox.Text.Replace("\r\n", "\n");
                    break;
                case LineEndings.CRLF:
                    userInput = this.Input_TextBox.Text;
                    break;
            }

            switch (_regexOptions.Mode)
            {
                case RegexModes.InputReplace:
                    {
                        // GetReplacePairs skips rows where both cells are empty, so a grid holding
                        // only blank rows counts as having no pairs.
                        if (GetReplacePairs(ReplaceRegex_DataGridView).Count == 0)
                        {
                            MessageBox.Show("Input Replace Regex, replace/with pairs are required");
                            ReplaceRegex_DataGridView.Focus();
                        }
                        else
                        {
                            // Perform the Replace Operations
                            output = RegexUtil.ReplacePairs(userInput, GetReplacePairs(ReplaceRegex_DataGridView), RegexOptions.IgnoreCase, _logger);
                        }
                        break;
                    }
                case RegexModes.Find:
                case RegexModes.FindWithReverse:
                    {
                        if (string.IsNullOrWhiteSpace(FindRegex_TextBox.Text))
                        {
                            MessageBox.Show("Find Regex, a regex expression is required");
                            FindRegex_TextBox.Focus();
                        }
                        else
                        {
                            // Reverse search needs both the FindWithReverse mode and the checkbox.
                            // In Find mode SetupForm hides the checkbox and its state is ignored
                            // here.
                            bool reverseSearch = _regexOptions.Mode == RegexModes.FindWithReverse && ReverseSearch_CheckBox.Checked;

                            // Perform the Find Operation
                            output = RegexUtil.FindFirstMatchingWordUsingRegex(userInput, FindRegex_TextBox.Text, string.Empty, reverseSearch, _logger);
                        }
                    }
                    break;
                case RegexModes.Skip:
                    {
                        if (string.IsNullOrWhiteSpace(FindRegex_TextBox.Text))
                        {
                            MessageBox.Show("Skip Regex, a regex expression is required");
                            FindRegex_TextBox.Focus();
                        }
                        else
                        {
                            // Perform the Skip Operation
                            try
                            {
                                // Skip mode calls Regex.Match directly rather than RegexUtil. It
                                // shows the first case-insensitive match, or an empty string when
                                // nothing matches.
                                output = Regex.Match(userInput, FindRegex_TextBox.Text, RegexOptions.IgnoreCase).Value;
                            }
                            catch (ArgumentException ex)
                            {
                                // Regex throws ArgumentException for a pattern it cannot parse.
                                // That case is logged, shown to the user, and the output is left
                                // empty.
                                _logger.LogError("{ex}", ex);
                                MessageBox.Show("Skip Regex, the regex expression is not valid: " + ex.Message);
                                FindRegex_TextBox.Focus();
                            }
                        }
                    }
                    break;
                // Same flow as InputReplace, differing only in the message shown when no pairs
                // exist.
                case RegexModes.OutputReplace:
                    {
                        if (GetReplacePairs(ReplaceRegex_DataGridView).Count == 0)
                        {
                            MessageBox.Show("Output Replace Regex, replace/with pairs are required");
                            ReplaceRegex_DataGridView.Focus();
                        }
                        else
                        {
                            // Perform the Replace Operations
                            output = RegexUtil.ReplacePairs(userInput, GetReplacePairs(ReplaceRegex_DataGridView), RegexOptions.IgnoreCase, _logger);
                        }
                    }
                    break;
            }

            switch (_regexOptions.LineEnding)
            {
                case LineEndings.LF:
                    // The ?? guard covers a null result from RegexUtil. For example, "a\nb" is
                    // shown as "a\r\nb" so the multiline TextBox breaks the line.
                    Output_TextBox.Text = output?.Replace("\n", "\r\n") ?? string.Empty;
                    break;
                case LineEndings.CRLF:
                    Output_TextBox.Text = output ?? string.Empty;
                    break;
            }
        }

        private void LoadCapturedOCRWords_Button_Click(object sender, EventArgs e)
        {
            try
            {
                using (var fileDialog = new OpenFileDialog())
                {
                    // A previously used path seeds the dialog's folder and file name. Errors while
                    // splitting that path are only logged, so the dialog still opens.
                    if (!string.IsNullOrEmpty(_appContext.AppConfig.LastRegexEditSampleFilePath))
                    {
                        try
                        {
                            fileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(_appContext.AppConfig.LastRegexEditSampleFilePath);
                            fileDialog.FileName = System.IO.Path.GetFileName(_appContext.AppConfig.LastRegexEditSampleFilePath);
                        }
                        catch (Exception ex)
                        {
                            _logger.LogError("{ex}", ex);
                        }
                    }

                    fileDialog.Title = "Choose OCR Word List File";
                    fileDialog.Filter = "All Documents|*.txt|All files|*.*";
                    fileDialog.FilterIndex = 0;

                    // If the file exists and the user hasn't pressed cancel on the file browser
                    if (fileDialog.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(fileDialog.FileName))
                    {
                        // The chosen path is saved to the config before the file is read. If
                        // reading then fails, the path is still remembered and the exception is
                        // logged by the outer catch.
                        _appContext.AppConfig.LastRegexEditSampleFilePath = new PathSetting(fileDialog.FileName);
                        using (var reader = new System.IO.StreamReader(fileDialog.FileName))
                        {
                            // The whole file replaces the current input text.
                            this.Input_TextBox.Text = reader.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        internal DialogResult ShowRegexEditor(IWin32Window owner, string form_caption)
        {
            // A null or empty caption falls back to the application name followed by " - Edit
            // Regex".
            if (string.IsNullOrEmpty(form_caption))
            {
                form_caption = ApplicationInstance.ApplicationInfo.ApplicationName + " - Edit Regex";
            }

            this.Text = form_caption;

            // SetupForm is passed as a delegate rather than called here; it reports success as a
            // bool.
            var result = ShowOIDialog(owner, SetupForm);
            if (result == DialogResult.OK)
            {
                // Only the OK result writes back; any other result leaves the options exactly as
                // they were. ReplaceRegexPairs receives a new list built from the grid, with blank
                // rows dropped.
                _regexOptions.UseRegexChecked = UseRegex_CheckBox.Checked;
                _regexOptions.ReplaceRegexPairs = GetReplacePairs(ReplaceRegex_DataGridView);
                _regexOptions.FindRegex = FindRegex_TextBox.Text;
                _regexOptions.SearchBackwards = ReverseSearch_CheckBox.Checked;
            }

            return result;
        }

        /// <summary>
        /// Extract regex pairs from clipboard that separated by a comma eg: 
        ///      m:15/01/2017 , m\\:15/01/2017
        ///   Or quoted if the string contains commas, eg:
        ///      "m:15/01/2017, 16/01/2017" , "m\\:15/01/2017, 16/01/2017"
        /// </summary>
        /// <returns></returns>
        private List<string> ExtractPairsFromClipboard()
        {
            // The ?? guard makes a missing clipboard text an empty string. The result is a flat
            // list that alternates replace and with values.
            return (Clipboard.GetText() ?? string.Empty).SplitExtended(",", true, csv_delimeter: '"').ToList();
        }


        private int AddReplacePairsToGrid(List<string> replace_regexes, DoubleBufferedDataGridView grid)
        {
            // A null list adds nothing and reports 0 rows, which covers options that have no saved
            // pairs.
            if (replace_regexes == null)
            {
                return 0;
            }

            // Integer division pairs the entries, so an odd trailing entry is dropped. For
            // example, 5 entries give 2 rows and the fifth is ignored.
            var numberOfRows = replace_regexes.Count / 2;

            for (int i = 0; i < numberOfRows; i++)
            {
                // New rows are added after any existing rows. Cell 0 is the Replace column and
                // cell 1 is the With column, in the order the designer adds them.
                grid.Rows.Add(replace_regexes[(i * 2)], replace_regexes[(i * 2) + 1]);
            }

            return numberOfRows;
        }


        private List<string> GetReplacePairs(DoubleBufferedDataGridView grid)
        {
            // Capacity allows two strings per row, the most this loop can add.
            List<string> replacePairs = new List<string>(grid.RowCount * 2);

            // add all rows in grid
            for (int rowIndex = 0; rowIndex < grid.RowCount; rowIndex++)
            {
                var replaceText = ObjectConverter.ToNonNullString(grid.Rows[rowIndex].Cells[0].Value);
                var withText = ObjectConverter.ToNonNullString(grid.Rows[rowIndex].Cells[1].Value);

                // A row is kept when either cell has text, so partly filled rows survive. For
                // example, rows ("a","b"), ("",""), ("c","") give ["a","b","c",""].
                if (!string.IsNullOrEmpty(replaceText) || !string.IsNullOrEmpty(withText))
                {
                    replacePairs.Add(replaceText);
                    replacePairs.Add(withText);
                }
            }

            return replacePairs;
        }

        /// <summary>
        /// Display the contents of the specified string in the regex entry screen and allow string manipulation to be performed in a wizard manner.
        /// </summary>
        private bool SetupForm()
        {
            try
            {
                switch (_regexOptions.LineEnding)
                {
                    case LineEndings.LF:
                        // LF sample text gets CRLF so the multiline TextBox shows its line breaks.
                        // Test_Button_Click reverses this before matching.
                        Input_TextBox.Text = _regexOptions.SampleInput?.Replace("\n", "\r\n") ?? string.Empty;
                        break;
                    case LineEndings.CRLF:
                        Input_TextBox.Text = _regexOptions.SampleInput;
                        break;
                }

                Output_TextBox.Text = string.Empty;

                UseRegex_CheckBox.Checked = _regexOptions.UseRegexChecked;
                // Saved pairs are appended to whatever rows the grid already holds.
                AddReplacePairsToGrid(_regexOptions.ReplaceRegexPairs, ReplaceRegex_DataGridView);
                FindRegex_TextBox.Text = _regexOptions.FindRegex;
                ReverseSearch_CheckBox.Checked = _regexOptions.SearchBackwards;

                bool usingFind = false;
                bool usingReverse = false;

                switch (_regexOptions.Mode)
                {
                    case RegexModes.InputReplace:
                        UseRegex_CheckBox.Text = "Use input replace regexes";
                        usingFind = false;
                        break;
                    case RegexModes.Find:
                        UseRegex_CheckBox.Text = "Use find regex";
                        usingFind = true;
                        break;
                    case RegexModes.FindWithReverse:
                        UseRegex_CheckBox.Text = "Use find regex";
                        usingFind = true;
                        usingReverse = true;
                        break;
                    case RegexModes.OutputReplace:
                        UseRegex_CheckBox.Text = "Use output replace regexes";
                        usingFind = false;
                        break;
                    case RegexModes.Skip:
                        UseRegex_CheckBox.Text = "Use skip regex";
                        usingFind = true;
                        break;
                }

                // Find and skip modes collapse the grid row of tableLayoutPanel1 to an absolute
                // height of 0 and give the find text box 100% of the space; replace modes do the
                // opposite. Hiding a control alone would not release its row's height.
                if (usingFind)
                {
                    this.tableLayoutPanel1.RowStyles[0].SizeType = SizeType.Absolute;
                    this.tableLayoutPanel1.RowStyles[0].Height = 0;

                    this.tableLayoutPanel1.RowStyles[1].SizeType = SizeType.Percent;
                    this.tableLayoutPanel1.RowStyles[1].Height = 100;

                    ReplaceRegex_DataGridView.Visible = false;
                    CopyInputRegex_Button.Visible = false;
                    PasteInputRegex_Button.Visible = false;
                    ClearInputRegex_Button.Visible = false;

                    FindRegex_TextBox.Visible = true;
                    // The reverse checkbox is visible only in FindWithReverse mode.
                    ReverseSearch_CheckBox.Visible = usingReverse;
                }
                else
                {
                    this.tableLayoutPanel1.RowStyles[0].SizeType = SizeType.Percent;
                    this.tableLayoutPanel1.RowStyles[0].Height = 100;

                    this.tableLayoutPanel1.RowStyles[1].SizeType = SizeType.Absolute;
                    this.tableLayoutPanel1.RowStyles[1].Height = 0;

                    ReplaceRegex_DataGridView.Visible = true;
                    CopyInputRegex_Button.Visible = true;
                    PasteInputRegex_Button.Visible = true;
                    ClearInputRegex_Button.Visible = true;

                    FindRegex_TextBox.Visible = false;
                    ReverseSearch_CheckBox.Visible = false;
                }

                // Called directly because setting Checked above raises CheckedChanged only when
                // the value actually changes; this keeps the enabled state right when it does not.
                EnableRegexControls(UseRegex_CheckBox.Checked);
                EnableDisableTestButton();

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        private void EnableRegexControls(bool enable)
        {
            // The grid and find controls are enabled together, whichever of them is visible in the
            // current mode.
            ReplaceRegex_DataGridView.Enabled = enable;
            ClearInputRegex_Button.Enabled = enable;
            CopyInputRegex_Button.Enabled = enable;
            PasteInputRegex_Button.Enabled = enable;
            FindRegex_TextBox.Enabled = enable;
            ReverseSearch_CheckBox.Enabled = enable;
        }

        private void EnableDisableTestButton()
        {
            // Test_Button starts disabled in the designer and is enabled only while the use-regex
            // box is checked.
            this.Test_Button.Enabled = this.UseRegex_CheckBox.Checked;
        }



        private void InputReplaceRegex_DataGridView_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only a right click records the row. The menu is not attached to the grid, so it is
            // shown manually at the cursor.
            if (e.Button == MouseButtons.Right && e.RowIndex < ReplaceRegex_DataGridView.RowCount)
            {
                _currentReplaceGridRow = e.RowIndex;
                RegexReplaceGrid_ContextMenuStrip.Show(System.Windows.Forms.Cursor.Position);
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

        private void InsertNewRow(DoubleBufferedDataGridView data_grid_view, int current_row_index)
        {
            // Nothing happens when no row has been recorded, or when the recorded row is the
            // grid's new-row placeholder. Otherwise the blank row goes in at that index, pushing
            // the clicked row down one place.
            if (current_row_index > -1 && !(data_grid_view.Rows[current_row_index].IsNewRow))
            {
                data_grid_view.Rows.Insert(current_row_index, new DataGridViewRow());
            }
        }

        private void DeleteRows(DoubleBufferedDataGridView data_grid_view, int current_row_index)
        {
            // Removes the selected rows, or the recorded row when GetSelectedRowsOrCurrent falls
            // back to it.
            var rows = data_grid_view.GetSelectedRowsOrCurrent(current_row_index);
            foreach (DataGridViewRow row in rows)
            {
                data_grid_view.Rows.Remove(row);
            }
        }

        private void MoveRowsUp(DoubleBufferedDataGridView data_grid_view, int current_row_index)
        {
            // Rows are sorted by index so First is the topmost. The target is one above it; for
            // example, rows 3 and 4 are moved with target 2.
            var rows = data_grid_view.GetSelectedRowsOrCurrent(current_row_index)
                                         .OrderBy(row => row.Index)
                                         .ToList();

            if (rows.Any())
            {
                data_grid_view.MoveRows(rows, rows.First().Index - 1);                    
            }
        }

        private void MoveRowsDown(DoubleBufferedDataGridView data_grid_view, int current_row_index)
        {
            var rows = data_grid_view.GetSelectedRowsOrCurrent(current_row_index)
                                     .OrderBy(row => row.Index)
                                     .ToList();

            if (rows.Any())
            {
                // The target is one past the topmost selected index; for example, rows 3 and 4 are
                // moved with target 4.
                data_grid_view.MoveRows(rows, rows.First().Index + 1);
            }
        }

        private void MoveRowsTo(DoubleBufferedDataGridView data_grid_view, int current_row_index)
        {
            var rows = data_grid_view.GetSelectedRowsOrCurrent(current_row_index)
                                     .OrderBy(row => row.Index)
                                     .ToList();
            if (!rows.Any())
            {
                return;
            }

            // Row numbers shown to the user are 1-based. For example, a top row at index 2 is
            // shown as 3, and RowCount 6 offers 1 to 5.
            int currentRowNumber = rows.First().Index + 1;
            int maxRowNumber = data_grid_view.RowCount - 1;
            string input = string.Empty;

            if (InputBox_Dialog.InputBox($"Enter a row number between 1 and {maxRowNumber} (excluding row {currentRowNumber})",
                                         ApplicationInstance.ApplicationInfo.ApplicationName,
                                         ref input) == DialogResult.OK)
            {
                if (!string.IsNullOrEmpty(input))
                {
                    // Input must parse and lie in range, and it may not be the current row. The
                    // number is turned back into a 0-based index, so 1 becomes 0. Cancel or empty
                    // input does nothing and shows no warning.
                    if (int.TryParse(input, out int userRowNumber) &&
                       userRowNumber >= 1 && userRowNumber <= maxRowNumber &&
                       userRowNumber != currentRowNumber)
                    {
                        data_grid_view.MoveRows(rows, userRowNumber - 1);
                    }
                    else
                    {
                        LoggingNotification.LogWarningAndShowUser($"Invalid number entered, must be a row number between 1 and {maxRowNumber} (excluding row {currentRowNumber})",
                                                                  ApplicationInstance.ApplicationInfo.ApplicationName);
                    }
                }
            }
        }

        #endregion
        #region Event Handlers
  
        private void UseRegex_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the regex controls and the Test button in step with the checkbox whenever the
            // user toggles it.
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
            // Handles only multiline TextBoxes with Control held and the A key. Setting Handled
            // stops further handling of that key press once all the text is selected.
            if (sender is TextBox textBox && 
               textBox.Multiline && 
               e.Control && 
               e.KeyCode == Keys.A)
            {
                textBox.SelectAll();
                e.Handled = true;
            }
        }

        #endregion
    }
}
