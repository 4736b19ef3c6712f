/*
 * Shows a modal WinForms dialog where the user picks one string from a list, or checks several.
 * Callers use one of three ShowChooseFromListForm overloads. The two string-based ones turn names
 * into indexes without regard to case and pass them to the index-based overload. That overload
 * stores its arguments in fields, fills the list view, then positions and shows the dialog.
 * ReturnSelectedItems records the chosen positions in _selectedIndexes before closing with OK. The
 * _ignoreSelectAllChange flag stops the Select All checkbox and the item-checked events from
 * setting each other off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Desktop.Common;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.UI.WinForms
{
    internal class ChooseFromList_Form : System.Windows.Forms.Form
    {
        private readonly PriraTor.Core.Common.AppContext _appContext;
        private readonly Microsoft.Extensions.Logging.ILogger _logger;
        private string _formCaption = string.Empty;
        private string _listTooltip = string.Empty;
        private string[] _availableItems = Array.Empty<string>();
        private int[] _preselectedIndexes = Array.Empty<int>();
        private bool _allowMultiSelect = false;
        private string _frameCaption = string.Empty;
        private string _applicationName = string.Empty;
        /// <summary>
        /// Set to true around changes made by code to the Select All checkbox or to item checks, so
        /// that CheckedChanged and ItemChecked ignore them instead of undoing each other.
        /// </summary>
        private bool _ignoreSelectAllChange = false;
        /// <summary>
        /// Positions in Main_ListView.Items chosen by the user, filled by ReturnSelectedItems and
        /// copied out by the index-based ShowChooseFromListForm.
        /// </summary>
        private int[] _selectedIndexes = Array.Empty<int>();
        /// <summary>
        /// -1 means the content width has not been measured yet; the first Resize event replaces it
        /// with a real width.
        /// </summary>
        private int _minColumnWidth = -1;

        public ChooseFromList_Form(PriraTor.Core.Common.AppContext app_context, ILogger logger)
        {
            _appContext = app_context;
            _logger = logger;

            InitializeComponent();
        }

        private void ChooseFromList_Form_FormClosing(Object sender, FormClosingEventArgs e)
        {
            FormUtil.SaveFormSettings(this, _appContext.ConfigFile, _logger, null);
        }

        private void ChooseFromList_Form_Load(Object sender, EventArgs e)
        {
            FormUtil.SetupPriraTorForm(this, (ResourceLoader)null);
        }

        private void ChooseFromList_Form_Shown(Object sender, EventArgs e)
        {
            // SetupChooseFromListForm leaves the flag true, so user clicks on Select All and on
            // item checks take effect only once the form is shown.
            _ignoreSelectAllChange = false;
            // An empty list closes the dialog at once with Cancel, so the caller gets Cancel and
            // no selection.
            if (_availableItems.Length == 0)
            {
                MessageBox.Show("There are no items to display.");
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                this.Close();
            }
        }

        private void OK_Button_Click(Object sender, EventArgs e)
        {
            ReturnSelectedItems();
        }

        private void EnableOkButton()
        {
            // In multi-select mode OK stays enabled with nothing checked, so an empty selection
            // can be returned; in single-select mode a row must be highlighted.
            OK_Button.Enabled = _allowMultiSelect || SelectedItemsCount > 0;
        }

        private void Main_ListView_DoubleClick(Object sender, EventArgs e)
        {
            // Double-click acts as OK only in single-select mode; in multi-select mode it does not
            // close the dialog.
            if (!_allowMultiSelect && Main_ListView.SelectedItems.Count == 1)
            {
                ReturnSelectedItems();
            }
        }

        private void Main_ListView_Resize(Object sender, EventArgs e)
        {
            // Set column width to match available space in ListView
            if (Main_ListView.Columns.Count > 0 && Main_ListView.Columns[0] != null)
            {
                // Measured once: if the longest item auto-sizes to 250 px, later resizes set the
                // width to Math.Max(250, client width), so a 400 px view gives 400 and a 200 px
                // view keeps 250.
                if (_minColumnWidth == -1)
                {
                    // Set column width to auto size to the largest item
                    Main_ListView.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                    _minColumnWidth = Main_ListView.Columns[0].Width; // min width is based on the size of the largest item
                }

                // Make column width fit into existing space
                Main_ListView.Columns[0].Width = Math.Max(_minColumnWidth, Main_ListView.ClientSize.Width);
            }
        }

        private void SelectAll_CheckBox_CheckedChanged(Object sender, EventArgs e)
        {
            // Without the guard, SelectClearAll would fire ItemChecked for each item, and that
            // handler would set this checkbox again while it is still changing.
            if (!_ignoreSelectAllChange)
            {
                _ignoreSelectAllChange = true;
                SelectClearAll(SelectAll_CheckBox.Checked);
                _ignoreSelectAllChange = false;
            }
        }

        private void Main_ListView_KeyDown(Object sender, KeyEventArgs e)
        {
            // Support for allowing Ctrl A or Ctrl + ShiftA
            if (_allowMultiSelect && e.Control && (e.KeyCode == Keys.A))
            {
                // Ctrl+A checks every item and Ctrl+Shift+A clears every item. The checkbox is
                // updated while the flag is set, so its CheckedChanged handler does not run
                // SelectClearAll a second time.
                bool desired_checked_state = !e.Shift;
                _ignoreSelectAllChange = true;
                SelectClearAll(desired_checked_state);
                SelectAll_CheckBox.Checked = desired_checked_state;
                _ignoreSelectAllChange = false;
            }

            // Support for allowing Ctrl C to copy selected items
            if ((e.Modifiers == Keys.Control) && (e.KeyCode == Keys.C))
            {
                // Copies the highlighted rows, not the checked ones. Modifiers must equal Control
                // exactly, so Ctrl+Shift+C does not copy.
                string[] selected_items = new string[Main_ListView.SelectedItems.Count];
                for (int i = 0; i < Main_ListView.SelectedItems.Count; i++)
                {
                    selected_items[i] = Main_ListView.SelectedItems[i].Text;
                }
                // Copy to clipboard and separate with newlines to paste into different cells/rows
                Clipboard.SetText(String.Join(System.Environment.NewLine, selected_items));
            }
        }

        private void Main_ListView_ItemChecked(Object sender, ItemCheckedEventArgs e)
        {
            // Set SelectAll checkbox state to match checked items
            if (!_ignoreSelectAllChange && _allowMultiSelect)
            {
                _ignoreSelectAllChange = true;
                // The box becomes checked only when every item is checked; with 3 of 4 checked it
                // is cleared.
                SelectAll_CheckBox.Checked = (Main_ListView.Items.Count == Main_ListView.CheckedItems.Count);
                _ignoreSelectAllChange = false;
            }
            // Runs even when the flag is set, so the OK button keeps up with checks made by code.
            EnableOkButton();
        }

        private void Main_ListView_ItemSelectionChanged(Object sender, ListViewItemSelectionChangedEventArgs e)
        {
            EnableOkButton();
        }

        internal System.Windows.Forms.DialogResult ShowChooseFromListForm(string form_caption, string list_tooltip, string[] available_items,
            string preselected_item, string frame_caption, out string selected_item, IWin32Window owner, string application_name)
        {
            selected_item = string.Empty;
            int[] preselected_indexes = Array.Empty<int>();

            if (!string.IsNullOrEmpty(preselected_item))
            {
                // Find the preselect value in the available items list (if present) and return its index
                int preselected_index = available_items.ToList().FindIndex(item => string.Equals(item, preselected_item, StringComparison.CurrentCultureIgnoreCase));
                if (preselected_index > -1)
                {
                    preselected_indexes = new int[1] { preselected_index };
                }
            }

            // Prepare and show the form
            bool allow_multiSelect = false;
            // Always single-select; the out argument reuses preselected_indexes to receive the
            // chosen positions.
            System.Windows.Forms.DialogResult answer = ShowChooseFromListForm(form_caption, list_tooltip, available_items, preselected_indexes,
                allow_multiSelect, frame_caption, out preselected_indexes, owner, application_name);

            if (answer == DialogResult.OK)
            {
                // Get the selected item corresponding to the selected index
                if ((preselected_indexes ?? Array.Empty<int>()).Any())
                {
                    selected_item = available_items.ElementAt(preselected_indexes.First());
                }
            }
            return answer;
        }

        public System.Windows.Forms.DialogResult ShowChooseFromListForm(string form_caption, string list_tooltip, string[] available_items, string[] preselected_names,
            bool allow_multiSelect, string frame_caption, out string[] selected_items, IWin32Window owner, string application_name)
        {
            selected_items = Array.Empty<string>();
            int[] preselected_indexes = Array.Empty<int>();

            // Names with no match are dropped, and a name given twice yields its index twice. With
            // items {"a","b","c"} and names {"C","x"}, the result is {2}.
            if ((available_items.Length != 0) && (preselected_names.Length != 0))
            {
                // Get the index for each preselected name and return the result in preselected_indexes
                preselected_indexes = preselected_names.Select(name => available_items.ToList().FindIndex(item => string.Equals(item, name, StringComparison.CurrentCultureIgnoreCase)))
                    .Where(index => index > -1)
                    .ToArray();
            }

            // Prepare and show the form
            System.Windows.Forms.DialogResult answer = ShowChooseFromListForm(form_caption, list_tooltip, available_items, preselected_indexes,
                allow_multiSelect, frame_caption, out preselected_indexes, owner, application_name);

            // selected_items stays empty unless the user pressed OK.
            if (answer == DialogResult.OK)
            {
                // Get the list of selected items corresponding to each selected index
                selected_items = preselected_indexes
                    .Select(index => available_items.ElementAt(index))
                    .ToArray();
            }
            return answer;
        }

        public System.Windows.Forms.DialogResult ShowChooseFromListForm(string form_caption, string list_tooltip, string[] available_items, int[] preselected_indexes,
            bool allow_multiSelect, string frame_caption, out int[] selected_indexes, IWin32Window owner, string application_name)
        {
            // These fields are read later by SetupChooseFromListForm, EnableOkButton, the Shown
            // handler and ReturnSelectedItems, so they must be set before setup runs.
            _formCaption = form_caption;
            _listTooltip = list_tooltip;
            _availableItems = available_items;
            _preselectedIndexes = preselected_indexes;
            _allowMultiSelect = allow_multiSelect;
            _frameCaption = frame_caption;
            _applicationName = application_name;

            // Set up choose from list form with data
            SetupChooseFromListForm();
            FormUtil.PositionFormFromSettings(_appContext.ConfigFile, this, owner, _logger, FormStartPositions.CenterParent, null);

            // Decide whether to enable OK button
            EnableOkButton();

            // Show new form
            System.Windows.Forms.DialogResult answer = FormUtil.ShowDialog(this, owner, _logger);

            // Holds whatever ReturnSelectedItems last stored; on a new form closed with Cancel,
            // this is still the empty array from the field's initializer.
            selected_indexes = _selectedIndexes;
            return answer;
        }

        private void SetupChooseFromListForm()
        {
            // For example, an application name of "App" and a caption of "Pick" give the title
            // "App - Pick".
            this.Text = _applicationName + " - " + _formCaption; // Set caption as window title and group frame title

            // The group box falls back to the form caption when no frame caption is given.
            Main_GroupBox.Text = (!string.IsNullOrEmpty(_frameCaption) ? _frameCaption : _formCaption);
            
            // Set before items are checked, so population does not change Select All through
            // ItemChecked; the Shown handler clears it again.
            _ignoreSelectAllChange = true;
            
            // Setup multi-select
            Main_ListView.MultiSelect = _allowMultiSelect;

            // Setup tool tip
            Main_ToolTip.SetToolTip(Main_ListView, _listTooltip);

            // Populate listview
            Main_ListView.CheckBoxes = _allowMultiSelect;
            // Clear removes columns as well as items, so the single column is added again on every
            // setup.
            Main_ListView.Clear();
            Main_ListView.Columns.Add(string.Empty);
            Main_ListView.Columns[0].Width = Main_ListView.Width; // Allow first column to fill entire available space
            if (_availableItems.Length != 0)
            {
                foreach (string item in _availableItems)
                {
                    // Skipping null or empty entries shifts the list view positions of later items
                    // relative to _availableItems.
                    if (!string.IsNullOrEmpty(item)) // Check for and ignore empty values
                    {
                        Main_ListView.Items.Add(item);
                    }
                }
                // Add selected values to form as checked/selected if in list
                SelectItems(_preselectedIndexes);
            }

            // Setup checkbox for setting all checks in listview
            SelectAll_CheckBox.Visible = _allowMultiSelect;
            if (_allowMultiSelect)
            {
                // Starts in line with the preselection, for example checked when all items were
                // preselected.
                SelectAll_CheckBox.Checked = (Main_ListView.Items.Count == Main_ListView.CheckedItems.Count);
            }
        }

        private void ReturnSelectedItems()
        {
            // Multi-select returns every checked position in list order; single-select returns at
            // most one highlighted position, or none.
            if (_allowMultiSelect) // Multiple
            {
                // Select all checked indices by returning their indexes
                _selectedIndexes = Main_ListView.CheckedIndices.Cast<int>().ToArray();
            }
            else // Single
            {
                // Select the single selected index returned by returning its index
                _selectedIndexes = Main_ListView.SelectedIndices.Cast<int>().Take(1).ToArray();
            }
            // DialogResult is set before Close so that the caller's ShowDialog returns OK.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void SelectItems(IEnumerable<int> selected_indicies)
        {
            if (selected_indicies != null)
            {
                foreach (int index in selected_indicies) // Add selected items to list
                {
                    // Indexes at or past the item count are skipped.
                    if (index < Main_ListView.Items.Count)
                    {
                        Main_ListView.Items[index].Checked = true;
                    }
                }
            }
        }

        private void SelectClearAll(bool desired_checked_state)
        {
            // Note: Do NOT use ListView.SelectedIndexCollection/CheckedIndexCollection or in-built Select function, Select Causes Stack Overflow
            for (int i = 0; i < Main_ListView.Items.Count; i++)
            {
                // Select/Clear all checks
                if (Main_ListView.Items[i].Checked != desired_checked_state)
                {
                    Main_ListView.Items[i].Checked = desired_checked_state;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing the components container also disposes the tooltip created inside it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Main_GroupBox = new System.Windows.Forms.GroupBox();
            this.Main_ListView = new System.Windows.Forms.ListView();
            this.Buttons_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.Cancel_Button = new System.Windows.Forms.Button();
            this.OK_Button = new System.Windows.Forms.Button();
            this.SelectAll_CheckBox = new System.Windows.Forms.CheckBox();
            this.Main_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.Main_GroupBox.SuspendLayout();
            this.Buttons_TableLayoutPanel.SuspendLayout();
            this.Main_TableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // Main_GroupBox
            // 
            this.Main_GroupBox.Controls.Add(this.Main_ListView);
            this.Main_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_GroupBox.Location = new System.Drawing.Point(2, 2);
            this.Main_GroupBox.Margin = new System.Windows.Forms.Padding(2);
            this.Main_GroupBox.Name = "Main_GroupBox";
            this.Main_GroupBox.Padding = new System.Windows.Forms.Padding(2);
            this.Main_GroupBox.Size = new System.Drawing.Size(404, 294);
            this.Main_GroupBox.TabIndex = 0;
            this.Main_GroupBox.TabStop = false;
            // 
            // Main_ListView
            // 
            this.Main_ListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_ListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.Main_ListView.Location = new System.Drawing.Point(2, 16);
            this.Main_ListView.Margin = new System.Windows.Forms.Padding(2);
            this.Main_ListView.Name = "Main_ListView";
            this.Main_ListView.Size = new System.Drawing.Size(400, 276);
            this.Main_ListView.TabIndex = 2;
            this.Main_ListView.UseCompatibleStateImageBehavior = false;
            this.Main_ListView.View = System.Windows.Forms.View.Details;
            this.Main_ListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.Main_ListView_ItemChecked);
            this.Main_ListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.Main_ListView_ItemSelectionChanged);
            this.Main_ListView.DoubleClick += new System.EventHandler(this.Main_ListView_DoubleClick);
            this.Main_ListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Main_ListView_KeyDown);
            this.Main_ListView.Resize += new System.EventHandler(this.Main_ListView_Resize);
            // 
            // Buttons_TableLayoutPanel
            // 
            this.Buttons_TableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.Buttons_TableLayoutPanel.AutoSize = true;
            this.Buttons_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Buttons_TableLayoutPanel.ColumnCount = 3;
            this.Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Buttons_TableLayoutPanel.Controls.Add(this.Cancel_Button, 2, 0);
            this.Buttons_TableLayoutPanel.Controls.Add(this.OK_Button, 1, 0);
            this.Buttons_TableLayoutPanel.Controls.Add(this.SelectAll_CheckBox, 0, 0);
            this.Buttons_TableLayoutPanel.Location = new System.Drawing.Point(3, 301);
            this.Buttons_TableLayoutPanel.Name = "Buttons_TableLayoutPanel";
            this.Buttons_TableLayoutPanel.RowCount = 1;
            this.Buttons_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Buttons_TableLayoutPanel.Size = new System.Drawing.Size(402, 39);
            this.Buttons_TableLayoutPanel.TabIndex = 5;
            // 
            // Cancel_Button
            // 
            this.Cancel_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.Cancel_Button.AutoSize = true;
            this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_Button.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Cancel_Button.Location = new System.Drawing.Point(300, 2);
            this.Cancel_Button.Margin = new System.Windows.Forms.Padding(2);
            this.Cancel_Button.MinimumSize = new System.Drawing.Size(100, 35);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new System.Drawing.Size(100, 35);
            this.Cancel_Button.TabIndex = 2;
            this.Cancel_Button.Text = "&Cancel";
            this.Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            this.OK_Button.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.OK_Button.AutoSize = true;
            this.OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.OK_Button.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OK_Button.Location = new System.Drawing.Point(196, 2);
            this.OK_Button.Margin = new System.Windows.Forms.Padding(2);
            this.OK_Button.MinimumSize = new System.Drawing.Size(100, 35);
            this.OK_Button.Name = "OK_Button";
            this.OK_Button.Size = new System.Drawing.Size(100, 35);
            this.OK_Button.TabIndex = 3;
            this.OK_Button.Text = "&OK";
            this.OK_Button.UseVisualStyleBackColor = true;
            this.OK_Button.Click += new System.EventHandler(this.OK_Button_Click);
            // 
            // SelectAll_CheckBox
            // 
            this.SelectAll_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.SelectAll_CheckBox.AutoSize = true;
            this.SelectAll_CheckBox.Location = new System.Drawing.Point(3, 10);
            this.SelectAll_CheckBox.Margin = new System.Windows.Forms.Padding(3, 3, 80, 3);
            this.SelectAll_CheckBox.Name = "SelectAll_CheckBox";
            this.SelectAll_CheckBox.Size = new System.Drawing.Size(108, 19);
            this.SelectAll_CheckBox.TabIndex = 4;
            this.SelectAll_CheckBox.Text = "Select/Clear &All";
            this.Main_ToolTip.SetToolTip(this.SelectAll_CheckBox, "Check to select all or uncheck to clear all");
            this.SelectAll_CheckBox.UseVisualStyleBackColor = true;
            this.SelectAll_CheckBox.CheckedChanged += new System.EventHandler(this.SelectAll_CheckBox_CheckedChanged);
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.AutoSize = true;
            this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.ColumnCount = 1;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.Main_TableLayoutPanel.Controls.Add(this.Buttons_TableLayoutPanel, 0, 1);
            this.Main_TableLayoutPanel.Controls.Add(this.Main_GroupBox, 0, 0);
            this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.RowCount = 2;
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.Main_TableLayoutPanel.Size = new System.Drawing.Size(408, 343);
            this.Main_TableLayoutPanel.TabIndex = 1;
            // 
            // ChooseFromList_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(408, 343);
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MinimumSize = new System.Drawing.Size(424, 381);
            this.Name = "ChooseFromList_Form";
            this.Text = "Choose From List";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ChooseFromList_Form_FormClosing);
            this.Load += new System.EventHandler(this.ChooseFromList_Form_Load);
            this.Shown += new System.EventHandler(this.ChooseFromList_Form_Shown);
            this.Main_GroupBox.ResumeLayout(false);
            this.Buttons_TableLayoutPanel.ResumeLayout(false);
            this.Buttons_TableLayoutPanel.PerformLayout();
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        
        public int SelectedItemsCount
        {
            get
            {
                // Return count of checked items in multi-select or count of selected items
                if (!this._allowMultiSelect)
                {
                    // Counts highlighted rows in single-select mode and checked rows in
                    // multi-select mode; EnableOkButton relies on this difference.
                    return Main_ListView.SelectedItems.Count;
                }
                else
                {
                    return Main_ListView.CheckedItems.Count;
                }
            }
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox Main_GroupBox;
        private System.Windows.Forms.ListView Main_ListView;
        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.ToolTip Main_ToolTip;
        private System.Windows.Forms.TableLayoutPanel Buttons_TableLayoutPanel;
        private System.Windows.Forms.CheckBox SelectAll_CheckBox;
        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
    }
}
