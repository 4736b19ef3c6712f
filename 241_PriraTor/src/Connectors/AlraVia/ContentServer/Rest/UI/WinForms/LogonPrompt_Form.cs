using System;
using System.Windows.Forms;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.UI.WinForms
{
    internal partial class LogonPrompt_Form : Form
    {

        public LogonPrompt_Form()
        {
            InitializeComponent();
            // Text pasted with the mouse raises no key press, so text changes refresh OK too.
            Username_Textbox.TextChanged += (sender, e) => UpdateOKButton();
            UpdateOKButton();
        }

        /// <summary>
        /// Username keystrokes and text changes refresh the OK button; the password plays no part
        /// in enabling it.
        /// </summary>
        private void Username_Textbox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The key has not been applied to the text yet, so check once it has.
            BeginInvoke(new Action(UpdateOKButton));
        }

        /// <summary>
        /// On show dialog set the focus into the username field.
        /// </summary>
        private void LogonDialog_Shown(object sender, EventArgs e)
        {
            Username_Textbox.Focus();
        }

        private void Password_Textbox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter in the password box accepts the dialog at once, but only while a non-blank
            // username has enabled OK.
            if (OK_Button.Enabled && e.KeyChar == 13) // Pressed Enter.
            {
                this.DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Display the dialog.
        /// </summary>
        /// <param name="form_title">Dialog title.</param>
        /// <param name="username">(Output) The username.</param>
        /// <param name="password">(Output) The password.</param>
        /// <returns></returns>
        public DialogResult ShowDialog(string form_title, ref string username, ref string password)
        {
            Text = form_title;

            // Outputs are cleared first, so any result other than OK leaves both empty.
            username = "";
            password = "";

            var dialog_result = ShowDialog();

            if (dialog_result == DialogResult.OK)
            {
                username = Username_Textbox.Text.Trim();
                // The password is returned exactly as typed, with no trimming, unlike the
                // username.
                password = Password_Textbox.Text;
            }

            return dialog_result;
        }

        /// <summary>
        /// Enable the OK button based on data entry.
        /// </summary>
        private void UpdateOKButton()
        {
            // A username of only spaces counts as empty.
            var ok_able = !string.IsNullOrEmpty(Username_Textbox.Text.Trim());
            OK_Button.Enabled = ok_able;
        }
    }
}
