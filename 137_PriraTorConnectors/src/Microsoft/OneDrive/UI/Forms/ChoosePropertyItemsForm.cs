/*
 * Dialog for composing a text value from property names of a given type: double-clicking a listed
 * name appends it, wrapped in the begin and end markers, and Save returns the box's text through
 * ReturnString with an OK result. Each text change re-highlights question marks in red.
 */
using PriraTor.Connectors.Microsoft.OneDrive.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI.Forms
{
    public partial class ChoosePropertyItemsForm : Form
    {
        public String ReturnString { get; set; }
        public string FormName { get; set; }
        private String beginProperty;
        private String endProperty;
        private List<string> listItems;
        private bool isRecolouring;

        public ChoosePropertyItemsForm(Type type, String beginProperty, String endProperty, String initialText)
        {
            InitializeComponent();
            this.Name = this.FormName;

            this.beginProperty = beginProperty;
            this.endProperty = endProperty;
            this.listItems = CommonFunctions.GetClassProperties(type, true);

            this.lbxItems.DataSource = this.listItems;
            this.tbxFieldValue.Text = initialText;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            ReturnString = this.tbxFieldValue.Text;
            this.DialogResult = DialogResult.OK;

            this.Close();
        }

        private void lbxItems_DoubleClick(object sender, EventArgs e)
        {
            if (this.lbxItems.SelectedItem != null)
            {
                // With a plain string list as DataSource, SelectedValue is the item itself; the
                // marked name is appended at the end of the text, not at the caret.
                this.tbxFieldValue.Text += beginProperty + this.lbxItems.SelectedValue + endProperty;
            }
        }

        private void tbxFieldValue_TextChanged(object sender, EventArgs e)
        {
            if (isRecolouring)
            {
                return;
            }

            // ChangeTextcolor reassigns Text, which raises TextChanged again; this flag ends that
            // nested call at once, and finally clears it even if highlighting throws.
            isRecolouring = true;
            try
            {
                ChangeTextcolor("?", this.tbxFieldValue);
            }
            finally
            {
                isRecolouring = false;
            }
        }

        /// <summary>
        /// Highlights each occurrence of the given text in the field value
        /// </summary>
        /// <param name="textToMark">Text to highlight</param>
        /// <param name="rtb">Box holding the text</param>
        private void ChangeTextcolor(string textToMark, RichTextBox rtb)
        {
            try
            {
                // Caret to restore after the rewrite: the end of the text, or the user's position
                // while the box has focus.
                int start = rtb.TextLength;
                if (this.tbxFieldValue.Focused)
                {
                    start = this.tbxFieldValue.SelectionStart;
                }

                if (rtb.Text != string.Empty)
                {
                    int j = 0;

                    string s = rtb.Text;
                    // Reassigning the same text drops earlier formatting, so stale highlights
                    // vanish before the new pass.
                    rtb.Text = "";
                    rtb.Text = s;

                    // For "a?b?": LastIndexOf is 3, so the loop runs while j < 4; index 1 is
                    // marked and j becomes 2, then index 3 is marked and j becomes 4. With no
                    // mark, LastIndexOf is -1 and nothing runs.
                    while (j < rtb.Text.LastIndexOf(textToMark) + 1)
                    {
                        rtb.Find(textToMark, j, rtb.TextLength, RichTextBoxFinds.None);
                        rtb.SelectionBackColor = Color.Red;
                        j = rtb.Text.IndexOf(textToMark, j) + 1;
                    }
                    rtb.SelectionStart = start;
                    rtb.SelectionLength = 0;
                }
            }
            catch {
            }

        }
    }
}
