/*
 * Modal editor for a list of strings, shown as a single-column grid. ShowDialog stores the
 * caller's list and three clean-up flags in fields, then passes SetupForm to the base
 * ShowOIDialog, which fills the grid from the sanitised list. While the dialog is open, the
 * buttons add, remove and reorder rows and keep their enabled state in step with the current cell.
 * After OK, the rows are read back into a new list and sanitised again.
 */
using System.Windows.Forms;

using PriraTor.Core.Common;

using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Discovery.UI.WinForms
{
    internal partial class EditList_Form : Desktop.UI.WinForms.FenveTia
    {
        private string _formTitle = string.Empty;
        private string _tooltip = string.Empty;
        private bool _removeBlanks;
        private bool _trimWhitespaces;
        private bool _removeDuplicates;
        /// <summary>
        /// Holds the incoming list only until SetupForm copies it into the grid; after that, the
        /// grid rows are the working data.
        /// </summary>
        private List<string> _listItems = [];

        public EditList_Form(PriraTor.Core.Common.AppContext app_context, ILogger logger)
            : base(app_context, logger)
        {
            InitializeComponent();
        }

        public DialogResult ShowDialog(IWin32Window owner, string form_title, string tooltip, bool remove_blank_items, bool trim_whitespaces, bool remove_duplicates, ref List<string> list_items)
        {
            _formTitle = form_title;
            _tooltip = tooltip;
            _removeBlanks = remove_blank_items;
            _trimWhitespaces = trim_whitespaces;
            _removeDuplicates = remove_duplicates;
            // These fields must be set before ShowOIDialog, because SetupForm reads them.
            _listItems = list_items;

            var result = ShowOIDialog(owner, SetupForm, null);

            if (result == DialogResult.OK)
            {
                list_items = [];

                foreach (DataGridViewRow item in this.List_DataGridView.Rows)
                {
                    // Rows edited to empty can hold DBNull, which becomes an empty string here so
                    // that the blank-removal rule can drop it.
                    list_items.Add(item.Cells[0].Value is DBNull ? string.Empty : (string)item.Cells[0].Value);
                }
                SanitiseList(ref list_items);
            }

            return result;
        }

        /// <summary>
        /// Trimming runs first, so a whitespace-only entry becomes empty and is then dropped when
        /// blanks are removed; without trimming, "  " is not empty and stays. Duplicates are
        /// compared case-insensitively with the current culture, and the first occurrence wins:
        /// Apple, apple, Pear becomes Apple, Pear.
        /// </summary>
        public void SanitiseList(ref List<string> list)
        {
            list ??= [];
            // Trim whitespaces
            if (_trimWhitespaces)
            {
                list = list.Select(i => i?.Trim() ?? string.Empty).ToList();
            }
            // Remove blank items
            if (_removeBlanks)
            {
                list = list.Where(i => !string.IsNullOrEmpty(i)).ToList();
            }
            // Remove duplicates
            if (_removeDuplicates)
            {
                list = list.Distinct(StringComparer.CurrentCultureIgnoreCase).ToList();
            }
        }

        public bool SetupForm()
        {
            Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - " + _formTitle;
            List_GroupBox.Text = _tooltip;
            this.List_DataGridView.Columns.Clear();
            this.List_DataGridView.Columns.Add("Item_Column", "Item");
            this.List_DataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.List_DataGridView.ColumnHeadersVisible = false;
            SanitiseList(ref _listItems);
            this.List_DataGridView.Rows.Clear();
            _listItems.ForEach(item => this.List_DataGridView.Rows.Add(item));
            EnableDisableButtons();
            return true;
        }

        private void EnableMoveItemButtons(int row_index)
        {
            this.MoveUpItem_Button.Enabled = row_index > 0;
            this.MoveDownItem_Button.Enabled = row_index < this.List_DataGridView.RowCount - 1;
        }

        private void MoveUpItem_Button_Click(object sender, EventArgs e)
        {
            SwapListItems(this.List_DataGridView.CurrentRow.Index, this.List_DataGridView.CurrentRow.Index - 1);
        }

        private void MoveDownItem_Button_Click(object sender, EventArgs e)
        {
            SwapListItems(this.List_DataGridView.CurrentRow.Index, this.List_DataGridView.CurrentRow.Index + 1);
        }

        /// <summary>
        /// Removes the row at target_position and reinserts it at selected_position, which swaps
        /// the two neighbours. To move row 3 up, row 2 is removed, row 3 slides to 2, and the old
        /// row 2 goes back in at 3. An out-of-range index throws inside the try and returns false.
        /// </summary>
        private bool SwapListItems(int selected_position, int target_position)
        {
            try
            {
                if ((this.List_DataGridView.Rows.Count > 1) && (this.List_DataGridView.CurrentRow.Index > -1))
                {
                    var old_row = this.List_DataGridView.Rows[target_position];
                    this.List_DataGridView.Rows.RemoveAt(target_position);
                    this.List_DataGridView.Rows.Insert(selected_position, old_row);
                    EnableMoveItemButtons(target_position);
                    return true;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return false;
        }

        private void AddItem_Button_Click(object sender, EventArgs e)
        {
            this.List_DataGridView.Rows.Add(string.Empty);
            // Making the new row current raises CellEnter, which refreshes the move buttons.
            this.List_DataGridView.CurrentCell = this.List_DataGridView[0, this.List_DataGridView.Rows.Count - 1];
            this.RemoveItem_Button.Enabled = this.List_DataGridView.RowCount > 1;
            this.List_DataGridView.Focus();
        }

        private void RemoveItem_Button_Click(object sender, EventArgs e)
        {
            // Removal never deletes the last remaining row.
            if ((this.List_DataGridView.Rows.Count > 1) && (this.List_DataGridView.CurrentRow.Index > -1))
            {
                this.List_DataGridView.Rows.Remove(this.List_DataGridView.CurrentRow);
            }
            this.RemoveItem_Button.Enabled = this.List_DataGridView.RowCount > 1;
        }

        private void List_DataGridView_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            EnableDisableButtons();
        }

        private void EnableDisableButtons()
        {
            // Up needs a row above the current cell and Down a row below it; with no current cell,
            // both buttons are off.
            this.MoveUpItem_Button.Enabled = (this.List_DataGridView.CurrentCell != null) && (this.List_DataGridView.CurrentCell.RowIndex > 0);
            this.MoveDownItem_Button.Enabled = (this.List_DataGridView.CurrentCell != null) && (this.List_DataGridView.CurrentCell.RowIndex < this.List_DataGridView.RowCount - 1);
            this.RemoveItem_Button.Enabled = this.List_DataGridView.RowCount > 1;
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            // ShowDialog reads the grid back only for OK; Cancel leaves the caller's variable as
            // it was.
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
