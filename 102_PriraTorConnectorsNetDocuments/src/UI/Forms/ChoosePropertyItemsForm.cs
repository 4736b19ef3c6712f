using PriraTor.Connectors.NetDocuments.Common;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PriraTor.Connectors.NetDocuments.UI.Forms
{
    /// <summary>
    /// A form that allows a user to choose item properties from a list and then embed
    /// that choice inside some text.
    /// </summary>
    public partial class ChoosePropertyItemsForm : Form
    {
        private string beginProperty;

        private string endProperty;

        private List<string> listItems;

        private bool isRecolouring;

        /// <summary>
        /// Inputs that can be optionally set after initialisation.
        /// </summary>
        public string ReturnString { get; set; }

        public string FormName { get; set; }

        /// <summary>The form the browse settings call: the text put before and after a chosen property, and the text chosen before.</summary>
        public ChoosePropertyItemsForm(Type type, string prefix, string suffix, object? selectedHistoryItem)
            : this(type, prefix, suffix, selectedHistoryItem?.ToString()!)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChoosePropertyItemsForm"/> class.
        /// </summary>
        public ChoosePropertyItemsForm(Type type, string beginProperty, string endProperty, string initialText)
        {
            InitializeComponent();
            Name = FormName;

            this.beginProperty = beginProperty;
            this.endProperty = endProperty;
            this.listItems = CommonFunctions.GetClassProperties(type, true);
            this.lbxItems.DataSource = this.listItems;
            this.tbxFieldValue.Text = initialText;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            ReturnString = this.tbxFieldValue.Text;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void lbxItems_DoubleClick(object sender, EventArgs e)
        {
            if (lbxItems.SelectedItem != null)
            {
                // The placeholder is always appended to the end of the text, whatever the caret
                // position. With delimiters "[" and "]", picking Title appends "[Title]".
                tbxFieldValue.Text = tbxFieldValue.Text + this.beginProperty + lbxItems.SelectedValue?.ToString() + this.endProperty;
            }
        }

        private void tbxFieldValue_TextChanged(object sender, EventArgs e)
        {
            if (isRecolouring)
            {
                return;
            }

            isRecolouring = true;
            try
            {
                ChangeTextcolor("?", tbxFieldValue);
            }
            finally
            {
                isRecolouring = false;
            }
        }

        private void ChangeTextcolor(string textToMark, RichTextBox rtb)
        {
            try
            {
                // Store the cursor position
                int cursorPos = rtb.TextLength;

                // Set cursor at correct position if the textbox is still at focus
                if (tbxFieldValue.Focused)
                {
                    cursorPos = this.tbxFieldValue.SelectionStart;
                }

                if (rtb.Text != string.Empty)
                {
                    int idx = 0;

                    string stext = rtb.Text;
                    // Clearing and reassigning the text drops earlier highlighting, so only the
                    // question marks now present end up red.
                    rtb.Text = "";
                    rtb.Text = stext;

                    // Each pass moves idx one past a match. For "a?b?" LastIndexOf gives 3, so the
                    // loop stops once idx reaches 4, after marking positions 1 and 3.
                    while (idx < rtb.Text.LastIndexOf(textToMark) + 1)
                    {
                        // Find selects the match, and that selection is what the red back colour
                        // applies to.
                        rtb.Find(textToMark, idx, rtb.TextLength, RichTextBoxFinds.None);
                        rtb.SelectionBackColor = Color.Red;
                        idx = rtb.Text.IndexOf(textToMark, idx) + 1;
                    }

                    // Put the caret back where it was, because the rebuild and the searches moved
                    // the selection.
                    rtb.SelectionStart = cursorPos;
                    rtb.SelectionLength = 0;
                }
            }
            catch
            {
            }
        }
    }
}
