// Written for the build (not shipped): the client's password prompt. Its callers (admin password checks, user
// session log-in, LDAP log-in, password change) show it as EnterPasswords, ShowSimplePasswordPrompt and ChangePassword.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common.Identity;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.WinForms
{
    internal class Password_Dialog : Form
    {
        private readonly ILogger _logger;
        private readonly Label Name_Label;
        private readonly ComboBox Name_ComboBox;
        private readonly Label Password_Label;
        private readonly TextBox Password_TextBox;
        private readonly Label Message_Label;
        private readonly Button OK_Button;
        private readonly Button Cancel_Button;

        public Password_Dialog(AppContext app_context, ILogger logger)
        {
            _logger = logger;
            Name_Label = new Label { Text = "User", Location = new Point(12, 15), Size = new Size(110, 20) };
            Name_ComboBox = new ComboBox { Location = new Point(128, 12), Size = new Size(244, 21) };
            Password_Label = new Label { Text = "Password", Location = new Point(12, 44), Size = new Size(110, 20) };
            Password_TextBox = new TextBox { Location = new Point(128, 41), Size = new Size(244, 20), UseSystemPasswordChar = true };
            Message_Label = new Label { Location = new Point(12, 70), Size = new Size(360, 20), ForeColor = Color.Firebrick };
            OK_Button = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(216, 96), Size = new Size(75, 23) };
            Cancel_Button = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(297, 96), Size = new Size(75, 23) };

            AcceptButton = OK_Button;
            CancelButton = Cancel_Button;
            ClientSize = new Size(384, 131);
            Controls.AddRange(new Control[] { Name_Label, Name_ComboBox, Password_Label, Password_TextBox, Message_Label, OK_Button, Cancel_Button });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Shown += (_, _) => (Name_ComboBox.Visible && string.IsNullOrEmpty(Name_ComboBox.Text) ? (Control)Name_ComboBox : Password_TextBox).Focus();
        }

        /// <summary>
        /// Asks for a user and password until the password matches one of <paramref name="users"/>, at most
        /// <paramref name="required"/> times. With <paramref name="depHidden"/> no user is asked for: the password is
        /// matched against every user in turn. With <paramref name="etchHidden"/> the user's name is typed, so the
        /// names are not listed. True when a password matched; <paramref name="authorised_user"/> is that user.
        /// </summary>
        public bool EnterPasswords(IWin32Window? owner, IEnumerable<UserIdentity> users, string prompt, int required, bool depHidden, bool etchHidden,
                                   out UserIdentity? authorised_user, out bool user_cancelled)
        {
            var candidates = (users ?? []).Where(u => u != null).ToList();
            authorised_user = null;
            user_cancelled = false;

            Text = prompt;
            Name_Label.Visible = Name_ComboBox.Visible = !depHidden;
            Name_ComboBox.DropDownStyle = etchHidden ? ComboBoxStyle.Simple : ComboBoxStyle.DropDownList;
            Name_ComboBox.Items.Clear();
            if (!etchHidden)
            {
                Name_ComboBox.Items.AddRange(candidates.Select(u => (object)u.Name).ToArray());
                if (Name_ComboBox.Items.Count > 0)
                    Name_ComboBox.SelectedIndex = 0;
            }

            for (int attempt = 0; attempt < Math.Max(1, required); attempt++)
            {
                Password_TextBox.Text = string.Empty;
                if (ShowDialog(owner) != DialogResult.OK)
                {
                    user_cancelled = true;
                    return false;
                }

                var name = Name_ComboBox.Text;
                authorised_user = candidates.FirstOrDefault(u => (depHidden || string.Equals(u.Name, name, StringComparison.CurrentCultureIgnoreCase))
                                                                 && string.Equals(u.Password ?? string.Empty, Password_TextBox.Text, StringComparison.Ordinal));
                if (authorised_user != null)
                    return true;

                _logger.LogWarning("Password entry failed for '{name}' (attempt {attempt} of {required})", depHidden ? "(any user)" : name, attempt + 1, required);
                Message_Label.Text = "The password is not correct.";
            }
            return false;
        }

        /// <summary>As the other form; outside kiosk mode the user is chosen, in a kiosk mode only the password is asked for.</summary>
        public bool EnterPasswords(IWin32Window? owner, IEnumerable<UserIdentity> users, string prompt, int required, KioskModes kiosk_mode, bool etchHidden,
                                   out UserIdentity? authorised_user, out bool user_cancelled)
            => EnterPasswords(owner, users, prompt, required, kiosk_mode != KioskModes.Disabled, etchHidden, out authorised_user, out user_cancelled);

        /// <summary>Asks for a name and password and writes them to <paramref name="user_identity"/> on OK.</summary>
        public DialogResult ShowSimplePasswordPrompt(IWin32Window? owner, string caption, UserIdentity user_identity)
        {
            Text = caption;
            Name_ComboBox.DropDownStyle = ComboBoxStyle.Simple;
            Name_ComboBox.Text = user_identity.Name ?? string.Empty;
            Password_TextBox.Text = string.Empty;
            var result = ShowDialog(owner);
            if (result == DialogResult.OK)
            {
                user_identity.Name = Name_ComboBox.Text;
                user_identity.Password = Password_TextBox.Text;
            }
            return result;
        }

        /// <summary>
        /// Asks for the user's current password and then a new one (typed twice); the current entry is checked when
        /// <paramref name="user"/> comes with a password. On OK with two equal new entries the user's password is
        /// changed. Anything else gives Cancel.
        /// </summary>
        public DialogResult ChangePassword(IWin32Window? owner, UserIdentity user, string current_prompt, string new_prompt)
        {
            Name_Label.Visible = Name_ComboBox.Visible = false;
            Text = current_prompt;
            Password_TextBox.Text = string.Empty;
            if (ShowDialog(owner) != DialogResult.OK)
                return DialogResult.Cancel;
            if (!string.IsNullOrEmpty(user.Password) && !string.Equals(user.Password, Password_TextBox.Text, StringComparison.Ordinal))
            {
                MessageBox.Show(owner, "The current password is not correct.", current_prompt, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return DialogResult.Cancel;
            }

            Text = new_prompt;
            Password_TextBox.Text = string.Empty;
            if (ShowDialog(owner) != DialogResult.OK)
                return DialogResult.Cancel;
            var new_password = Password_TextBox.Text;

            Text = new_prompt + " (again)";
            Password_TextBox.Text = string.Empty;
            if (ShowDialog(owner) != DialogResult.OK)
                return DialogResult.Cancel;
            if (!string.Equals(new_password, Password_TextBox.Text, StringComparison.Ordinal))
            {
                MessageBox.Show(owner, "The new passwords do not match.", new_prompt, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return DialogResult.Cancel;
            }

            user.Password = new_password;
            return DialogResult.OK;
        }
    }
}
