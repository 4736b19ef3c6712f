/*
 * Modal dialog that asks for a folder name. ShowDialog sets the title and prompt, blocks until the
 * form closes, and returns the trimmed name only on OK. Each text change re-checks whether OK is
 * enabled.
 */
using System;
using System.Windows.Forms;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.UI.WinForms
{
    internal partial class CreateFolder_Form : Form
    {

        public CreateFolder_Form()
        {
            InitializeComponent();
            // Runs after InitializeComponent so OK starts disabled while the text box is empty.
            UpdateOKButton();
        }

        /// <summary>
        /// Display the dialog.
        /// </summary>
        /// <param name="form_title">Dialog title.</param>
        /// <param name="tooltip">Tooltip.</param>
        /// <param name="folder_name">(Output) The name of the folder.</param>
        /// <returns></returns>
        public DialogResult ShowDialog(string form_title, string tooltip, ref string folder_name)
        {
            Text = form_title;
            Tooltip_Label.Text = tooltip;

            var dialog_result = ShowDialog();

            // Cleared first so a cancelled dialog yields an empty name rather than the caller's
            // value.
            folder_name = "";
            if (dialog_result == DialogResult.OK)
            {
                folder_name = FolderName_Text.Text.Trim();
            }

            return dialog_result;
        }

        /// <summary>
        /// Enable the OK button based on data entry.
        /// </summary>
        private void UpdateOKButton()
        {
            // Trimming makes a name of only spaces, such as "   ", count as empty.
            OK_Button.Enabled = !String.IsNullOrEmpty(this.FolderName_Text.Text.Trim());
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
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
            // Enter only moves focus to OK; it does not confirm the dialog.
            if (OK_Button.Enabled && e.KeyChar == 13) // Pressed Enter.
            {
                OK_Button.Focus();
            }
        }
    }
}
