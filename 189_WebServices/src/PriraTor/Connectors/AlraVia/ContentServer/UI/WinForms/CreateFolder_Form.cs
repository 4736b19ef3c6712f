/*
 * Modal dialog that asks for a folder name and returns it, trimmed, through a ref parameter. The
 * OK button stays disabled while the box holds only whitespace and is re-checked on every text
 * change. Enter in the box moves focus to OK, and the form focuses the box once shown.
 */
using System;
using System.Windows.Forms;

namespace PriraTor.Connectors.AlraVia.ContentServer.UI.WinForms
{
    internal partial class CreateFolder_Form : System.Windows.Forms.Form
    {

        public CreateFolder_Form()
        {
            InitializeComponent();
            // Runs after InitializeComponent so OK starts disabled against the empty box.
            UpdateOKButton();
        }

        public DialogResult ShowDialog(string form_title, string tooltip, ref string folder_name)
        {
            Text = form_title;
            Tooltip_Label.Text = tooltip;
            DialogResult result = base.ShowDialog();
            // Cleared before the check so a cancelled or closed dialog hands back an empty name
            // rather than the caller's old value.
            folder_name = "";
            if (result == DialogResult.OK)
                folder_name = FolderName_Text.Text.Trim();
            return result;
        }

        private void UpdateOKButton()
        {
            OK_Button.Enabled = !string.IsNullOrEmpty(FolderName_Text.Text.Trim());
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        private void FolderName_Text_TextChanged(object sender, EventArgs e)
        {
            UpdateOKButton();
        }

        private void CreateFolder_Form_Shown(object sender, EventArgs e)
        {
            FolderName_Text.Focus();
        }

        private void FolderName_Text_KeyPress(object sender, KeyPressEventArgs e)
        {

            if (OK_Button.Enabled && e.KeyChar == (char)13)
            {
                OK_Button.Focus();
            }
        }
    }
}
