/*
 * A WinForms dialog for composing a text value from a type's property names. The list shows the
 * names CommonFunctions returns for the given type. Double-clicking one appends it to the text box
 * wrapped in the begin and end markers, and each text change marks every '?' with a red
 * background. Save copies the text to ReturnString and closes with OK, while Cancel closes without
 * setting it. CustomDataGridView, a separate grid type, keeps Enter from moving its current cell.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using PriraTor.Connectors.ZalsaRen.Affinity.Common;

namespace PriraTor.Connectors.ZalsaRen.Affinity.UI.Forms
{
    public partial class ChoosePropertyItemsForm : Form
    {

        #region Variables
        private string beginProperty;
        private string endProperty;
        private List<string> listItems;
        /// <summary>
        /// Set while the marking runs, since rewriting the text inside TextChanged raises
        /// TextChanged again; the nested call sees the flag and returns at once.
        /// </summary>
        private bool markingText;
        #endregion

        #region Properties
        public string ReturnString { get; set; }
        public string FormName { get; set; }
        #endregion

        #region Constructors

        public ChoosePropertyItemsForm(Type type, string beginProperty, string endProperty, string initialText)
        {
            InitializeComponent();

            Name = FormName;
            this.beginProperty = beginProperty;
            this.endProperty = endProperty;
            listItems = CommonFunctions.GetClassProperties(type, true);
            this.lbxItems.DataSource = listItems;
            this.tbxFieldValue.Text = initialText;
        }

        #endregion

        #region Events

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            ReturnString = tbxFieldValue.Text;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void lbxItems_DoubleClick(object sender, EventArgs e)
        {
            if (lbxItems.SelectedItem != null)
            {
                // The list is bound to plain strings, so SelectedValue is the item itself; e.g.
                // begin "{", end "}" and item "Name" append "{Name}" to the end of the text.
                tbxFieldValue.Text += beginProperty + lbxItems.SelectedValue + endProperty;
            }
        }

        private void tbxFieldValue_TextChanged(object sender, EventArgs e)
        {
            if (markingText)
            {
                return;
            }
            markingText = true;
            try
            {
                this.ChangeTextcolor("?", tbxFieldValue);
            }
            finally
            {
                markingText = false;
            }
        }

        /// <summary>
        /// Changes color of a certain string in the richtextbox
        /// </summary>
        /// <param name="textToMark">String which changes color</param>
        /// <param name="rtb">RichTextBox in which the string is marked</param>
        private void ChangeTextcolor(string textToMark, RichTextBox rtb)
        {
            try
            {
                // The caret goes back to where it was if the box has focus, otherwise to the end
                // of the text.
                int selection = rtb.TextLength;
                if (tbxFieldValue.Focused)
                {
                    selection = tbxFieldValue.SelectionStart;
                }
                if (rtb.Text != string.Empty)
                {
                    int i = 0;
                    string sCopyText = rtb.Text;
                    rtb.Text = "";
                    rtb.Text = sCopyText;

                    // Steps from one '?' to the next: for "a?b?" the bound is LastIndexOf + 1 = 4,
                    // i runs 0 then 2, Find selects index 1 and then 3, and i becomes 4 to stop;
                    // with no '?' the bound is 0 and nothing runs.
                    for (i = 0; i < rtb.Text.LastIndexOf(textToMark) + 1; i = rtb.Text.IndexOf(textToMark, i) + 1)
                    {
                        rtb.Find(textToMark, i, rtb.TextLength, RichTextBoxFinds.None);
                        rtb.SelectionBackColor = Color.Red;
                    }
                    // Find left the last match selected, so the selection is collapsed back to the
                    // saved caret.
                    rtb.SelectionStart = selection;
                    rtb.SelectionLength = 0;
                }
            }
            catch { }
        }

        #endregion
    }

    /// <summary>
    /// Enter reassigns the current cell to itself and reports the key handled, so the grid does not
    /// move to the next row; ProcessDialogKey gets Enter while a cell editor has focus, OnKeyDown
    /// when the grid itself does.
    /// </summary>
    class CustomDataGridView : DataGridView
    {
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Enter && CurrentCell != null)
            {
                int colindex = CurrentCell.ColumnIndex;
                int rowindex = CurrentCell.RowIndex;
                CurrentCell = this[colindex, rowindex];
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter && CurrentCell != null)
            {
                int colindex = CurrentCell.ColumnIndex;
                int rowindex = CurrentCell.RowIndex;
                CurrentCell = this[colindex, rowindex];
                // Marked handled before the base call, so the base grid skips its own Enter
                // processing.
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
    }

}
